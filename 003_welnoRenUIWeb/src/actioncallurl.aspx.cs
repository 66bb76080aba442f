/*
 * Settings page for a call-URL rule action: the URL, credentials, charset, an optional POST of a
 * chosen part of the message, and optional logging with a line limit. Page_Init hooks the save
 * button so that SaveActionButton_Click copies the form into the current action. Page_PreRender
 * registers the inputs with _sb and attaches the client updateUI() script, which keeps the
 * controls in step with the checkboxes.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ActivePlus;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using ActivePlus.Text;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;
using TextBox = welnoRen.UI.Web.Controls.TextBox;
using UriTextBox = welnoRen.UI.Web.Controls.UriTextBox;

namespace welnoRen.UI.Web {
    public partial class actioncallurl : ActionBase {
        protected UriTextBox _txtUrl;
        protected TextBox _txtUserName;
        protected TextBox _txtPassword;
        protected CharsetDropDown _ddlCharset;

        protected CheckBox _chkPost;
        protected DropDownList _ddlPost;
        protected ImageCheckBox _chkLog;

        protected CheckBox _chkLimitLines;
        protected TextBox _txtLimitLines;

        /// <summary>
        /// Values stored in Action.Post; PostValues pairs each one with its localized label.
        /// </summary>
        protected const string PostMimeValue = "mime";
        protected const string PostBodyValue = "body";
        protected const string PostBodyTextValue = "body text";
        protected const string PostFirstAttachmentValue = "first attachment";

        protected welnoRen.Model.CallUrlAction Action {
            get { return (welnoRen.Model.CallUrlAction) CurrentRuleAction; }
        }

        protected ListItemCollection PostValues {
            get {
                return new ListItemCollection {
                    new ListItem(Resource.GetString("OptCallUrlPostMime"), PostMimeValue),
                    new ListItem(Resource.GetString("OptCallUrlPostBody"), PostBodyValue),
                    new ListItem(Resource.GetString("OptCallUrlPostBodyText"), PostBodyTextValue),
                    new ListItem(Resource.GetString("OptCallUrlPostFirstAttachment"), PostFirstAttachmentValue)
                };
            }
        }

        /// <summary>
        /// Code page of the action's charset, or of the mailing's render charset when the action
        /// has none, returned as a string.
        /// </summary>
        protected string GetSelectedCodePage() {
            return (Action.Charset ?? Mailing.Render.Charset).CodePage.ToString();
        }



        protected void Page_Init(object sender, EventArgs e) {
            ((LinkButton) _sb.SaveButton).Click += SaveActionButton_Click;
        }

        private void SaveActionButton_Click(object sender, EventArgs e) {
            try {
                _txtUrl.Validate();
                Action.Url = _txtUrl.Text;

                // The selected value is parsed as an integer and used to look up the charset in
                // the server's charset manager; a non-numeric value throws, and the catch below
                // handles it.
                Action.Charset = Common.GetCurrentServer().CharsetManager.Charsets[Int32.Parse(_ddlCharset.SelectedValue)];

                Action.Log = _chkLog.Checked;

                Action.LimitEntryLog = _chkLimitLines.Checked;
                // maxLines stays 0 when the limit is off. When it is on, only values from 1 to 999
                // pass: "1000", "0" or "abc" raise ErrActionCallUrlLimitLines.
                int maxLines = 0;
                if (_chkLimitLines.Checked) {
                    if (!Int32.TryParse(_txtLimitLines.Text, out maxLines) || maxLines <= 0 || maxLines > 999) {
                        throw welnoRen.Model.Common.ResourceException("ErrActionCallUrlLimitLines");
                    }
                }

                // An unchecked POST box stores null; a checked one stores the drop-down's value,
                // one of the four Post*Value strings.
                if (!_chkPost.Checked) {
                    //No POST
                    Action.Post = null;
                } else {
                    //POST
                    Action.Post = _ddlPost.SelectedValue;
                }
                Action.UserName = _txtUserName.Text;
                // PreRender fills the field with this fixed string when a password is stored. An
                // unchanged field therefore keeps the stored password, and any other text, empty
                // included, replaces it.
                if (String.Compare(_txtPassword.Text, "aaaaaaaaaaaaa") != 0) {
                    Action.UserPassword = _txtPassword.Text;
                }

                Action.MaxEntryLogLines = maxLines;
            } catch (System.Threading.ThreadAbortException) {
            } catch (Exception ex) {
                KeepRuleActionConditionsAndRedirectError(ex);
            }
        }

        protected void Page_PreRender(object sender, EventArgs e) {
            _txtUrl.Focus();
            _sb.RegisterControl((IAttributeAccessor) _txtUrl);
            _sb.RegisterControl((IAttributeAccessor) _ddlCharset);
            _sb.RegisterControl((IAttributeAccessor) _chkLog);
            _sb.RegisterControl((IAttributeAccessor) _chkLimitLines);
            _sb.RegisterControl((IAttributeAccessor) _txtLimitLines);

            Javascript.AppendToAttribute((IAttributeAccessor) _chkLog, "onclick", "updateUI()");
            Javascript.AppendToAttribute((IAttributeAccessor) _chkLimitLines, "onclick", "updateUI()");

            // Runs updateUI() once when the page loads, so the client state matches the starting
            // checkbox values and not only the state after a click.
            ClientScript.RegisterStartupScript(typeof(actioncallurl), "init", Javascript.EmbedInPage("updateUI();"));

            // Writes the fixed string, not the stored password, into the field when a password
            // exists; the save handler then treats that string as unchanged.
            if (!String.IsNullOrEmpty(Action.UserPassword)) {
                ClientScript.RegisterStartupScript(typeof(actioncallurl), "password", 
                    Javascript.EmbedInPage(String.Format("document.getElementById('{0}').value = '{1}';", 
                        _txtPassword.ClientID, "aaaaaaaaaaaaa")));
            }

        }
    }
}
