/*
 * Edits one field update of an update-record action, working on the ColumnCondition and index that
 * the list page left in base state. One of three radio modes picks what is written. "New" takes a
 * value from the value editor, or null when the relation needs no value. "Update" adds or
 * subtracts a numeric step. "Clear" stores a ClearValue. Save adds or replaces the entry in
 * CurrentRuleActionActions, marks the action dirty and returns to actionrecordupdate.aspx. Static
 * helpers turn supported values, relations and column types into quoted comma-separated lists for
 * the page's client script.
 */
namespace welnoRen.UI.Web
{
    using ActivePlus.Text;
    using ActivePlus.Web;
    using welnoRen.Configuration;
    using welnoRen.Model;
    using welnoRen.Model.Data;
    using welnoRen.Resources;
    using welnoRen.UI.Web.Controls;
    using System;
    using System.Collections.Specialized;
    using System.Text;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using TextBox = welnoRen.UI.Web.Controls.TextBox;

    /// <summary>
    /// Page code behind the single-field update editor.
    /// </summary>
    public class actionrecordupdatefield : RecordActionBase
    {
        /// <summary>
        /// The field's data type, filled in Page_DataBind. IsUpdateRadioSelected reads it, so it is
        /// only meaningful after binding.
        /// </summary>
        protected EditDataType _eType;
        internal const string IndexParam = "index";
        /// <summary>
        /// These strings are the list item values in UpdateValues and the values returned by
        /// GetUpdateNumberValue. SaveUpdate_Click compares the selection against the same literal.
        /// </summary>
        protected const string IncrementValue = "IncrementValue";
        protected const string DecrementValue = "DecrementValue";
        protected static readonly string FieldTypeJsArray = "fieldTypeArray";
        protected HtmlInputHidden _ihRelation;
        protected HtmlInputHidden _ihValueClass;
        protected HtmlInputHidden _ihDynValue;
        protected RadioButton _rbNew;
        protected ListBox _lstValues;
        protected _fieldvalues _usrValues;
        protected RadioButton _rbUpdate;
        protected DropDownList _ddlUpdate;
        protected TextBox _txtUpdate;
        protected RadioButton _rbClear;
        protected OkBar _sbOk;

        /// <summary>
        /// Builds pairs of the value's runtime type name and its label, with single quotes escaped.
        /// For values A and B the result is "'typeA', 'labelA','typeB', 'labelB'". Within a pair
        /// the separator is a comma and a space, and between pairs it is a bare comma.
        /// </summary>
        protected static string GetValueList(EditDataType type)
        {
            StringBuilder builder = new StringBuilder();
            foreach (FieldValue value2 in ColumnCondition.GetSupportedValues(type))
            {
                if (builder.Length > 0)
                {
                    builder.Append(',');
                }
                builder.AppendFormat("'{0}', '{1}'", StringUtility.Escape(value2.GetType().ToString(), "'"), StringUtility.Escape(value2.Label, "'"));
            }
            return builder.ToString();
        }        

