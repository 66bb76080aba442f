/*
 * Shows an error message with a back button that goes back in browser history and has focus. With
 * "mode=passthrough" in the query, matched case-insensitively, the message literal switches to
 * PassThrough so it is not encoded.
 */
using System;
using ActivePlus.Web;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;
using welnoRen.Model;
using System.Web.UI.WebControls;

namespace welnoRen.UI.Web
{
	/// <summary>
	/// error.
	/// </summary>
	public class error : ErrorPage
	{
		protected HtmlEncoder _lblMessage;
		protected PreviousButton _btBack;

		protected void Page_Init(object sender, System.EventArgs e)
		{
			string mode = Request.QueryString["mode"];
			// A missing mode is null, which compares as non-zero, so the default mode is kept.
			if(string.Compare(mode, "passthrough", true) == 0)
				((System.Web.UI.WebControls.Literal)_lblMessage).Mode = System.Web.UI.WebControls.LiteralMode.PassThrough;
		}
		#region Page_PreRender
		protected void Page_PreRender(object sender, System.EventArgs e)
		{
			((System.Web.UI.WebControls.WebControl)_btBack).Attributes.Add("href", "javascript:history.back();");
			_btBack.Focus();
		}
		#endregion
	}
}
