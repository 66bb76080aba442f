/*
 * Moves the messages whose IDs are in the "messages" query value into a folder the user picks.
 * RadioButtonListString renders one radio button per mailing folder, disables the current folder
 * and preselects the first other folder. Save reads the posted "rbl" folder ID, moves the messages
 * and redirects to the selected item's URL. Cancel only redirects. Both handlers rethrow
 * ThreadAbortException so that the redirect from Back is not reported as an error.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using welnoRen.Model;
using welnoRen.Model.Collections;
using welnoRen.Common;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;

#endregion

namespace welnoRen.UI.Web
{
	public class messagemoveto : ProjectPageBase
	{
		#region Designer generated Fields

		protected System.Web.UI.WebControls.Literal ltlFolders;

		protected SaveBar _sb;

		#endregion

		#region Events

		private void SaveButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// If no radio button was posted, Request.Form["rbl"] is null, int.Parse throws
				// ArgumentNullException, and the error goes to RedirectError.
				ProjectFolder.Folder.MoveMessages(
					IntegerCollection.GetFromString(Request.QueryString["messages"]),
					Mailing.FolderFactory.GetFolderById(int.Parse(Request.Form["rbl"])));

				Back();
			}
			catch(ThreadAbortException)
			{
				throw;
			}
			catch(Exception xcpt)
			{
				Common.RedirectError(xcpt);
			}
		}

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				Back();
			}
			catch(ThreadAbortException)
			{
				throw;
			}
			catch(Exception xcpt)
			{
				Common.RedirectError(xcpt);
			}
		}

		#endregion

		#region Properties

		protected string RadioButtonListString
		{
			get
			{
				bool bFirst = true;

				StringBuilder sb = new StringBuilder(2048);
				sb.Append("<table>");

				// Each folder's HTML is appended as it is, inside the second cell.
				foreach(MailingFolder.FolderItem fi in MailingFolder.GetFolderList())
				{
					// Each radio button calls the save bar's dirty function when clicked, so the
					// save bar sees the choice as a change.
					sb.AppendFormat(
						"<tr><td><input type=\"radio\" name=\"rbl\" value=\"{0}\" onclick=\"{1}\"",
						fi.ID, SaveBar.DirtyFunctionCall);

					// first checked item not this one!
					if(fi.ID == ProjectFolder.Folder.ID)
					{
						sb.Append("disabled=\"disabled\" ");
					}

					// checked?
					if(bFirst && fi.ID != ProjectFolder.Folder.ID)
					{
						bFirst = false;
						sb.Append("checked ");
					}

					sb.Append("></td><td>");
					sb.Append(fi.HTML);
					sb.Append("</td></tr>");
				}
				sb.Append("</table>");

				return sb.ToString();
			}
		}

		#endregion

		#region Methods

		protected override void OnInit(EventArgs e)
		{
			try
			{
				// The base initialisation runs before the handlers are attached, and any non-abort
				// failure goes to the error page.
				base.OnInit(e);
				_sb.SaveButton.Click += new System.EventHandler(SaveButton_Click);
				_sb.CancelButton.Click += new System.EventHandler(CancelButton_Click);
			}
			catch(ThreadAbortException)
			{
				throw;
			}
			catch(Exception xcpt)
			{
				Common.RedirectError(xcpt);
			}
		}

		public override void DataBind()
		{
			base.DataBind();
			// Cancel goes back in the browser history.
			_sb.CancelButton.Attributes.Add("href", "javascript:history.back();");
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			_sb.SaveButton.Focus();
		}

		private void Back()
		{
			// Response.Redirect ends the request with ThreadAbortException; callers catch it and
			// pass it on.
			Response.Redirect(ProjectItemManager.Current.Selected.BuildUrl(null));
		}

		#endregion
	}
}
