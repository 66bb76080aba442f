/*
 * Edits an update-record action, which holds two lists: the field updates to write
 * (CurrentRuleActionActions) and the where conditions that pick the records
 * (CurrentRuleActionConditions). To edit a single entry, the page stores the chosen
 * ColumnCondition and its list index in base state, with -1 meaning a new entry. It then redirects
 * to actionrecordupdatefield.aspx or actionrecordcondition.aspx, and those pages write the entry
 * back and return here. Clear and Delete change the lists in place and then reload this page so
 * the repeaters render the new state. Save copies both lists onto the action, places the action in
 * the rule and returns to rule.aspx.
 */
namespace welnoRen.UI.Web
{
    using ActivePlus.Text;
    using ActivePlus.Web;
    using ActivePlus.Web.Controls;
    using welnoRen.Configuration;
    using welnoRen.Model;
    using welnoRen.Model.Data;
    using welnoRen.Resources;
    using welnoRen.UI.Web.Configuration;
    using welnoRen.UI.Web.Constants;
    using welnoRen.UI.Web.Controls;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Web.UI.WebControls;
    using Image = welnoRen.UI.Web.Constants.Image;
    using SelectAllCheckBox = welnoRen.UI.Web.Controls.SelectAllCheckBox;

    /// <summary>
    /// Page code behind the update-record editor; the save and cancel bar _sb and the rule state it
    /// reads and writes come from RecordActionBase.
    /// </summary>
    public class actionrecordupdate : RecordActionBase
    {
        internal const string IndexParam = "index";
        protected SelectAllCheckBox _chkAllConditions;
        protected SelectAllCheckBox _chkAllFields;
        /// <summary>
        /// Row CSS class set by the ItemDataBound handlers just before each row is bound.
        /// </summary>
        protected string _sClass = "rptitem";
        protected WebPart _wpConditions;
        protected WebPart _wpFields;
        protected WebPart _wpProperties;
        protected Repeater _rptConditions;
        protected Repeater _rptFields;
        protected Note Note1;

        /// <summary>
        /// Casts the base action, so this page only works when the current action is an
        /// UpdateRecordAction; any other type throws InvalidCastException.
        /// </summary>
        protected UpdateRecordAction Action
        {
            get
            {
                return (UpdateRecordAction)base.Action;
            }
        }

        /// <summary>
        /// Holds one item that opens the data source wizard, enabled by the ModifyMailings
        /// permission.
        /// </summary>
        protected WebPartItemCollection PropertiesItems
        {
            get
            {
                return new WebPartItemCollection { 
                    new WebPartRedirectItem(DataSourceWizard, Resource.GetString("ChangeDataSource"), Resource.GetString("ChangeDataSourceTitle"), Image.WizardIcon, Image.WizardDisabledIcon, Security.ModifyMailings)
                 };
            }
        }

        protected WebPartItemCollection ConditionItems
        {
            get
            {
                WebPartItemCollection items = new WebPartItemCollection();
                items.Add(new WebPartRedirectItem(Add, Resource.GetString("Add"), Resource.GetString("AddConditionTitle"), Image.ConditionIcon, Image.ConditionDisabledIcon, Security.ModifyMailings));
                // Delete is enabled only with the ModifyMailings permission and at least one
                // condition in the list, so the button is greyed out on an empty list.
                WebPartItem item = new WebPartItem(Delete, Resource.GetString("Delete"), Resource.GetString("DeleteConditionTitle"), Image.DeleteIcon, Image.DeleteDisabledIcon, Security.ModifyMailings && (this.CurrentRuleActionConditions.Count > 0));
                items.Add(item);
                return items;
            }
        }
       
        /// <summary>
        /// Wraps each button's default client event in a check, so Clear or Delete posts back only
        /// when at least one row check box is ticked and otherwise shows an alert. The messages are
        /// escaped for single quotes because they go inside '...' literals in the script. This uses
        /// the header check boxes captured during data binding.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            WebPartItem item = this._wpFields.Items[Clear];
            item.ClientEvent = string.Format("if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}", this._chkAllFields.ClientID, StringUtility.Escape(Resource.GetString("MsgNoFieldSelected"), "'"), this._wpFields.GetDefaultClientEvent(item));
            WebPartItem item2 = this._wpConditions.Items[Delete];
            item2.ClientEvent = string.Format("if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}", this._chkAllConditions.ClientID, StringUtility.Escape(Resource.GetString("MsgNoConditionSelected"), "'"), this._wpConditions.GetDefaultClientEvent(item2));
        }
        
