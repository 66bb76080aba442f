/*
 * Wizard page base that, on top of the data source wizard state, carries an import's error log
 * lines and its imported record count. KeepImport saves all of it to session alongside the wizard
 * state, OnInit takes it back and clears the keys, and postbacks keep it in view state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using welnoRen.Model;
using welnoRen.Resources;

namespace welnoRen.UI.Web.Controls
{
    public class ImportReceiversPage : DataSourceWizardBase
    {
        private const String ErrorsKey = "ImportReceiversPage.Errors";
        private const String ImportedRecordsKey = "ImportReceiversPage.ImportedRecords";

        private IList<ListExceptionLogLine> _errors;
        private int _importedRecords;

        #region Events

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            _errors = (IList<ListExceptionLogLine>)Session[ErrorsKey];

            Object oImportedRecords = Session[ImportedRecordsKey];
            if (oImportedRecords != null)
            {
                // Without a saved count, the field keeps its default of zero.
                _importedRecords = (int)oImportedRecords;
            }

            Session.Remove(ErrorsKey);
            Session.Remove(ImportedRecordsKey);
        }

        protected override object SaveViewState()
        {
            // base.SaveViewState returns DataSourceWizardBase's own table, so the wizard state
            // ends up nested one level deeper under "base", and LoadViewState unwraps it through
            // the same base call.
            return new Hashtable { ["base"] = base.SaveViewState(), [ErrorsKey] = Errors, [ImportedRecordsKey] = ImportedRecords };
        }

        protected override void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                Hashtable oState = (Hashtable)savedState;
                base.LoadViewState(oState["base"]);

                _errors = (IList<ListExceptionLogLine>)oState[ErrorsKey];
                _importedRecords = (int)oState[ImportedRecordsKey];
            }
        }

        #endregion

        #region Protected methods

        protected IList<ListExceptionLogLine> Errors
        {
            get
            {
                // Created empty on first read, so callers can add lines without a null check.
                if (_errors == null)
                {
                    _errors = new List<ListExceptionLogLine>();
                }
                return _errors;
            }
        }

        protected int ImportedRecords
        {
            get { return _importedRecords; }
            set { _importedRecords = value; }
        }

        protected void KeepImport()
        {
            // KeepDsWzd runs first so the wizard container and dirty flag travel with the import
            // results.
            KeepDsWzd();
            Session[ErrorsKey] = Errors;
            Session[ImportedRecordsKey] = ImportedRecords;
        }

        #endregion
    }
}
