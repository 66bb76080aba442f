/*
 * A hyperlink that opens the help page for HelpID in a new window, showing the help icon with
 * localized "Help" alt text and tooltip. The image is created in the Init handler, so
 * CreateChildControls depends on Init having run first.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using ActivePlus.Web.Controls;

using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls {
	public class Help : HyperLink {
		#region Fields
		private string _sHelpID;
		private System.Web.UI.WebControls.Image _oImg;
		#endregion

		public Help()
			: base() {
			Init += new EventHandler(OnInit);
		}// Help()

		public Help(string helpID)
			: this() {
			_sHelpID = helpID;
		}// Help()

		#region Event Handlers
		private void OnInit(object sender, EventArgs e) {
			_oImg = new System.Web.UI.WebControls.Image();
		}// OnInit()
		#endregion

		#region Methods - Protected (Overrides)
		protected override void CreateChildControls() {
			base.CreateChildControls();
			_oImg.ImageUrl = Constants.Image.HelpIcon;
			_oImg.AlternateText = Resource.GetString("Help");
			Controls.Add(_oImg);
			// HelpID may be null, for example when Header was given none; the URL is whatever
			// Common.GetHelpUrl returns for that value.
			NavigateUrl = Common.GetHelpUrl(HelpID);
			Target = "_blank";
			CssClass = "help";
			ToolTip = Resource.GetString("Help");
		}// CreateChildControls()
		#endregion

		#region Properties - Public
		public string HelpID {
			get { return _sHelpID; }
			set { _sHelpID = value; }
		}// HelpID
		#endregion
	}// Help
}
