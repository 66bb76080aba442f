/*
 * Code-behind for the image-properties dialog. Its form values are kept in ImageProperties, which
 * comes from the base class, so they survive a trip to the image selection page. On every postback
 * Page_Load copies each field into that object. The Select button then saves the object and
 * redirects to ftb.imageselect.aspx, which in turn sends the user back here. The Ok and Cancel
 * buttons work only on the client.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using welnoRen.UI.Web;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web.Constants;
using ActivePlus.Web;
using welnoRen.Model;
using welnoRen.Resources;

namespace welnoRen.UI.Web.FreeTextBox {
	public class ftb_image: ftb_imagebase {

		//controls on form
		protected System.Web.UI.HtmlControls.HtmlInputHidden	_ihState;
		protected System.Web.UI.WebControls.TextBox				_txtSource;
		protected welnoRen.UI.Web.Controls.RollOverButton			_btSelect;
		protected System.Web.UI.WebControls.TextBox				_txtTitle;
		protected System.Web.UI.WebControls.TextBox				_txtAlternate;
		protected welnoRen.UI.Web.Controls.Header					Header2;
		protected System.Web.UI.WebControls.DropDownList		_ddlAlignment;
		protected System.Web.UI.WebControls.TextBox				_txtBorder;
		protected welnoRen.UI.Web.Controls.Header					Header3;
		protected System.Web.UI.WebControls.TextBox				_txtWidth;
		protected System.Web.UI.WebControls.TextBox				_txtHeight;
		protected System.Web.UI.WebControls.TextBox				_txtHSpace;
		protected System.Web.UI.WebControls.TextBox				_txtVSpace;
		protected welnoRen.UI.Web.Controls.OkButton				_btOk;
		protected welnoRen.UI.Web.Controls.CancelButton			_btCancel;

		//event handling methods
		protected void Page_Load(object sender, System.EventArgs e) {
			// Nothing is copied on the first request, so values already stored in ImageProperties
			// are not overwritten by a freshly loaded form.
			if (IsPostBack) {
				welnoRen.UI.Web.Controls.FtbImageProperties ip=ImageProperties;
				ip.Source=_txtSource.Text;
				ip.Title=_txtTitle.Text;
				ip.Alternate=_txtAlternate.Text;
				ip.Alignment=_ddlAlignment.SelectedValue;
				ip.Border=_txtBorder.Text;
				ip.Width=_txtWidth.Text;
				ip.Height=_txtHeight.Text;
				ip.HSpace=_txtHSpace.Text;
				ip.VSpace=_txtVSpace.Text;
				// Also saves the hidden state field so that it round-trips along with the visible
				// values.
				ip.State=_ihState.Value;
			}
		}

		/// <summary>
		/// Page_Load runs before postback click events, so by the time this handler runs
		/// ImageProperties already holds the current form values.
		/// </summary>
		protected void _btSelect_Click(object sender, System.EventArgs e) {
			SaveImagePropertiesAndRedirect("ftb.imageselect.aspx");
		}

		//property overrides
		protected override void OnPreRender(EventArgs e) {
			// The key-press handler wraps only the client onOk() call, with no postback reference,
			// so the keyboard path stays on the client like the click.
			_btOk.Attributes["onclick"]		= "onOk();";
			_btOk.Attributes["onkeypress"]	= string.Format(
				"rolloverServerControl_KeyPress(event,\"{0}\")",
					_btOk.Attributes["onclick"]
				);
			_btCancel.Attributes["onclick"]	= "window.close();";
			_txtSource.Focus();

			base.OnPreRender(e);
		}

		//properties
		protected static System.Web.UI.WebControls.ListItemCollection AlignmentItems {get {
			// A new collection is built on each access. The default entry has an empty value, so
			// choosing it sets no alignment.
			return new System.Web.UI.WebControls.ListItemCollection(){
				new System.Web.UI.WebControls.ListItem(
						Resource.GetString("AlignmentDefault"),
						string.Empty
					),new System.Web.UI.WebControls.ListItem(
						Resource.GetString("AlignmentRight"),
						"right"
					),new System.Web.UI.WebControls.ListItem(
						Resource.GetString("AlignmentLeft"),
						"left"
					)
			};
		}}
	}
}
