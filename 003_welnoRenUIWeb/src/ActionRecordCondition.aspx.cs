/*
 * Code-behind for the page that edits one column condition of a record action (delete, insert or
 * update). It builds quoted, comma-separated lists of field data types, relations and values for
 * client-side script, and registers the field-type array before rendering. On save it reads the
 * field from _lstFields, the relation from the hidden _ihRelation input and the value from
 * _usrValues, then builds a new ColumnCondition. That condition is appended to
 * CurrentRuleActionConditions, or replaces the one at CurrentRuleFieldConditionIndex, before the
 * user is sent back to the page that matches the action's type.
 */
using System;
using System.Text;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ActivePlus.Text;
using ActivePlus.Web;
using welnoRen.UI.Web.Controls;
using welnoRen.Model.Data;
using welnoRen.Model;
using Resource = welnoRen.Resources.Resource;

namespace welnoRen.UI.Web
{
    public class actionrecordcondition : RecordActionBase
    {
        protected HtmlInputHidden _ihDirty;
        /// <summary>
        /// Query-string key that CurrentConditionIndex parses to pick a condition from
        /// CurrentRuleActionConditions.
        /// </summary>
        internal const string IndexParam = "index";
        protected HtmlInputHidden _ihRelation;
        protected HtmlInputHidden _ihValueClass;
        protected HtmlInputHidden _ihDynValue;
        protected ListBox _lstFields;
        protected ListBox _lstRelations;
        protected ListBox _lstValues;
        protected _fieldvalues _usrValues;

        /// <summary>
        /// Name of the client-side array that RegisterFieldTypesJsArray declares, holding one
        /// data-type name per column in Fields.Values order.
        /// </summary>
        protected static readonly string FieldTypeJsArray = "fieldTypeArray";
        /// <summary>
        /// Update actions get their own "where" header; every other action type uses the base
        /// header.
        /// </summary>
        protected override string GetHeaderText()
        {
            if (CurrentRuleAction is UpdateRecordAction)
            {
                return Resource.GetString("ActionRecordUpdateWhereHdr");
            }
            else
            {
                return base.GetHeaderText();
            }
        }

        /// <summary>
        /// An index of -1 means a new condition is being added, so the add icon shows; any other
        /// index means an existing condition is being edited.
        /// </summary>
        protected override string GetHeaderIcon()
        {
            if (CurrentRuleFieldConditionIndex != -1)
            {
                return Constants.Image.EditIcon;
            }
            else
            {
                return Constants.Image.AddIcon;
            }
        }

