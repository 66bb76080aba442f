/*
 * Wizard step that maps query columns to the email, SMS, first-name and last-name roles of the
 * current data source. Page_Load caches the query's columns, and FieldNames and Fields build the
 * drop-down choices from them, headed by an empty "please select" entry. On first load, OnLoad
 * pre-selects columns recognised by FindKnownColumn unless a role is already known. Both buttons
 * write the drop-down choices back through SetSessionVariables before navigating.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ActivePlus.Data;
using ActivePlus.Text;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using ActivePlus.Web.UI;
using welnoRen.Model.Data;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web {
	public class datasourcewizardfield : DataSourceWizardBase {
		protected DropDownList _ddlEmail;
		protected DropDownList _ddlSms;
		protected DropDownList _ddlFirstName;
		protected Label _lblFirstNameOptional;
		protected DropDownList _ddlLastName;
		protected Label _lblLastNameOptional;
		protected PreviousButton _btPrevious;
		protected NextButton _btNext;
		protected CancelButton _btCancel;

		/// <summary>
		/// Lazily built drop-down entries; key and text are both the column name, apart from the
		/// leading prompt entry.
		/// </summary>
		private DictionaryEntry[] _fields;
		private System.Collections.Specialized.StringCollection _fieldNames;
		private ColumnDictionary _columns;

		protected void Page_Load(object sender, EventArgs e) {
			_columns = CurrentContainer.Query.Columns;
		}

		protected void _btPrevious_Click(object sender, EventArgs e) {
			try {
				SetSessionVariables();

				// Business lists and the default case go back to the data step, SMS-licensed
				// setups to the channel page, and shared lists to their own page.
				if(ProjectLists.ListType == ListType.Business) {
					CurrentContainer.PreviousPage = GetDataSourceWizardDataUrl();
				} else if(Common.License.Sms) {
					CurrentContainer.PreviousPage = GetDataSourceWizardChannelUrl();
				} else if(CurrentContainer.Type == DataSourceType.SharedList) {
					CurrentContainer.PreviousPage = GetDataSourceWizardSharedListUrl();
				} else {
					CurrentContainer.PreviousPage = GetDataSourceWizardDataUrl();
				}
				MovePrevious();
			}
			catch(ThreadAbortException) {
			}
			catch(Exception) {
				// If saving the selections fails, for example when CheckFields rejects them, the
				// user still moves back, using whatever PreviousPage the container already holds.
				MovePrevious();
			}
		}

		protected void _btNext_Click(object sender, EventArgs e) {
			try {
				SetSessionVariables();

				// PreviousPage is set to this step so that the last page can return here.
				CurrentContainer.PreviousPage = GetDataSourceWizardFieldUrl();
				CurrentContainer.NextPage = CurrentContainer.LastPage;
				MoveLast();
			}
			catch(ThreadAbortException) {
			}
			catch(Exception x) {
				RedirectError(x);
			}
		}

		protected DictionaryEntry[] Fields {
			get {
				if(_fields == null) {
					int count = _columns.Count;
					// Entry 0 has an empty key and the localized prompt, and entry i+1 uses
					// FieldNames[i]; three columns therefore give four entries.
					DictionaryEntry[] fields = new DictionaryEntry[count + 1];

					fields[0] = new DictionaryEntry(string.Empty, Resource.GetString("ListUpdPleaseSelect"));
					for(int i = 0; i < count; i++)
						fields[i + 1] = new DictionaryEntry(FieldNames[i], FieldNames[i]);
					_fields = fields;
				}
				return _fields;
			}
		}

		protected System.Collections.Specialized.StringCollection FieldNames {
			get {
				if(_fieldNames == null)
					_fieldNames = _columns.GetNames();
				return _fieldNames;
			}
		}

		/// <summary>
		/// Cette méthode met à jour les ddl avec des valeurs par défaut
		/// </summary>
		protected override void OnLoad(EventArgs e) {
			try {
				// base.OnLoad raises the Load event, which runs Page_Load when it is wired to that
				// event, so _columns is only set after this call.
				base.OnLoad(e);

				// On met à jour les ddls seulement au premier chargement de la page
				if(!IsPostBack && (CurrentContainer != null)) {
					bool emailSelected = DswHelper.IsEmailSelected(CurrentContainer.Channels);
					bool smsSelected = DswHelper.IsSmsSelected(CurrentContainer.Channels);

					// On évite de remettre à vide des colonnes si elles étaient déjà connues
					if(!IsFilled(CurrentContainer.EmailColumn) || !emailSelected) {
						if(!IsFilled(CurrentContainer.FirstNameColumn) && !IsFilled(CurrentContainer.LastNameColumn)) {
							if(!IsFilled(CurrentContainer.SmsColumn) || !smsSelected) {
								Column column;

								// column email
								column = _columns.FindKnownColumn(BindingType.Email);
								if(column != null)
									CurrentContainer.EmailColumn = column;

								// column sms
								column = _columns.FindKnownColumn(BindingType.Sms);
								if(column != null)
									CurrentContainer.SmsColumn = column;

								// column firstname
								column = _columns.FindKnownColumn(BindingType.FirstName);
								if(column != null)
									CurrentContainer.FirstNameColumn = column;

								// column lastname
								column = _columns.FindKnownColumn(BindingType.LastName);
								if(column != null)
									CurrentContainer.LastNameColumn = column;
							}
						}
					}
				}
			}
			catch(ThreadAbortException) {
			}
			catch(Exception x) {
				RedirectError(x);
			}
		}

		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
			_btNext.Focus();
		}

		public void SetSessionVariables() {
			// An empty SelectedValue, from the prompt entry, clears the role to null; any other
			// value becomes a new Column of that name.
			CurrentContainer.EmailColumn = _ddlEmail.SelectedValue.Length == 0 ? null : new Column(_ddlEmail.SelectedValue);
			// SmsColumn is written only when SMS is licensed, so otherwise the stored value is
			// kept.
			if(Common.License.Sms)
				CurrentContainer.SmsColumn = _ddlSms.SelectedValue.Length == 0 ? null : new Column(_ddlSms.SelectedValue);
			CurrentContainer.FirstNameColumn = _ddlFirstName.SelectedValue.Length == 0 ? null : new Column(_ddlFirstName.SelectedValue);
			CurrentContainer.LastNameColumn = _ddlLastName.SelectedValue.Length == 0 ? null : new Column(_ddlLastName.SelectedValue);
			// CheckFields runs after all roles are assigned; its exception reaches the button
			// handlers.
			DswHelper.CheckFields(CurrentContainer.Channels, CurrentContainer.Bindings);
		}

		protected static bool IsFilled(Column c) {
			return (c != null);
		}

		/// <summary>
		/// Cette méthode retourne la chaîne de caractère représentant la colonne demandée si elle est non nulle et si elle figure dans la liste
		/// déroulante (ddl) à laquelle elle est liée, ou null si la chaîne spécifiée était nulle.
		/// </summary>
		protected string GetSelectedValue(Column column) {
			if(column == null)
				return null;
			foreach(DictionaryEntry de in Fields) {
				string text = (string)de.Key;
				// The match ignores case and returns the key's own spelling, so a column "EMAIL"
				// against key "Email" returns "Email".
				if(string.Compare(text, column.Name, true) == 0)
					return text;
			}
			return null;
		}
	}
}
