/*
 * Drives the first wizard step, where the user picks a data source type from the provider list.
 * SetSessionVariables records that type and the next and previous pages in the shared container,
 * removing any temporary database from an earlier pass first. "No database" creates an empty
 * Access database in the project directory, fills database, query and standard columns, and jumps
 * to the last page. A changed type clears the chosen file. GetUrlRedirection maps the type to its
 * setup page and stores it as DataSourcePage.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using welnoRen.UI.Web.Controls;
using welnoRen.Resources;
using System.IO;
using welnoRen.Model;
using ActivePlus.Web.Controls;
using System.Data;
using welnoRen.Model.Data;

namespace welnoRen.UI.Web {
	public class datasourcewizardproviders : DataSourceWizardBase {
		protected DataProviderList _dplSources;
		protected PreviousButton _btPrevious;
		protected NextButton _btNext;
		protected CancelButton _btCancel;

		/// <summary>
		/// Every exception is swallowed, so MovePrevious in the finally block runs even when the
		/// selected value cannot be parsed.
		/// </summary>
		protected void _btPrevious_Click ( object sender, EventArgs e ) {
			try{
				this.CurrentContainer.RemoveTempDatabase();
				this.SetSessionVariables();
			} catch ( Exception ) {
				;
			} finally {
				this.MovePrevious();
			}
		}
		protected void _btNext_Click ( object sender, EventArgs e ) {
			try {
				this.SetSessionVariables();
				this.MoveNext();
			} catch( System.Threading.ThreadAbortException ) {
				;
			} catch( Exception ex ) {
				this.RedirectError(ex);
			}
		}
		internal static bool IsFieldSelected( DropDownList ddl ) {
			// A posted empty string means nothing is selected. A missing form key yields null,
			// which differs from the empty string and so counts as selected.
			return HttpContext.Current.Request.Form.Get( ddl.UniqueID ) != string.Empty;
		}
		protected override void OnPreRender( EventArgs e ) {
			base.OnPreRender( e );
			this._dplSources.Focus();
		}
		public void SetSessionVariables() {
			// Parsing ignores case. A value that names no DataSourceType member throws, and Next
			// passes that exception to RedirectError.
			DataSourceType type = (DataSourceType)Enum.Parse( typeof(DataSourceType), this._dplSources.SelectedValue, true );
			// when user is going backward, we have to reset the tempm/ dbs variables
			this.CurrentContainer.RemoveTempDatabase();
			if ( type == DataSourceType.NoDatabase ) {
				/* Creating database file */
				ListType listype = ProjectLists.ListType;
				string sDbConnString, sDbSql;
				// CreateEmptyAccessDB returns the new file along with its connection string and
				// SQL through out parameters; the file name joined to the project directory is
				// recorded as TempAccessDB.
				string sNewDbName = this.Mailing.CreateEmptyAccessDB( listype, out sDbConnString, out sDbSql ).Name;
				this.CurrentContainer.TempAccessDB = Path.Combine( this.Mailing.ProjectDirectory, sNewDbName );
				this.CurrentContainer.Database = this.Mailing.DatabaseManager.GetDatabaseInfo( sDbConnString, this.CurrentContainer.Password, true );
				this.CurrentContainer.Query = this.Mailing.DatabaseManager.GetQueryInfo( sDbConnString, sDbSql );
				this.CurrentContainer.EmailColumn = new Column(Resource.GetString("EmailField"));
				// First and last name columns are set only for receivers lists, and the SMS column
				// only when the licence allows SMS.
				if(listype == ListType.Receivers) {
					this.CurrentContainer.FirstNameColumn = new Column(Resource.GetString("FirstNameField"));
					this.CurrentContainer.LastNameColumn = new Column(Resource.GetString("LastNameField"));
				}
				if ( Common.License.Sms ) {
					this.CurrentContainer.SmsColumn = new Column( Resource.GetString("SmsField") );
				}
				// Sending the user to the last page skips all file and connection steps.
				this.CurrentContainer.NextPage = this.CurrentContainer.LastPage;
			} else if ( this.CurrentContainer.Type != type ) {
				this.CurrentContainer.File = null;
				this.CurrentContainer.Type = type;
				this.CurrentContainer.NextPage = this.GetUrlRedirection();
			} else {
				this.CurrentContainer.NextPage = this.GetUrlRedirection();
			}
			this.CurrentContainer.PreviousPage = this.CurrentContainer.FirstPage;
		}
		/// <summary>
		/// Excel, Access and Text share the file page, and unknown types fall back to the summary
		/// page. The chosen URL is both returned and stored as DataSourcePage.
		/// </summary>
		protected string GetUrlRedirection(){
			string sDest;
			switch( this.CurrentContainer.Type ) {
				case DataSourceType.Excel :
				case DataSourceType.Access:
				case DataSourceType.Text:
					sDest = DataSourceWizardBase.GetDataSourceWizardJetUrl();
					break;

				case DataSourceType.Ado:
					sDest = DataSourceWizardBase.GetDataSourceWizardAdoUrl();
					break;

				case DataSourceType.Import:
					sDest = DataSourceWizardBase.GetDataSourceWizardUnstructuredUrl();
					break;

				case DataSourceType.Xml:
					sDest = DataSourceWizardBase.GetDataSourceWizardXmlUrl();
					break;

				case DataSourceType.Pixi:
					sDest = DataSourceWizardBase.GetDataSourceWizardPixiLoginUrl();
					break;

				case DataSourceType.welnoRenOptInService:
					sDest = DataSourceWizardBase.GetDataSourceWizardEosLoginUrl();
					break;

				case DataSourceType.SharedList:
					sDest = DataSourceWizardBase.GetDataSourceWizardSharedListUrl();
					break;

				default:
					sDest = this.CurrentContainer.SummaryPage;
					break;
			}
			return this.CurrentContainer.DataSourcePage = sDest;
		}
	}
}
