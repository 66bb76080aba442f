/*
 * Edits a mailing list's properties. On postback, OnLoad copies the form into CurrentList before
 * any event handler runs. Save then validates the list, stores it under the name it was loaded
 * with, optionally updates incoming message rules, saves, and redirects using the new name. Edits
 * to the SQL, connection string, shared list or channel order mark the list dirty and redirect
 * back here through KeepMailingListAndRedirect. The lazy Fields, PredefinedQueries and SharedLists
 * collections feed the drop-downs. OnPreRender wires client scripts for name validation, dirty
 * tracking and the rule-rename confirm.
 */
using welnoRen.Model.Data;
using System.Collections.Generic;
using welnoRen.Model;

namespace welnoRen.UI.Web {
	public class listproperties : Controls.ListPropertiesBase {
		protected welnoRen.UI.Web.Controls.WebPart _wpProp;
		protected System.Web.UI.WebControls.HiddenField hfRules;
		protected System.Web.UI.HtmlControls.HtmlInputHidden _ihDirty;
		protected ActivePlus.Web.Controls.ImageCheckBox _chkEnabled;
		protected System.Web.UI.WebControls.TextBox _txtListName;
		protected System.Web.UI.WebControls.HiddenField _ihPassword;
		protected System.Web.UI.WebControls.TextBox _txtConnectionString;
		protected System.Web.UI.WebControls.TextBox _txtSqlQuery;
		protected System.Web.UI.HtmlControls.HtmlGenericControl _spaPredefined;
		protected System.Web.UI.WebControls.DropDownList _ddlPredefined;
		protected System.Web.UI.WebControls.DropDownList _ddlSharedLists;
		protected _channels _rptChannels;
		protected System.Web.UI.WebControls.DropDownList _ddlEmail;
		protected System.Web.UI.WebControls.TextBox _txtEmail;
		protected System.Web.UI.WebControls.Label _lblEmailOptional;
		protected System.Web.UI.WebControls.DropDownList _ddlSms;
		protected System.Web.UI.WebControls.TextBox _txtSms;
		protected System.Web.UI.WebControls.Label _lblSmsOptional;
		protected System.Web.UI.WebControls.DropDownList _ddlFirstName;
		protected System.Web.UI.WebControls.TextBox _txtFirstName;
		protected System.Web.UI.WebControls.DropDownList _ddlLastName;
		protected System.Web.UI.WebControls.TextBox _txtLastName;
		protected ActivePlus.Web.Controls.ImageCheckBox _chkGlobalScript;
		protected Controls.SaveBar _sb;

		private System.Web.UI.WebControls.ListItemCollection _fields;
		private System.Web.UI.WebControls.ListItemCollection _predefinedQueries;
		private System.Web.UI.WebControls.ListItemCollection _sharedLists;

		protected System.Collections.Generic.IEnumerable<welnoRen.Model.List> _mailingLists;
		/// <summary>
		/// Built once per page instance. A Receivers project reads ReceiversLists and every other
		/// type reads BlackLists, each taken through ToArray on first access.
		/// </summary>
		protected System.Collections.Generic.IEnumerable<welnoRen.Model.List> MailingLists {
			get {
				if (_mailingLists == null) {
					bool rIsDefaultProvider = (ProjectLists.ListType == welnoRen.Model.ListType.Receivers);

					_mailingLists = rIsDefaultProvider ? (System.Collections.Generic.IEnumerable<welnoRen.Model.List>) ProjectLists.ReceiversLists.ToArray() :
						(System.Collections.Generic.IEnumerable<welnoRen.Model.List>) ProjectLists.BlackLists.ToArray();
				}
				return _mailingLists;
			}
		}
		/// <summary>
		/// Filled with a table name quoted by GetQuotedValue to make one predefined query per
		/// table.
		/// </summary>
		private const string SqlFmt = "SELECT * FROM {0}";
		/// <summary>
		/// Client call that toggles an optional label. SetChkScript fills the placeholder with the
		/// label's ClientID.
		/// </summary>
		private const string OptVisibleFmt = "setOptionalVisible(this, \"{0}\");";
		/// <summary>
		/// Key of the change-data-source item; _wpProp_Click compares the clicked item against it.
		/// </summary>
		protected const string DataSourceWizard = "dsw";
		internal static string Url {
			get {
				// When a tab is selected, its name is added as a tab parameter, so redirects come
				// back to the same tab.
				TabItem tab = TabItemList.Current.Selected;
				if (tab != null)
					return Common.UrlResolve(ProjectItemManager.Current.Selected.BuildUrl(
						"listproperties.aspx", "tab", tab.Name));
				else
					return Common.UrlResolve(ProjectItemManager.Current.Selected.BuildUrl(
						"listproperties.aspx"));
			}
		}

