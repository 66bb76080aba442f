/*
 * A data source wizard step for choosing a shared list. Both navigation buttons first call
 * SetSessionVariables, which stores the chosen list in CurrentContainer, resolves its connection
 * string into database information and runs the SQL check. They then set the container's previous
 * or next page and move. The next step depends on the SMS license: the channel step when it is
 * set, the field step otherwise. Drop-down items come from the account's shared list names, headed
 * by a placeholder with an empty value.
 */
#region Using directives

using System;
using System.Data;
using System.Resources;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel.Design;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using welnoRen.Model;
using welnoRen.Model.Messaging;
using welnoRen.Model.Messaging.Messages;
using welnoRen.Model.Trends;
using ActivePlus.Web;
using ActivePlus.Web.Configuration;
using ActivePlus.Web.UI.HtmlControls;
using ActivePlus.Web.Controls;
using welnoRen.Resources;
using welnoRen.UI.Web;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web.Util;

#endregion Using directives

namespace welnoRen.UI.Web
{
    public class sharedlist : Controls.DataSourceWizardBase
    {

        #region Webform Methods

        protected void Page_PreRender(object sender, System.EventArgs e)
        {
        }

        #endregion Webform Methods

        #region Event Handlers - Buttons

        protected void _btPrevious_Click(Object sender, EventArgs e)
        {
            try
            {
                SetSessionVariables();
                // The previous page is set to the providers step before moving back.
                CurrentContainer.PreviousPage = GetDataSourceWizardProvidersUrl();
                MovePrevious();
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                // when isn't the provider page first ??
                // when it's coming from the breadcrumb
                // so trap exception and navigate to the
                // provider because it's wizard first page after all  
                MovePrevious();
            }
        }

        protected void _btNext_Click(Object sender, EventArgs e)
        {
            try
            {
                SetSessionVariables();
                // This step is recorded as the previous page, so going back from the next step
                // returns here.
                CurrentContainer.PreviousPage = GetDataSourceWizardSharedListUrl();
                if (Common.License.Sms)
                {
                    CurrentContainer.NextPage = GetDataSourceWizardChannelUrl();
                }
                else
                {
                    CurrentContainer.NextPage = GetDataSourceWizardFieldUrl();
                }
                MoveNext();
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                // Failures, including the not-selected error from SetSessionVariables, go to
                // RedirectError.
                RedirectError(ex, false);
            }
        }

        #endregion Event Handlers - Buttons

        #region Functions

        #region Protected Methods

        public void SetSessionVariables()
        {
            // The placeholder item has an empty value, so leaving it selected throws with the
            // localized not-selected message before anything is stored.
            if (string.IsNullOrEmpty(_ddlSharedLists.SelectedValue))
            {
                throw new ApplicationException(Resource.GetString("DatasourceSharedListNotSelected"));
            }

            CurrentContainer.SharedList = _ddlSharedLists.SelectedValue;
            string sharedListConnectionString = List.GetSharedListConnectionString(_ddlSharedLists.SelectedValue);
            // The container's Database is replaced with information for the shared list's
            // connection; CheckSql then runs on the updated container with an empty string, so
            // SharedList and Database must be set first.
            CurrentContainer.Database = Mailing.DatabaseManager.GetDatabaseInfo(sharedListConnectionString, null, true);
            DswHelper.CheckSql(CurrentContainer, string.Empty);            
        }

        #endregion Protected Methods

        #endregion Functions

        #region Properties

        protected ListItemCollection SharedLists
        {
            get
            {
                // Built once per instance and cached. The placeholder always comes first, followed
                // by the names in the order GetSharedListNames returns them, each used as both
                // text and value.
                if (_sharedLists == null)
                {
                    _sharedLists = new System.Web.UI.WebControls.ListItemCollection();
                    System.Collections.Generic.List<string> sharedListNames = Mailing.Account.GetSharedListNames();      
                    
                    _sharedLists.Add(new ListItem(Resource.GetString("ListUpdPleaseSelect"), string.Empty));
                    foreach(string l in sharedListNames)
                    {
                       _sharedLists.Add(new ListItem(l, l)); 
                    }
                }
                return _sharedLists;
            }
        }
        #endregion Properties

        #region Fields

        private System.Web.UI.WebControls.ListItemCollection _sharedLists;        
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected DropDownList _ddlSharedLists;

        #endregion Fields

    }
}
