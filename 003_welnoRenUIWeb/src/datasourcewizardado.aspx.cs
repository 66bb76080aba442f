/*
 * Wizard step for entering an ADO connection string. Init loads the connection-string groups into
 * the builder control and localizes their names and parameter captions; data binding points the
 * builder at the text box's client id. Both navigation buttons store on CurrentContainer the
 * database info built from the typed string and the stored password before moving; Previous
 * records the providers page, Next records the data page. A failure on Previous still moves back,
 * while a failure on Next goes to the error page.
 */
using System;
using System.Collections.Generic;
using welnoRen.Model;
using welnoRen.Model.Exceptions;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
    public class datasourcewizardado : DataSourceWizardBase
    {
        protected ActivePlus.Web.Controls.TextBox _txtConnectionString;
        protected ConnectionStringBuilder _csb;
        protected PreviousButton _btPrevious;
        protected NextButton _btNext;
        protected CancelButton _btCancel;

        #region event handlers

        protected void Page_Init(object sender, System.EventArgs e)
        {
            try
            {
                _csb.Groups = ConnectionStringBuilder.LoadGroups();
                LocalizeParameters(_csb.Groups);
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                RedirectError(ex);
            }
        }

        protected void _btPrevious_Click(object sender, System.EventArgs e)
        {
            try
            {
                // If the lookup throws, the catch below still moves back, so a bad connection
                // string never blocks going back.
                SetSessionVariables();
                CurrentContainer.PreviousPage = GetDataSourceWizardProvidersUrl();
                MovePrevious();
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception)
            {
                MovePrevious();
            }
        }

        protected void _btNext_Click(object sender, System.EventArgs e)
        {
            try
            {
                // NextPage is set before the lookup, so it is already changed when
                // SetSessionVariables fails and the error page is shown.
                this.CurrentContainer.NextPage = GetDataSourceWizardDataUrl();
                SetSessionVariables();
                MoveNext();
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                RedirectError(ex);
            }
        }
        public void SetSessionVariables()
        {
            // Uses the typed string plus the password already kept on the container; anything this
            // throws reaches the calling click handler.
            CurrentContainer.Database = Mailing.DatabaseManager.GetDatabaseInfo(_txtConnectionString.Text, CurrentContainer.Password, false);
        }

        #endregion

        #region rendering

        protected override void OnDataBinding(EventArgs e)
        {
            // Set before the base call, which binds child controls, so the builder knows which
            // text box it fills.
            _csb.CallerID = _txtConnectionString.ClientID;
            base.OnDataBinding (e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender (e);
            _txtConnectionString.Focus();
        }
        #endregion

        #region tools

        /// <summary>
        /// Rewrites names in place from resource keys built as prefix plus current name, e.g. a
        /// group named Sql is looked up as DatasourceWzdGroupSql. Groups with a connection string
        /// also get each parameter caption localized; groups without one get their name wrapped in
        /// square brackets. Recurses into child groups. A second pass over the same groups would
        /// build keys from names that are already localized.
        /// </summary>
        protected static void LocalizeParameters(IEnumerable<ConnectionStringGroup> Groups)
        {
            foreach (ConnectionStringGroup _g in Groups)
            {
                if (_g.ConnectionString != null)
                {
                    _g.Name = Resource.GetString("DatasourceWzdGroup" + _g.Name);
                    foreach (ConnectionStringParameter _p in _g.ConnectionString.Parameters)
                    {
                        _p.Caption = Resource.GetString("DatasourceWzdParam" + _p.Caption);
                    }
                }
                else
                {
                    _g.Name = "[" + Resource.GetString("DatasourceWzdGroup" + _g.Name) + "]";
                }
                if (_g.HasGroups)
                {
                    LocalizeParameters(_g.Groups);
                }
            }
        }

        #endregion
    }
}
