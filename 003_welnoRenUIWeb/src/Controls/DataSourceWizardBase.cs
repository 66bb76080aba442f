/*
 * Base page for the steps of a multi-page data source wizard, carrying one
 * DataSourceWizardContainer and a dirty flag from page to page. Before a redirect, KeepDsWzd puts
 * both into session; the next page's OnInit takes them out and clears the keys, and that page's
 * postbacks keep them in view state through SaveViewState and LoadViewState. The Move methods
 * store the current raw URL in the container as the previous or next page, then save and redirect.
 * IsFirstPage and IsLastPage compare the raw URL with the container's FirstPage and LastPage, and
 * the static Get...Url helpers build links to wizard pages under the selected project item.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using welnoRen.Model;
using welnoRen.Model.Data;
using welnoRen.Model.Query;
using welnoRen.Resources;
using welnoRen.Services.Interface;
using ActivePlus.Data;

namespace welnoRen.UI.Web.Controls
{
    public class DataSourceWizardBase : ProjectPageBase
    {
        public DataSourceWizardBase() { }

        #region Private Members

        /// <summary>
        /// Keys shared by session and view state for the dirty flag and the container.
        /// </summary>
        public const string DirtyKey = "DsWzdDirty";
        public const string DsWzdKey = "DsWzdContainer";

        private DataSourceWizardContainer _oContainer;
        /// <summary>
        /// Kept as object so that a missing session or view-state entry stays null;
        /// DataSourceWizardDirty reads null as false.
        /// </summary>
        private object _oDirty;

        protected DatabaseInfo DbHelper
        {
            get { return _oContainer.Database; }
        }
        #endregion

        #region Protected Members
        public DataSourceWizardContainer CurrentContainer
        {
            get { return _oContainer; }
            set { _oContainer = value; }
        }

        public bool DataSourceWizardDirty
        {
            get
            {
                if (_oDirty == null)
                {
                    return false;
                }
                else
                {
                    return (bool)_oDirty;
                }
            }
            set
            {
                _oDirty = value;
            }
        }

        public String NextButtonString
        {
            // Shows the Finish resource string on the page whose URL matches the container's
            // LastPage, and Next on every other page; needs CurrentContainer to be set.
            get { return Resource.GetString(IsLastPage() ? "Finish" : "Next"); }
        }

        #endregion

        #region Events

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            _oContainer = (DataSourceWizardContainer)Session[DsWzdKey];
            _oDirty = Session[DirtyKey];

            // Removing the keys means only the request right after KeepDsWzd receives the saved
            // wizard.
            Session.Remove(DsWzdKey);
            Session.Remove(DirtyKey);
        }

        protected override void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                Hashtable oState = (Hashtable)savedState;
                base.LoadViewState(oState["base"]);

                _oContainer = (DataSourceWizardContainer)oState[DsWzdKey];
                // On postback this runs after OnInit, so the view-state copy replaces whatever
                // session held; SaveViewState always stores a bool here, so the cast holds.
                _oDirty = (bool)oState[DirtyKey];
            }
        }

        /// <summary>
        /// If any general exceptions occur during databinding, report the error to the user.
        /// </summary>
        public override void DataBind()
        {
            try
            {
                base.DataBind();
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                // Redirect target for a failed bind: the container's CancelPage if there is one,
                // otherwise a page chosen by the kind of project item selected, and
                // Common.RedirectError for any other kind.
                if (CurrentContainer != null && CurrentContainer.CancelPage != null)
                {
                    Response.Redirect(CurrentContainer.CancelPage);
                }
                else
                {
                    ProjectItem item = ProjectItemManager.Current.Selected;
                    string redirectPage = null;

                    // ProjectRules picks one of the incoming pages from the tab query value; after
                    // Common.RedirectError, redirectPage is still null, so no second redirect is
                    // made.
                    if (item is ProjectList)
                        redirectPage = "list.aspx";
                    else if (item is ProjectLists)
                        redirectPage = "lists.aspx";
                    else if (item is ProjectRules)
                        redirectPage = GetIncomingSelectedPage();
                    else
                        Common.RedirectError(ex);

                    if (redirectPage != null)
                        Response.Redirect(item.BuildUrl(redirectPage, true));
                }

            }
        }

        protected override object SaveViewState()
        {
            // The base state is nested under "base" so subclasses can wrap this table in their own
            // the same way, as ImportReceiversPage does.
            return new Hashtable { ["base"] = base.SaveViewState(), [DsWzdKey] = CurrentContainer, [DirtyKey] = DataSourceWizardDirty };
        }

        protected void _btCancel_Click(Object sender, EventArgs e)
        {
            // The ThreadAbortException that Response.Redirect raises to end the request is caught
            // below and ignored, so it is not reported as an error.
            try
            {
                //Nothing fancy, just reload the page
                if (CurrentContainer == null)
                    Common.ReloadPage();

                if (CurrentContainer != null)
                {
                    // Drops the wizard's temporary database before leaving for CancelPage.
                    CurrentContainer.RemoveTempDatabase();
                    Response.Redirect(CurrentContainer.CancelPage);
                }
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                Common.RedirectError(ex);
            }
        }
        #endregion

        #region Methods

        public static String GetListCongratulationsUrl()
        {
            TabItem oSelectedTab = TabItemList.Current.Selected;

            // With a selected tab, the congratulations URL carries that tab's name as the tab
            // parameter.
            if (TabItemList.Current.Selected != null)
            {
                string sTab = oSelectedTab.Name;
                return Common.UrlResolve(ProjectItemManager.Current.Selected.BuildUrl("listcongratulations.aspx", "tab", sTab));
            }
            return Common.UrlResolve(ProjectItemManager.Current.Selected.BuildUrl("listcongratulations.aspx"));
        }

        public static String GetDataSourceWizardDataUrl()
        {
            return GetUrl("data.aspx");
        }

        public static String GetDataSourceWizardProvidersUrl()
        {
            return GetUrl("providers.aspx");
        }

        public static String GetDataSourceWizardJetUrl()
        {
            return GetUrl("jet.aspx");
        }

        public static String GetDataSourceWizardFieldUrl()
        {
            return GetUrl("fields.aspx");
        }

        public static String GetDataSourceWizardImportReceiversUrl()
        {
            return GetUrl("importreceivers.aspx");
        }

        public static String GetDataSourceWizardChannelUrl()
        {
            return GetUrl("channel.aspx");
        }

        public static String GetDataSourceWizardAdoUrl()
        {
            return GetUrl("ado.aspx");
        }

        public static String GetDataSourceWizardUnstructuredUrl()
        {
            return GetUrl("unstructured.aspx");
        }

        public static String GetDataSourceWizardXmlUrl()
        {
            return GetUrl("xml.aspx");
        }

        public static String GetDataSourceWizardEosLoginUrl()
        {
            return GetUrl("eoslogin.aspx");
        }

        public static String GetDataSourceWizardEosListsUrl()
        {
            return GetUrl("eoslists.aspx");
        }

        public static String GetDataSourceWizardSharedListUrl()
        {
            return GetUrl("sharedlist.aspx");
        }

        public static String GetDataSourceWizardPixiLoginUrl()
        {
            return GetUrl("pixilogin.aspx");
        }

        public static String GetDataSourceWizardPixiItemsUrl()
        {
            return GetUrl("pixiitems.aspx");
        }

        public static String GetDataSourceWizardPixiOrdersUrl()
        {
            return GetUrl("pixiorders.aspx");
        }

        public static String GetDataSourceWizardPixiCustomersUrl()
        {
            return GetUrl("pixicustomers.aspx");
        }

        protected static String GetUrl(string page)
        {
            // For example, "fields.aspx" becomes "DataSourceWizard/fields.aspx", which is then
            // built against the selected project item and resolved.
            string url = String.Format("DataSourceWizard/{0}", page);
            return Common.UrlResolve(ProjectItemManager.Current.Selected.BuildUrl(url, true));
        }

        protected void KeepDsWzd()
        {
            // Pairs with OnInit: the next request reads and removes these two session entries.
            Session[DsWzdKey] = CurrentContainer;
            Session[DirtyKey] = DataSourceWizardDirty;
        }

        protected void KeepDsWzdAndRedirect(string url)
        {
            KeepDsWzd();
            HttpContext.Current.Response.Redirect(url);
        }

        public void MoveFirst()
        {
            KeepDsWzdAndRedirect(CurrentContainer.FirstPage);
        }

        public void MoveLast()
        {
            KeepDsWzdAndRedirect(CurrentContainer.LastPage);
        }

        public void MovePrevious()
        {
            // Going forward again from the previous page must land here, so the current URL
            // becomes NextPage.
            CurrentContainer.NextPage = Request.RawUrl;
            // With no recorded previous page but a summary page, or on the first page, going back
            // leaves the wizard through BeforeFirstPage.
            if ((CurrentContainer.PreviousPage == null && CurrentContainer.SummaryPage != null) || IsFirstPage())
            {
                CurrentContainer.PreviousPage = CurrentContainer.BeforeFirstPage;
            }
            KeepDsWzdAndRedirect(CurrentContainer.PreviousPage);
        }

        public virtual void MoveNext()
        {
            // Records the current URL so that MovePrevious on the next page returns here.
            CurrentContainer.PreviousPage = Request.RawUrl;

            if (IsLastPage())
            {
                // On the last page the wizard is marked finished and sent to SummaryPage instead
                // of NextPage.
                CurrentContainer.IsFinished = true;
                MoveSummary();
            }
            else
            {
                KeepDsWzdAndRedirect(CurrentContainer.NextPage);
            }
        }

        public void MoveCurrent()
        {
            KeepDsWzdAndRedirect(Request.RawUrl);
        }

        public void MoveSummary()
        {
            Response.Redirect(CurrentContainer.SummaryPage);
        }

        protected bool IsLastPage()
        {
            String sLast = CurrentContainer.LastPage;
            // RawUrl includes the query string and is decoded first, and the comparison ignores
            // case, so LastPage must hold the same path and query; for example
            // "/App/DataSourceWizard/Fields.aspx?id=3" matches
            // "/app/datasourcewizard/fields.aspx?id=3".
            String sCurrent = HttpUtility.UrlDecode(Request.RawUrl);

            return (String.Compare(sLast, sCurrent, true) == 0);
        }

        protected bool IsFirstPage()
        {
            String sFirst = CurrentContainer.FirstPage;
            String sCurrent = HttpUtility.UrlDecode(Request.RawUrl);
            return (String.Compare(sFirst, sCurrent, true) == 0);
        }

        protected void RedirectError(Exception ex)
        {
            RedirectError(ex, true);
        }

        protected void RedirectError(Exception ex, bool encodeText)
        {
            KeepDsWzd();
            // Saves the wizard state to session before the error redirect, so the next wizard page
            // loaded can still pick it up.
            Common.RedirectError(ex, true, encodeText);
        }

        protected string GetIncomingSelectedPage()
        {
            // Picks the page by the tab query value, ignoring case: "download" gives
            // incomingdownload.aspx, "process" gives incomingprocess.aspx, and any other value,
            // including a missing one, gives incomingqueues.aspx.
            string selectedPage = Request.QueryString["tab"];

            if (String.Compare(selectedPage, "download", true) == 0)
                return "incomingdownload.aspx";
            else if (String.Compare(selectedPage, "process", true) != 0)
                return "incomingqueues.aspx";
            else
                return "incomingprocess.aspx";
        }

        #endregion
    }
}
