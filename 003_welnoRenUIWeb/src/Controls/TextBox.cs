using System;
using System.Web;
using ActivePlus.Web.Controls;
using welnoRen.Resources;

#region · Usage examples ·
/*
 the most simple and plain usage would be
 e.g. <abc:TextBox id="tb1" Text="value to set" runat="server"/>
 
 If you have several characters which may not be entered and still want them to be
 removed automatically, use the 'InvalidChars' property
 e.g. <abc:TextBox id="tb1" Text="text to set without newlines" InvalidChars="&#xA;&#xD;" runat="server"/>
 
 welnoRen.UI.Web.Controls.TextBox doesn't provide child controls!
 */
#endregion

namespace welnoRen.UI.Web.Controls
{
	/// <summary>
	/// A text box whose Text and DummyText can be taken from resource keys instead of literal
	/// values.
	/// </summary>
	public class TextBox : ActivePlus.Web.Controls.TextBox
	{
		#region ctor
		public TextBox()
            : base()
		{
			// Sets the CSS class used for the dummy text.
			this.DummyCssClass = "dummy";
		}
		#endregion
		#region properties
		#region Resource
		public string Resource
		{
			get { return (string)ViewState["Resource"]; }
			set { ViewState["Resource"] = value; }
		}
		#endregion
		#region Dummy text resource
		public string DummyResource
		{
			get { return (string)ViewState["DummyResource"]; }
			set { ViewState["DummyResource"] = value; }
		}
		#endregion
		#endregion

		#region · Protected methods ·
		#region OnPreRender
		/// <summary>
		/// Resource lookups run at PreRender, so a non-empty key overwrites any Text or DummyText
		/// set earlier in the lifecycle, including posted values.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			if(!String.IsNullOrEmpty(Resource))
			{
				this.Text = welnoRen.Resources.Resource.GetString(Resource);
			}
            if(!String.IsNullOrEmpty(DummyResource))
			{
				this.DummyText = welnoRen.Resources.Resource.GetString(DummyResource);
			}
			base.OnPreRender (e);
		}
		#endregion
		#endregion
	}
}
