using System;
using System.Text;
using ActivePlus.Web;
using ActivePlus.Web.UI;
using welnoRen.Resources;
using Emt = welnoRen.Model;
using ActivePlus.Text;
using welnoRen.UI.Web.Controls;
using welnoRen.Model;
using Db=welnoRen.Model.Data;

namespace welnoRen.UI.Web
{
    /// <summary>
    /// Page handling the incoming condition.
    /// </summary>
	public class conditionrecordcondition : ConditionBase
    {
        #region Private Members

        /// <summary>
        /// Cached for the request so the column query against the condition's data source runs at
        /// most once per page.
        /// </summary>
        private Db.ColumnDictionary _columns;
        #endregion Private Members
        #region Constants
        /// <summary>
        /// Javascript array containing the field types.
        /// </summary>
        protected static readonly string FieldTypeJsArray = "fieldTypeArray";
        /// <summary>
        /// Parameter passed to the url to indicate the index of the condition to edit.
        /// </summary>
        internal const string IndexParam = "index";
        #endregion Constants
        #region Private Members
        /// <summary>
        /// Lazily filled by CurrentCondition and reused for the rest of the request.
        /// </summary>
        private ColumnCondition _oCurrentCondition = null;
        #endregion Private Members
        #region Protected Members
        /// <summary>
        /// Page controls.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden _ihRelation;
        protected System.Web.UI.HtmlControls.HtmlInputHidden _ihValueClass;
        protected System.Web.UI.HtmlControls.HtmlInputHidden _ihDynValue;
        protected System.Web.UI.WebControls.ListBox _lstFields;
        protected System.Web.UI.WebControls.ListBox _lstRelations;
        protected System.Web.UI.WebControls.ListBox _lstValues;
        protected _fieldvalues _usrValues;
        #endregion Protected Members
        #region EventHandlers
        #region Page_Init
        /// <summary>
        /// Set the Click Event of the Save LinkButton.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        protected void Page_Init(object sender, EventArgs e)
        {
            // The base class's default Save and Cancel handlers are removed first, so only this
            // page's handlers run and the base save never runs alongside them.
            this._sb.SaveButton.Click -= new EventHandler(this.SaveButton_Click);
            this._sb.CancelButton.Click -= new EventHandler(this.CancelButton_Click);
            this._sb.SaveButton.Click += new EventHandler(this.cmdSaveCondition_Click);
            this._sb.CancelButton.Click += new EventHandler(this.cmdCancelCondition_Click);
        }
        #endregion Page_Init
        #region Page_PreRender
        /// <summary>
        /// Handles the page pre-rendering event.
        /// Registers the field types array and binds the lists' javascript handlers.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Errors while building the script arrays, such as the data source being unavailable,
            // go to the error page instead of rendering a broken page.
            try
            {
                // register type array
                this.RegisterFieldTypesJsArray();
                // bind some javascripts
                this._sb.RegisterControl(_lstFields);
                this._sb.RegisterControl(_lstRelations);
                this._sb.RegisterControl(_lstValues);
                // Each list's client-side change handler updates the dependent lists in the
                // browser.
                Javascript.AppendToAttribute(_lstFields, "onchange", "onFieldsChange();");
                Javascript.AppendToAttribute(_lstRelations, "onchange", "onRelationsChange();");
                Javascript.AppendToAttribute(_lstValues, "onchange", "onValuesChange();");
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                Common.RedirectError(ex);
            }
        }
        #endregion Page_PreRender
        #region SaveButton_Click
        /// <summary>
        /// Saves the new selected field.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        private void cmdSaveCondition_Click(object sender, EventArgs e)
        {
            try
            {
                // retrieve selected column
                Db.Column oColumn = this.Columns[this._lstFields.SelectedValue];
                string sName = oColumn.Name;
                // A column with no name is treated as no field selected.
                if (string.IsNullOrEmpty(sName))
                    throw new ApplicationException(Resource.GetString("ErrFieldNotSelected"));
                // try to retrieve relation
                Relation oRelation = new Relation((RelationType)Enum.Parse(typeof(RelationType), this._ihRelation.Value));
                // try to retrieve value
                FieldValue oValue;
                // Relations that need no operand store a null value, so whatever the value control
                // holds is ignored.
                if (oRelation.NeedValue)
                    oValue = this._usrValues.Value;
                else
                    oValue = null;
                // create condition
                ColumnCondition oCondition = ColumnCondition.GetColumnCondition(oColumn.Type);
                oCondition.FieldName = sName;
                oCondition.Type = oColumn.Type;
                oCondition.Relation = oRelation;
                oCondition.Value = oValue;
                // save condition
                if (this.EditMode)
                    this.CurrentRuleConditionConditions[this.CurrentConditionIndex] = oCondition;
                else
                    this.CurrentRuleConditionConditions.Add(oCondition);
                // Flagged dirty so the edit page knows the list of conditions changed.
                this.RuleConditionDirty = true;
                // keep rule conditions and still tell we're editing the conditions
                KeepRuleConditionConditionsAndRedirect("conditionrecordedit.aspx", new string[] { ConditionTypeQuery, RuleConditionQueryValue });
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                Common.RedirectError(ex);
            }
        }
        #endregion SaveButton_Click
        #region CancelButton_Click
        /// <summary>
        /// Cancels modifications.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        private void cmdCancelCondition_Click(object sender, EventArgs e)
        {
            try
            {
                this.Redirect();
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                Common.RedirectError(ex);
            }
        }
        #endregion CancelButton_Click
        #endregion EventHandlers
        #region Protected Methods
        #region GetHeaderIcon
        /// <summary>
        /// Retrieves the header icon to use.
        /// </summary>
        /// <returns>The header icon to use.</returns>
        protected override string GetHeaderIcon()
        {
            // -1 is the value CurrentConditionIndex returns when the index is missing or not a
            // number, meaning a new condition is being added.
            if (this.CurrentConditionIndex == -1)
                return Constants.Image.ConditionIcon;
            else
                return Constants.Image.EditIcon;
        }
        #endregion GetHeaderIcon
        #region GetValueList
        /// <summary>
        /// Retrieves the list of values for the specified field type in the following form:
        /// value label value label ...
        /// </summary>
        /// <param name="type">The type of the field for which we want to retrieve the value list.</param>
        /// <returns>The list of values in javascript.</returns>
        protected static string GetValueList(EditDataType type)
        {
            // Produces a flat comma-separated sequence of pairs for a script array. Two values
            // give "'TypeA', 'LabelA','TypeB', 'LabelB'", and no values give an empty string.
            StringBuilder s = new StringBuilder();
            foreach (FieldValue oValue in ColumnCondition.GetSupportedValues(type))
            {
                if (s.Length > 0)
                    s.Append(',');
                // Single quotes are escaped because each item is placed in a single-quoted script
                // string.
                s.AppendFormat("'{0}', '{1}'", StringUtility.Escape(oValue.GetType().ToString(), "'"), StringUtility.Escape(oValue.Label, "'"));
            }
            return s.ToString();
        }
        #endregion GetValueList
        #region GetDynValueList
        /// <summary>
        /// Retrieves the list of dynamic values for the specified field type in the following form:
        /// value label value label ...
        /// </summary>
        /// <param name="type">The type of the field for which we want to retrieve the value list.</param>
        /// <returns>The list of values in javascript.</returns>
        protected static string GetDynValueList(EditDataType type)
        {
            // Emits one entry per supported value, in the same order as GetValueList, so the two
            // arrays can be indexed together. Non-dynamic values are listed as the Value dynamic
            // type.
            StringBuilder s = new StringBuilder();
            foreach (FieldValue oValue in ColumnCondition.GetSupportedValues(type))
            {
                if (s.Length > 0)
                    s.Append(',');
                if (oValue is DynamicValue)
                    s.AppendFormat("'{0}'", StringUtility.Escape(((DynamicValue)oValue).Type.ToString(), "'"));
                else
                    s.AppendFormat("'{0}'", StringUtility.Escape(DynamicValueType.Unknown.ToString(), "'"));
            }
            return s.ToString();
        }
        #endregion GetDynValueList
        #region GetRelationList
        /// <summary>
        /// Retrieves the list of relations for the specified field type in the following form:
        /// relation label relation label ...
        /// </summary>
        /// <param name="type">The type of the field for which we want to retrieve the value list.</param>
        /// <returns>The list of relations in javascript.</returns>
        protected static string GetRelationList(EditDataType type)
        {
            // Labels are resource strings keyed "Relation" plus the enum name, so every supported
            // relation needs such a resource entry.
            StringBuilder s = new StringBuilder();
           foreach (RelationType oRelation in ColumnCondition.GetSupportedRelations(type))
            {
                if (s.Length > 0)
                    s.Append(',');
                s.AppendFormat("'{0}', '{1}'", StringUtility.Escape(oRelation.ToString(), "'"), StringUtility.Escape(Resource.GetString("Relation" + oRelation.ToString()), "'"));
            }
            return s.ToString();
        }
        #endregion GetRelationList
        #region FieldTypeList
        /// <summary>
        /// Returns the qualified type of fields separated by a comma.
        /// </summary>
        protected string FieldTypeList
        {
            get
            {
                StringBuilder s = new StringBuilder();
                // Iterates columns in dictionary value order. RegisterFieldTypesJsArray builds the
                // same list the same way, so both follow that order.
                foreach (Emt.Data.Column oColumn in this.Columns.Values)
                {
                    if (s.Length > 0)
                        s.Append(',');
                    s.AppendFormat("'{0}'", StringUtility.Escape(oColumn.Type.DataType.ToString(), "'"));
                }
                return s.ToString();
            }
        }
        #endregion FieldTypeList
        #region DynValueType
        /// <summary>
        /// Retrieves the current condition's value's dyn type if it's not null.
        /// </summary>
        protected String DynValueType => GetDynTypeFromValue(this.CurrentCondition.Value);
        #endregion DynValueType
        #region CurrentCondition
        /// <summary>
        /// Returns the current column condition.
        /// </summary>
        protected ColumnCondition CurrentCondition
        {
            get
            {
                if (this._oCurrentCondition == null)
                {
                    // retrieve current condition
                    if (this.EditMode)
                        this._oCurrentCondition = this.CurrentRuleConditionConditions[this.CurrentConditionIndex] as ColumnCondition;
                    else
                        this._oCurrentCondition = ColumnCondition.GetColumnCondition(this.Columns.GetAll()[0].Type);
                }
                return this._oCurrentCondition;
            }
        }
        #endregion
        #region Receivers
        /// <summary>
        /// Returns the receivers associated with the current mailing.
        /// </summary>
        protected ReceiversListCollection Receivers => this.Mailing.Receivers;