        /// <summary>
        /// Emits one entry per supported value, in the same order as GetValueList, so the two lists
        /// line up by position. A DynamicValue (including subclasses, because of the is test) gives
        /// its Type name, and any other value gives Unknown.
        /// </summary>
        protected static string GetDynValueList(EditDataType type)
        {
            StringBuilder builder = new StringBuilder();
            foreach (FieldValue value2 in ColumnCondition.GetSupportedValues(type))
            {
                if (builder.Length > 0)
                {
                    builder.Append(',');
                }
                if (value2 is DynamicValue)
                {
                    builder.AppendFormat("'{0}'", StringUtility.Escape(((DynamicValue)value2).Type.ToString(), "'"));
                }
                else
                {
                    builder.AppendFormat("'{0}'", StringUtility.Escape(DynamicValueType.Unknown.ToString(), "'"));
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Pairs each supported relation's enum name with its label from the resource key
        /// "Relation" plus that name.
        /// </summary>
        protected static string GetRelationList(EditDataType type)
        {
            StringBuilder builder = new StringBuilder();
            foreach (RelationType type2 in ColumnCondition.GetSupportedRelations(type))
            {
                if (builder.Length > 0)
                {
                    builder.Append(',');
                }
                builder.AppendFormat("'{0}', '{1}'", StringUtility.Escape(type2.ToString(), "'"), StringUtility.Escape(Resource.GetString("Relation" + type2.ToString()), "'"));
            }
            return builder.ToString();
        }

        /// <summary>
        /// A new collection is built on each read, with display text from resources and the two
        /// constant values.
        /// </summary>
        protected static ListItemCollection UpdateValues
        {
            get
            {
                ListItemCollection items = new ListItemCollection();
                items.Add(new ListItem(Resource.GetString("OptRecUpdFldInc"), "IncrementValue"));
                items.Add(new ListItem(Resource.GetString("OptRecUpdFldDec"), "DecrementValue"));
                return items;
            }
        }

        /// <summary>
        /// Reads the step from an existing increment or decrement value. A null or any other value
        /// gives a default of 1.0.
        /// </summary>
        protected double UpdateStep
        {
            get
            {
                if (this.CurrentRuleFieldCondition.Value != null)
                {
                    if (this.CurrentRuleFieldCondition.Value is welnoRen.Model.IncrementValue)
                    {
                        return ((welnoRen.Model.IncrementValue)this.CurrentRuleFieldCondition.Value).Increment;
                    }
                    if (this.CurrentRuleFieldCondition.Value is welnoRen.Model.DecrementValue)
                    {
                        return ((welnoRen.Model.DecrementValue)this.CurrentRuleFieldCondition.Value).Decrement;
                    }
                }
                return 1.0;
            }
        }

        /// <summary>
        /// Emits one quoted data type name per column, in the order of base.Fields.Values.
        /// </summary>
        protected string FieldTypeList
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                foreach (Column column in base.Fields.Values)
                {
                    if (builder.Length > 0)
                    {
                        builder.Append(',');
                    }
                    builder.AppendFormat("'{0}'", StringUtility.Escape(column.Type.DataType.ToString(), "'"));
                }
                return builder.ToString();
            }
        }

        protected string DynValueType
        {
            get
            {
                return GetDynTypeFromValue(this.CurrentRuleFieldCondition.Value);
            }
        }

        /// <summary>
        /// Finds the case-insensitive position of the edited field in the field names; for names
        /// Name, Age and field "age" the result is 1. When no name matches, the result is 0, which
        /// selects the first column.
        /// </summary>
        protected int SelectedColumnIndex
        {
            get
            {
                string fieldName = this.CurrentRuleFieldCondition.FieldName;
                StringCollection names = base.Fields.GetNames();
                for (int i = 0; i < base.Fields.Count; i++)
                {
                    if (string.Compare(fieldName, names[i], true) == 0)
                    {
                        return i;
                    }
                }
                return 0;
            }
        }

        protected FieldValue ConditionValue
        {
            get
            {
                return this.CurrentRuleFieldCondition.Value;
            }
        }

        /// <summary>
        /// Works out the new value from the checked radio button, stores it on the current
        /// condition, then appends it (index -1) or replaces it at its index in the update list.
        /// </summary>
        private void SaveUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                FieldValue value2;
                if (this._rbNew.Checked)
                {
                    // A relation that needs no value stores null instead of the value editor's
                    // contents.
                    value2 = this.CurrentRuleFieldCondition.Relation.NeedValue ? this._usrValues.Value : null;
                }
                else if (this._rbUpdate.Checked)
                {
                    double result;
                    // Text that does not parse, such as "abc" or an empty box, falls back to a
                    // step of 1.0. Parsing uses the current culture's number format.
                    try
                    {
                        result = double.Parse(this._txtUpdate.Text);
                    }
                    catch (Exception)
                    {
                        result = 1.0;
                    }
                    // Any selection other than IncrementValue produces a decrement.
                    if (this._ddlUpdate.SelectedValue == "IncrementValue")
                    {
                        value2 = new welnoRen.Model.IncrementValue(result);
                    }
                    else
                    {
                        value2 = new welnoRen.Model.DecrementValue(result);
                    }
                }
                else
                {
                    // When neither New nor Update is checked, Clear is assumed.
                    value2 = new ClearValue();
                }
                this.CurrentRuleFieldCondition.Value = value2;
                if (base.CurrentRuleFieldConditionIndex == -1)
                {
                    this.CurrentRuleActionActions.Add(this.CurrentRuleFieldCondition);
                }
                else
                {
                    this.CurrentRuleActionActions[base.CurrentRuleFieldConditionIndex] = this.CurrentRuleFieldCondition;
                }
                // The action is marked dirty only after the list has been changed.
                base.RuleActionDirty = true;
                this.Redirect();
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
        /// Returns to the list page without touching the current condition or the update list.
        /// </summary>
        private void CancelUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                this.Redirect();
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
        
        protected void Page_Init(object sender, EventArgs e)
        {
            this._sbOk.SaveButton.Click += new EventHandler(this.SaveUpdate_Click);
            this._sbOk.CancelButton.Click += new EventHandler(this.CancelUpdate_Click);
            // Mono wires no Page_DataBind by its name.
            DataBinding += Page_DataBind;
        }

        /// <summary>
        /// Resolves the edited field's data type. If the field lookup throws, the user is sent to
        /// incomingprocess.aspx.
        /// </summary>
        protected void Page_DataBind(object sender, EventArgs e)
        {
            try
            {
                this._eType = base.Fields[this.CurrentRuleFieldCondition.FieldName].Type.DataType;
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
        /// Hooks the client script: a change in the value list calls onValuesChange(), and each
        /// mode radio calls updateUI(). It also registers the inputs with the OK bar.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {                        
            Javascript.AppendToAttribute(this._lstValues, "onchange", "onValuesChange()");

            this._sbOk.RegisterControl(_rbClear);
            this._sbOk.RegisterControl(_rbNew);
            this._sbOk.RegisterControl(_rbUpdate);
            this._sbOk.RegisterControl(_ddlUpdate);
            this._sbOk.RegisterControl(_txtUpdate);
            this._sbOk.RegisterControl(_lstValues);

            Javascript.AppendToAttribute(this._rbNew, "onclick", "updateUI()");
            Javascript.AppendToAttribute(this._rbUpdate, "onclick", "updateUI()");
            Javascript.AppendToAttribute(this._rbClear, "onclick", "updateUI()");

        }

        /// <summary>
        /// Puts the edited field's name into the header format from resources.
        /// </summary>
        protected override string GetHeaderText()
        {
            return string.Format(Resource.GetString("RecUpdFldHdrFmt"), this.CurrentRuleFieldCondition.FieldName);
        }

        /// <summary>
        /// Chooses the dropdown entry: only a DecrementValue gives "DecrementValue". A null or any
        /// other value gives "IncrementValue".
        /// </summary>
        protected string GetUpdateNumberValue()
        {
            if (this.CurrentRuleFieldCondition.Value is welnoRen.Model.DecrementValue)
            {
                return "DecrementValue";
            }
            return "IncrementValue";
        }
        
        /// <summary>
        /// The update radio starts checked only when editing an existing entry (index not -1) on a
        /// numeric field whose stored value is an increment or a decrement.
        /// </summary>
        protected bool IsUpdateRadioSelected()
        {
            FieldValue conditionValue = this.CurrentRuleFieldCondition.Value;
            return (((this.CurrentRuleFieldConditionIndex != -1) && (this._eType == EditDataType.Numeric)) && ((conditionValue != null) && ((conditionValue is welnoRen.Model.IncrementValue) || (conditionValue is welnoRen.Model.DecrementValue))));
        }

        /// <summary>
        /// The clear radio starts checked only when editing an existing entry of a nullable field
        /// whose stored value is a ClearValue.
        /// </summary>
        protected bool IsClearRadioSelected()
        {
            FieldValue conditionValue = this.CurrentRuleFieldCondition.Value;
            return ((this.CurrentRuleFieldConditionIndex != -1) && (base.Fields[this.CurrentRuleFieldCondition.FieldName].Nullable && ((conditionValue != null) && (conditionValue is ClearValue))));
        }
        
        /// <summary>
        /// Returns to the list page, carrying the ConditionTypeQuery and RuleConditionQueryValue
        /// values along with the kept state.
        /// </summary>
        protected void Redirect()
        {
            this.KeepRuleActionConditionsAndRedirect("actionrecordupdate.aspx", new string[] { ConditionTypeQuery, RuleConditionQueryValue });

        }

        /// <summary>
        /// Requires the exact DynamicValue type, so null, other values and subclasses all give
        /// "Unknown".
        /// </summary>
        protected static string GetDynTypeFromValue(FieldValue val)
        {
            DynamicValueType type;
            if ((val != null) && (val.GetType() == typeof(DynamicValue)))
            {
                type = ((DynamicValue)val).Type;
            }
            else
            {
                type = DynamicValueType.Unknown;
            }
            return type.ToString();
        }

    }
}
