/*
 * Handles the wizard step where the user picks a file-based data source (Access, Excel or text)
 * with an optional user name and password, and stores the choice in the shared wizard container. A
 * selection or upload in the file browser sets CurrentContainer.File. SetSessionVariables checks
 * that file and builds _connectionString, and RelConnectString turns that into a relative form.
 * Next clears the stored query when the connection changed, loads the database info and moves
 * forward. Previous saves what it can and then goes back to the provider page. SetSessionVariables
 * must run before RelConnectString is read, because it is the only code that fills
 * _connectionString.
 */
using System;
using System.IO;
using System.Web;
using ActivePlus.Web.Controls;
using welnoRen.Model;
using welnoRen.Model.Data;
using System.Data;
using welnoRen.UI.Web.Controls;
using System.Web.UI.WebControls;
using welnoRen.Resources;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web {

	public class datasourcewizardjet : DataSourceWizardBase {
		protected const string ExcelMimeType		= "application/vnd.ms-excel";
		protected const string AccessMimeType	= "application/msaccess";
		protected const string TextMimeType		= "text/plain";
		
		/// <summary>
		/// Filled with the client IDs of the blank-password checkbox and the password box; the
		/// resulting call is used both as the checkbox click handler and as embedded script.
		/// </summary>
		protected const string PasswordScriptCallFmt = "setPasswordEnabling(\"{0}\",\"{1}\")";
		protected WelnorenFileBrowser _fb;
		protected TextBox _txtUserName;
		protected TextBox _txtPassword;
		protected ImageCheckBox _chkBlankPassword;
		protected System.Web.UI.WebControls.Label _lblNoFile;
		protected System.Web.UI.WebControls.Literal _ltlPassword;
		protected PreviousButton _btPrevious;
		protected NextButton _btNext;
		protected CancelButton _btCancel;
		protected string _connectionString;
		protected void _btPrevious_Click(object sender, EventArgs e) {
			// Only ThreadAbortException is caught here, so the finally block still sets the
			// previous page and navigates back when SetSessionVariables throws, for example when
			// no file is selected.
			try {
				this.SetSessionVariables();
			} catch (System.Threading.ThreadAbortException) {
				;
			} finally {
				this.CurrentContainer.PreviousPage = DataSourceWizardBase.GetDataSourceWizardProvidersUrl();
				this.MovePrevious();
			}
		}
		protected void _btNext_Click(object sender, EventArgs e) {
			try {
				this.CurrentContainer.NextPage = DataSourceWizardBase.GetDataSourceWizardDataUrl();
				this.SetSessionVariables();
				string current = this.CurrentContainer.Database == null ? null : this.CurrentContainer.Database.ConnectionString;
				// The comparisons ignore case, and the current string is checked against both the
				// relative and the absolute form. Two nulls compare equal, but a null current
				// string against a built one does not, so a container with no database always
				// loses its query.
				if ( string.Compare( current, this.RelConnectString, true ) != 0 &&
					 string.Compare( current, this._connectionString, true ) != 0
					 ) { 
					/* remove the query if datasource has been changed */
					this.CurrentContainer.Query = null;
				}
				// The database is always stored under the relative connection string, with the
				// password kept in the container rather than the one typed on this page.
				this.CurrentContainer.Database = this.Mailing.DatabaseManager.GetDatabaseInfo( this.RelConnectString, this.CurrentContainer.Password, false);
				this.MoveNext();
			} catch ( System.Threading.ThreadAbortException ) {
				; // base.MoveNext calls Redirect wich raises an exception
			} catch ( Exception ex ) {
				this.RedirectError(ex);
			}
		}
		private void _fb_FileUpload( object sender, FileEventArgs e ) {
			// The uploaded file is placed in the browser's current folder and also selected, so
			// that a later SelectedFile read returns it.
			this.CurrentContainer.File = new FileInfo( Path.Combine( this._fb.CurrentFolder, e.FileName ) );
			this._fb.SelectedValue = e.FileName;
		}
		protected override void OnInit( EventArgs e ) {
			base.OnInit( e );
			// The upload handler is attached in OnInit so it is in place before postback events
			// are raised.
			this._fb.FileUpload += new FileUploadEventHandler( this._fb_FileUpload );
		}
		protected override void OnLoad( EventArgs e ) {
			base.OnLoad( e );
			// On the first request nothing is read. On postback, a non-empty browser selection
			// replaces the container file before DataBind, so bound expressions see the new file.
			if ( !this.IsPostBack ) { return; }
			if ( !string.IsNullOrEmpty( this._fb.SelectedValue ) ) {
				this.CurrentContainer.File = this._fb.SelectedFile;
			}
			this.DataBind();
		}
		protected override void OnPreRender( EventArgs e ) {
			base.OnPreRender( e );
			// The password script is wired only for Access sources.
			if ( this.IsProviderAccess ) {
				string enableScps = 
					string.Format( PasswordScriptCallFmt, this._chkBlankPassword.ClientID, this._txtPassword.ClientID );
				this._chkBlankPassword.Attributes[ "onClick" ] = enableScps;
				this._ltlPassword.Text = Common.JavascriptEmbed( enableScps );
			}
			this._fb.Focus();
		}
		protected string GetSelectedFile() {
			// Returns the full path only while the file still exists on disk, otherwise null.
			if ( this.CurrentContainer.File != null && this.CurrentContainer.File.Exists ) {
				return this.CurrentContainer.File.FullName;
			}
			return null;
		}
		
		protected string RelConnectString{
			get {
				return welnoRen.Model.Common.GetRelativeConnectionString(this._connectionString, this.Mailing );
			}
		}
		/// <summary>
		/// Returns null for any type other than Access, Excel or Text.
		/// </summary>
		protected string CurrentMimeType {
			get {
				switch( this.CurrentContainer.Type ) {
					case DataSourceType.Access:
						return AccessMimeType;
					case DataSourceType.Excel:
						return ExcelMimeType;
					case DataSourceType.Text:
						return TextMimeType;
					default:
						return null;
				}
			}
		}
		protected bool IsProviderAccess {
			get {
				return this.CurrentContainer.Type == DataSourceType.Access;
			}
		}
		/// <summary>
		/// Returns a regular expression on the file name. For example, "list.xlsx" matches the
		/// Excel pattern and "list.xlsm" does not; types not listed get ".*", which matches any
		/// name.
		/// </summary>
		protected string CurrentFilter {
			get {
				string ret = @".*";
				switch( this.CurrentContainer.Type ) {
				case DataSourceType.Access:
					ret = @"\.(mdb|mde|accdb)$";
					break;
				case DataSourceType.Excel:
					ret = @"\.(xls|xlsx)$";
					break;
				case DataSourceType.Text:
					ret = @"\.(txt|csv)$";
					break;
				}
				return ret; 
			}
		}
		/// <summary>
		/// Writes all current sessions variables
		/// </summary>
		public void SetSessionVariables() {
			// Throws when nothing is selected or the file is gone; otherwise the selection becomes
			// the container file.
			FileInfo fi = this._fb.SelectedFile;
			if ( fi != null && fi.Exists ) {
				this.CurrentContainer.File = fi;

			} else {
				throw new ApplicationException( Resource.GetString("ErrNoFileSelected") );
			}
			string password = this._txtPassword.Text;
			// For text sources the stored user name is left unchanged but still passed into the
			// connection string. The password is read from the box on every call and never stored
			// in the container.
			if ( this.CurrentContainer.Type != DataSourceType.Text ) {
				this.CurrentContainer.UserName = this._txtUserName.Text;
			}
			this._connectionString = welnoRen.Model.Common.GetFileConnectionString( this.CurrentContainer.File.FullName , this.CurrentContainer.UserName, password );
		}
	}
}
