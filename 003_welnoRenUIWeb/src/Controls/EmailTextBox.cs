/*
 * Extends the library e-mail text box with this application's styling, localized labels and its
 * own validity check. OnInit registers the type for Ajax so client script can call the three
 * [AjaxMethod] overrides. Each of those builds addresses through the base or the splitter and then
 * sets their validity from Common.IsEmailAddress. In enhanced view, CreateChildControls runs the
 * base build first and then replaces the popup class, the label texts, the OK and Cancel buttons
 * and the dot button's content.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using ActivePlus.Web;
using ActivePlus.Web.Controls;

using Ajax;

using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web;

namespace welnoRen.UI.Web.Controls {
	public class EmailTextBox : ActivePlus.Web.Controls.EmailTextBox {
		#region Constants
		/// <summary>
		/// Passed to the splitter in GetEmailsFromLiteral, so both commas and semicolons separate
		/// addresses in a pasted list.
		/// </summary>
		protected const string DefaultSeparators = ",;";
		#endregion

        #region Constructor

        public EmailTextBox() {
			// Set default behavior
			CssClass = "mailTextBox";
		}// EmailTextBox()
        #endregion

        #region Methods - Event Handlers

        protected override void OnInit(EventArgs e) {
			base.OnInit(e);

			// Register type for use in cross-browser asynchronous callbacks.
			Utility.RegisterTypeForAjax(typeof(EmailTextBox));
		}// OnInit()

		#endregion

		#region Methods - Protected (Overrides)
		protected override void CreateChildControls() {
			base.CreateChildControls();

			// If enhanced view is available, set modern UI class and literals
			if(EnhancedView) {
                // Styles for inputs
                PopupDiv.Attributes.Add("class", "mailPopup");
				// Add welnoRen classes and Resource strings
				NameLabel.Text = Resource.GetString("EmailTextBoxDispNameLbl");
				MailLabel.Text = Resource.GetString("EmailTextBoxMailLbl");

                // Classes for buttons
                this.OkButton = new OkButton();
                this.CancelButton = new CancelButton();
                this.DotButton.CssClass = "btnDot";
				HtmlImage oImg = new HtmlImage();
				oImg.Src = Constants.Image.EmailIcon;
				oImg.Alt = " ";
				this.DotButton.Controls.Add(oImg);
            }
		}// CreateChildControls()
		#endregion

        #region Methods - Public (Overrides - Ajaxified)
        [AjaxMethod]
		public override EmailAddress GetEmailFromLiteral(string email, bool allowDisplayName) {
			EmailAddress answer = base.GetEmailFromLiteral(email, allowDisplayName);
			// Whatever validity the base assigned is replaced by the result of
			// Common.IsEmailAddress.
			answer.ForceValidation(Common.IsEmailAddress(answer));
			return answer;
		}// GetEmailFromLiteral()

		[AjaxMethod]
		public override EmailAddress[] GetEmailsFromLiteral(string emails, bool allowDisplayName) {
			EmailAddress[] aemail = EmailAddressUtility.SplitEmailAddresses(emails, DefaultSeparators, allowDisplayName);
			foreach(EmailAddress email in aemail) {
				// Only addresses the splitter left invalid are checked again; an address it
				// already accepted keeps its valid state even if Common.IsEmailAddress would
				// reject it.
				if(!email.IsValid) email.ForceValidation(Common.IsEmailAddress(email));
			}// foreach()
			return aemail;
		}// GetEmailsFromLiteral()

		[AjaxMethod]
		public override EmailAddress GetEmailFromNameMail(string name, string email) {
			EmailAddress address = base.GetEmailFromNameMail(name, email);
			address.ForceValidation(Common.IsEmailAddress(address));
			return address;
		}// GetEmailFromNameMail()
		#endregion

		/// <summary>
		/// Kept in view state so it survives postbacks; it reads as false until set.
		/// </summary>
		public bool InsertColumnEnabled {
			get {
				object oVal = ViewState["InsertColumnEnabled"];
				if(oVal == null) return false;
				return (bool)oVal;
			}// Get
			set {
				ViewState["InsertColumnEnabled"] = value;
			}// Set
		}// InsertColumnEnabled
	}// EmailTextBox
}
