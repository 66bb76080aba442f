using System;
using System.Web.UI.WebControls;

namespace welnoRen.UI.Web.Controls
{
	/// <summary>
	/// Lists the protocols a link address can start with. The client function
	/// InternetProtocolsDropDownList_UpdateListBox(list, box) selects the protocol that the address
	/// in the box starts with.
	/// </summary>
	public class InternetProtocolsDropDownList : DropDownList
	{
		private static readonly string[] Protocols = { "http://", "https://", "ftp://", "mailto:", "news:", "file://" };

		private const string UpdateScript =
@"function InternetProtocolsDropDownList_UpdateListBox(list, box) {
	if (!list || !box || !list.options) return;
	var address = box.value.toLowerCase();
	for (var i = 0; i < list.options.length; i++)
		if (address.indexOf(list.options[i].value) == 0) { list.selectedIndex = i; return; }
}";

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			if (Items.Count == 0)
				foreach (string protocol in Protocols)
					Items.Add(protocol);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			Page.ClientScript.RegisterClientScriptBlock(typeof(InternetProtocolsDropDownList), "update", UpdateScript, true);
		}
	}
}
