// Stand-in for the maker's ActivePlus library (ActivePlus.Web.Controls.EmailTextBox): a text box for one or several
// e-mail addresses that parses and checks what was typed. The stand-in has no enhanced (popup) view: EnhancedView is
// false and the popup's parts are left unset.
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace ActivePlus.Web.Controls
{
    public class EmailTextBox : TextBox
    {
        public bool AllowEmpty
        {
            get { return (bool?)ViewState["AllowEmpty"] ?? true; }
            set { ViewState["AllowEmpty"] = value; }
        }

        // Several addresses separated by ',' or ';'.
        public bool AllowSeveral
        {
            get { return (bool?)ViewState["AllowSeveral"] ?? false; }
            set { ViewState["AllowSeveral"] = value; }
        }

        public bool EnhancedView
        {
            get { return false; }
        }

        public HtmlGenericControl PopupDiv { get; protected set; }
        public Label NameLabel { get; protected set; }
        public Label MailLabel { get; protected set; }
        public RollOverButton DotButton { get; protected set; }
        public RollOverButton OkButton { get; set; }
        public RollOverButton CancelButton { get; set; }

        // The address typed in the box.
        public EmailAddress Email
        {
            get { return GetEmailFromLiteral(Text, true); }
        }

        public virtual EmailAddress GetEmailFromLiteral(string email, bool allowDisplayName)
        {
            return new EmailAddress(email, allowDisplayName);
        }

        public virtual EmailAddress[] GetEmailsFromLiteral(string emails, bool allowDisplayName)
        {
            return EmailAddressUtility.SplitEmailAddresses(emails, ",;", allowDisplayName);
        }

        public virtual EmailAddress GetEmailFromNameMail(string name, string email)
        {
            return new EmailAddress(string.IsNullOrEmpty(name) ? email : "\"" + name.Replace("\"", string.Empty) + "\" <" + email + ">", true);
        }

        // True when the box is empty and that is allowed, or when every address typed is valid (only one unless AllowSeveral).
        public bool IsValid()
        {
            if (Text.Trim().Length == 0) return AllowEmpty;
            if (!AllowSeveral) return GetEmailFromLiteral(Text, true).IsValid;
            EmailAddress[] emails = GetEmailsFromLiteral(Text, true);
            foreach (EmailAddress e in emails)
                if (!e.IsValid) return false;
            return emails.Length > 0;
        }
    }
}
