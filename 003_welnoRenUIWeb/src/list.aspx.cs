/*
 * Shows one page of records from a mailing list and offers record actions (add, delete, delete
 * all, refresh, remove sort) and list tools (opt-in/opt-out, import, export, address and duplicate
 * checks, add or remove a column). The recordset is opened lazily and sorted from the "sort" and
 * "order" query values. The pager picks which rows are fetched. Boxed bool fields stay null until
 * first computed, then cache the answer for the request. Click handlers change the list under a
 * lock on the list manager, refresh the recordset and redirect back to the list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using welnoRen.Resources;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
	public partial class list : ProjectPageBase
	{
		protected Controls.WebPart _wpRecords;
		protected Controls.WebPart _wpTools;
		protected WelnorenPager _pager;
		protected Repeater _rpt;
		protected welnoRen.UI.Web.Controls.SelectAllCheckBox _chkAll;

		protected DataTable _dataTable;
		protected Recordset _recordset;
		protected object _canUpdate;
		protected object _isSorted;
		protected string _sortField;
		protected string _cssClass = "rptitem";

		protected const string Add = "add";
		protected const string Delete = "delete";
		protected const string DeleteAll = "deleteall";
		protected const string Refresh = "refresh";
		protected const string RemoveSort = "removesort";
		protected const string OptInOptOut = "optinoptout";
		protected const string ImportReceivers = "importreceivers";
		protected const string ExportReceivers = "exportreceivers";
		protected const string CheckAddresses = "checkaddresses";
		protected const string CheckDuplicates = "checkduplicates";
		protected const string AddColumn = "addcolumn";
		protected const string RemoveColumn = "removecolumn";

		protected string SortField
		{
			get
			{
				if (this._sortField == null)
				{
					// Read from the query string once. If "sort" is absent the value stays null
					// and IsSorted is false.
					this._sortField = HttpUtility.UrlDecode(Request.QueryString["sort"]);
				}
				return this._sortField;
			}
		}

		protected bool IsSorted
		{
			get
			{
				if (this._isSorted == null)
				{
					// Sorting counts only when the named field exists in the list. This calls
					// List, which may be opening the recordset at that moment. _recordset is
					// already assigned by then, so the nested call returns it and does not
					// recurse.
					this._isSorted = !string.IsNullOrEmpty(SortField) && List.Fields[this.SortField] != null;
				}
				return (bool)this._isSorted;
			}
		}

		protected Recordset List
		{
			get
			{
				if (this._recordset == null)
				{
					try
					{
						this._recordset = Mailing.ListManager.GetMilList(this.ProjectList.MailingList);

						if (IsSorted)
						{
							// Only an "order" of "desc", in any letter case, sorts descending. A
							// missing or other value sorts ascending.
							bool ascending = (string.Compare(Request.QueryString["order"], "desc", true) != 0);

							try
							{
								this._recordset.Sort(this.SortField, ascending);
							}
							catch (System.Runtime.InteropServices.COMException)
							{
								// Just ignore when field type ain't support it.
							}
						}
					}
					catch (System.Threading.ThreadAbortException)
					{ }
					catch (Exception ex)
					{
						Common.RedirectError(ex);
					}
				}
				return this._recordset;
			}
		}

		protected bool CanUpdate
		{
			get
			{
				if (_canUpdate == null)
				{
					// Cached after the first call. The user needs the modify right and the
					// recordset must allow updates.
					_canUpdate = this.Security.ModifyMailings && this.List.CanUpdate;
				}
				return (bool)_canUpdate;
			}
		}

		protected DataRowCollection Rows
		{
			get
			{
				try
				{
					if (this._dataTable == null)
					{
						// Fetches only the rows between the pager's first and last record, once
						// per request.
						this._dataTable = this.List.GetRecords(this._pager.FirstRecord, this._pager.LastRecord);
					}
				}
				catch (Exception ex)
				{
					try
					{
						string listName = (this.ProjectList.MailingList != null) ? this.ProjectList.MailingList.Name : string.Empty;

						// A failed fetch is rethrown as an ApplicationException whose message
						// names the list, or uses an empty name when there is no mailing list, and
						// includes the original message.
						throw new ApplicationException(string.Format(Resource.GetString("ErrCannotOpenList"), listName, ex.Message));
					}
					catch (System.Threading.ThreadAbortException)
					{ }
				}
				return this._dataTable.Rows;
			}
		}

		protected Controls.WebPartItemCollection RecordsPartItems
		{
			get
			{
				Controls.WebPartItemCollection useCases = new Controls.WebPartItemCollection();

				useCases.Add(new Controls.WebPartRedirectItem(Add
					, Resource.GetString("Add")
					, Resource.GetString("AddRecordTitle")
					, Constants.Image.RecordNewIcon
					, Constants.Image.RecordNewDisabledIcon
					, this.Security.ModifyMailings && this.List.CanAddNew));
				// Delete and Delete All share one enabled flag: modify right, delete support and
				// at least one record.
				bool enabled = this.Security.ModifyMailings && this.List.CanDelete && this.List.Count > 0;
				Controls.WebPartItem wpDelete = new Controls.WebPartItem(Delete
					, Resource.GetString("Delete")
					, Resource.GetString("DeleteRecordTitle")
					, Constants.Image.RecordDeleteIcon
					, Constants.Image.RecordDeleteDisabledIcon
					, enabled);
				useCases.Add(wpDelete);
				Controls.WebPartItem wpDeleteAll = new Controls.WebPartItem(DeleteAll
					, Resource.GetString("DeleteAll")
					, Resource.GetString("DeleteAllRecordTitle")
					, Constants.Image.RecordDeleteIcon
					, Constants.Image.RecordDeleteDisabledIcon
					, enabled);
				useCases.Add(wpDeleteAll);

				useCases.Add(new Controls.WebPartItem(Refresh
					, Resource.GetString("Refresh")
					, Resource.GetString("RefreshRecordsTitle")
					, Constants.Image.RefreshIcon
					, Constants.Image.RefreshDisabledIcon));
				useCases.Add(new Controls.WebPartItem(RemoveSort
					, Resource.GetString("RemoveSort")
					, Resource.GetString("RemoveSortTitle")
					, Constants.Image.RemoveSortIcon
					, Constants.Image.RemoveSortDisabledIcon
					, this.IsSorted));

				return useCases;
			}
		}

		protected Controls.WebPartItemCollection ToolsPartItems
		{
			get
			{
				Controls.WebPartItemCollection useCases = new Controls.WebPartItemCollection();

				try
				{
					// Opt-in/opt-out needs a receivers list that can delete records, and either a
					// single channel or a selected email channel.
					bool optInOptOut = this.Security.ModifyMailings
						&& this.List.CanDelete
						&& this.ProjectList.MailingList is ReceiversList
						&& (this.ProjectList.MailingList.Channels.Count == 1 || this.ProjectList.MailingList.Channels[ChannelType.Email].Selected);

					useCases.Add(new Controls.WebPartRedirectItem(OptInOptOut
						, Resource.GetString("OptInOptOut")
						, Resource.GetString("OptInOptOutTitle")
						, Constants.Image.RedirectMessageIcon
						, Constants.Image.RedirectMessageDisabledIcon
						, optInOptOut));

					useCases.Add(new Controls.WebPartRedirectItem(ImportReceivers
						, Resource.GetString("ImportReceiversLbl")
						, Resource.GetString("ImportReceiversTitle")
						, Constants.Image.ImportIcon
						, Constants.Image.ImportDisabledIcon
						, this.Security.ModifyMailings && List.CanAddNew));

					useCases.Add(new Controls.WebPartItem(ExportReceivers
						, Resource.GetString("ExportListLbl")
						, Resource.GetString("ExportListTitle")
						, Constants.Image.ExportIcon
						, Constants.Image.ExportDisabledIcon
						, List.Count > 0));

					// Checking addresses needs at least one record. Checking duplicates needs at
					// least two, since one record cannot have a duplicate.
					useCases.Add(new Controls.WebPartRedirectItem(CheckAddresses
						, Resource.GetString("VerifyAddressesLbl")
						, Resource.GetString("VerifyAddressesTitle")
						, Constants.Image.MessageIcon
						, Constants.Image.MessageDisabledIcon
						, this.Security.ModifyMailings && this.List.CanUpdate && this.List.Count > 0));

					useCases.Add(new Controls.WebPartRedirectItem(CheckDuplicates
						, Resource.GetString("CheckDuplicatesLbl")
						, Resource.GetString("CheckDuplicatesTitle")
						, Constants.Image.ListDuplicateIcon
						, Constants.Image.ListDuplicateDisabledIcon
						, this.Security.ModifyMailings && this.List.CanUpdate && this.List.Count > 1));

					// Enable to change structure of the list, getting or calculating existing or new fields.
					bool permitModify = (this.Security.ModifyMailings
						&& (this.ProjectList.MailingList is BlackList
						|| !((ReceiversList)this.ProjectList.MailingList).UseScript));

					// Column changes are allowed for a BlackList, or otherwise for a list without
					// UseScript. Any list that is not a BlackList is cast to ReceiversList.
					useCases.Add(new Controls.WebPartRedirectItem(AddColumn
						, Resource.GetString("AddColumnLbl")
						, Resource.GetString("AddColumnTitle")
						, Constants.Image.ColumnAddIcon
						, Constants.Image.ColumnAddDisabledIcon
						, permitModify));
					useCases.Add(new Controls.WebPartRedirectItem(RemoveColumn
						, Resource.GetString("RemoveColumnLbl")
						, Resource.GetString("RemoveColumnTitle")
						, Constants.Image.ColumnRemoveIcon
						, Constants.Image.ColumnRemoveDisabledIcon
						, permitModify));

				}
				catch (System.Threading.ThreadAbortException)
				{ }

				return useCases;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			try
			{
				base.OnLoad(e);

				if (IsPostBack)
				{
					// Rebinding on postback recreates the repeater rows and the select-all
					// checkbox before the toolbar click handlers read them.
					this.DataBind();
				}
			}
			catch (Exception ex)
			{
				Common.RedirectError(ex);
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			Controls.WebPartItem wpDelete = this._wpRecords.Items[Delete];
			// Delete first requires a selected record, then the expression from
			// SetJavascriptConfirm, and only then runs the default post event.
			wpDelete.ClientEvent = string.Format(
				"if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else if({2}) {{{3}}}"
					, this._chkAll.ClientID
					, ActivePlus.Text.StringUtility.Escape(Resource.GetString("MsgNoRecordSelected"), "'")
					, Common.SetJavascriptConfirm(Resource.GetString("MsgConfirmDeleteRecords"), false)
					, this._wpRecords.GetDefaultClientEvent(wpDelete));

			Controls.WebPartItem wpDeleteAll = this._wpRecords.Items[DeleteAll];
			wpDeleteAll.ClientEvent = string.Format(
				"if ({0} && {1}) {{{2}}}"
					, Common.SetJavascriptConfirm(Resource.GetString("MsgConfirmDeleteAllRecords"), false)
					, Common.SetJavascriptConfirm(Resource.GetString("MsgConfirmDeleteAllRecordsLast"), false)
					, this._wpRecords.GetDefaultClientEvent(wpDeleteAll));

			this._pager.PageTextBox.Focus();
		}

		#region Auxiliary methods

		protected string GetProjectPreviewUrl(object index)
		{
			// The preview link gets the row's position in the whole list as "p" and passes on the
			// current "listname" query value.
			string url = ProjectPreview.BuildUrl(null, "p", this.RecordPosition(index).ToString(), "listname", Request.QueryString["listname"]);

			return url;
		}

		/// <summary>
		/// Turns a 0-based row index on the current page into a 1-based position in the whole list.
		/// For example, index 2 on page 3 with 20 rows per page gives 2 + 2*20 + 1 = 43.
		/// </summary>
		protected int RecordPosition(object index)
		{
			return (int)index + (this._pager.CurrentPage - 1) * this._pager.PageSize + 1;
		}

		protected string GetPagerCaption()
		{
			return string.Format(Resource.GetString("ReceiversInPageFmt"), this._pager.RecordCount, this._pager.PageCount);
		}
		#endregion

		#region Event handlers

		protected void _rpt_ItemCreated(object sender, RepeaterItemEventArgs e)
		{
			switch (e.Item.ItemType)
			{
				case ListItemType.Header:
					// The select-all checkbox lives in the header template, so it is captured when
					// the header is created and then used by OnPreRender and the delete handler.
					this._chkAll = e.Item.FindControl("_chkAll") as welnoRen.UI.Web.Controls.SelectAllCheckBox;
					break;
			}
		}

		protected void _rptRows_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			switch (e.Item.ItemType)
			{
				case ListItemType.Item:
					this._cssClass = "rptaltitem";
					break;
				case ListItemType.AlternatingItem:
					this._cssClass = "rptitem";
					break;
			}
		}

		protected void _wpRecords_Click(object sender, welnoRen.UI.Web.Controls.WebPartClickEventArgs e)
		{
			try
			{
				switch (e.ClickedItem)
				{
					case Add:
						Response.Redirect(this.ProjectList.BuildUrl("record.aspx"
							, "mode", Add));
						break;
					case Delete:
						// Locking on the shared list manager keeps the delete-and-refresh sequence
						// of concurrent requests in this process from interleaving.
						lock (Mailing.ListManager)
						{
							if (this._chkAll.SelectedValues.Count > 0)
							{
								// Reversing the selection means that, when the values are in
								// ascending order, the highest position is deleted first and lower
								// positions still point at the right records.
								this._chkAll.SelectedValues.Reverse();

								foreach (int index in this._chkAll.SelectedValues)
								{
									this.List.Position = index;
									this.List.Delete();
								}
							}
							// After deleting, the recordset is reloaded from the manager and the
							// project preview is refreshed, so later reads see the new contents.
							this._recordset = Mailing.ListManager.RefreshList(this.ProjectList.MailingList);

							ProjectPreview.Refresh();
						}
						break;
					case DeleteAll:
						lock (Mailing.ListManager)
						{
							this.List.DeleteAll();
							this._recordset = Mailing.ListManager.RefreshList(this.ProjectList.MailingList);

							ProjectPreview.Refresh();
						}
						break;
					case Refresh:
						lock (Mailing.ListManager)
						{
							// The extra true argument is passed only by Refresh and Remove Sort.
							this._recordset = Mailing.ListManager.RefreshList(this.ProjectList.MailingList, true);
						}
						break;
					case RemoveSort:
						this.ProjectList.RemoveSort();

						// Remove Sort clears the project list's sort and then continues into the
						// Refresh case, which reloads the list.
						goto case Refresh;
				}
				// Every case that does not redirect earlier ends by reloading the list. Redirect
				// aborts the thread, and that abort is rethrown rather than shown as an error.
				Response.Redirect(this.ProjectList.BuildUrl("."));
			}
			catch (System.Threading.ThreadAbortException)
			{ throw; }
			catch (Exception ex)
			{
				Common.RedirectError(ex);
			}
		}

		protected void _wpTools_Click(object sender, Controls.WebPartClickEventArgs e)
		{
			try
			{
				switch (e.ClickedItem)
				{
					case OptInOptOut:
						Response.Redirect(this.ProjectList.BuildUrl("optinoptout.aspx"));

						break;
					case ExportReceivers:
						{
							// The export writes a file, reads it into memory and deletes it before
							// the download starts. The download is named after the project list
							// with an .mdb extension, and the page is then reloaded.
							string filePath = List.ExportTo(this.ProjectList.MailingList);
							byte[] content = System.IO.File.ReadAllBytes(filePath);

							System.IO.File.Delete(filePath);
							ActivePlus.Web.WebUtility.Download(content, this.ProjectList.Name + ".mdb");
							Common.ReloadPage();
							break;
						}
					case CheckAddresses:
						Response.Redirect(this.ProjectList.BuildUrl("listcheckaddr.aspx"));
						break;
					case CheckDuplicates:
						Response.Redirect(this.ProjectList.BuildUrl("listcheckdupl.aspx"));
						break;
					case ImportReceivers:
						Controls.DataSourceWizardBase dsWizard = new Controls.DataSourceWizardBase();
						string nextPage = ProjectList.BuildUrl("importreceiverscongratulations.aspx");

						// Starts the data source wizard for an import. The current URL and the
						// congratulations page are given to the container, and MoveFirst opens its
						// first step.
						dsWizard.CurrentContainer = new DataSourceWizardContainer(DataSourceWizardEntry.ImportData
							, Request.RawUrl
							, DataSourceWizardBase.GetDataSourceWizardProvidersUrl(), nextPage);

						dsWizard.MoveFirst();
						break;
					case AddColumn:
						Response.Redirect(this.ProjectList.BuildUrl("listaddcolumn.aspx"));
						break;
					case RemoveColumn:
						Response.Redirect(this.ProjectList.BuildUrl("listdeletecolumn.aspx"));
						break;
				}
			}
			catch (System.Threading.ThreadAbortException)
			{ throw; }
			catch (Exception ex)
			{
				Common.RedirectError(ex);
			}
		}
		#endregion
	}
}
