/*
 * Settings page for the mailing's SMS options: where the text is taken from (subject, body or
 * both) and which separator is used. The save bar's Save and Cancel buttons are wired in OnInit.
 * PreRender sets focus, attaches the client-side updateCtrls() script to every radio button and
 * registers the buttons with the save bar. Saving writes the choices to CurrentSms, saves the
 * mailing, refreshes the preview and reloads the page.
 */
using System;
using System.Web;
using System.Web.UI;

using welnoRen.Model;
using ActivePlus.Web;
using WebControls = ActivePlus.Web.Controls;

namespace welnoRen.UI.Web
{
    public class sms : Controls.ProjectPageBase
    {
		protected MailingSms _oSms;
        protected WebControls.ImageRadioButton _rbLocSubject;
        protected WebControls.ImageRadioButton _rbLocBody;
        protected WebControls.ImageRadioButton _rbLocSubjectBody;
        protected WebControls.ImageRadioButton _rbSepSpace;
        protected WebControls.ImageRadioButton _rbSepLineBreak;
        protected Controls.SaveBar _sb;

		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
            // Handlers are attached in OnInit, before ASP.NET raises postback events; attached
            // later, the clicks would be missed.
            _sb.SaveButton.Click += new EventHandler(SaveButton_Click);
            _sb.CancelButton.Click += new EventHandler(CancelButton_Click);
		}

		override protected void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);

			//Set the focus
			if(_rbLocSubject.Checked)
                _rbLocSubject.Focus();
            else if (_rbLocSubjectBody.Checked)
                _rbLocSubjectBody.Focus();
            else
                _rbLocBody.Focus();

            // Each radio button calls updateCtrls() on click, added to the attribute's existing
            // onclick script.
            Javascript.AppendToAttribute(_rbLocSubject,     "onclick", "updateCtrls();");
            Javascript.AppendToAttribute(_rbLocBody,        "onclick", "updateCtrls();");
            Javascript.AppendToAttribute(_rbLocSubjectBody, "onclick", "updateCtrls();");
            Javascript.AppendToAttribute(_rbSepSpace,       "onclick", "updateCtrls();");
            Javascript.AppendToAttribute(_rbSepLineBreak,   "onclick", "updateCtrls();");

            _sb.RegisterControl(_rbLocSubject);
            _sb.RegisterControl(_rbLocBody);
            _sb.RegisterControl(_rbLocSubjectBody);
            _sb.RegisterControl(_rbSepSpace);
            _sb.RegisterControl(_rbSepLineBreak);
		}

        private void SaveButton_Click(object sender, System.EventArgs e)
        {
            // Location defaults to Body when neither subject radio button is checked; the
            // separator is CarriageReturn only when the line-break radio button is checked,
            // otherwise Space.
            try
            {
                // Load the SMS settings
                MailingSms oSms = CurrentSms;

                // Set values
                if (_rbLocSubject.Checked)
                    oSms.Location = SmsLocation.Subject;
                else if (_rbLocSubjectBody.Checked)
                    oSms.Location = SmsLocation.SubjectAndBody;
                else
                    oSms.Location = SmsLocation.Body;

                if (_rbSepLineBreak.Checked)
                    oSms.Separator = SmsSeparator.CarriageReturn;
                else
                    oSms.Separator = SmsSeparator.Space;

                // There is nothing too validate.  Simply save the settings.
                Mailing.Save();

                // Refresh Preview
                ProjectPreview.Refresh();

                // Reload the page
                Common.ReloadPage();
            }
            catch (System.Threading.ThreadAbortException)
            {
                // ignore thread abort due to redirect
            }
            catch (Exception ex)
            {
                // The ThreadAbortException from the reload redirect is caught first, so only other
                // failures reach the error page.
                Common.RedirectError(ex);
            }
        }

        /// <summary>
        /// No model values are touched here, so reloading discards the form's edits.
        /// </summary>
        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            // Reset everything and reload the page without saving
            Common.ReloadPage();
        }

        /// <summary>
        /// Read from Mailing once per page instance and cached in _oSms.
        /// </summary>
        protected MailingSms CurrentSms
        {
            get
            {
                if (_oSms == null)
                    _oSms = Mailing.Sms;

                return _oSms;
            }
        }
    }
}
