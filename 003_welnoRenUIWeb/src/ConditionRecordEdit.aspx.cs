/*
 * Edits the list of column conditions for a record condition. The pending list lives in state
 * shared through ConditionBase. On a first load after the data source wizard finishes, the
 * wizard's connection, password and query are copied into the condition and the required fields
 * are pulled in. On postback the page rebinds. The conditions web part adds a condition (to
 * conditionrecordcondition.aspx without an index), edits one (with its index) or deletes the
 * checked rows, each time redirecting with the pending conditions kept. Saving moves the pending
 * list into the record condition and refuses an empty list.
 */
using System;
using System.Text;
using ActivePlus.Text;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using ActivePlus.Web.UI;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;
using SelectAllCheckBox = welnoRen.UI.Web.Controls.SelectAllCheckBox;

namespace welnoRen.UI.Web
{
    /// <summary>
    /// Page to edit a record condition.
    /// </summary>
    public partial class conditionrecordedit : ConditionBase
    {
        #region Constants
        /// <summary>
        /// Query string key holding the position of the condition in the pending list;
        /// conditionrecordcondition reads the same key back and treats a missing or unparsable
        /// value as -1, meaning a new condition.
        /// </summary>
        internal const string IndexParam = "index";
        #endregion Constants
        #region Members
        protected WebPart _wpProperties;
        /// <summary>
        /// Web part built from ConditionItems; Page_PreRender rewrites the client event of its
        /// Delete item.
        /// </summary>
        protected WebPart _wpConditions;
        protected System.Web.UI.WebControls.Repeater _rptConditions;
        protected Note Note1;
        /// <summary>
        /// Typed view of the base class's current condition; the cast throws InvalidCastException
        /// if this page is reached for a condition that is not a RecordCondition.
        /// </summary>
        protected RecordCondition Condition => (RecordCondition)this.CurrentCondition;
        #region Private Members
        /// <summary>
        /// Assigned only when the repeater header is bound in _rptConditions_ItemDataBound;
        /// Page_PreRender uses its client id and the Delete handler uses its SelectedPositions.
        /// </summary>
        protected SelectAllCheckBox _chkAllConditions;
        #endregion Private Members
        #region Private Constants
        /// <summary>
        /// Item keys shared by the web part item definitions and the switch cases of the click
        /// handlers; renaming one side alone makes a click fall through unhandled.
        /// </summary>
        protected const string Dsw = "dsw";
        protected const string Add = "add";
        protected const string Delete = "delete";
        #endregion
        #region Protected Members
        #region ListValid
        /// <summary>
        /// Indicates whether the record's list exists
        /// </summary>
        protected bool ListValid
        {
            get
            {
                // An Ado condition carries its own connection and query, so it is valid without a
                // named list; otherwise ListName must still be found in the mailing's receivers
                // or, for any other type, its blacklists.
                if (this.Condition.Type == RecordActionListType.Ado)
                    return true;
                else
                {
                    string sListName = this.Condition.ListName;
                    if (this.Condition.Type == RecordActionListType.Receivers)
                        return Mailing.Receivers[sListName] != null;
                    else
                        return Mailing.BlackLists[sListName] != null;
                }
            }
        }
        #endregion ListValid
        #region ListWarningNote
        /// <summary>
        /// Message that warns the user the the condition list does not exist
        /// </summary>
        protected string ListWarningNote
        {
            get
            {
                // The condition's ListName fills the first placeholder of the resource format.
                return string.Format(Resource.GetString("ListNameDoesNotExistNoteFmt"), this.Condition.ListName) ;
            }
        }
        #endregion ListValid
        #region PropertiesItems
        /// <summary>
        /// Return the properties' webparts items.
        /// </summary>
        protected WebPartItemCollection PropertiesItems
        {
            get
            {
                // Single Dsw item that leads back to the data source choice; its last argument
                // ties it to the ModifyMailings right.
                return new WebPartItemCollection { new WebPartRedirectItem(Dsw, Resource.GetString("ChangeDataSource"), Resource.GetString("ChangeDataSourceTitle"), Constants.Image.WizardIcon, Constants.Image.WizardDisabledIcon, Security.ModifyMailings) };
            }
        }
        #endregion PropertiesItems
        #region ConditionItems
        /// <summary>
        /// Return the conditions' webparts items.
        /// </summary>
        protected WebPartItemCollection ConditionItems
        {
            get
            {
                // Delete is enabled only when the user may modify mailings and at least one
                // condition is pending, so an empty list shows it disabled.
                return new WebPartItemCollection {
                        new WebPartRedirectItem(Add, Resource.GetString("Add"), Resource.GetString("AddConditionTitle"), Constants.Image.ConditionIcon, Constants.Image.ConditionDisabledIcon, Security.ModifyMailings),
                        new WebPartItem(Delete, Resource.GetString("Delete"), Resource.GetString("DeleteConditionTitle"), Constants.Image.DeleteIcon, Constants.Image.DeleteDisabledIcon, Security.ModifyMailings && CurrentRuleConditionConditions.Count > 0)
                };
            }
        }
        #endregion ConditionItems
        #region GetConditionString
        /// <summary>
        /// Retrieves the text of a condition.
        /// </summary>
        /// <param name="sender">Repeater item containing the condition.</param>
        /// <returns>Condition text.</returns>
        protected string GetConditionString(object sender)
        {
            using (System.Web.UI.WebControls.RepeaterItem oItem = sender as System.Web.UI.WebControls.RepeaterItem)
            {
                string sCondition = null;
                if (oItem != null)
                {
                    ColumnCondition oCondition = oItem.DataItem as ColumnCondition;
                    if (oCondition != null)
                    {
                        // Only the first row has its text capitalised. For example, 'field equals
                        // 3' becomes 'Field equals 3', while later rows keep ToString's text as
                        // is. A sender that is not a repeater item, or a data item that is not a
                        // ColumnCondition, yields null.
                        if (oItem.ItemIndex == 0)
                        {
                            string sText = oCondition.ToString();
                            sCondition = sText.Substring(0, 1).ToUpper() + sText.Substring(1);
                        }
                        else
                            sCondition = oCondition.ToString();
                    }
                }
                return sCondition;
            }
        }
        #endregion GetConditionString
        #endregion Protected Members
        #endregion Members
        #region Event Handlers
        #region Page_Init
        /// <summary>
        /// Handles the Init event of the page.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        protected void Page_Init(object sender, EventArgs e)
        {
            // Attached during Init so the handler is wired before the postback's click events are
            // raised.
            this._sb.SaveButton.Click += new System.EventHandler(this.SaveRecordConditionsButton_Click);
        }
        #endregion Page_Init
        #region Page_Load
        /// <summary>
        /// Handles the Load event of the page.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Rebinding on postback runs ItemDataBound again, which sets _chkAllConditions before
            // the web part click handler reads its selected positions.
            if (this.IsPostBack)
                this.DataBind();
            else
            {
                // new record condition, coming from the data source wizard page
                if (this.CurrentContainer != null && this.CurrentContainer.IsFinished)
                {
                    // A finished wizard container means the user just chose a data source. The
                    // type becomes Ado, the wizard's connection string, password and query replace
                    // the condition's, and the rule condition is marked dirty.
                    this.Condition.Type = RecordActionListType.Ado;
                    this.Condition.ConnectionString = this.CurrentContainer.ConnectionString;
                    this.Condition.Password = this.CurrentContainer.Password;
                    this.Condition.SqlQuery = this.CurrentContainer.SqlQuery;
                    this.RuleConditionDirty = true;
                    // pull required fields
                    EnsureFields(this.Condition, this.CurrentRuleConditionConditions);
                }
            }

        }
        #endregion Page_Load
        #region Page_PreRender
        /// <summary>
        /// Handles the PreRender event of the page.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Wraps the default client action of the Delete item: the browser shows an alert and
            // runs nothing further when no row check box is selected. The doubled braces in the
            // format become literal script braces.
            WebPartItem oItem = this._wpConditions.Items[Delete];
            // The message is escaped for single quotes because it sits inside a single-quoted
            // script string.
            oItem.ClientEvent = string.Format(
                "if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{" +
                "alert('{1}');" +
                "}} " +
                "else {{" +
                "{2}" +
                "}}",
                this._chkAllConditions.ClientID,
                StringUtility.Escape(Resource.GetString("MsgNoConditionSelected"), "'"), this._wpConditions.GetDefaultClientEvent(oItem));
        }
        #endregion Page_PreRender
        #region _rptConditions_ItemDataBound
        /// <summary>
        /// Handles the repeater's ItemDataBound event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        protected void _rptConditions_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
            switch (e.Item.ItemType)
            {
                case System.Web.UI.WebControls.ListItemType.Header:
                    // Uses as rather than a cast, so a missing or differently typed header control
                    // leaves the field null instead of throwing.
                    this._chkAllConditions = e.Item.FindControl("_chkAllConditions") as SelectAllCheckBox;
                    break;
                case System.Web.UI.WebControls.ListItemType.Item:
                    this._sClass = "rptaltitem";
                    break;
                case System.Web.UI.WebControls.ListItemType.AlternatingItem:
                    this._sClass = "rptitem";
                    break;
            }
        }
        #endregion _rptConditions_ItemDataBound
        #region lnkEdit_Click
        /// <summary>
        /// Handles the details buton to edit a condition.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        protected void lnkEdit_Click(object sender, LinkClickEventArgs e)
        {
            // The row's index arrives in e.Param and is passed on unchanged; the condition type is
            // copied from the incoming request rather than from RuleConditionQueryValue.
            string sIndex = e.Param;
            // keep the conditions and redirect to the condition record page
            KeepRuleConditionConditionsAndRedirect("conditionrecordcondition.aspx", new string[] { IndexParam, sIndex, ConditionTypeQuery, Request[ConditionTypeQuery] });
        }
        #endregion lnkEdit_Click
        #region SaveRecordConditionsButton_Click
        /// <summary>
        /// Throws a resource error when no condition is pending; otherwise the pending list
        /// replaces the record condition's WhereConditions. Any error is routed through
        /// KeepRuleConditionConditionsAndRedirectError.
        /// </summary>
        private void SaveRecordConditionsButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (CurrentRuleConditionConditions.Count == 0)
                    throw new ApplicationException(Resource.GetString("ErrEmptyFieldSelection"));
                // store conditions
                ((RecordCondition)this.CurrentRuleCondition).WhereConditions = this.CurrentRuleConditionConditions;
            }
            catch (Exception ex)
            {
                KeepRuleConditionConditionsAndRedirectError(ex);
            }
        }
        #endregion SaveRecordConditionsButton_Click
        #region _wpConditions_Click
        /// <summary>
        /// Handles the condition webpart's click event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        protected void _wpConditions_Click(object sender, WebPartClickEventArgs e)
        {
            switch (e.ClickedItem)
            {
                // Passes no index, so conditionrecordcondition sees -1 and adds a new condition
                // instead of editing one.
                case Add:
                    // keep the conditions and redirect to the condition record page
                    KeepRuleConditionConditionsAndRedirect("conditionrecordcondition.aspx", new string[] { ConditionTypeQuery, RuleConditionQueryValue });
                    break;
                case Delete:
                    this.RuleConditionDirty = true;
                    // Positions are removed in the order SelectedPositions yields them. The page
                    // then reloads so the repeater rebinds from the shortened list.
                    foreach (int iIndex in this._chkAllConditions.SelectedPositions)
                        CurrentRuleConditionConditions.RemoveAt(iIndex);
                    ReloadPage();
                    break;
            }
        }
        #endregion _wpConditions_Click
        #region _wpProperties_Click
        protected void _wpProperties_Click(object sender, WebPartClickEventArgs e)
        {
            try
            {
                switch (e.ClickedItem)
                {
                    // GetConditionPageName picks the page for this condition from the condition
                    // itself; the pending conditions are kept across the redirect.
                    case Dsw:
                        // keep conditions still only tell we're editing conditions
                        string sPage = ConditionBase.GetConditionPageName(this.Condition, false);
                        KeepRuleConditionConditionsAndRedirect(sPage, new string[] { ConditionTypeQuery, RuleConditionQueryValue });
                        break;
                }
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                Common.RedirectError(ex);
            }
        }
        #endregion _wpProperties_Click
        #endregion Event Handlers
        #region Protected Methods
        #region ReloadPage
        /// <summary>
        /// Redirects to this same page with the condition type query, so a fresh GET rebuilds the
        /// repeater from the pending conditions.
        /// </summary>
        protected void ReloadPage()
        {
            // keep the conditions and redirect to the condition record page
            this.KeepRuleConditionConditionsAndRedirect("conditionrecordedit.aspx", new string[] { ConditionTypeQuery, RuleConditionQueryValue });
        }
        #endregion ReloadPage
        #endregion Protected Methods
        #region Private Members
        /// <summary>
        /// Row CSS class for the row being bound; it starts as rptitem and is set again for each
        /// item or alternating row in ItemDataBound.
        /// </summary>
        protected string _sClass = "rptitem";
        #endregion

    }
}
