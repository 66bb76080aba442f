/*
 * Shows a queue folder of the current mailing with a paged list of its messages and two toolbars,
 * one for folder actions and one for message actions. Toolbar items are enabled from the user's
 * queue rights, the message count, the folder's ancestor type and the sort. In Page_PreRender each
 * item gets client script that checks for a selection or asks for confirmation before posting
 * back. Click handlers act on the folder or on the ticked messages, then redirect either to
 * another page carrying the message ids or back to this page. State changes and timer ticks of the
 * render panel refresh the pager in place or reload the page.
 */
using System;
using System.Collections.Generic;
using ActivePlus.Text;
using ActivePlus.Web;
using welnoRen.Model;
using welnoRen.Model.Collections;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;
using WebPartItemCollection=welnoRen.UI.Web.Controls.WebPartItemCollection;

namespace welnoRen.UI.Web 
{
	public class folder : ProjectPageBase 
	{
		#region Controls

		protected welnoRen.UI.Web.Controls.RenderMailerPanel RenderMailerPanel;
		protected welnoRen.UI.Web.Controls.WebPart _wpFolders;
		protected welnoRen.UI.Web.Controls.WebPart _wpMessages;
		protected System.Web.UI.UpdatePanel MessagesPanel;
		protected welnoRen.UI.Web.Controls.WelnorenPager _pager;
		protected System.Web.UI.WebControls.Repeater _rptMessages;
		/// <summary>
		/// These backing fields are filled on first use by the Folder and Messages properties.
		/// </summary>
		protected Folder currentFolder;
		protected IDictionary<long, Message> messages;
		protected welnoRen.UI.Web.Controls.SelectAllCheckBox _chkAll;

		#endregion

		#region Constants

		protected const string Create = "create";
		protected const string Delete = "delete";
		protected const string DeleteAll = "deleteall";
		protected const string Export = "export";
		protected const string Move = "move";
		protected const string Redirect = "redirect";
		protected const string Reprocess = "reprocess";
		protected const string Resend = "resend";
		protected const string Import = "import";
		/// <summary>
		/// This is the CSS class the row template reads; rptMessages_ItemDataBound resets it as
		/// each row binds.
		/// </summary>
		protected string _sClass = "rptitem";

		protected const string RemoveSort = "removesort";
		#endregion

		#region Properties

		protected Folder Folder
		{
			get
			{
				// Falls back to the project item's folder on first use and keeps it for the rest
				// of the request.
				if (currentFolder == null) currentFolder = ProjectFolder.Folder;
				return currentFolder;
			}
		}

		protected IDictionary<long, Message> Messages
		{
			get
			{
				// Loaded once per request, from the pager's state at first use. An empty folder
				// gets an empty dictionary without a query. Otherwise the page starts at
				// (CurrentPage - 1) * PageSize, so page 3 at 20 per page starts at 40, sorted by
				// the project's column and direction.
				if (messages == null)
				{
					if (Folder.MessageCount == 0)
					{
						messages = new Dictionary<long, Message>(0);
					}
					else
					{
						int startIndex = (_pager.CurrentPage - 1)*_pager.PageSize;
						messages = Folder.GetMessages(startIndex, _pager.PageSize, ProjectFolder.SortColumn, ProjectFolder.SortDesc);
					}
				}
				return messages;
			}
		}

		/// <summary>
		/// Create needs queue-modify rights and a folder, delete needs those rights and a folder
		/// that is not well known, and export needs at least one message plus view rights. A
		/// ThreadAbortException while building ends the getter quietly and returns the items added
		/// so far.
		/// </summary>
		protected welnoRen.UI.Web.Controls.WebPartItemCollection FoldersPartItems
		{
			get
			{
				WebPartItemCollection items = new WebPartItemCollection();

				try
				{
					bool modifyQueues = Security.ModifyQueues;

					items.Add(new WebPartRedirectItem(Create,
					                                  Resource.GetString("IncomingQueuesCreateFolder"),
					                                  Resource.GetString("CreateFolderTitle"),
					                                  Image.CreateFolderIcon,
					                                  Image.CreateFolderDisabledIcon, modifyQueues && Folder != null));

					bool state = modifyQueues && !ProjectFolder.IsWellKnownFolder();

					WebPartItem item = new WebPartItem(Delete,
					                                   Resource.GetString("Delete"),
					                                   Resource.GetString("DeleteFolderTitle"),
					                                   Image.DeleteFolderIcon,
					                                   Image.DeleteFolderDisabledIcon, state);

					items.Add(item);

					items.Add(new WebPartItem(Export,
					                          Resource.GetString("ExportFolder"),
					                          Resource.GetString("ExportFolderTitle"),
					                          Image.ExportIcon,
					                          Image.ExportDisabledIcon, Folder.MessageCount > 0 && Security.ViewQueues));
				}
				catch (System.Threading.ThreadAbortException)
				{}
				return items;
			}
		}