		protected Controls.WebPartItemCollection ListPropertiesItems {
			get {
				Controls.WebPartItemCollection items = new Controls.WebPartItemCollection();
				// The collection holds a single redirect item that starts the data source wizard,
				// passed with Security.ModifyMailings.
				items.Add(new Controls.WebPartRedirectItem(DataSourceWizard,
					welnoRen.Resources.Resource.GetString("ChangeDataSource"),
					welnoRen.Resources.Resource.GetString("ChangeDataSourceTitle"),
					welnoRen.UI.Web.Constants.Image.WizardIcon, welnoRen.UI.Web.Constants.Image.WizardIcon, Security.ModifyMailings));
				return items;
			}
		}
		protected System.Web.UI.WebControls.ListItemCollection Fields {
			get {
				// Built once. The first entry is a please-select item with an empty value,
				// followed by one entry per recordset field, using the field name as both text and
				// value. If reading the recordset throws, the collection is replaced by an empty
				// one that has no placeholder.
				if (_fields == null) {
					_fields = new System.Web.UI.WebControls.ListItemCollection();
					try {
						Recordset rs = CurrentRecordset;
						_fields.Add(new System.Web.UI.WebControls.ListItem(
							welnoRen.Resources.Resource.GetString("ListUpdPleaseSelect"), string.Empty));
						foreach(welnoRen.Model.Field @field in rs.Fields) {
							_fields.Add(new System.Web.UI.WebControls.ListItem(@field.Name, @field.Name));
						}
					}
					catch(System.Exception) {
						_fields = new System.Web.UI.WebControls.ListItemCollection();
					}
				}
				return _fields;
			}
		}
		protected System.Web.UI.WebControls.ListItemCollection PredefinedQueries {
			get {
				if (_predefinedQueries == null) {
					try {
						_predefinedQueries = new System.Web.UI.WebControls.ListItemCollection();
						DatabaseInfo rDatabase = CurrentContainer.Database;
						// With no database info the collection stays empty, with no placeholder.
						// Otherwise each table adds a SELECT * query.
						if (rDatabase == null)
							return _predefinedQueries;
						_predefinedQueries.Add(new System.Web.UI.WebControls.ListItem(
								welnoRen.Resources.Resource.GetString("ListUpdPleaseSelect"), string.Empty));
						foreach(Table table in rDatabase.Tables.Values) {
							_predefinedQueries.Add(new System.Web.UI.WebControls.ListItem(
									table.Name, string.Format(SqlFmt, rDatabase.GetQuotedValue(table.Name))));
						}
					}
					catch(System.Threading.ThreadAbortException) {  } // SwallowThreadAbortException
					catch(System.Exception) {
						// On failure, a new empty collection is returned for this call.
						return new System.Web.UI.WebControls.ListItemCollection();
					}
				}
				return _predefinedQueries;
			}
		}
		protected System.Web.UI.WebControls.ListItemCollection SharedLists {
			get {
				if (_sharedLists == null) {
					_sharedLists = new System.Web.UI.WebControls.ListItemCollection();
					// If the current list's source is not among the account's shared names
					// (compared ignoring case), it is listed first with a no-longer-available
					// suffix so it can still be selected. For example, source Old with shared
					// names A and B gives Old plus the suffix, then A, then B.
					List<string> rLists = Mailing.Account.GetSharedListNames();
					string rListProvider = CurrentList.GetSource(Mailing);

					bool rSharedList = false;
					foreach (string rSharedListName in rLists) {
						if (string.Compare(rSharedListName, rListProvider, true) == 0) {
							rSharedList = true;
							break;
						}
					}
					if (!rSharedList) {
						_sharedLists.Add(new System.Web.UI.WebControls.ListItem(
							rListProvider + welnoRen.Resources.Resource.GetString("DatasourceSharedListNoLongerAvailable"), rListProvider));
					}
					foreach (string rSharedListName in rLists) {
						_sharedLists.Add(new System.Web.UI.WebControls.ListItem(rSharedListName, rSharedListName));
					}
				}
				return _sharedLists;
			}
		}

	
		protected void _wpProp_Click(object sender, welnoRen.UI.Web.Controls.WebPartClickEventArgs e) {
			try {
				switch(e.ClickedItem) {
					case DataSourceWizard:
						// This page is given to the wizard as its return URL. The list's name,
						// enabled flag, bindings and columns are copied into the container so the
						// wizard starts from the present values.
						CurrentContainer.SetPages(DataSourceWizardEntry.ReceiversList, Url,
							GetDataSourceWizardProvidersUrl(),
							GetListCongratulationsUrl());
						// InitialName and Name both start as the list's current name.
						CurrentContainer.InitialName = CurrentContainer.Name = CurrentList.Name;
						CurrentContainer.Enabled = CurrentList.Enabled;
						CurrentContainer.Bindings = CurrentList.Bindings;
						CurrentContainer.EmailColumn = CurrentList.EmailColumn;
						CurrentContainer.SmsColumn = CurrentList.SmsColumn;
						// Only receivers lists carry first and last name columns.
						if (CurrentList is welnoRen.Model.ReceiversList) {
							welnoRen.Model.ReceiversList rList = (welnoRen.Model.ReceiversList) CurrentList;
							CurrentContainer.FirstNameColumn = rList.FirstNameColumn;
							CurrentContainer.LastNameColumn = rList.LastNameColumn;
						}
						KeepMailingListAndRedirect( CurrentContainer.FirstPage);
						break;
					default:
						break;
				}
			}
			catch(System.Threading.ThreadAbortException) {  } // SwallowThreadAbortException
			catch(System.Exception exc) {
				Common.RedirectError(exc);
			}
		}
		private void SaveButton_Click(object sender, System.EventArgs e) {
			try {
				// Validation runs first, so an invalid list goes to RedirectError before anything
				// is stored.
				CheckValidity();
				string newName = CurrentList.Name;
				// The query string holds the name the list was loaded under, and the list is
				// stored back under that key. A rename fails only when the new name differs
				// ignoring case and another list already has it. For example, news to News passes,
				// but renaming to an existing Promo throws.
				string oldName = Request.QueryString["listname"];
				if (ProjectLists.ListType == ListType.Receivers) {
					if (string.Compare(newName, oldName, true) != 0 && ProjectLists.ReceiversLists[newName] != null)
						throw new System.ApplicationException(welnoRen.Resources.Resource.GetString("ErrExistingMailingListName"));
					ProjectLists.ReceiversLists[oldName] = (ReceiversList) CurrentList;
				}
				else {
					if (string.Compare(newName, oldName, true) != 0 && ProjectLists.BlackLists[newName] != null)
						throw new System.ApplicationException(welnoRen.Resources.Resource.GetString("ErrExistingMailingListName"));
					ProjectLists.BlackLists[oldName] = (BlackList) CurrentList;
				}

				//update incoming rules
				welnoRen.Model.List rUpdatedList = ProjectList.MailingList;
				// Rules are touched only when the list has underlying rules and the client confirm
				// filled hfRules. A value that is not a boolean counts as true, so only false
				// skips the update.
				if (rUpdatedList.GetUnderlyingMessageRules(Mailing).Count > 0 && !string.IsNullOrEmpty(hfRules.Value)) {

					bool rUpdate;
					if (!bool.TryParse(hfRules.Value, out rUpdate))
						rUpdate = true;

					if (rUpdate) {
						rUpdatedList.UpdateUnderlyingMessageRules(newName);
					}
				}

				Mailing.Save();
				// The redirect uses the new name so the reloaded page finds the renamed list.
				// Response.Redirect ends the request with ThreadAbortException, which is ignored
				// below.
				string url = ProjectList.BuildUrl("listproperties.aspx", true, "listname", newName);
				Response.Redirect(url);
			}
			catch(System.Threading.ThreadAbortException) {  } // SwallowThreadAbortException
			catch(System.Exception exc) {
				Common.RedirectError(exc);
			}
		}
		private static void CancelButton_Click(object sender, System.EventArgs e) {
			try {
				Common.ReloadPage();
			}
			catch(System.Threading.ThreadAbortException) {  } // SwallowThreadAbortException
			catch(System.Exception exc) {
				Common.RedirectError(exc);
			}
		}
		protected void _txtSqlQuery_TextChanged(object sender, System.EventArgs e) {
			try {
				if (!MailingListDirty)
					MailingListDirty = true;
				// Shared lists skip the SQL check. The redirect keeps the edited list so the page
				// rebuilds from it.
				if (!CurrentList.IsSharedList)
					DswHelper.CheckSql(CurrentContainer, _txtSqlQuery.Text);				
				KeepMailingListAndRedirect(Url);
			}
			catch(System.Threading.ThreadAbortException) {  } // SwallowThreadAbortException
			catch(System.Exception exc) {
				Common.RedirectError(exc);
			}
		}
		protected void _txtConnectionString_TextChanged(object sender, System.EventArgs e) {
			try {
				if (!MailingListDirty)
					MailingListDirty = true;
				if (!CurrentList.IsSharedList) {
					// The box text is converted with UnencryptConnectionString and the list's
					// password before the connection string is checked.
					CurrentList.ConnectionString = welnoRen.Model.List.UnencryptConnectionString(_txtConnectionString.Text, CurrentList.Password);
					DswHelper.CheckConnectionString(Mailing, CurrentList);
				}
				try {
					DswHelper.CheckSql(CurrentList);
				}
				catch(System.ApplicationException) {
					CurrentList.SqlQuery = string.Empty;
				}
				KeepMailingListAndRedirect(Url);
			}
			catch(System.Threading.ThreadAbortException) {  } // SwallowThreadAbortException
			catch(System.Exception exc) {
				Common.RedirectError(exc);
			}
		}
		protected void _ddlSharedLists_SelectedIndexChanged(object sender, System.EventArgs e) {
			try {
				if (!MailingListDirty)
					MailingListDirty = true;
				KeepMailingListAndRedirect(Url);
			}
			catch(System.Threading.ThreadAbortException) {  } // SwallowThreadAbortException
			catch(System.Exception exc) {
				Common.RedirectError(exc);
			}
		}
		protected void _rptChannels_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e) {
			try {
				// Only data rows get the checkbox script; header, footer and separator rows are
				// skipped.
				switch(e.Item.ItemType) {
					case System.Web.UI.WebControls.ListItemType.AlternatingItem:
					case System.Web.UI.WebControls.ListItemType.Item:
						SetChkScript(e);
						break;
					default:
						break;
				}
			}
			catch(System.Threading.ThreadAbortException) {  } // SwallowThreadAbortException
			catch(System.ApplicationException exc) {
				Common.RedirectError(exc);
			}
		}
		protected void ChannelMoveUp_Click(object sender, ActivePlus.Web.Controls.LinkClickEventArgs e) {
			try {
				// e.Param holds the channel index as text, so a non-numeric value makes int.Parse
				// throw into RedirectError. The redirect shows the new order and keeps the dirty
				// edits.
				CurrentList.Channels.MoveUp(int.Parse(e.Param));
				if (!MailingListDirty)
					MailingListDirty = true;
				KeepMailingListAndRedirect(Url);
			}
			catch(System.Threading.ThreadAbortException) {  } // SwallowThreadAbortException
			catch(System.Exception exc) {
				Common.RedirectError(exc);
			}
		}
		protected void ChannelMoveDown_Click(object sender, ActivePlus.Web.Controls.LinkClickEventArgs e) {
			try {
				CurrentList.Channels.MoveDown(int.Parse(e.Param));
				if (!MailingListDirty)
					MailingListDirty = true;
				KeepMailingListAndRedirect(Url);
			}
			catch(System.Threading.ThreadAbortException) {  } // SwallowThreadAbortException
			catch(System.Exception exc) {
				Common.RedirectError(exc);
			}
		}

