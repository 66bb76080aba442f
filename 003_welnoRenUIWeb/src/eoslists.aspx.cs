/*
 * Wizard step for choosing one of the opt-in service lists that the login step loaded into the
 * container. SetSessionVariables resolves the selected id against that loaded array. It then
 * builds a SOAP connection string for the list from the stored login and password, and reloads the
 * database information only when that string differs. Next goes on to the data step; Previous
 * returns to the login step even when the selection fails.
 */
using System;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ActivePlus.Data;
using ActivePlus.Text;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using ActivePlus.Web.UI;
using welnoRen.Configuration;
using welnoRen.Model.Data;
using welnoRen.Model.welnoRenOptInService;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using welnoRen.Resources;
using List = welnoRen.Model.welnoRenOptInService.List;

namespace welnoRen.UI.Web {
	public class eoslists : DataSourceWizardBase {
		#region Private constants

		/// <summary>
		/// Placeholders: {0} service URL, {1} list id, {2} login, {3} password. Login and password
		/// are quoted when they contain separators or quotes.
		/// </summary>
		private const string ConnectionStringFmt = "Provider=welnoRenConnector; Data Source=soap; Soap Url={0}; Soap Method=GetList; Soap Namespace=http://optin.welnoren.net/service/services; Soap Parameters=\"listId={1}\"; User ID={2}; Password={3}; Extended Properties=\"Import Engine=XML;\";";

		#endregion
		#region Protected fields

		protected ListBox lstLists;
		protected PreviousButton _btPrevious;
		protected HtmlWhitespace HtmlWhiteSpace1;
		protected NextButton _btNext;
		protected HtmlWhitespace HtmlWhiteSpace2;
		protected CancelButton _btCancel;

		#endregion
		#region Protected methods

		protected void _btPrevious_Click(object sender, EventArgs e) {
			try {
				SetSessionVariables();
			}
			catch(ThreadAbortException) {
			}
			finally {
				// Set in the finally block, so the user returns to the login step even when no
				// list or an unknown list was chosen.
				CurrentContainer.PreviousPage = GetDataSourceWizardEosLoginUrl();
				CurrentContainer.NextPage = GetDataSourceWizardEosListsUrl();
				MovePrevious();
			}
		}

		protected void _btNext_Click(object sender, EventArgs e) {
			try {
				SetSessionVariables();

				CurrentContainer.PreviousPage = GetDataSourceWizardEosListsUrl();
				CurrentContainer.NextPage = GetDataSourceWizardDataUrl();
				MoveNext();
			}
			catch(ThreadAbortException) {
			}
			catch(Exception x) {
				RedirectError(x, false);
			}
		}

		protected string GetSelectedValue() {
			string value = null;

			// With no list chosen yet, the first loaded list is preselected. Otherwise the chosen
			// list is used only if its ID is still in the loaded array; with no match the result
			// is null.
			if(CurrentContainer.welnoRenOptInServiceList == null) {
				if(CurrentContainer.welnoRenOptInServiceLists.Length > 0)
					value = CurrentContainer.welnoRenOptInServiceLists[0].ID.ToString();
			} else {
				List found = GetListFromId(CurrentContainer.welnoRenOptInServiceList.ID);

				if(found != null)
					value = found.ID.ToString();
			}
			return value;
		}
		#endregion
		#region Private methods

		private void SetSessionVariables() {
			string id = lstLists.SelectedValue;

			if(string.IsNullOrEmpty(id))
				throw Model.Common.ResourceException("ErrEosNoListSelected");
			// new Guid throws FormatException for a value that is not a GUID; in the Next handler
			// that exception goes to RedirectError.
			CurrentContainer.welnoRenOptInServiceList = GetListFromId(new Guid(id));
			if(CurrentContainer.welnoRenOptInServiceList == null)
				throw Model.Common.ResourceException("ErrEosListNotFoundFmt", lstLists.SelectedItem.Text);

			string connectionString = string.Format(ConnectionStringFmt,
				welnoRen.Model.Server.welnoRenOptInServiceListWebServiceUrl,
				CurrentContainer.welnoRenOptInServiceList.ID,
				welnoRen.Model.Common.QuoteConnectionStringValue(CurrentContainer.welnoRenOptInServiceLogin),
				welnoRen.Model.Common.QuoteConnectionStringValue(CurrentContainer.welnoRenOptInServicePassword));

			// The database information is fetched again only when the built string differs from
			// the container's ConnectionString.
			if(CurrentContainer.ConnectionString != connectionString)
				CurrentContainer.Database = Mailing.DatabaseManager.GetDatabaseInfo(connectionString, CurrentContainer.Password, false);
		}

		/// <summary>
		/// Linear search by ID over the loaded lists; returns null when none matches.
		/// </summary>
		private List GetListFromId(Guid id) {
			foreach(List list in CurrentContainer.welnoRenOptInServiceLists)
				if(list.ID == id)
					return list;
			return null;
		}
		#endregion
	}
}
