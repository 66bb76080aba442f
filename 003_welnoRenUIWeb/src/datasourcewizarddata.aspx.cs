/*
 * Wizard step where the user picks a table and edits the SQL query for the current data source.
 * The Tables property builds the table list once per request. As a side effect it registers one
 * client-side array per table, holding "*" followed by that table's column names. GetSelectQuery
 * proposes a SELECT over the first listed table when no query is stored, and the startup script
 * selects that first table on load. Both buttons run DswHelper.CheckSql on the SQL text before
 * choosing the adjacent page.
 */
using System;
using System.Data;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;

using ActivePlus.Data;
using ActivePlus.Text;
using ActivePlus.Web;
using ActivePlus.Web.UI;
using ActivePlus.Web.Controls;

using welnoRen.Model;
using welnoRen.Model.Data;
using welnoRen.IO;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web {
	public class datasourcewizarddata : DataSourceWizardBase {
		protected ListBox _lstTable;
		protected ListBox _lstField;
		protected TextBox _txtSql;
		protected PreviousButton _btPrevious;
		protected NextButton _btNext;
		protected CancelButton _btCancel;
		protected const string _lstFieldOnChangeCall = "setSqlText();";
		protected const string _lstTableQueryOnChangeCallFmt = "updateUI({0});";
		protected static readonly ListItem _jokerItem = new ListItem("*", "*");
		protected ListItemCollection _tables;
		protected ListItemCollection _fields;

		public override void DataBind() {
			try {
				base.DataBind();

				// Zero tables means no table with columns matched, and for a text source none was
				// named after the file, so the step cannot go on and the error page is shown
				// instead.
				if(Tables.Count == 0)
					throw new ApplicationException(Resource.GetString("ErrCannotUseEmptyDb"));
			}
			catch(ThreadAbortException) {
			}
			catch(Exception e) {
				Common.RedirectError(e);
			}
		}

		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);

			// The table list's own change handler always passes false; only the startup script can
			// pass true.
			_lstTable.Attributes["onchange"] = string.Format(_lstTableQueryOnChangeCallFmt, "false");
			_lstField.Attributes["onChange"] = _lstFieldOnChangeCall;

			// The startup script selects the first table and calls updateUI with true when the
			// container already holds a SqlQuery, otherwise false; an empty SqlQuery yields
			// "updateUI(false);". The doubled braces are literal braces for string.Format.
			Page.ClientScript.RegisterStartupScript(GetType(), "startup", Javascript.EmbedInPage(
				string.Format(@"if(lstTable.length > 0) {{
					lstTable.selectedIndex = 0;
					{0}
				}}", string.Format(_lstTableQueryOnChangeCallFmt,
					(!string.IsNullOrEmpty(CurrentContainer.SqlQuery)).ToString().ToLower()))));
			_btNext.Focus();
		}

		protected ListItemCollection Tables {
			get {
				// Built once and cached in _tables, so the array declarations are registered only
				// on the first read.
				if(_tables == null) {
					ListItemCollection tables = new ListItemCollection();

					foreach(welnoRen.Model.Data.Table table in CurrentContainer.Database.Tables.Values) {
						// Non-text sources keep every table. A text source keeps only the table
						// whose name equals FileName ignoring case, or equals FileName with '.'
						// replaced by '#'; for example "data.csv" matches a table "DATA#CSV".
						if(CurrentContainer.Type != DataSourceType.Text ||
							CurrentContainer.Type == DataSourceType.Text &&
							(string.Compare(table.Name, CurrentContainer.FileName, true) == 0 ||
							string.Compare(table.Name, CurrentContainer.FileName.Replace('.', '#'), true) == 0)) {
							// Tables without columns are skipped, so they never appear in the list
							// and do not count against the empty check in DataBind.
							if(table.Columns.Count > 0) {
								string javascriptArrayName = "datasourcewizarddata_" + NormalizeTableName(table.Name);
								StringBuilder javascriptArrayElements = new StringBuilder();

								// The array text starts with "*" and appends each column name
								// quoted, after StringUtility.Escape with the double quote;
								// columns Id and Name give "*","Id","Name".
								javascriptArrayElements.Append("\"*\"");
								foreach(string @field in table.Columns.Keys)
									javascriptArrayElements.AppendFormat(",\"{0}\"", StringUtility.Escape(@field, "\""));
								Page.ClientScript.RegisterArrayDeclaration(javascriptArrayName, javascriptArrayElements.ToString());
								// The item text is the table name, and the item value is the name
								// of the script array registered just above, not the field list
								// itself.
								tables.Add(new ListItem(table.Name, javascriptArrayName));
							}
						}
					}
					_tables = tables;
				}
				return _tables;
			}
			set {
				_tables = value;
			}
		}

		protected ListItemCollection Fields {
			get {
				if(_fields == null) {
					ListItemCollection fields = new ListItemCollection();

					if(Tables.Count > 0) {
						foreach(string @field in Tables[0].Value.Split(','))
							fields.Add(new ListItem(@field));
					}
					_fields = fields;
				}
				return _fields;
			}
		}

		protected char Prefix {
			get {
				return CurrentContainer.Database.BeginQuoteChar;
			}
		}

		protected char Suffix {
			get {
				return CurrentContainer.Database.EndQuoteChar;
			}
		}

		protected string GetSelectQuery() {
			if(CurrentContainer == null)
				return null;

			// With no stored query, the default is SELECT * over the first table's name as quoted
			// by the database's GetQuotedValue; with no tables, an empty name is quoted.
			if(string.IsNullOrEmpty(CurrentContainer.SqlQuery))
				return string.Format("SELECT * FROM {0}", CurrentContainer.Database.GetQuotedValue(Tables.Count > 0 ? Tables[0].Text : string.Empty));
			return CurrentContainer.SqlQuery;
		}

		protected void _btPrevious_Click(object sender, EventArgs e) {
			try {
				// MovePrevious in the finally block runs even when CheckSql throws. It then uses
				// whatever PreviousPage the container already holds.
				DswHelper.CheckSql(CurrentContainer, _txtSql.Text);

				// The three Jet-based source types share one previous page, and any type without
				// its own case goes back to FirstPage.
				switch(CurrentContainer.Type) {
					case DataSourceType.Excel:
					case DataSourceType.Access:
					case DataSourceType.Text:
						CurrentContainer.PreviousPage = GetDataSourceWizardJetUrl();
						break;

					case DataSourceType.Xml:
						CurrentContainer.PreviousPage = GetDataSourceWizardXmlUrl();
						break;

					case DataSourceType.Ado:
						CurrentContainer.PreviousPage = GetDataSourceWizardAdoUrl();
						break;

					case DataSourceType.welnoRenOptInService:
						CurrentContainer.PreviousPage = GetDataSourceWizardEosListsUrl();
						break;

					case DataSourceType.Pixi:
						CurrentContainer.PreviousPage = GetDataSourceWizardPixiCustomersUrl();
						break;

					default:
						CurrentContainer.PreviousPage = CurrentContainer.FirstPage;
						break;
				}
			}
			catch(ThreadAbortException) {
			}
			finally {
				MovePrevious();
			}
		}

		protected void _btNext_Click(object sender, EventArgs e) {
			try {
				DswHelper.CheckSql(CurrentContainer, _txtSql.Text);

				// Record action and record condition entries end the wizard here. Imports continue
				// to receiver import, business lists to field mapping, and other lists pass
				// through the channel page when SMS is licensed.
				if(CurrentContainer.EntryPoint == DataSourceWizardEntry.RecordAction ||
				   CurrentContainer.EntryPoint == DataSourceWizardEntry.RecordCondition) {
					CurrentContainer.IsFinished = true;
					CurrentContainer.NextPage = CurrentContainer.LastPage;
				} else if(CurrentContainer.EntryPoint == DataSourceWizardEntry.ImportData) {
					CurrentContainer.NextPage = GetDataSourceWizardImportReceiversUrl();
				} else if(ProjectLists.ListType == ListType.Business) {
					CurrentContainer.NextPage = GetDataSourceWizardFieldUrl();
				} else if(Common.License.Sms) {
					CurrentContainer.NextPage = GetDataSourceWizardChannelUrl();
				} else {
					CurrentContainer.NextPage = GetDataSourceWizardFieldUrl();
				}
				MoveNext();
			}
			catch(ThreadAbortException) {
			}
			catch(Exception x) {
				RedirectError(x);
			}
		}

		/// <summary>
		/// Replaces every character that is neither a letter nor a digit with '_' so the name can be
		/// used as a script identifier; "Sheet1$" becomes "Sheet1_". Different table names can
		/// therefore collide.
		/// </summary>
		private static string NormalizeTableName(string tableName) {
			StringBuilder result = new StringBuilder(tableName.Length);

			foreach(char c in tableName) {
				if(!char.IsLetterOrDigit(c))
					result.Append('_');
				else
					result.Append(c);
			}
			return result.ToString();
		}
	}
}