		protected override void OnInit(System.EventArgs e) {
			base.OnInit(e);
			// Handlers are attached in OnInit so they are in place before postback events are
			// raised.
			_sb.SaveButton.Click += new System.EventHandler(SaveButton_Click);
			_sb.CancelButton.Click += new System.EventHandler(CancelButton_Click);
			_ddlSharedLists.AutoPostBack = true;
			_ddlSharedLists.SelectedIndexChanged += new System.EventHandler(_ddlSharedLists_SelectedIndexChanged);
			// Cached here and used wherever CurrentList is cast to ReceiversList.
			_isReceiversList = CurrentList is welnoRen.Model.ReceiversList;
		}
		bool _isReceiversList;

		protected override void OnLoad(System.EventArgs e) {
			try {
				base.OnLoad(e);
				if (IsPostBack) {
					// This runs before control event handlers, so Save and the change handlers see
					// the posted values.
					CurrentList.Name = _txtListName.Text;
					CurrentList.Enabled = _chkEnabled.Checked;
					// A shared list takes its connection string from the selected shared name and
					// has no query. The password, connection string, query and script flag apply
					// only to lists that are not shared.
					if (CurrentList.IsSharedList) {
						CurrentList.ConnectionString = welnoRen.Model.List.GetSharedListConnectionString(_ddlSharedLists.SelectedValue);
						CurrentList.SqlQuery = string.Empty;
					}
					else {
						if (_isReceiversList)
							((ReceiversList) CurrentList).UseScript = _chkGlobalScript.Checked;
						CurrentList.Password = _ihPassword.Value;
						CurrentList.EncryptedConnectionString = _txtConnectionString.Text;
						CurrentList.SqlQuery = _txtSqlQuery.Text;
					}
					CurrentList.Channels = _rptChannels.GetPostChannels();
					// The global script box decides where column names come from. Unchecked uses
					// the field drop-downs, and checked uses the free-text boxes.
					if (!_chkGlobalScript.Checked) {
						CurrentList.EmailColumn = new Column(_ddlEmail.SelectedValue);
						CurrentList.SmsColumn = new Column(_ddlSms.SelectedValue);
						if (_isReceiversList) {
							((ReceiversList) CurrentList).FirstNameColumn = new Column(_ddlFirstName.SelectedValue);
							((ReceiversList) CurrentList).LastNameColumn = new Column(_ddlLastName.SelectedValue);
						}
					}
					else {
						CurrentList.EmailColumn = new Column(_txtEmail.Text);
						CurrentList.SmsColumn = new Column(_txtSms.Text);
						if (_isReceiversList) {
							((ReceiversList) CurrentList).FirstNameColumn = new Column(_txtFirstName.Text);
							((ReceiversList) CurrentList).LastNameColumn = new Column(_txtLastName.Text);
						}
					}
					// The list is dirty only when the hidden input holds exactly yes; any other
					// value clears the flag.
					MailingListDirty = _ihDirty.Value == "yes";
				}
				else if (CurrentContainer == null) {
					// On first load without a container, one is created with the raw URL for all
					// four pages. The list's database and query info are then loaded into it.
					CurrentContainer = new DataSourceWizardContainer(DataSourceWizardEntry.ListProperties,
						Request.RawUrl, Request.RawUrl, Request.RawUrl, Request.RawUrl);
					CurrentContainer.Database = Mailing.DatabaseManager.GetDatabaseInfo(CurrentList, true);
					CurrentContainer.Query = Mailing.DatabaseManager.GetQueryInfo(CurrentList.ConnectionString, CurrentList.SqlQuery);
				}
			}
			catch(System.Threading.ThreadAbortException) {  } // SwallowThreadAbortException
			catch(System.ApplicationException exc) {
				Common.RedirectError(exc);
			}
			catch(System.ArgumentException) {  }
			catch(System.Runtime.InteropServices.COMException) {  }
		}
		public override void DataBind() {
			base.DataBind();
			// After base binding fills the drop-downs, their selections are set from the list's
			// columns. A shared list also selects its source.
			SelectDropDown(_ddlEmail, CurrentList.EmailColumn);
			SelectDropDown(_ddlSms, CurrentList.SmsColumn);
			if (_isReceiversList) {
				ReceiversList rList = (ReceiversList) CurrentList;
				SelectDropDown(_ddlFirstName, rList.FirstNameColumn);
				SelectDropDown(_ddlLastName, rList.LastNameColumn);
			}
			if (CurrentList.IsSharedList)
				SelectDropDown(_ddlSharedLists, CurrentList.GetSource(Mailing));
		}
		protected override void OnPreRender(System.EventArgs e) {
			base.OnPreRender(e);
			// Save gets the same 1 to 255 character name check as the wizard's name step.
			ActivePlus.Web.Javascript.AppendToAttribute(_sb.SaveButton, "onclick", Common.SetJavascriptAlert(
				_txtListName, welnoRen.Resources.Resource.GetString("ErrInvalidCurrentListName"),
				"^.{1,255}$", true));
			welnoRen.Model.List rList = ProjectList.MailingList;
			IncomingRuleCollection rRules = rList.GetUnderlyingMessageRules(Mailing);
			// When incoming rules exist, the confirm appears only if the name box differs from the
			// stored name. The answer, or false when the name is unchanged, goes into hfRules for
			// SaveButton_Click. One rule uses the singular text; for example, 3 rules uses the
			// plural format with 3.
			if (rRules.Count > 0) {
				string rMessage = rRules.Count == 1 ? welnoRen.Resources.Resource.GetString("ListUpdateRule") :
					string.Format(welnoRen.Resources.Resource.GetString("ListUpdateRulesFmt"), rRules.Count);
				string rCondition = string.Format("document.getElementById('{0}').value != '{1}'",
					ActivePlus.Web.Javascript.QuoteJScriptString(_txtListName.ClientID, false),
					ActivePlus.Web.Javascript.QuoteJScriptString(rList.Name, false));
				string rConfirm = string.Format("var result = {1} ? confirm('{0}') : false;",
					ActivePlus.Web.Javascript.QuoteJScriptString(rMessage, false), rCondition);
				ActivePlus.Web.Javascript.AppendToAttribute(_sb.SaveButton, "onclick",
					string.Format("{0}document.getElementById('{1}').value = result;", rConfirm, hfRules.ClientID));
			}
			// Each editable control calls setDirtyFlag on change, while the predefined query list
			// calls setSqlQuery instead.
			_sb.RegisterControl(_chkEnabled, "setDirtyFlag();");
			_sb.RegisterControl(_txtListName, "setDirtyFlag();");
			_sb.RegisterControl(_ddlEmail, "setDirtyFlag();");
			_sb.RegisterControl(_txtEmail, "setDirtyFlag();");
			_sb.RegisterControl(_ddlSms, "setDirtyFlag();");
			_sb.RegisterControl(_txtSms, "setDirtyFlag();");
			_sb.RegisterControl(_ddlFirstName, "setDirtyFlag();");
			_sb.RegisterControl(_txtFirstName, "setDirtyFlag();");
			_sb.RegisterControl(_ddlLastName, "setDirtyFlag();");
			_sb.RegisterControl(_txtLastName, "setDirtyFlag();");
			_sb.RegisterControl(_chkGlobalScript, "setDirtyFlag();");
			_sb.RegisterControl(_ddlPredefined, "setSqlQuery();");
			ActivePlus.Web.Javascript.AppendToAttribute(_chkGlobalScript, "onclick", "setGlobalScriptUI();");
			_chkEnabled.Focus();
		}
		protected static void SelectDropDown(System.Web.UI.WebControls.DropDownList ddl, Column column) {
			// A null column selects the empty value.
			SelectDropDown(ddl, column == null ? string.Empty : column.Name);
		}
		protected static void SelectDropDown(System.Web.UI.WebControls.DropDownList ddl, string value) {
			System.Web.UI.WebControls.ListItem selected = null;
			// Item values are matched ignoring case, so EMAIL selects an item valued Email. A null
			// value or no match selects the empty value.
			if (value != null) {
				foreach (System.Web.UI.WebControls.ListItem item in ddl.Items) {
					if (string.Compare(item.Value, value, true) == 0) {
						selected = item;
						break;
					}
				}
			}
			ddl.SelectedValue = selected != null ? selected.Value : string.Empty;
		}
		protected void CheckValidity() {
			DataSourceWizardContainer.CheckListName(CurrentList, true);
			Recordset rs = CurrentRecordset;
			DswHelper.CheckFields(CurrentList.Channels, CurrentList.Bindings);
			IList<Filter> rFilters = CurrentList.Filtering.Filters;
			// Filters are walked from the end so RemoveAt does not shift unvisited items. Any
			// filter whose name is not a current field is dropped. For example, filters A, X, B
			// with fields A and B leave A and B.
			for (int i = rFilters.Count - 1; i >= 0; i--) {
				Filter filter = rFilters[i];
				if (Fields.FindByValue(filter.Name) == null)
					rFilters.RemoveAt(i);
			}
			CurrentList.Validate();
		}
		protected void SetChkScript(System.Web.UI.WebControls.RepeaterItemEventArgs e) {
			string script = null;
			// The channel is found by the row index, so repeater rows must follow the order of
			// CurrentList.Channels. For email and SMS channels, the matching optional label is
			// hidden while the checkbox is checked, and clicking toggles it. Other types get only
			// the dirty flag.
			ChannelType type = CurrentList.Channels[e.Item.ItemIndex].Type;
			System.Web.UI.WebControls.CheckBox chk = e.Item.FindControl("_chk") as System.Web.UI.WebControls.CheckBox;
			if (chk != null) {
				string visibility = chk.Checked ? "hidden" : "visible";
				_sb.RegisterControl(chk, "setDirtyFlag();");
				if (type == ChannelType.Email) {
					script = string.Format(OptVisibleFmt, _lblEmailOptional.ClientID);
					_lblEmailOptional.Style.Add("visibility", visibility);
				}
				else if (type == ChannelType.Sms) {
					script = string.Format(OptVisibleFmt, _lblSmsOptional.ClientID);
					_lblSmsOptional.Style.Add("visibility", visibility);
				}
				if (script != null)
					ActivePlus.Web.Javascript.AppendToAttribute(chk, "onclick", script);
			}
		}

  }
}
