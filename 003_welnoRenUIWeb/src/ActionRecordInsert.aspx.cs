/*
 * Code-behind for the page that sets field values for an insert-record action. Each repeater row
 * is one column of the data source, and a column has a value when CurrentRuleActionConditions
 * holds a condition with its name. Editing a row opens the condition editor with either that
 * condition or a new one for the column. Clear removes the conditions of the checked columns. Save
 * needs at least one condition, stores the list as the action's InsertFields and returns to the
 * rule page.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using welnoRen.Model.Data;
using welnoRen.Model;
using ActivePlus.Text;
using ActivePlus.Web;
using welnoRen.UI.Web.Controls;
using Resource = welnoRen.Resources.Resource;

namespace welnoRen.UI.Web
{
	public class actionrecordinsert : RecordActionBase
	{
        /// <summary>
        /// CSS class for the repeater row; ItemDataBound sets it to rptaltitem for items and
        /// rptitem for alternating items.
        /// </summary>
        protected string _sClass = "rptitem";
        internal const string IndexParam = "index";
        protected SelectAllCheckBox _chkAllFields;
        protected welnoRen.UI.Web.Controls.WebPart _wpProperties;
        protected welnoRen.UI.Web.Controls.WebPart _wpFields;
        protected Repeater _rptFields;
        protected welnoRen.UI.Web.Controls.Note Note1;

        /// <summary>
        /// Casts the base action to the insert-record type.
        /// </summary>
        protected AddRecordAction Action
        {
            get
            {
                return (AddRecordAction)base.Action;
            }
        }

        protected WebPartItemCollection PropertiesItems
        {
            get
            {
                return new WebPartItemCollection
                {
                    new WebPartRedirectItem( DataSourceWizard, Resource.GetString("ChangeDataSource"), Resource.GetString("ChangeDataSourceTitle"), Constants.Image.WizardIcon, Constants.Image.WizardDisabledIcon, Security.ModifyMailings )
                };
            }
        }

        protected void Page_Init( object sender, EventArgs e )
        {
            ((LinkButton)_sb.SaveButton).Click += new EventHandler( SaveRecordConditionsButton_Click );
        }

        protected void Page_Load( object sender, EventArgs e )
        {
            if ( IsPostBack )
            {
                DataBind();
            }
        }
        
        /// <summary>
        /// The client-side Clear handler shows an alert unless a row checkbox is ticked, and
        /// otherwise runs the default event; focus starts on the select-all checkbox.
        /// </summary>
        protected void Page_PreRender( object sender, EventArgs e )
        {
            WebPartItem webPartItem = _wpFields.Items[ Clear ];
            webPartItem.ClientEvent = string.Format( "if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}", _chkAllFields.ClientID, StringUtility.Escape(Resource.GetString("MsgNoFieldSelected"), "'"), _wpFields.GetDefaultClientEvent( webPartItem ) );
            _chkAllFields.Focus();
        }

        /// <summary>
        /// Keeps a reference to the header's select-all checkbox, which PreRender and the Clear
        /// handler read later.
        /// </summary>
        protected void _rptFields_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            switch (e.Item.ItemType)
            {
                case ListItemType.Header:
                    _chkAllFields = e.Item.FindControl( "_chkAllFields" ) as SelectAllCheckBox;
                    break;
                case ListItemType.Item:
                    _sClass = "rptaltitem";
                    break;
                case ListItemType.AlternatingItem:
                    _sClass = "rptitem";
                    break;
            }
        }

        /// <summary>
        /// e.Param is a column row index, not a condition index, because rows list every field
        /// whether or not it has a condition.
        /// </summary>
        protected void lnkEdit_Click( object sender, ActivePlus.Web.Controls.LinkClickEventArgs e )
        {
            int rowIndex;
            Column column;
            ColumnCondition fieldCondition;

            rowIndex = Int32.Parse( e.Param );
            column = Fields.GetAll()[ rowIndex ];

            // Looks up a condition by column name; a column without one gets a new condition of
            // the matching type.
            fieldCondition = GetFieldCondition( column.Name );
            if( fieldCondition == null )
            {
                CurrentRuleFieldCondition = ColumnCondition.GetColumnCondition( column.Type );

                CurrentRuleFieldCondition.FieldName = column.Name;
            }
            else
            {
                // Stores the existing condition's position in the list so the editor overwrites it
                // on save.
                CurrentRuleFieldConditionIndex = CurrentRuleActionConditions.IndexOf( fieldCondition );
                CurrentRuleFieldCondition = fieldCondition;
            }
            KeepRuleActionConditionsAndRedirect( "actionrecordcondition.aspx" );
        }

        /// <summary>
        /// An empty list raises an ApplicationException, which leads to the error page with the
        /// conditions kept. Otherwise the action is appended (index -1) or replaces its slot, and
        /// the rule is marked dirty.
        /// </summary>
        private void SaveRecordConditionsButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (CurrentRuleActionConditions.Count == 0)
                {
                    throw new ApplicationException(Resource.GetString("ErrEmptyFieldInsert"));
                }
                ((AddRecordAction)CurrentRuleAction).InsertFields = CurrentRuleActionConditions;
                if( CurrentRuleActionIndex == -1 )
                {
                    CurrentRuleActions.Add( CurrentRuleAction );
                }
                else
                {
                    CurrentRuleActions[ CurrentRuleActionIndex ] = CurrentRuleAction;
                }
                RuleDirty = true;
                KeepRuleAndRedirect( "rule.aspx" );
            }
            catch( System.Threading.ThreadAbortException )
            {
            }
            catch( Exception ex )
            {
                KeepRuleActionConditionsAndRedirectError( ex );
            }
        }

        /// <summary>
        /// Opens the data-source wizard page for this action type, keeping the current action.
        /// </summary>
        protected void _wpProperties_Click( object sender, WebPartClickEventArgs e )
        {
            try
            {
                if( e.ClickedItem == DataSourceWizard )
                {
                    string redirect = ActionBase.GetActionPageName( CurrentRuleAction, false );
                    KeepRuleActionAndRedirect( redirect );
                }
            }
            catch ( System.Threading.ThreadAbortException )
            {
            }
            catch ( Exception ex )
            {
                Common.RedirectError( ex );
            }
        }

        /// <summary>
        /// The checked values are column indexes into Fields.GetAll(). Conditions are removed by
        /// object, so removal order doesn't matter, and checked columns with no condition are
        /// skipped.
        /// </summary>
        protected void _wpFields_Click( object sender, WebPartClickEventArgs e )
        {
            try
            {
                if( e.ClickedItem == Clear )
                {
                    RuleActionDirty = true;

                    ArrayList columnIndexList = _chkAllFields.SelectedValues;
                    IList<Column> columns = Fields.GetAll();

                    foreach( int index in columnIndexList )
                    {
                        ColumnCondition condition = GetFieldCondition( columns[index].Name );

                        if( condition != null )
                        {
                            CurrentRuleActionConditions.Remove( condition );
                        }
                    }
                    ReloadPage();
                }
            }
            catch ( System.Threading.ThreadAbortException )
            {
            }
            catch ( Exception ex )
            {
                Common.RedirectError( ex );
            }
        }

        /// <summary>
        /// Redirects back to this page, keeping the edited conditions.
        /// </summary>
        protected void ReloadPage()
        {
            KeepRuleActionConditionsAndRedirect( "actionrecordinsert.aspx" );
        }
	}
}
