/*
 * Shows and edits the filter set of one list, held in CurrentFiltering from ListFilteringBase. On
 * postback Page_Load copies the enabled checkbox and the And/Or radio buttons into
 * CurrentFiltering, adds the client-side dirty flag to FilteringDirty, and rebinds the page. The
 * web part's add item and the edit links go to listfilteringedit.aspx through
 * KeepFilteringAndRedirect. Its delete item removes the checked rows and comes back to this page.
 * Save writes the filtering into the current list, stores that list on the mailing as a receivers
 * list or a black list depending on the type query-string value, and saves the mailing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using ActivePlus.Web.Controls;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using SelectAllCheckBox = welnoRen.UI.Web.Controls.SelectAllCheckBox;

namespace welnoRen.UI.Web
{
    public partial class ListFiltering : ListFilteringBase
    {
        protected welnoRen.UI.Web.Controls.WebPart _wpFilters;
        protected HtmlInputHidden _ihDirty;
        protected ImageCheckBox _chkEnabled;
        protected HtmlGenericControl _divContainer;
        protected ImageRadioButton _rbFilterOr;
        protected ImageRadioButton _rbFilterAnd;
        protected SelectAllCheckBox _chkAll;
        protected Repeater rpt;
        protected SaveBar _sb;

        #region Constants
        protected const string
            Add = "add";
        protected const string
            Delete = "delete";
        #endregion
        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Handlers are attached on every request, before postback events are raised, so the
            // save bar's Click events reach the methods below.
            this._sb.SaveButton.Click += new EventHandler(SaveButton_Click);
            this._sb.CancelButton.Click += new EventHandler(CancelButton_Click);
            if (this.IsPostBack)
            {
                this.CurrentFiltering.Enabled = this._chkEnabled.Checked;
                // The operator is read only while filtering is enabled, so a post with the
                // checkbox cleared keeps the operator already stored.
                if (this._chkEnabled.Checked)
                {
                    this.CurrentFiltering.Operator = (this._rbFilterAnd.Checked ? OperatorValue.And : OperatorValue.Or);
                }
                // With |= the flag, once raised, stays raised; the hidden field can only add to
                // it, and the case-insensitive compare also accepts "YES".
                base.FilteringDirty |= (string.Compare(this._ihDirty.Value, "yes", true) == 0);
                // Rebinding after the copy makes the page's binding expressions show the values
                // just posted.
                this.Page.DataBind();
            }
        }
        protected void _wpFilters_Click(object sender, WebPartClickEventArgs e)
        {
        	// Add leaves for the edit page with no filter index, delete falls through to the
        	// removal below, and any other item does nothing.
        	switch (e.ClickedItem)
        	{
                case Add :
                    this.KeepFilteringAndRedirect("listfilteringedit.aspx");
                    return;
                case Delete :
                    break;
                default :
                    return;
        	}

            // FilteringDirty is set only when at least one row was checked.
            if (0 < this._chkAll.SelectedPositions.Count)
            {
                FilteringDirty = true;
            }
            // The selected positions are used directly as indexes into Filters.
            foreach (int position in this._chkAll.SelectedPositions)
            {
                Filters.RemoveAt(position);
            }
            // Coming back to this page re-renders it from the kept filtering state.
            this.KeepFilteringAndRedirect("listfiltering.aspx");
        }
        /// <summary>
        /// Cancel only calls Common.ReloadPage; nothing from this page is written to the mailing.
        /// </summary>
        private static void CancelButton_Click(object sender, EventArgs e)
        {
            Common.ReloadPage();
        }
        private void SaveButton_Click(object sender, EventArgs e)
        {
            // ThreadAbortException is rethrown before the general catch, so the abort a redirect
            // raises is not reported as an error.
            try
            {
                // Enabled filtering with zero filters is refused by throwing, and the catch below
                // turns that into an error redirect.
                if (this.CurrentFiltering.Enabled && 0 == this.CurrentFiltering.Filters.Count)
                {
                    throw new welnoRen.Model.Exceptions.ListFilteringEnabledWithoutFilterException();
                }
                this.CurrentList.Filtering = this.CurrentFiltering;
                // Any other type value, including a missing one, stores the list as a black list,
                // and the cast requires CurrentList to be a BlackList.
                if (0 == string.Compare(this.Request.QueryString["type"], "receiver", true))
                {
                    this.Mailing.Receivers[this.CurrentList.Name] = (ReceiversList)this.CurrentList;
                }
                else
                {
                    this.Mailing.BlackLists[this.CurrentList.Name] = (BlackList)this.CurrentList;
                }
                this.Mailing.Save();
                ProjectPreview.Refresh();
                Common.ReloadPage();
            }
            catch (System.Threading.ThreadAbortException) { throw; }
            catch (Exception ex)
            {
                Common.RedirectError(ex);
            }
        }
        
        protected void lnkEdit_Click(object sender, LinkClickEventArgs e)
        {
            // e.Param becomes the filter query value, which ListFilteringEdit parses as the index
            // of the filter to edit.
            this.KeepFilteringAndRedirect("listfilteringedit.aspx", "filter", e.Param);
        }
        #endregion

        protected void rpt_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            switch (e.Item.ItemType)
            {
                case ListItemType.AlternatingItem:
                case ListItemType.Item:
                    // Item rows get rptaltitem and alternating rows get rptitem; header, footer
                    // and separator items leave _sClass unchanged.
                    this._sClass =
                        ((ListItemType.Item == e.Item.ItemType)
                        ?
                            "rptaltitem"
                        :
                            "rptitem");
                    break;
            }
        }
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // The indexer may give null when the collection has no delete item. The doubled braces
            // are escapes in string.Format, and the script alerts the message when no checkbox is
            // selected and otherwise runs the web part's default delete action.
            WebPartItem oDeleteItem = this._wpFilters.Items[Delete];
            if (null != oDeleteItem)
            {
                oDeleteItem.ClientEvent =
                    string.Format(
                    "if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}",
                    this._chkAll.ClientID,
                    ActivePlus.Text.StringUtility.Escape(welnoRen.Resources.Resource.GetString("MsgNoFilterSelected"), "'"),
                    this._wpFilters.GetDefaultClientEvent(oDeleteItem));
            }
            // Each of these controls calls setDirtyFlag on the client, which marks the page as
            // changed for the save bar.
            this._sb.RegisterControl(this._chkEnabled, "setDirtyFlag(this);");
            this._sb.RegisterControl(this._rbFilterAnd, "setDirtyFlag(this);");
            this._sb.RegisterControl(this._rbFilterOr, "setDirtyFlag(this);");
            // updateUI is appended to any existing onclick of the enabled checkbox.
            ActivePlus.Web.Javascript.AppendToAttribute(this._chkEnabled, "onclick", "updateUI();");
            this._chkEnabled.Focus();
        }
        
        #region Properties and Getters
        /// <summary>
        /// A new collection is built on each read. Add requires Security.ModifyMailings, and Delete
        /// also needs at least one filter.
        /// </summary>
        protected WebPartItemCollection FiltersPartItems
        {
            get
            {
                return new WebPartItemCollection() {
                    new WebPartRedirectItem(Add,
                                            welnoRen.Resources.Resource.GetString("Add"),
                                            welnoRen.Resources.Resource.GetString("AddListFilterCaption"),
                                            welnoRen.UI.Web.Constants.Image.AddIcon,
                                            welnoRen.UI.Web.Constants.Image.AddDisabledIcon,
                                            Security.ModifyMailings),
                    new WebPartItem(Delete,
                            welnoRen.Resources.Resource.GetString("Delete"),
                            welnoRen.Resources.Resource.GetString("DeleleListFilterCaption"),
                            welnoRen.UI.Web.Constants.Image.DeleteIcon,
                            welnoRen.UI.Web.Constants.Image.DeleteDisabledIcon,
                            ((Security.ModifyMailings) && (0 < this.Filters.Count)))
                };
            }
        }
        protected bool Enabled
        {
            get
            {
                return CurrentFiltering.Enabled;
            }
        }
        protected OperatorValue Operator
        {
            get
            {
                return CurrentFiltering.Operator;
            }
        }
        protected IList<Filter> Filters
        {
            get
            {
                return CurrentFiltering.Filters;
            }
        }
        /// <summary>
        /// Gives the filter text for a repeater row and capitalises the first character only for
        /// row 0, e.g. "name is empty" becomes "Name is empty". It gives null when sender is not a
        /// RepeaterItem or its data item is not a Filter.
        /// </summary>
        protected static string GetFilterString(object sender)
        {
            using (RepeaterItem repeaterItem = (sender as RepeaterItem))
            {
                string sFilter = null;
                if (null != repeaterItem)
                {
                    Filter filter = repeaterItem.DataItem as Filter;
                    if (null != filter)
                    {
                        if (0 == repeaterItem.ItemIndex)
                        {
                            string s = filter.ToString();
                            sFilter = s.Substring(0, 1).ToUpper() + s.Substring(1);
                        }
                        else
                        {
                            sFilter = filter.ToString();
                        }
                    }
                }
                return sFilter;
            }
        }
        #endregion

        /// <summary>
        /// Row CSS class read by the repeater template; rpt_ItemDataBound sets it again for each
        /// item and alternating item.
        /// </summary>
        protected string _sClass = "rptitem";

    }
}
