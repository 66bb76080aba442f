/*
 * Data source wizard step that asks for the list name. On Next, the typed name is checked against
 * the current container's mailing lists. If it passes, the name and the providers page are stored
 * in the shared wizard container as the next page, and the wizard advances. Any failure goes to
 * the common error page.
 */
namespace welnoRen.UI.Web {
	public class listname : Controls.DataSourceWizardBase {
		protected System.Web.UI.WebControls.TextBox _txtName;
		protected Controls.NextButton _btNext;
		protected Controls.CancelButton _btCancel;

		protected void _btNext_Click(object sender, System.EventArgs e) {
			try {
				DataSourceWizardContainer.CheckListName<welnoRen.Model.List>(CurrentContainer.MailingLists, _txtName.Text, CurrentContainer.Updating);
				// The name is checked before it is stored, so a name that fails the check is never
				// written into the container.
				SetSessionVariables();
				MoveNext();
			}
			catch(System.Threading.ThreadAbortException) {  } // SwallowThreadAbortException
			catch(System.Exception exc) {
				Common.RedirectError(exc);
			}
		}
		public void SetSessionVariables() {
			CurrentContainer.Name = _txtName.Text;
			CurrentContainer.NextPage = GetDataSourceWizardProvidersUrl();
		}
		#region OnPreRender
		protected override void OnPreRender(System.EventArgs e) {
			base.OnPreRender(e);
			// This client-side check requires 1 to 255 characters of any kind. For example, an
			// empty name or a 256-character name shows the resource error before any postback.
			_btNext.Attributes.Add("onclick", Common.SetJavascriptAlert(
				_txtName, welnoRen.Resources.Resource.GetString("ErrInvalidMailingListName"),
				"^.{1,255}$", true));
			_txtName.Focus();
		}
		#endregion
		protected string GetDefaultListName() {
			// Receivers projects get the receivers default name, and every other list type gets
			// the blacklist default.
			return ProjectLists.ListType == welnoRen.Model.ListType.Receivers ?
				Mailing.Receivers.DefaultListName : Mailing.BlackLists.DefaultListName;
		}

  }
}
