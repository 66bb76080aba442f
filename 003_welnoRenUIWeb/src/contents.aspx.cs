/*
 * Lists a mailing's contents in a repeater and lets the user reorder, delete or exclude them.
 * Every change goes into working state from the base class (CurrentContents, ContentsToDelete,
 * ContentsToExclude) and is written to the mailing only when Save is pressed. The move and
 * web-part handlers edit that working list, set CurrentContentsDirty and call
 * KeepContentsAndReloadPage. SaveButton_Click then applies the exclusions, assigns the reordered
 * list, saves, and deletes the files of removed file contents. ItemDataBound decides per row
 * whether the move links show, and OnPreRender gives the Delete item a client script that either
 * deletes or posts back as an exclude.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using welnoRen.Common;
using welnoRen.Web;
using welnoRen.Model.Contents;
using welnoRen.Projects.Files;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;
using welnoRen.DAL;

using ActivePlus.Web.Controls;

using Content = welnoRen.Model.Contents.Content;

namespace welnoRen.UI.Web
{
	public class contents : ContentsBase
	{
		protected welnoRen.UI.Web.Controls.WebPart _wpContents;
		protected Repeater _rptContents;
		protected SaveBar _sb;
		protected ActivePlus.Web.Controls.SelectAllCheckBox _chkAll;

		/// <summary>
		/// Keys for the web part items and postback arguments. Exclude has no menu item of its own
		/// and is reached only through the postback built in OnPreRender.
		/// </summary>
		protected const string Add = "add";
		protected const string Delete = "delete";
		protected const string Exclude = "exclude";

		/// <summary>
		/// Format slots: {0} select-all checkbox id, {1} no-selection message, {2} confirm
		/// expression, {3} the Delete item's default client event, {4} a postback carrying Exclude.
		/// When a file content is selected and {2} is true, the script deletes; otherwise it
		/// excludes. Doubled braces are literal braces for string.Format.
		/// </summary>
		public const string DeleteWebPartFmt = @"if (!AP_SelectCheckBox_IsASelectedCheckBox(""{0}"")) {{
	alert(""{1}"");
}} else {{
	if(IsThereAFileContentSelected() && {2}) {{
		{3};
	}} else {{
		{4};
	}}
}}
";

		/// <summary>
		/// Toggled at the end of each ItemDataBound call: after an Item row it becomes rptaltitem,
		/// after an AlternatingItem row it becomes rptitem.
		/// </summary>
		protected string _sClass = "rptitem";

		/// <summary>
		/// Returns DateTime.MinValue when o is null or not a Content, so binding never fails on odd
		/// rows.
		/// </summary>
		protected DateTime GetContentDate (object o)
		{
			Content content = o as Content;
			return content != null ? content.GetLastWriteTime (Mailing) : DateTime.MinValue;
		}

		/// <summary>
		/// True once two non-message-body contents are found anywhere in the list. The flag never
		/// resets, so they need not be adjacent: [file, body, file] sets the flag at index 0, skips
		/// index 1 and returns at index 2. An empty list or a single file gives false.
		/// </summary>
		protected bool DisplayMoveTable {
			get {
				bool bPreviousIsFile = false;

				for (int i = 0; i < CurrentContents.Count; i++) {
					Content c = CurrentContents [i];
					if (!c.MessageBody && bPreviousIsFile == false)
						bPreviousIsFile = true;
					else if (!c.MessageBody && bPreviousIsFile == true)
						return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Both items need ModifyMailings, and Delete also needs at least one project content; a
		/// null ProjectContents counts as zero. A ThreadAbortException is swallowed and whatever
		/// was added so far is returned.
		/// </summary>
		protected WebPartItemCollection ContentsPartItems {
			get {
				WebPartItemCollection w = new WebPartItemCollection ();

				try {
					int nContents = ProjectContents == null ? 0 : ProjectContents.Contents.Count;
					w.Add (new WebPartRedirectItem (Add, Resource.GetString ("Add"), Resource.GetString ("AddContentTitle"), Constants.Image.ContentsIcon, Constants.Image.ContentsDisabledIcon, Security.ModifyMailings));
					WebPartItem itemDelete = new WebPartItem (Delete, Resource.GetString ("Delete"), Resource.GetString ("DeleteContentTitle"), Constants.Image.DeleteIcon, Constants.Image.DeleteDisabledIcon, Security.ModifyMailings && nContents > 0);
					w.Add (itemDelete);
				} catch (System.Threading.ThreadAbortException) {
				}

				return w;
			}
		}

		protected void _rptContents_ItemDataBound (object sender, RepeaterItemEventArgs e)
		{
			ListItemType nItemType = e.Item.ItemType;
			int nItemIndex = e.Item.ItemIndex;
			if (nItemType == ListItemType.Header) {
				// The header row supplies the select-all checkbox that the Delete and Exclude
				// handlers and OnPreRender read.
				_chkAll = e.Item.FindControl ("_chkAll") as welnoRen.UI.Web.Controls.SelectAllCheckBox;
			} else if (nItemType == ListItemType.Item || nItemType == ListItemType.AlternatingItem) {
				MoveTable mt = e.Item.FindControl ("_mt") as MoveTable;
				if (mt != null) {
					SetMoveUpVisible (e.Item, mt.MoveUpLink);
					SetMoveDownVisible (e.Item, mt.MoveDownLink);

					// Handlers are attached only to links still visible after the checks.
					// ClickParam carries the row index, which the click handler parses back.
					if (mt.MoveUpLink.Visible) {
						mt.MoveUpLink.Click += new LinkClickEventHandler (_lnkMoveUp_Click);
						mt.MoveUpLink.ClickParam = nItemIndex.ToString ();
					}
					if (mt.MoveDownLink.Visible) {
						mt.MoveDownLink.Click += new LinkClickEventHandler (_lnkMoveDown_Click);
						mt.MoveDownLink.ClickParam = nItemIndex.ToString ();
					}
				}

				_sClass = nItemType == ListItemType.Item ? "rptaltitem" : "rptitem";
			}
		}



		/// <summary>
		/// Moves the entry at the posted row index within the working list only. The mailing is
		/// unchanged until Save.
		/// </summary>
		protected void _lnkMoveUp_Click (object sender, LinkClickEventArgs e)
		{
			try {

				CurrentContents.MoveUp (Int32.Parse (e.Param));
				CurrentContentsDirty = true;
				KeepContentsAndReloadPage ();

			} catch (System.Threading.ThreadAbortException) {
			} catch (Exception ex) {
				// ThreadAbortException comes from the redirect inside the reload and is ignored;
				// any other failure goes to the error page.
				Common.RedirectError (ex);
			}
		}

		protected void _lnkMoveDown_Click (object sender, LinkClickEventArgs e)
		{
			try {

				CurrentContents.MoveDown (Int32.Parse (e.Param));
				CurrentContentsDirty = true;
				KeepContentsAndReloadPage ();

			} catch (System.Threading.ThreadAbortException) {
			} catch (Exception ex) {
				Common.RedirectError (ex);
			}
		}

		protected void _wpContents_Click (object sender, WebPartClickEventArgs e)
		{
			try {
				string sClickedItem = e.ClickedItem;

				switch (sClickedItem) {
				case Add:
					Response.Redirect (ProjectContents.BuildUrl ("contentadd.aspx", true));
					break;
				case Delete:
					// Each checkbox value is used as the key into CurrentContents. A selected file
					// content is queued both for file deletion and for exclusion; any other
					// content is only excluded.
					foreach (string value in _chkAll.SelectedValues) {
						Content c = CurrentContents [value];
						if (c is FileContent)
							ContentsToDelete.Add (c);
						ContentsToExclude.Add (c);
						CurrentContents.Remove (value);
						CurrentContentsDirty = true;
					}
					// The page reloads even when nothing was selected.
					KeepContentsAndReloadPage ();
					break;
				case Exclude:
					foreach (string value in _chkAll.SelectedValues) {
						Content c = CurrentContents [value];
						ContentsToExclude.Add (c);
						CurrentContents.Remove (value);
						CurrentContentsDirty = true;
					}

					KeepContentsAndReloadPage ();
					break;
				default:
					break;
				}

			} catch (System.Threading.ThreadAbortException) {
			} catch (Exception ex) {
				Common.RedirectError (ex);
			}
		}

		static void CancelButton_Click (object sender, EventArgs e)
		{
			Common.ReloadPage ();
		}

		/// <summary>
		/// The order matters. File names are taken from the mailing before it changes, excluded
		/// entries are removed by name, the working list replaces the mailing's list, and Save
		/// runs. Files are deleted only after Save returns, so a failed save jumps to the error
		/// page with the files still in place.
		/// </summary>
		void SaveButton_Click (object sender, EventArgs e)
		{
			try {
				IList<string> contentsToDelete = new List<string> ();

				foreach (Content c in ContentsToDelete)
					contentsToDelete.Add (c.GetVirtualFileName (Mailing));
				foreach (Content c in ContentsToExclude)
					Mailing.Contents.Remove (c.Name);
				// The working list, in its new order, becomes the mailing's.
				Mailing.Contents = CurrentContents;

				Mailing.Save ();
				if (contentsToDelete.Count > 0)
					Common.GetUncachedCurrentMailing ().DeleteFilesOrFolders (contentsToDelete);

				ProjectPreview.Refresh ();

				Common.ReloadPage ();
			} catch (System.Threading.ThreadAbortException) {
			} catch (Exception ex) {
				Common.RedirectError (ex);
			}
		}

		/// <summary>
		/// index is the boxed int row index from binding. When it is past the end of the selected
		/// project item's children, the result is null: with 3 children, index 3 gives null.
		/// Otherwise the child is cast to ProjectContent and the URL is built with the extra pair
		/// tab, prop.
		/// </summary>
		protected static string GetPropertiesUrl (object index)
		{
			int n = (int)index;
			ProjectItemList items = ProjectItemManager.Current.Selected.Children;
			if (items.Count <= n)
				return null;

			return ((ProjectContent)items [n]).BuildUrl ("contentproperties.aspx", new string [] { "tab", "prop" });
		}
		/// <summary>
		/// Same bounds rule as GetPropertiesUrl, but builds the content's default URL.
		/// </summary>
		protected static string GetEditUrl (object index)
		{
			int n = (int)index;
			ProjectItemList items = ProjectItemManager.Current.Selected.Children;
			if (items.Count <= n)
				return null;

			return ((ProjectContent)items [n]).BuildUrl (null);
		}

		/// <summary>
		/// Builds a comma-separated list of getElementById expressions for the row checkboxes of
		/// file contents whose FileName does not start with a double backslash. It relies on
		/// repeater rows lining up with CurrentContents by ItemIndex. For rows [file a.pdf, message
		/// body, file \\x\b], only row 0 is listed. The result is empty when no row matches.
		/// </summary>
		protected string BuildNonHttpJsArray ()
		{
			StringBuilder sb = new StringBuilder ();
			foreach (RepeaterItem item in _rptContents.Items) {
				if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem) {
					Content c = CurrentContents [item.ItemIndex];
					if (c is FileContent && !c.FileName.StartsWith (@"\\")) {
						welnoRen.UI.Web.Controls.SelectCheckBox cb = (welnoRen.UI.Web.Controls.SelectCheckBox)item.FindControl ("_chk");
						if (sb.Length > 0)
							sb.Append (',');
						sb.Append (string.Format ("document.getElementById('{0}')", cb.ClientID));
					}
				}
			}
			return sb.ToString ();
		}

		protected override void OnInit (EventArgs e)
		{
			base.OnInit (e);

			// Save bar handlers are wired in OnInit so they are in place before postback events
			// are raised.
			_sb.CancelButton.Click += new EventHandler (CancelButton_Click);
			_sb.SaveButton.Click += new EventHandler (SaveButton_Click);
		}

		protected override void OnLoad (EventArgs e)
		{
			base.OnLoad (e);
			// Rebinding on postback recreates the rows, and the move-link handlers attached while
			// binding, before click events run.
			if (IsPostBack)
				DataBind ();
		}

		protected override void OnPreRender (EventArgs e)
		{
			base.OnPreRender (e);
			WebPartItem wpItemDelete = _wpContents.Items [Delete];
			wpItemDelete.ClientEvent = string.Format (DeleteWebPartFmt, _chkAll.ClientID, Resource.GetString ("MsgNoContentSelected"), Common.SetJavascriptConfirm (Resource.GetString ("MsgConfirmDeleteContents"), false), _wpContents.GetDefaultClientEvent (wpItemDelete), Page.ClientScript.GetPostBackEventReference (_wpContents, Exclude));

			_chkAll.Focus ();
		}

		#region Private Methods

		/// <summary>
		/// Hides the up link without the modify right, on the first row, for non-Content data, and
		/// when this row or the one above is a message body. File contents therefore never move
		/// across a message body. It only ever hides the link and never makes it visible.
		/// </summary>
		void SetMoveUpVisible (RepeaterItem item, Control lnkUp)
		{
			Content itemContent = item.DataItem as Content;
			int nIndex = item.ItemIndex;
			Content prevContent = GetPreviousContent (item);

			if (!Security.ModifyMailings || nIndex == 0 || itemContent == null || itemContent.MessageBody || prevContent == null || prevContent.MessageBody)
				lnkUp.Visible = false;
		}

		/// <summary>
		/// Mirror of SetMoveUpVisible: hides the down link on the last row or next to a message
		/// body.
		/// </summary>
		void SetMoveDownVisible (RepeaterItem item, Control lnkDown)
		{
			Content itemContent = item.DataItem as Content;
			int nIndex = item.ItemIndex;
			Content nextContent = GetNextContent (item);

			if (!Security.ModifyMailings || nIndex == CurrentContents.Count - 1 || itemContent == null || itemContent.MessageBody || nextContent == null || nextContent.MessageBody)
				lnkDown.Visible = false;
		}

		Content GetNextContent (RepeaterItem item)
		{
			// Returns null on the last row, which SetMoveDownVisible treats as "cannot move down".
			return item.ItemIndex == CurrentContents.Count - 1 ? null : CurrentContents [item.ItemIndex + 1];
		}

		Content GetPreviousContent (RepeaterItem item)
		{
			return item.ItemIndex > 0 ? CurrentContents [item.ItemIndex - 1] : null;
		}

		#endregion Private Methods

	}

}
