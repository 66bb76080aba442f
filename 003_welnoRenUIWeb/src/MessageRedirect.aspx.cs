/*
 * Forwards the messages whose IDs are in the "messages" query value to one email address typed by
 * the user, and then returns to the selected item's page. The address is checked first. An invalid
 * one raises an error with the ErrInvalidEmail text, which goes to Common.RedirectError like any
 * other failure.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using welnoRen.Model;
using welnoRen.Model.Util;
using welnoRen.Model.Collections;
using welnoRen.UI.Web.Controls;
using welnoRen.Resources;

#endregion

namespace welnoRen.UI.Web
{
	public class messageredirect : ProjectPageBase
	{
		#region Designer generated Fields

		protected EmailTextBox _txtReceiver;

		protected SendButton _btSend;
		protected CancelButton _btCancel;

		protected Label _lblReceiver;
		protected Label _lblRedirectText;

		#endregion

		#region Events

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);
			// The cancel link uses the browser history, and the receiver box gets focus on every
			// render.
			_btCancel.Attributes.Add("href", "javascript:history.back();");
			_txtReceiver.Focus();
		}

		protected void _btSend_Click(object sender, EventArgs e)
		{
			try
			{
				if(!_txtReceiver.IsValid())
				{
					throw new ApplicationException(Resource.GetString("ErrInvalidEmail"));
				}
				IntegerCollection messages = IntegerCollection.GetFromString(Request.QueryString["messages"]);

				// All listed messages go to the single address in the text box.
				ProjectFolder.Folder.RedirectMessages(messages, _txtReceiver.Text);

				Response.Redirect(ProjectItemManager.Current.Selected.BuildUrl(null));
			}
			catch(ThreadAbortException)
			{
				// Rethrown so the redirect's thread abort above is not handled as an error.
				throw;
			}
			catch(Exception xcpt)
			{
				Common.RedirectError(xcpt, true);
			}
		}

		#endregion
	}
}
