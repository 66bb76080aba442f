/*
 * Collects the settings for a new mailing from a form, checks them, creates the mailing under an
 * account allowed to create mailings, and redirects to it. Page_Init wires the create bar's save
 * and cancel buttons to the two click handlers and loads the accounts dictionary, which PreRender
 * and the create handler both read. PreRender sets focus, pre-fills the name from the first
 * account on first load, and registers the inputs with the create bar. Errors other than the
 * redirect's thread abort go to the default error page.
 */
using System;
using ActivePlus.Web.Controls;
using welnoRen.Model;
using welnoRen.Model.Exceptions;
using welnoRen.Resources;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using welnoRen.UI.Web.Controls;
using System.Net.Mail;
using EmailTextBox = welnoRen.UI.Web.Controls.EmailTextBox;

namespace welnoRen.UI.Web
{
    public class createmailing : ProjectPageBase
    {
        protected DropDownList _ddlAccount;
        protected System.Web.UI.WebControls.TextBox _txtName;
        protected MemoTextBox _txtDescription;
        protected EmailTextBox _txtFrom;
        protected System.Web.UI.WebControls.TextBox _txtSubject;
        protected ImageCheckBox _chkHtml;
        protected ImageCheckBox _chkText;
        protected ImageCheckBox _chkList;
        protected CreateBar _sb;
        protected Label _lblFromError;

        #region Code

        /// <summary>
        /// Upper bound on the description length in characters: 255 characters pass, 256 are
        /// rejected.
        /// </summary>
        protected const byte DescriptionMaxLength = 255;
        #endregion

        #region Eveneements

        protected void Page_Init(object sender, System.EventArgs e)
        {
            _sb.SaveButton.Click += new EventHandler(_btnCreate_Click);
            _sb.CancelButton.Click += new EventHandler(_btnCancel_Click);
            // Filled during Init so that the postback click handler and PreRender can both index
            // it later in the same request.
            accounts = Accounts.WhoCanCreateMailings;
        }

        protected void Page_PreRender(object sender, System.EventArgs e)
        {
            // Focus goes to the account list only when there is a real choice; with zero or one
            // account the name box gets focus.
            if (accounts.Count > 1)
            {
                _ddlAccount.Focus();
            }
            else
            {
                _txtName.Focus();
            }
            // Only on first load, so a name typed before a postback is not overwritten; skipped
            // when no account qualifies, which keeps accounts[0] from being read on an empty
            // dictionary.
            if (!IsPostBack && accounts.Count > 0)
            {
                _txtName.Text = accounts[0].DefaultNewMailingName;
            }
            _sb.RegisterControl(_ddlAccount);
            _sb.RegisterControl(_txtName);
            _sb.RegisterControl(_txtDescription);
            _sb.RegisterControl(_txtFrom);
            _sb.RegisterControl(_txtSubject);
            _sb.RegisterControl(_chkHtml);
            _sb.RegisterControl(_chkText);
            _sb.RegisterControl(_chkList);
        }

        protected AccountDictionary accounts;

        #endregion

        protected void _btnCreate_Click(object sender, System.EventArgs e)
        {
            try
            {
                Account _account = null;
                // With a single account the drop-down is ignored; otherwise its selected value is
                // the key. Any path that leaves no account, such as an empty dictionary, ends as
                // access denied.
                if (accounts.Count == 1)
                {
                    _account = accounts[0];
                }
                else if (_ddlAccount != null)
                {
                    _account = accounts[_ddlAccount.SelectedValue];
                }
                if (_account == null)
                {
                    throw new AccessDeniedException();
                }
                MailAddress _from = null;
                // An empty sender is accepted and leaves _from null; a non-empty address that
                // fails validation stops creation with the localized invalid-email message.
                if (_txtFrom.IsValid())
                {
                    if (_txtFrom.Text.Length > 0)
                    {
                        _from = new System.Net.Mail.MailAddress(_txtFrom.Text);
                    }
                }
                else
                {
                    throw new ApplicationException(Resource.GetString("ErrInvalidEmail"));
                }
                // Checked after the account and sender, so an earlier failure is the one reported.
                if (_txtDescription.Text.Length > DescriptionMaxLength)
                {
                    throw new ApplicationException(Resource.GetString("ErrNewMailingDescriptionTooLong"));
                }
                Mailing _mailing = _account.CreateMailing(_txtName.Text, false, _chkList.Checked, _chkHtml.Checked, _chkText.Checked, _from, _txtSubject.Text, _txtDescription.Text);
                // Redirect ends the request by raising ThreadAbortException, which the first catch
                // swallows so a successful redirect is not reported as an error.
                this.Response.Redirect(ProjectItemManager.BuildRootUrl(welnoRen.Model.Common.GetMailingId(_account, _mailing.Name)));
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                Common.RedirectDefaultError(ex);
            }
        }

        /// <summary>
        /// Leaves for default.aspx without saving; redirect and error handling match the create
        /// handler.
        /// </summary>
        private void _btnCancel_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.Response.Redirect("default.aspx");
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                Common.RedirectDefaultError(ex);
            }
        }
    }
}
