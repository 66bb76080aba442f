using System;
using System.Text;
using ActivePlus.Web;
using ActivePlus.Web.UI;
using welnoRen.Resources;
using Emt = welnoRen.Model;
using ActivePlus.Text;
using welnoRen.UI.Web.Controls;
using welnoRen.Model;

namespace welnoRen.UI.Web
{
    /// <summary>
    /// Page handling the record incoming condition.
    /// </summary>
    public class conditionrecord : ConditionBase
    {
        #region Controls
        protected System.Web.UI.WebControls.RadioButton _rbReceivers;
        protected System.Web.UI.WebControls.DropDownList _ddlReceivers;
        protected System.Web.UI.WebControls.RadioButton _rbBlacklists;
        protected System.Web.UI.WebControls.DropDownList _ddlBlacklists;
        protected System.Web.UI.WebControls.RadioButton _rbAdo;
        #endregion Controls
        #region Constants
        /// <summary>
        /// Javascript function refreshing the page's controls.
        /// </summary>
        private const string RefreshFunction = "refreshUI();";
        #endregion Constants
        #region Protected Members
        /// <summary>
        /// Returns the current record condition that we're editing.
        /// </summary>
        protected Emt.RecordCondition Condition => (Emt.RecordCondition)this.CurrentCondition;
        /// <summary>
        /// The Receivers of the current mailing.
        /// </summary>
        protected Emt.ReceiversListCollection Receivers
        {
            // A fresh collection is built on every read, so repeated reads each walk the mailing's
            // receivers again.
            get
            {
                // Script-driven receiver lists are left out, so only static lists can be picked
                // here and looked up by name on save.
                ReceiversListCollection oReceivers = new ReceiversListCollection(Mailing);
                foreach (ReceiversList oList in Mailing.Receivers)
                    if (!oList.UseScript)
                        oReceivers.Add(oList);
                return oReceivers;
            }
        }
        /// <summary>
        /// The Blacklists of the current mailing.
        /// </summary>
        protected Emt.BlackListCollection Blacklists => this.Mailing.BlackLists;
        #endregion
        #region EventHandlers
        #region Page_Init
        /// <summary>
        /// Set the Click Event of the Save LinkButton.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        protected void Page_Init(object sender, EventArgs e)
        {
            // Save is wired in Init, before postback events are raised, so the click is routed to
            // the record-specific handler on the same request.
            this._sb.SaveButton.Click += new System.EventHandler(this.SaveRecordButton_Click);
            // invalidate the default handler because it will not thake into account the inner radionbutton selection
            this._sb.CancelButton.Click -= new EventHandler(CancelButton_Click);
            // new handler that takes into account the radiobutton selection
            this._sb.CancelButton.Click += new EventHandler(this.CancelRecordButton_Click);
        }
        #endregion Page_Init
        #region Page_Load
        /// <summary>
        /// Handles the Page's Load event.
        /// </summary>
        /// <param name="sender">The source sending the event.</param>
        /// <param name="e">Event arguments.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // With neither receiver lists nor blacklists there is nothing to choose, so the data
            // source option is forced and the save path runs at once. That sends the user straight
            // on without showing the choice.
            if ((this.Mailing.Receivers.Count == 0) && (this.Mailing.BlackLists.Count == 0))
            {
                this._rbAdo.Checked = true;
                // A null event argument is passed because the save handler never reads it.
                SaveRecordButton_Click(this._sb, null);
            }
        }
        #endregion Page_Load
        #region Page_PreRender
        /// <summary>
        /// Handles the Page's PreRender event.
        /// </summary>
        /// <param name="sender">The source sending the event.</param>
        /// <param name="e">Event arguments.</param>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            this._sb.SaveButton.Focus();
            // Each radio button refreshes the client-side controls when clicked, so the matching
            // drop-down is enabled without a postback.
            Javascript.AppendToAttribute(this._rbReceivers, "onclick", RefreshFunction);
            Javascript.AppendToAttribute(this._rbBlacklists, "onclick", RefreshFunction);
            Javascript.AppendToAttribute(this._rbAdo, "onclick", RefreshFunction);
        }
        #endregion Page_PreRender
        #region SaveRecordButton_Click
        /// <summary>
        /// Saves the new selected field.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        private void SaveRecordButton_Click(object sender, EventArgs e)
        {
            // The redirect calls end the response with a ThreadAbortException. It is caught on its
            // own so it is not reported as an error.
            try
            {
                // Nothing is saved or redirected unless the base class reports a rule condition is
                // being edited.
                if (IsRuleCondition())
                {
                    // get selected type
                    RecordActionListType listType = this.GetListType();
                    // The type is set and the condition stored as the current rule condition
                    // before branching, so both branches carry the new type forward.
                    this.Condition.Type = listType;
                    this.CurrentRuleCondition = this.Condition;
                    // are we a data source wizard?
                    if (listType != RecordActionListType.Ado)
                    {
                        // Marked dirty before the list check, so a failed selection still leaves
                        // the condition flagged as changed.
                        this.RuleConditionDirty = true;
                        // get selected list
                        string sList = listType == RecordActionListType.Receivers ? this._ddlReceivers.SelectedValue : this._ddlBlacklists.SelectedValue;
                        // An empty selection, such as a drop-down with no items, is reported as an
                        // error page rather than saved with a blank list name.
                        if (string.IsNullOrEmpty(sList))
                            throw new ApplicationException(Resource.GetString("ErrListNotSelected"));
                        // store it
                        this.Condition.ListName = sList;
                        // ensure we have required fields
                        EnsureFields(this.Condition, this.CurrentRuleConditionConditions);
                        // retrieve the List
                        List oList;
                        // The lookup uses the same type that picked the drop-down value above, so
                        // the name is looked up in the collection it came from.
                        if (listType == RecordActionListType.Receivers)
                            oList = Receivers[sList];
                        else
                            oList = Blacklists[sList];
                        // copy the list's connection and sql query
                        this.Condition.ConnectionString = oList.ConnectionString;
                        // The list's connection and query are copied into the condition, so later
                        // column lookups read from the condition rather than from the list.
                        this.Condition.SqlQuery = oList.SqlQuery;
                        // keep rule conditions and still tell we're editing the conditions
                        KeepRuleConditionConditionsAndRedirect("conditionrecordedit.aspx", new string[] { ConditionTypeQuery, RuleConditionQueryValue });
                    }
                    else if (this.Condition.Type == RecordActionListType.Ado)
                    {
                        // create the data source wizard container
                        this.CurrentContainer = new DataSourceWizardContainer(DataSourceWizardEntry.RecordCondition, GetConditionRecordEditUrl(), DataSourceWizardBase.GetDataSourceWizardProvidersUrl(), GetConditionRecordEditUrl(), IncomingBase.GetRuleUrl());
                        this.CurrentContainer.PreviousPage = Request.RawUrl;
                        // An index other than -1 means an existing condition, so the wizard is
                        // pre-filled with its current database and query.
                        if (this.CurrentRuleConditionIndex != -1)
                        {
                            this.CurrentContainer.Database = this.Mailing.DatabaseManager.GetDatabaseInfo(this.Condition.ConnectionString, this.Condition.Password, true);
                            this.CurrentContainer.Query = this.Mailing.DatabaseManager.GetQueryInfo(this.Condition.ConnectionString, this.Condition.SqlQuery);
                        }
                        // keep rule conditions and still tell we're editing the conditions
                        // and leave to the database provider selection page
                        KeepRuleConditionConditionsAndRedirectToUrl(CurrentContainer.FirstPage);
                    }
                }
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                // Any other failure, including the missing-list exception above, goes to the
                // common error page.
                Common.RedirectError(ex);
            }
        }
        #endregion SaveRecordButton_Click
        #region CancelRecordButton_Click
        /// <summary>
        /// Cancels the operation.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        private void CancelRecordButton_Click(object sender, EventArgs e)
        {
            // keep the conditions and redirect to the condition record edit page
            this.KeepRuleConditionConditionsAndRedirect("conditionrecordedit.aspx", new string[] { ConditionTypeQuery, RuleConditionQueryValue });
        }
        #endregion CancelRecordButton_Click
        #endregion EventHandlers
        #region Public Methods
        /// <summary>
        /// Retrieves the selected type of list.
        /// </summary>
        /// <returns>The selected type.</returns>
        protected RecordActionListType GetListType()
        {
            // Data source takes precedence over blacklist, and receiver is the fallback when no
            // radio button is checked.
            RecordActionListType listType;
            if (this._rbAdo.Checked)
                listType = RecordActionListType.Ado;
            else if (this._rbBlacklists.Checked)
                listType = RecordActionListType.Blacklist;
            else
                listType = RecordActionListType.Receivers;
            return listType;
        }
        #endregion Public Methods
    }
}
