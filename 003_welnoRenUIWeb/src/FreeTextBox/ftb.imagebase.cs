/*
 * A page base that hands image properties to the next page through session state.
 * SaveImagePropertiesAndRedirect stores them and redirects with the current query string. OnInit
 * takes them out and removes the session entry, so they are read only once. On postbacks they come
 * from view state instead, and the first load data-binds the page.
 */
using System;
using System.Web;
using System.Web.SessionState;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web.FreeTextBox {
	public class ftb_imagebase : ProjectPageBase {
		private const string SessionKey = "welnoRen.UI.Web.FreeTextBox.ftb_imagebase";

		private FtbImageProperties _properties;
		protected FtbImageProperties ImageProperties {
			get {
				if(_properties == null) _properties = new FtbImageProperties();
				return _properties;
			}// get
		}// ImageProperties

		protected void SaveImagePropertiesAndRedirect(string url) {
			Session[ftb_imagebase.SessionKey] = ImageProperties;
			Response.Redirect(url + this.Request.Url.Query);
		}// SaveImagePropertiesAndRedirect()

		protected override void OnInit(EventArgs e) {
			_properties = Session[ftb_imagebase.SessionKey] as FtbImageProperties;
			Session.Remove(ftb_imagebase.SessionKey);
			base.OnInit (e);
			this.Load += new EventHandler(OnLoad);
		}// OnInit()

		protected override object SaveViewState() {
			// The properties object replaces the base view state entirely.
			return ImageProperties;
		}// SaveViewState()

		protected override void LoadViewState(object savedState) {
			_properties = (FtbImageProperties)savedState;
		}

		private void OnLoad(object sender, EventArgs e) {
			if(IsPostBack) return;
			try {
				DataBind();
			}
			catch(Exception ex) { Common.RedirectDefaultError(ex); }
		}// OnLoad()
	}// ftb_imagebase
}
