/*
 * Lets the user pick an image with the file browser and returns to the image-properties dialog.
 * Both buttons save ImageProperties and redirect to ftb.image.aspx. Only Ok changes the image
 * source.
 */
using System;
using System.Web;
using System.Web.Security;
using welnoRen.UI.Web;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web.Constants;
using ActivePlus.Web;
using welnoRen.Model;
using welnoRen.Resources;

namespace welnoRen.UI.Web.FreeTextBox {
	public class ftb_imageselect: ftb_imagebase {
		protected WelnorenFileBrowser				_fb;
		protected welnoRen.UI.Web.Controls.OkButton		_btOk;
		protected welnoRen.UI.Web.Controls.CancelButton	_btCancel;

		//event handling methods
		protected override void OnInit(EventArgs e) {
			base.OnInit (e);
			// The handlers are attached in code during OnInit, after base initialization, so they
			// are in place before postback events are raised.
			_btOk.Click+=new EventHandler(_btnOk_Click);
			_btCancel.Click+=new EventHandler(_btnCancel_Click);
		}

		private void _btnOk_Click(object sender, EventArgs e) {
			// With nothing selected, the previous image source is kept.
			if (_fb.SelectedValue!=null) {
				ImageProperties.Source=_fb.SelectedValue;
			}
			SaveImagePropertiesAndRedirect("ftb.image.aspx");
		}

		private void _btnCancel_Click(object sender, EventArgs e) {
			// Cancel still saves ImageProperties so the other dialog fields survive the return
			// trip.
			SaveImagePropertiesAndRedirect("ftb.image.aspx");
		}

		//properties
		protected static string ImageFilter {get {return @"\.gif|\.jpg|\.jpeg|\.png|\.bmp$";}}
	}
}