        #endregion Receivers
        #region FieldItems
        /// <summary>
        /// Returns the fields to select.
        /// </summary>
        protected System.Web.UI.WebControls.ListItemCollection FieldItems
        {
            get 
            {
                System.Web.UI.WebControls.ListItemCollection coll = new System.Web.UI.WebControls.ListItemCollection();
                foreach (Emt.Data.Column oColumn in this.Columns.Values)
                    coll.Add(new System.Web.UI.WebControls.ListItem(oColumn.Name, oColumn.Type.WelnorenType));
                return coll;
            }
        }
        #endregion FieldItems

        #region Columns
        /// <summary>
        /// Returns the list of fields associated to the current condition's connection string.
        /// </summary>
        private Db.ColumnDictionary Columns
        {
            get
            {
                try
                {
                    if (this._columns == null)
                        this._columns = ((RecordCondition)this.CurrentRuleCondition).GetColumns(this.Mailing);
                    return this._columns;
                }
                catch (Exception ex)
                {
                    // If the redirect returns without ending the response, an empty dictionary is
                    // returned so callers iterate over nothing.
                    this.KeepRuleAndRedirectError(ex);
                }
                return new Db.ColumnDictionary();
            }
        }
        #endregion Columns
        #region SelectedColumnIndex
        /// <summary>
        /// Retrieves the field index bases on the condition's field name.
        /// </summary>
        protected int SelectedColumnIndex
        {
            get
            {
                ColumnCondition oCondition = this.CurrentCondition;
                if (oCondition != null)
                    for (int i = 0; i < this.Columns.Count; i++)
                        if (String.Compare(oCondition.FieldName, this.Columns.GetNames()[i], true) == 0)
                            return i;
                return 0;
            }
        }
        #endregion SelectedColumnIndex
        #region CurrentConditionIndex
        /// <summary>
        /// Returns the index the current incoming condition.
        /// </summary>
        protected override int CurrentConditionIndex
        {
            get
            {
                int iValue;
                // A missing or non-numeric index becomes -1, which EditMode reads as adding a new
                // condition.
                if (!Int32.TryParse(Request.QueryString[conditionrecordcondition.IndexParam], out iValue))
                    iValue = -1;
                return iValue;
            }
        }
        #endregion CurrentConditionIndex
        #region EditMode
        /// <summary>
        /// Indicates whether the current condition editing is an edition or an addition.
        /// </summary>
        private bool EditMode
        {
            get
            {
                return this.CurrentConditionIndex != -1;
            }
        }
        #endregion EditMode
        #region ConditionRelation
        /// <summary>
        /// The current condition's relation.
        /// </summary>
        protected Relation ConditionRelation
        {
            get
            {
                return this.CurrentCondition.Relation;
            }
        }
        #endregion ConditionRelation
        #region ConditionValue
        /// <summary>
        /// The current condition's value.
        /// </summary>
        protected FieldValue ConditionValue
        {
            get
            {
                return this.CurrentCondition.Value;
            }
        }
        #endregion ConditionValue
        #region RegisterFieldTypesJsArray
        /// <summary>
        /// Registers the javascript array of fields.
        /// </summary>
        protected void RegisterFieldTypesJsArray()
        {
            StringBuilder s = new StringBuilder();
            foreach (Emt.Data.Column oColumn in this.Columns.Values)
            {
                string sType = oColumn.Type.DataType.ToString();
                if (s.Length > 0)
                    s.Append(',');
                s.AppendFormat("'{0}'", StringUtility.Escape(sType, "'"));
            }
            // Declares a client-side array named after FieldTypeJsArray, holding one entry per
            // column, for the field change script.
            this.Page.ClientScript.RegisterArrayDeclaration(conditionrecordcondition.FieldTypeJsArray, s.ToString());
        }
        #endregion RegisterFieldTypesJsString
        #region Redirect
        /// <summary>
        /// Does the redirect.
        /// </summary>
        protected void Redirect()
        {           
            // keep rule conditions and still tell we're editing the conditions
            KeepRuleConditionConditionsAndRedirect("conditionrecordedit.aspx", new string[] { ConditionTypeQuery, RuleConditionQueryValue });
        }
        #endregion Redirect
        #region GetDynTypeFromValue
        protected static string GetDynTypeFromValue(FieldValue val)
        {
            DynamicValueType dynType;
            // An exact type match is used, so subclasses of DynamicValue are reported as plain
            // values.
            if (val != null && val.GetType() == typeof(DynamicValue))
                dynType = ((DynamicValue)val).Type;
            else
                dynType = DynamicValueType.Unknown;
            return dynType.ToString();
        }
        #endregion GetDynTypeFromValue
        #endregion Protected Methods
       
    }
}