        /// <summary>
        /// The save and cancel handlers are attached in Init, so they are in place before postback
        /// events are raised.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            this._sb.SaveButton.Click += new EventHandler(this.SaveRecordConditionsButton_Click);
            this._sb.CancelButton.Click += new EventHandler(this.CancelRecordConditionsButton_Click);
        }
        
        /// <summary>
        /// On a postback the page rebinds in Load, which runs before control click events. That way
        /// the ItemDataBound handlers have captured the header check boxes before _wpFields_Click
        /// and _wpConditions_Click read their selections.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (this.IsPostBack)
            {
                this.DataBind();
            }
        }
        
        /// <summary>
        /// The header row resets the class and captures the select-all box. After that, items get
        /// "rptaltitem" and alternating items get "rptitem": header→rptitem, row 1→rptaltitem, row
        /// 2→rptitem.
        /// </summary>
        protected void _rptFields_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            switch (e.Item.ItemType)
            {
                case ListItemType.Header:
                    this._sClass = "rptitem";
                    this._chkAllFields = e.Item.FindControl("_chkAllFields") as SelectAllCheckBox;
                    break;

                case ListItemType.Item:
                    this._sClass = "rptaltitem";
                    break;

                case ListItemType.AlternatingItem:
                    this._sClass = "rptitem";
                    break;
            }
        }
        
        /// <summary>
        /// Same alternation as the field repeater, but it captures the condition list's select-all
        /// box.
        /// </summary>
        protected void _rptConditions_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            switch (e.Item.ItemType)
            {
                case ListItemType.Header:
                    this._sClass = "rptitem";
                    this._chkAllConditions = e.Item.FindControl("_chkAllConditions") as SelectAllCheckBox;
                    break;

                case ListItemType.Item:
                    this._sClass = "rptaltitem";
                    break;

                case ListItemType.AlternatingItem:
                    this._sClass = "rptitem";
                    break;
            }
        }
        
        /// <summary>
        /// e.Param is a position in base.Fields.GetAll(). If that column already has an update,
        /// which is matched by name without regard to case, the existing update is edited at its
        /// position in CurrentRuleActionActions. If not, a new condition matching the column's type
        /// is created with index -1, so the field page appends it on save.
        /// </summary>
        protected void lnkEditField_Click(object sender, LinkClickEventArgs e)
        {
            int index = int.Parse(e.Param);
            Column column = base.Fields.GetAll()[index];
            ColumnCondition fieldCondition = this.GetFieldCondition(column.Name);
            if (fieldCondition == null)
            {
                base.CurrentRuleFieldCondition = ColumnCondition.GetColumnCondition(column.Type);
                base.CurrentRuleFieldCondition.FieldName = column.Name;
                base.CurrentRuleFieldConditionIndex = -1;
            }
            else
            {
                base.CurrentRuleFieldCondition = fieldCondition;
                base.CurrentRuleFieldConditionIndex = this.CurrentRuleActionActions.IndexOf(fieldCondition);
            }
            // An empty array passes no extra query values along with the kept state.
            this.KeepRuleActionConditionsAndRedirect("actionrecordupdatefield.aspx", new string[0]);
        }
        
        /// <summary>
        /// e.Param is a position in the condition list, and the same index is stored so the
        /// condition page can replace that entry.
        /// </summary>
        protected void lnkEditCondition_Click(object sender, LinkClickEventArgs e)
        {
            int index = int.Parse(e.Param);
            base.CurrentRuleFieldCondition = (ColumnCondition)this.CurrentRuleActionConditions[index];
            base.CurrentRuleFieldConditionIndex = index;
            this.KeepRuleActionConditionsAndRedirect("actionrecordcondition.aspx", new string[0]);
        }
        
        /// <summary>
        /// Both lists must be non-empty. Each failure throws an ApplicationException with a
        /// resource message, and the outer catch sends it to
        /// KeepRuleActionConditionsAndRedirectError.
        /// </summary>
        private void SaveRecordConditionsButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.CurrentRuleActionActions.Count == 0)
                {
                    throw new ApplicationException(Resource.GetString("ErrEmptyFieldUpdate"));
                }
                if (this.CurrentRuleActionConditions.Count == 0)
                {
                    throw new ApplicationException(Resource.GetString("ErrEmptyFieldSelection"));
                }
                // The current lists are assigned to the action itself, so any later change to them
                // also shows through the action.
                this.Action.WhereFields = this.CurrentRuleActionConditions;
                this.Action.UpdateFields = this.CurrentRuleActionActions;
                // An action index of -1 marks a new action, which is appended. Any other value
                // replaces the action already at that position in the rule.
                if (base.CurrentRuleActionIndex == -1)
                {
                    base.CurrentRuleActions.Add(this.Action);
                }
                else
                {
                    base.CurrentRuleActions[base.CurrentRuleActionIndex] = this.Action;
                }
                // The rule is marked dirty before leaving, so the rule page knows it has unsaved
                // changes.
                base.RuleDirty = true;
                base.KeepRuleAndRedirect("rule.aspx", new string[0]);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // This exception will occur when redirect with Response.End is called
            }
            catch (Exception ex)
            {
                base.KeepRuleActionConditionsAndRedirectError(ex);
            }
        }

        /// <summary>
        /// Goes back to rule.aspx without copying the lists onto the action. If that redirect fails
        /// with anything other than ThreadAbortException, it falls back to incomingprocess.aspx.
        /// </summary>
        private void CancelRecordConditionsButton_Click(object sender, EventArgs e)
        {
            try
            {
                base.KeepRuleAndRedirect("rule.aspx", new string[0]);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // This exception will occur when redirect with Response.End is called
            }
            catch (Exception)
            {
                Common.RedirectToPage("incomingprocess.aspx");
            }
        }
        
        /// <summary>
        /// Only the DataSourceWizard item is handled; it redirects to whatever page
        /// ActionBase.GetActionPageName names for the current action.
        /// </summary>
        protected void _wpProperties_Click(object sender, WebPartClickEventArgs e)
        {
            try
            {
                if (e.ClickedItem == DataSourceWizard)
                {
                    string actionPageName = ActionBase.GetActionPageName(this.CurrentRuleAction, false);
                    base.KeepRuleActionAndRedirect(actionPageName, new string[0]);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // This exception will occur when redirect with Response.End is called
            }
            catch (Exception exception)
            {
                Common.RedirectError(exception);
            }
        }

        /// <summary>
        /// SelectedValues are read as positions in base.Fields.GetAll(). Each selected column's
        /// name is looked up among the updates and any match is removed; selected columns with no
        /// update are skipped. For example, ticking rows 0 and 2 removes the updates for those two
        /// columns if they exist.
        /// </summary>
        protected void _wpFields_Click(object sender, WebPartClickEventArgs e)
        {
            try
            {
                if (e.ClickedItem == Clear)
                {
                    base.RuleActionDirty = true;
                    IList<Column> columns = base.Fields.GetAll();
                    foreach (int index in this._chkAllFields.SelectedValues)
                    {
                        ColumnCondition condition = this.GetFieldCondition(columns[index].Name);
                        if (condition != null)
                        {
                            this.CurrentRuleActionActions.Remove(condition);
                        }
                    }
                    this.ReloadPage();
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // This exception will occur when redirect with Response.End is called
            }
            catch (Exception exception)
            {
                Common.RedirectError(exception);
            }
        }
        
        /// <summary>
        /// Add starts a new condition on the first column that the action reports for the mailing,
        /// with index -1 so the condition page appends it. Delete removes entries by the positions
        /// of the ticked rows.
        /// </summary>
        protected void _wpConditions_Click(object sender, WebPartClickEventArgs e)
        {
            try
            {
                switch (e.ClickedItem)
                {
                    case Add:
                        {
                            IList<Column> columnArray = ((RecordAction)this.CurrentRuleAction).GetColumns(base.Mailing).GetAll();
                            base.CurrentRuleFieldCondition = ColumnCondition.GetColumnCondition(columnArray[0].Type);
                            base.CurrentRuleFieldCondition.FieldName = columnArray[0].Name;
                            base.CurrentRuleFieldConditionIndex = -1;
                            this.KeepRuleActionConditionsAndRedirect("actionrecordcondition.aspx", new string[0]);
                            break;
                        }
                    case Delete:
                        {
                            base.RuleActionDirty = true;
                            foreach (int index in this._chkAllConditions.SelectedPositions)
                            {
                                this.CurrentRuleActionConditions.RemoveAt(index);
                            }
                            this.ReloadPage();
                            break;
                        }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // This exception will occur when redirect with Response.End is called
            }
            catch (Exception exception)
            {
                Common.RedirectError(exception);
            }

        }

        /// <summary>
        /// Searches the update list, not the condition list, and returns the first entry whose
        /// field name matches without regard to case ("email" matches "EMAIL"). It returns null
        /// when there is no match.
        /// </summary>
        protected override ColumnCondition GetFieldCondition(string fieldName)
        {
            foreach (ColumnCondition condition in this.CurrentRuleActionActions)
            {
                if (string.Compare(condition.FieldName, fieldName, true) == 0)
                {
                    return condition;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Redirects to this same page while keeping the edited lists, so the next request renders
        /// from the changed state.
        /// </summary>
        protected void ReloadPage()
        {
            this.KeepRuleActionConditionsAndRedirect("actionrecordupdate.aspx", new string[0]);
        }
    }
}
