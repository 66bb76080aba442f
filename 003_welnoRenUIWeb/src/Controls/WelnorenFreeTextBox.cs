/*
 * Sets up the FreeTextBox editor with no view state, HTML start mode, script from an external file
 * and images from internal resources. A client text-change hook calls the save bar's dirty
 * function. At PreRender it registers two script resources.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using ActivePlus.Web.Controls;
using FreeTextBoxControls;

namespace welnoRen.UI.Web.Controls {
	public class WelnorenFreeTextBox : FreeTextBoxControls.FreeTextBox {
		#region Constants
		protected const string StartupScriptKey = "start";
		#endregion

		public WelnorenFreeTextBox() {
			EnableViewState = false;
			JavaScriptLocation = FreeTextBoxControls.ResourceLocation.ExternalFile;
			ButtonImagesLocation = FreeTextBoxControls.ResourceLocation.InternalResource;
			ToolbarImagesLocation = FreeTextBoxControls.ResourceLocation.InternalResource;
			SupportFolder = "~/FreeTextBox/";
			StartMode = FreeTextBoxControls.EditorMode.HtmlMode;

			// Read only for accounts that cannot modify mailings
			welnoRen.Model.Account account = Common.GetCurrentAccount();
			// The editor is read-only only when an account exists and lacks ModifyMailings; with
			// no current account it stays editable.
			ReadOnly = account != null && !account.Security.ModifyMailings;

			// A license validation failure is swallowed so construction continues.
			try {
				LicenseManager.Validate(GetType(), this);
			}
			catch(LicenseException) { }

			ClientSideTextChanged = SaveBar.DirtyFunction;
		}// WelnorenFreeTextBox()

		#region Methods - Protected (Overrides)
		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
			ClientScriptManager scriptManager = Page.ClientScript;
			if(!scriptManager.IsStartupScriptRegistered(GetType(), StartupScriptKey)) {
				scriptManager.RegisterClientScriptResource(typeof(ActivePlus.Web.Javascript), "ActivePlus.Resources.HttpUtility.js");
				scriptManager.RegisterClientScriptResource(typeof(ActivePlus.Web.Controls.TextBox), "ActivePlus.Resources.TextBox.js");
			}
		}// OnPreRender()
		#endregion
	}// WelnorenFreeTextBox
}