		protected welnoRen.UI.Web.Controls.WebPartItemCollection MessagesPartItems
		{
			get
			{
				WebPartItemCollection items = new WebPartItemCollection();

				try
				{
					bool modifyQueues = Security.ModifyQueues;
					// Which actions apply depends on the type of the folder's ancestor, not the
					// folder itself.
					FolderType type = Folder.Ancestor.Type;

					// Move and redirect need modify rights and at least one message.
					WebPartItem item = new WebPartRedirectItem(Move,
					                                           Resource.GetString("MoveMessage"),
					                                           Resource.GetString("MoveMessageTitle"),
					                                           Image.MoveMessageIcon,
					                                           Image.MoveMessageDisabledIcon,
					                                           modifyQueues && Folder.MessageCount > 0);

					items.Add(item);

					item = new WebPartRedirectItem(Redirect,
					                               Resource.GetString("RedirectMessage"),
					                               Resource.GetString("RedirectMessageTitle"),
					                               Image.RedirectMessageIcon,
					                               Image.RedirectMessageDisabledIcon,
					                               modifyQueues && Folder.MessageCount > 0);

					items.Add(item);

					// Reprocess is enabled only under a composition folder.
					item = new WebPartItem(Reprocess,
					                       Resource.GetString("ReprocessMessage"),
					                       Resource.GetString("ReprocessMessageTitle"),
					                       Image.ReprocessMessageIcon,
					                       Image.ReprocessMessageDisabledIcon,
					                       modifyQueues && Folder.MessageCount > 0 &&
					                       type == FolderType.Composition);

					items.Add(item);

					// Resend is enabled only under an outbox, sent or aborted folder.
					item = new WebPartItem(Resend,
					                       Resource.GetString("ResendMessage"),
					                       Resource.GetString("ResendMessageTitle"),
					                       Image.ResendMessageIcon,
					                       Image.ResendMessageDisabledIcon,
					                       modifyQueues && Folder.MessageCount > 0 &&
					                       (type == FolderType.Outbox ||
					                        type == FolderType.Sent ||
					                        type == FolderType.Aborted));

					items.Add(item);

					// Import needs only modify rights, so it stays available on an empty folder.
					item = new WebPartRedirectItem(Import,
					                               Resource.GetString("Import"),
					                               Resource.GetString("ImportMessageTitle"),
					                               Image.ImportMessageIcon,
					                               Image.ImportMessageDisabledIcon,
					                               modifyQueues);

					items.Add(item);

					// Delete and delete-all share this one state.
					bool state = modifyQueues && Folder.MessageCount > 0;

					item = new WebPartItem(Delete,
					                       Resource.GetString("Delete"),
					                       Resource.GetString("DeleteMessageTitle"),
					                       Image.DeleteIcon,
					                       Image.DeleteDisabledIcon, state);

					items.Add(item);

					item = new WebPartItem(DeleteAll,
					                       Resource.GetString("DeleteAll"),
					                       Resource.GetString("DeleteAllMessageTitle"),
					                       Image.DeleteIcon,
					                       Image.DeleteDisabledIcon, state);

					items.Add(item);

					// Remove-sort is enabled only while a sort column is set.
					items.Add(new WebPartItem(RemoveSort,
					                          Resource.GetString("RemoveMessageSort"),
					                          Resource.GetString("RemoveMessageSortTitle"),
					                          Image.RemoveSortIcon,
					                          Image.RemoveSortDisabledIcon,
					                          ProjectFolder.SortColumn != FolderColumn.None));
				}
				catch (System.Threading.ThreadAbortException) {}
				return items;
			}
		}
		#endregion

			/// <summary>
			/// The header row supplies the select-all checkbox, which the message click handler and
			/// Page_PreRender read for the selection and its client id. For data rows, alternating
			/// items set _sClass to rptitem and items set it to rptaltitem.
			/// </summary>
			protected void rptMessages_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
		{
			switch (e.Item.ItemType)
			{
				case System.Web.UI.WebControls.ListItemType.Header:
					_chkAll = e.Item.FindControl("_chkAll") as SelectAllCheckBox;
					break;
				case System.Web.UI.WebControls.ListItemType.AlternatingItem:
					_sClass = "rptitem";
					break;
				case System.Web.UI.WebControls.ListItemType.Item:
					_sClass = "rptaltitem";
					break;
			}
		}

		#region Events

