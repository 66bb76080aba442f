/*
 * Edits the mailing header: From, SMTP sender, reply-to, organization, subject and priority.
 * Page_Init wires the Save bar buttons, and PreRender registers every field for change tracking.
 * Save checks the three addresses in order and copies all values onto the header, which it gets
 * once through CurrentHeader. It then saves the mailing, refreshes the preview and reloads the
 * page. An invalid address throws before Mailing.Save, so nothing is stored and the error goes to
 * RedirectError.
 */
using System;
using System.Text;
using welnoRen.UI.Web;
using welnoRen.UI.Web.Controls;
using welnoRen.Resources;
using System.Web.UI.WebControls;
using welnoRen.Model;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web
{
	public class header : ProjectPageBase
	{
		#region fields
		protected EmailTextBox _txtFrom;
		protected EmailTextBox _txtReplyTo;
		protected TextBox _txtOrganization;
		protected TextBox _txtSubject;
		protected DropDownList _ddlPriority;
		protected EmailTextBox _txtSmtpServer;
		protected SaveBar _sb;
		private MailingHeader _header;
		#endregion

		#region Page life cicle
		protected void Page_Init(object sender, EventArgs e)
		{
			_sb.SaveButton.Click += new EventHandler(SaveButton_Click);		
			_sb.CancelButton.Click += new EventHandler(CancelButton_Click);
		}

		protected void Page_PreRender(object sender, EventArgs e)
		{
			// register controls to monitor their changes
			_sb.RegisterControl(_txtFrom);
			_sb.RegisterControl(_txtReplyTo);
			_sb.RegisterControl(_txtOrganization);
			_sb.RegisterControl(_txtSubject);
			_sb.RegisterControl(_ddlPriority);
			_sb.RegisterControl(_txtSmtpServer);

			_txtFrom.Focus();
		}
		#endregion
		
		#region events
		private void SaveButton_Click(object sender, EventArgs e)
		{
			try
			{
				// from
				if (_txtFrom.IsValid())
				{
					this.CurrentHeader.From = _txtFrom.Email.FullEmailAddress;
				}
				else
				{
					throw new ApplicationException(Resource.GetString("ErrInvalidEmail"));
				}

				// smtp server credentials
				if (_txtSmtpServer.Email.IsEmpty)
				{
					// An empty SMTP sender field is filled from From, using its bare Email part
					// rather than FullEmailAddress. It then goes through the same check as a typed
					// value.
					_txtSmtpServer.Text = _txtFrom.Email.Email;
				}
				if (_txtSmtpServer.IsValid())
				{
					this.CurrentHeader.SmtpSender = _txtSmtpServer.Email.Email;
				}
				else
				{
					throw new ApplicationException(Resource.GetString("ErrInvalidEmail"));
				}

				// reply-to
				if (_txtReplyTo.IsValid())
				{
					this.CurrentHeader.ReplyTo = _txtReplyTo.Email.FullEmailAddress;
				}
				else
				{
					throw new ApplicationException(Resource.GetString("ErrInvalidEmail"));
				}

				this.CurrentHeader.Subject = _txtSubject.Text;
				this.CurrentHeader.Organization = _txtOrganization.Text;
				// The dropdown values are the integer values of MessagePriority, as built by
				// Priorities. Parsing one and casting it gives back the enum member.
				this.CurrentHeader.Priority = (MessagePriority)int.Parse(_ddlPriority.SelectedValue);
				
				Mailing.Save();
				// The preview is refreshed and the page reloaded only after the save succeeds. A
				// thread abort from the reload is caught and ignored below.
				ProjectPreview.Refresh();
				Common.ReloadPage();
			}
			catch(System.Threading.ThreadAbortException)
			{
				// intentionally left blank
			}
			catch(Exception ex)
			{
				Common.RedirectError(ex);
			}
		}

		private static void CancelButton_Click(object sender, EventArgs e)
		{
			// reload all the page
			Common.ReloadPage();
		}
		#endregion

		#region accessors
		protected MailingHeader CurrentHeader
		{
			get
			{
				// The header is fetched lazily, once per page instance, so every assignment in
				// SaveButton_Click goes to the same header object.
				if (_header == null)
				{
					_header = Mailing.Header;	
				}
				return _header;
			}
		}

		/// <summary>
		/// Ordered from lowest to highest, each label with the priority of the same name.
		/// </summary>
		protected static ListItemCollection Priorities
		{
			get
			{
				// A new collection is built on each read. Every value is the enum's integer as a
				// string, the same form CurrentPriority returns, so the current priority can be
				// matched for selection.
				return new ListItemCollection() {
				 new ListItem(Resource.GetString("PriorityLowest"), ((int)MessagePriority.Lowest).ToString()),
				 new ListItem(Resource.GetString("PriorityLow"), ((int)MessagePriority.Low).ToString()),
				 new ListItem(Resource.GetString("PriorityNormal"), ((int)MessagePriority.Normal).ToString()),
				 new ListItem(Resource.GetString("PriorityHigh"), ((int)MessagePriority.High).ToString()),
				 new ListItem(Resource.GetString("PriorityHighest"), ((int)MessagePriority.Highest).ToString())
				};
			}
		}

		protected string CurrentPriority
		{
			get { return ((int)this.CurrentHeader.Priority).ToString(); }
		}
		#endregion

	}
}