        /// <summary>
        /// Returns -1 when the "index" value is missing, not numeric or out of range. For example,
        /// with 3 conditions, "index=2" gives 2, "index=3" gives -1, and "index=abc" makes
        /// Int32.Parse throw, which the catch turns into -1.
        /// </summary>
        protected override int CurrentConditionIndex
        {
            get
            {
                try
                {
                    int sel = Int32.Parse(Request.QueryString[IndexParam]);
                    if ((sel >= 0) && (sel < CurrentRuleActionConditions.Count))
                    {
                        return sel;
                    }
                }
                catch( Exception )
                {
                    return -1;
                }
                return -1;
            }
        }
        /// <summary>
        /// Joins each column's data-type name, single-quoted with embedded quotes escaped, using ",
        /// " between entries; two columns yield 'type1', 'type2'.
        /// </summary>
        protected string FieldTypeList
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach( Column column in Fields.GetAll() )
                {
                    if( sb.Length > 0 )
                    {
                        sb.Append( ", " );
                    }
                    sb.AppendFormat( "'{0}'", StringUtility.Escape( column.Type.DataType.ToString(), "'" ) );
                }
                return sb.ToString();
            }
        }
        /// <summary>
        /// Data-type name of the current condition's value, or Unknown when that value is not a
        /// DynamicValue.
        /// </summary>
        protected string DynValueType
        {
            get
            {
                return GetDynTypeFromValue( CurrentRuleFieldCondition.Value );
            }
        }

        #region Protected Functions
        /// <summary>
        /// Flattens each supported value into two quoted entries, its class name and then its
        /// label, so two values produce four entries: 'class1', 'label1','class2', 'label2'.
        /// </summary>
        protected static string GetValueList( EditDataType type )
        {
            StringBuilder sb = new StringBuilder();
            foreach( FieldValue fieldValue in ColumnCondition.GetSupportedValues( type ) )
            {
                if( sb.Length > 0 )
                {
                    sb.Append( ',' );
                }
                sb.AppendFormat( "'{0}', '{1}'", 
                    StringUtility.Escape( fieldValue.GetType().ToString(), "'" ), 
                    StringUtility.Escape( fieldValue.Label, "'" ) );
            }
            return sb.ToString();
        }
        /// <summary>
        /// Emits one quoted entry per supported value, and non-dynamic values become Unknown, so
        /// entry i here lines up with pair i of GetValueList for the same type.
        /// </summary>
        protected static string GetDynValueList( EditDataType type )
        {
            StringBuilder sb = new StringBuilder();
            foreach( FieldValue fieldValue in ColumnCondition.GetSupportedValues( type ) )
            {
                if( sb.Length > 0 )
                {
                    sb.Append( ',' );
                }
                if( fieldValue is DynamicValue )
                {
                    sb.AppendFormat( "'{0}'",
                        StringUtility.Escape( ((DynamicValue)fieldValue).Type.ToString(), "'" ) );
                }
                else
                {
                    sb.AppendFormat( "'{0}'",
                        StringUtility.Escape( (DynamicValueType.Unknown).ToString(), "'" ) );
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Emits pairs of the relation's enum name and its localized label, looked up under the
        /// resource key "Relation" followed by that name.
        /// </summary>
        protected static string GetRelationList( EditDataType type )
        {
            StringBuilder sb = new StringBuilder();
            foreach( RelationType relType in ColumnCondition.GetSupportedRelations( type ) )
            {
                if( sb.Length > 0 )
                {
                    sb.Append( ',' );
                }
                sb.AppendFormat( "'{0}', '{1}'", StringUtility.Escape( relType.ToString(), "'" ), StringUtility.Escape( Resource.GetString("Relation" + relType.ToString() ), "'" ) );
            }
            return sb.ToString();
        }
        /// <summary>
        /// Insert actions get a label formatted with the current field's name; other actions get a
        /// fixed label.
        /// </summary>
        protected string GetLabelText( )
        {
            if (CurrentRuleAction is AddRecordAction)
            {
                return string.Format(Resource.GetString("IncActRecFldUpdLblFmt"), CurrentRuleFieldCondition.FieldName);
            }
            else
            {
                return Resource.GetString("IncActRecFldUpdLbl");
            }
        }
        /// <summary>
        /// Listboxes are hidden and removed from layout for insert actions, and shown inline for
        /// all other actions.
        /// </summary>
        protected string GetListBoxVisibilityStyle( )
        {
            if (CurrentRuleAction is AddRecordAction)
            {
                return "visibility:hidden;display:none;";
            }
            else
            {
                return "visibility:visible;display:inline";
            }
        }

        /// <summary>
        /// Each item carries the column name as text and its type as value. On failure the
        /// conditions are kept and an error page is shown, and null is returned; the
        /// ThreadAbortException raised by a redirect is swallowed.
        /// </summary>
        protected ListItemCollection ColumnItems
        {
            get
            {
                try
                {
                    ListItemCollection items = new ListItemCollection();
                    foreach (Column column in FieldsWithError.Values)
                    {
                        items.Add(new ListItem(column.Name, column.Type.WelnorenType));
                    }
                    return items;
                }
                catch(System.Threading.ThreadAbortException)
                {
                }
                catch (Exception ex)
                {
                    KeepRuleActionConditionsAndRedirectError(ex);
                }
                return null;
            }
        }
        /// <summary>
        /// Position of the current condition's field among Fields.GetNames(), matched
        /// case-insensitively; it falls back to 0 (the first field) when no name matches.
        /// </summary>
        protected int SelectedColumnIndex
        {
            get
            {
                string selected = CurrentRuleFieldCondition.FieldName;
                System.Collections.Specialized.StringCollection keys =Fields.GetNames();
                for (int i = 0; i < Fields.Count; i++)
                {
                    if (0 == String.Compare(selected, keys[i], true))
                    {
                        return i;
                    }
                }
                return 0;
            }
        }
        protected Relation ConditionRelation
        {
            get
            {
                return CurrentRuleFieldCondition.Relation;
            }
        }
        protected FieldValue ConditionValue
        {
            get
            {
                return CurrentRuleFieldCondition.Value;
            }
        }
        protected void RegisterFieldTypesJsArray()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Column column in Fields.Values)
            {
                if (sb.Length > 0)
                {
                    sb.Append(',');
                }
                sb.AppendFormat("'{0}'", StringUtility.Escape(column.Type.DataType.ToString(), "'"));
            }
            Page.ClientScript.RegisterArrayDeclaration(FieldTypeJsArray, sb.ToString());
        }

        /// <summary>
        /// Goes back to the list page for the action's type, keeping the edited conditions; an
        /// action of any other type causes no redirect.
        /// </summary>
        protected void Redirect()
        {
            if( CurrentRuleAction is DeleteRecordAction )
            {
                KeepRuleActionConditionsAndRedirect( "actionrecorddelete.aspx", ConditionTypeQuery, RuleConditionQueryValue );
            }
            else if( CurrentRuleAction is AddRecordAction )
            {
                KeepRuleActionConditionsAndRedirect( "actionrecordinsert.aspx", ConditionTypeQuery, RuleConditionQueryValue );
            }
            else if( CurrentRuleAction is UpdateRecordAction )
            {
                KeepRuleActionConditionsAndRedirect( "actionrecordupdate.aspx", ConditionTypeQuery, RuleConditionQueryValue );
            }
        }

        /// <summary>
        /// Only an exact DynamicValue type counts: null, other values and subclasses all map to
        /// Unknown.
        /// </summary>
        protected static string GetDynTypeFromValue(FieldValue val)
        {
            DynamicValueType dynType;
            if(val != null && val.GetType() == typeof(DynamicValue))
            {
                dynType = ((DynamicValue)val).Type;
            }
            else
            {
                //Default
                dynType = DynamicValueType.Unknown;
            }
            return dynType.ToString();
        }
 
        /// <summary>
        /// Hooks the shared save/cancel bar's buttons to this page's handlers at init, so the
        /// handlers are in place before postback events fire.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            ((LinkButton)_sb.SaveButton).Click += new EventHandler( SaveActionButton_Click );
            ((LinkButton)_sb.CancelButton).Click += new EventHandler( CancelActionButton_Click );
        }

        /// <summary>
        /// The listboxes are registered with the button bar, and each gets an onchange call into
        /// client script that reads the field-type array registered just before.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            RegisterFieldTypesJsArray();
            _sb.RegisterControl(_lstFields);
            _sb.RegisterControl(_lstRelations);
            _sb.RegisterControl(_lstValues);
            Javascript.AppendToAttribute(_lstFields, "onchange", "onFieldsChange()");
            Javascript.AppendToAttribute(_lstRelations, "onchange", "onRelationsChange()");
            Javascript.AppendToAttribute(_lstValues, "onchange", "onValuesChange()");
        }
        #endregion

        #region Protected Event Handlers

        /// <summary>
        /// Leaves the conditions list unchanged; the catch ignores the ThreadAbortException thrown
        /// by the redirect so it does not reach the error page.
        /// </summary>
        private void CancelActionButton_Click( object sender, EventArgs e )
        {
            try
            {
                Redirect();
            }
            catch ( System.Threading.ThreadAbortException )
            {
            }
            catch( Exception ex )
            {
                Common.RedirectError( ex );
            }
        }
        /// <summary>
        /// Replaces the condition with a freshly built object instead of changing the existing one,
        /// then marks the action dirty and returns to the list page.
        /// </summary>
        private void SaveActionButton_Click( object sender, EventArgs e )
        {
            try
            {
                ColumnCondition updatedCondition;
                Column column;
                string columnName;
                Relation relation;
                FieldValue updatedConditionValue;

                // The listbox position is used directly as an index into Fields.GetAll(), so both
                // must list columns in the same order; with no selection (-1) the lookup throws
                // and the error page is shown.
                column = Fields.GetAll()[ _lstFields.SelectedIndex ];
                columnName = column.Name;
                
                if( String.IsNullOrEmpty( columnName ) )
                {
                    throw new ApplicationException( Resource.GetString("ErrFieldNotSelected") );
                }

                // The relation comes from the hidden input written by client script; an empty or
                // unknown name makes Enum.Parse throw, which leads to the error page.
                relation = new Relation( (RelationType) Enum.Parse( typeof( RelationType ), _ihRelation.Value ) );
                // A value is stored only when the relation needs one; otherwise it is null.
                updatedConditionValue = relation.NeedValue ? _usrValues.Value : null;
                
                // Creates the condition class that matches the column's type.
                updatedCondition = ColumnCondition.GetColumnCondition( column.Type );

                updatedCondition.FieldName = columnName;
                updatedCondition.Type = column.Type;
                updatedCondition.Relation = relation;
                updatedCondition.Value = updatedConditionValue;
                
                // An index of -1 means the condition is new, so it is appended; otherwise it
                // overwrites the entry at that position.
                if( CurrentRuleFieldConditionIndex == -1 )
                {
                    // Editing a new field condition
                    CurrentRuleActionConditions.Add( updatedCondition );
                }
                else
                {
                    CurrentRuleActionConditions[ CurrentRuleFieldConditionIndex ] = updatedCondition;
                }
                RuleActionDirty = true;

                Redirect();
            }
            catch ( System.Threading.ThreadAbortException )
            {
            }
            catch ( Exception ex )
            {
                Common.RedirectError( ex );
            }
        }
        #endregion
    }
}