		protected void _wpFolders_Click(object sender, WebPartClickEventArgs e)
		{
			try
			{
				switch (e.ClickedItem)
				{
					case Create:
						Response.Redirect(ProjectFolder.BuildUrl("foldernew.aspx"));
						break;
					case Delete:

						// The parent is taken before the delete so the redirect can still go to it
						// once the folder is gone.
						ProjectItem parent = ProjectFolder.Parent;
						Mailing.FolderFactory.DeleteFolder(ProjectFolder.Folder);
						Response.Redirect(parent.BuildUrl(null));

						break;
					case Export:
						string exportFileName;
						// Export returns the data and sets the file name through the out
						// parameter; both are offered as a download before the page reloads.
						WebUtility.Download(ProjectFolder.Folder.Export(out exportFileName), exportFileName);
						Common.ReloadPage();
						break;
				}
			}
			catch (System.Threading.ThreadAbortException) { throw; }
			catch (Exception ex)
			{
				Common.RedirectError(ex);
			}
		}

		protected void _wpMessages_Click(object sender, WebPartClickEventArgs e)
		{
			try
			{
				string cmd = e.ClickedItem;
				// The default is the current URL, so actions that only change data show the same
				// page again.
				string url = Request.RawUrl;
					
				// Selected checkbox values are joined with commas and parsed as integers; the same
				// list goes back into the move, redirect and import URLs, again comma-separated.
				IntegerCollection indexes = IntegerCollection.GetFromString(string.Join(",", _chkAll.SelectedValues.ToArray()));

				switch (cmd)
				{
					case Move:
						url = ProjectFolder.BuildUrl("messagemoveto.aspx", "messages",
						                             indexes.ToString(','));
						break;
					case Redirect:
						url = ProjectFolder.BuildUrl("messageredirect.aspx", "messages",
						                             indexes.ToString(','));
						break;
					case Delete:
						ProjectFolder.Folder.DeleteMessages(indexes);
						break;
					case DeleteAll:
						ProjectFolder.Folder.DeleteAllMessages();
                        break;
                    case Reprocess:
                        ProjectFolder.Folder.ReprocessMessages(indexes);
                        break;
                    case Resend:
                        ProjectFolder.Folder.ResendMessages(indexes);
                        break;
                    case Import:
                        url = ProjectFolder.BuildUrl("importmessage.aspx", "messages",
                                                     indexes.ToString(','));
                        break;
                    case RemoveSort:
                        ProjectFolder.RemoveSort();
                        break;        
                }

				// Response.Redirect ends the request with a ThreadAbortException, which the next
				// catch passes on so it is not reported as an error.
				Response.Redirect(url);
			}
			catch (System.Threading.ThreadAbortException) { throw; }
			catch (Exception ex)
			{
				Common.RedirectError(ex);
			}
		}

		protected void Page_Init(object sender, EventArgs e)
		{
			// Subscribed in Page_Init so the handler is in place before the panel raises the event
			// later in the page lifecycle.
			RenderMailerPanel.StateChanged += RenderMailerPanel_StateChanged;
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			try
			{
				// Only postbacks rebind here.
				if (IsPostBack)
					DataBind();
			}
			catch (System.Threading.ThreadAbortException) { throw; }
			catch (Exception ex)
			{
				Common.RedirectError(ex);
			}
		}

		private void RenderMailerPanel_StateChanged(object sender, System.EventArgs e)
		{
			RefreshPanel();
		}

		protected void Page_PreRender(object sender, EventArgs e)
		{
			// Deleting a folder asks only for confirmation.
			WebPartItem item = _wpFolders.Items[Delete];

			item.ClientEvent = string.Format("if ({0}) {1};",
			                                 Common.SetJavascriptConfirm(Resource.GetString("MsgConfirmDeleteFolder"), false), _wpFolders.GetDefaultClientEvent(item));

			// Move and redirect check only that a message is ticked before posting back, since
			// they go on to another page.
			item = _wpMessages.Items[Move];
			item.ClientEvent = string.Format("if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}",
			                                 _chkAll.ClientID,
			                                 Resource.GetString("MsgNoMessageSelected").Escape("'"),
			                                 _wpMessages.GetDefaultClientEvent(item));

			item = _wpMessages.Items[Redirect];
			item.ClientEvent = string.Format("if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} " +
			                                 "else {{{2}}}",
			                                 _chkAll.ClientID,
			                                 Resource.GetString("MsgNoMessageSelected").Escape("'"),
			                                 _wpMessages.GetDefaultClientEvent(item));

			// Delete, reprocess and resend each need a ticked message and then a confirmation.
			item = _wpMessages.Items[Delete];
			item.ClientEvent = string.Format("if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} " +
			                                 "else if({2}) {{{3}}}",
			                                 _chkAll.ClientID,
			                                 Resource.GetString("MsgNoMessageSelected").Escape("'"),
			                                 Common.SetJavascriptConfirm(Resource.GetString("MsgConfirmDeleteMessages"), false),
			                                 _wpMessages.GetDefaultClientEvent(item));

            // Delete-all acts on every message, so it asks only for confirmation, with no
            // selection check.
            item = _wpMessages.Items[DeleteAll];
            item.ClientEvent = string.Format("if ({0}) {{{1}}}",
                                             Common.SetJavascriptConfirm(Resource.GetString("MsgConfirmDeleteAllMessages"), false),
                                             _wpMessages.GetDefaultClientEvent(item));

		    item = _wpMessages.Items[Reprocess];
			item.ClientEvent = string.Format("if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} " +
			                                 "else if({2}) {{{3}}}",
			                                 _chkAll.ClientID,
			                                 Resource.GetString("MsgNoMessageSelected").Escape("'"),
			                                 Common.SetJavascriptConfirm(Resource.GetString("MsgConfirmReprocessMessages"), false),
			                                 _wpMessages.GetDefaultClientEvent(item));

			item = _wpMessages.Items[Resend];
			item.ClientEvent = string.Format("if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} " +
			                                 "else if({2}) {{{3}}}",
			                                 _chkAll.ClientID,
			                                 Resource.GetString("MsgNoMessageSelected").Escape("'"),
			                                 Common.SetJavascriptConfirm(Resource.GetString("MsgConfirmResendMessages"), false),
			                                 _wpMessages.GetDefaultClientEvent(item));

			_pager.PageTextBox.Focus();

			// While the render panel's timer runs, each postback refreshes the message list.
			if (IsPostBack && RenderMailerPanel.TimerEnabled)
				RefreshPanel();
		}
		#endregion


		#region Helpers

		/// <summary>
		/// The localized key is "MessageStatus" plus the status name, so an Aborted message uses
		/// MessageStatusAborted. An aborted message with an empty sender gets its own text instead,
		/// and null gives null.
		/// </summary>
		protected static string GetStatusString(object message)
		{
			if (message == null) return null;

			Message msg = (Message)message;

			MessageStatus status = msg.Status;

			if (status == MessageStatus.Aborted && msg.Sender.Length == 0)
				return Resource.GetString("MessageAbortedEmptySender");

			return Resource.GetString("MessageStatus" + status);
		}

		protected string GetPagerCaption()
		{
			// Counts use the N0 format, so 12345 records shows with a group separator, as 12,345
			// under an English culture.
			return string.Format(Resource.GetString("MessagesInPageFmt"), _pager.RecordCount.ToString("N0"), _pager.PageCount.ToString("N0"));
		}

		/// <summary>
		/// Builds a link to file.aspx with type=folder, which that page's message export reads
		/// through msg and id. The mailing and message ids are URL-encoded, but id is copied from
		/// this request's query without re-encoding. Anything that is not a message gives null.
		/// </summary>
		protected string GetMessageUrl(object item)
		{
			if (item != null && item is Message)
			{
				Message message = (Message) item;

				return string.Format("{0}?mlg={1}&msg={2}&type=folder&id={3}", "file.aspx",
				                     HttpUtility.UrlEncode(Mailing.ID),
				                     HttpUtility.UrlEncode(message.ID.ToString()),
				                     Request.QueryString["id"]);
			}

			return null;
		}

		/// <summary>
		/// Uses the same link shape aimed at mime.aspx, and anything that is not a message gives an
		/// empty string.
		/// </summary>
		protected string GetMimeUrl(object item)
		{
			if (item != null && item is Message)
			{
				Message message = (Message) item;

				return string.Format("{0}?mlg={1}&msg={2}&type=folder&id={3}", "mime.aspx",
				                     HttpUtility.UrlEncode(Mailing.ID),
				                     HttpUtility.UrlEncode(message.ID.ToString()),
				                     Request.QueryString["id"]);
			}
			return string.Empty;
		}

		/// <summary>
		/// Reloads the whole page while the mailer is started, when there are no pages, or when the
		/// last page is shown. Otherwise only the pager is rebound and the messages update panel
		/// refreshed.
		/// </summary>
		private void RefreshPanel()
		{
			if (Common.GetCurrentMailing().Mailer.Status == MailerStatus.Started || _pager.PageCount == 0 || _pager.CurrentPage == _pager.PageCount)
				Common.ReloadPage();
			else {
				_pager.DataBind();
				MessagesPanel.Update();
			}
		}
		#endregion
	}
}
