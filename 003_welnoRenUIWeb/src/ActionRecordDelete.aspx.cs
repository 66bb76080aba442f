/*
 * Code-behind for the page listing the "where" conditions of a delete-record action. Conditions
 * are held in CurrentRuleActionConditions across the page's redirects: Add and the edit links open
 * the condition editor, and Delete removes the checked rows and reloads. Save refuses an empty
 * list, copies the list into the action's WhereFields, places the action in the rule's action
 * list, and returns to the rule page.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ActivePlus.Text;
using ActivePlus.Web;
using welnoRen.Model.Data;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using Resource = welnoRen.Resources.Resource;

namespace welnoRen.UI.Web
{
    public class actionrecorddelete : RecordActionBase
    {
        /// <summary>
        /// CSS class for the repeater row; ItemDataBound sets it to rptaltitem for items and
        /// rptitem for alternating items.
        /// </summary>
        protected string _sClass = "rptitem";
        internal const string IndexParam = "index";
        protected SelectAllCheckBox _chkAllConditions;
        protected welnoRen.UI.Web.Controls.WebPart _wpProperties;
        protected welnoRen.UI.Web.Controls.WebPart _wpConditions;
        protected Repeater _rptConditions;
        protected welnoRen.UI.Web.Controls.Note Note1;

        /// <summary>
        /// Casts the base action to the delete-record type.
        /// </summary>
        protected DeleteRecordAction Action
        {
            get
            {
                return (DeleteRecordAction)base.Action;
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
        /// <summary>
        /// Delete is enabled only with modify permission and at least one condition in the list.
        /// </summary>
        protected WebPartItemCollection ConditionItems
        {
            get
            {
                return new WebPartItemCollection
                {
                    new WebPartRedirectItem( Add, Resource.GetString("Add"), Resource.GetString("AddConditionTitle"), Constants.Image.ConditionIcon, Constants.Image.ConditionDisabledIcon, Security.ModifyMailings ),
                    new WebPartItem( Delete, Resource.GetString("Delete"), Resource.GetString("DeleteConditionTitle"), Constants.Image.DeleteIcon, Constants.Image.DeleteDisabledIcon, Security.ModifyMailings && CurrentRuleActionConditions.Count > 0 )
                };
            }
        }

        protected void Page_Init( object sender, EventArgs e )
        {
            ((LinkButton)_sb.SaveButton).Click += new EventHandler( SaveRecordConditionsButton_Click );            
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if(IsPostBack)
            {
                DataBind();
            }
        }

        /// <summary>
        /// The client-side Delete handler shows an alert unless at least one row checkbox is
        /// ticked, and otherwise runs the web part's default client event.
        /// </summary>
        protected void Page_PreRender( object sender, EventArgs e )
        {
            WebPartItem webPartItem = _wpConditions.Items[ Delete ];
            webPartItem.ClientEvent = string.Format( "if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}", _chkAllConditions.ClientID, StringUtility.Escape(Resource.GetString("MsgNoConditionSelected"), "'"), _wpConditions.GetDefaultClientEvent( webPartItem ) );
        }

        /// <summary>
        /// Keeps a reference to the header's select-all checkbox, which PreRender and the Delete
        /// handler read later.
        /// </summary>
        protected void _rptConditions_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            switch (e.Item.ItemType)
            {
                case ListItemType.Header:
                    _chkAllConditions = e.Item.FindControl( "_chkAllConditions" ) as SelectAllCheckBox;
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
        /// e.Param is the row index; the chosen condition and its index are stored so the editor
        /// replaces that entry on save.
        /// </summary>
        protected void lnkEdit_Click( object sender, ActivePlus.Web.Controls.LinkClickEventArgs e )
        {
            int index;
                
            index = Int32.Parse( e.Param );
            CurrentRuleFieldCondition = (ColumnCondition)CurrentRuleActionConditions[ index ];
            CurrentRuleFieldConditionIndex = index;
            KeepRuleActionConditionsAndRedirect( "actionrecordcondition.aspx" );
        }

        /// <summary>
        /// An empty list raises an ApplicationException, which sends the user to the error page
        /// with the conditions kept; the ThreadAbortException from a successful redirect is
        /// ignored.
        /// </summary>
        private void SaveRecordConditionsButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (CurrentRuleActionConditions.Count == 0)
                {
                    throw new ApplicationException(Resource.GetString("ErrEmptyFieldSelection"));
                }
                ((DeleteRecordAction)CurrentRuleAction).WhereFields = CurrentRuleActionConditions;
                SetActionInCollection();
                RuleDirty = true;

                KeepRuleAndRedirect( "rule.aspx" );
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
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
            catch( Exception ex )
            {
                Common.RedirectError( ex );
            }
        }

        protected void _wpConditions_Click( object sender, WebPartClickEventArgs e )
        {
            try
            {
                switch( e.ClickedItem )
                {
                    case Add:
                        // A new condition starts on the first column of the action's data source
                        // for this mailing; the condition is not added to the list until it is
                        // saved in the editor.
                        Column column = ((RecordAction)CurrentRuleAction).GetColumns( Mailing ).GetAll()[0];

                        CurrentRuleFieldCondition = ColumnCondition.GetColumnCondition( column.Type );
                        CurrentRuleFieldCondition.FieldName = column.Name;
                        KeepRuleActionConditionsAndRedirect( "actionrecordcondition.aspx" );
                        break;
                    case Delete:
                        RuleActionDirty = true;

                        List<int> positions = new List<int>();
                        foreach( int i in _chkAllConditions.SelectedPositions )
                        {
                            positions.Add( i );
                        }
                        // Positions are removed from highest to lowest so earlier removals don't
                        // shift later ones; for [a,b,c,d] with 1 and 3 checked, removing 3 then 1
                        // leaves [a,c], while ascending order would find index 3 out of range
                        // after the first removal.
                        positions.Sort();
                        positions.Reverse();
                        foreach( int i in positions )
                        {
                            CurrentRuleActionConditions.RemoveAt( i );
                        }
                        ReloadPage();                        
                        break;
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
        /// A CurrentRuleActionIndex of -1 marks a new action, which is appended; otherwise it
        /// replaces the action at that index.
        /// </summary>
        protected void SetActionInCollection()
        {
            if (CurrentRuleActionIndex == -1)
            {
                CurrentRuleActions.Add(CurrentRuleAction);
            }
            else
            {
                CurrentRuleActions[CurrentRuleActionIndex] = CurrentRuleAction;
            }
        }
        /// <summary>
        /// Redirects back to this page, keeping the edited conditions and the condition-type query.
        /// </summary>
        protected void ReloadPage()
        {
            KeepRuleActionConditionsAndRedirect("actionrecorddelete.aspx", ConditionTypeQuery, RuleConditionQueryValue);
        }
    }
}
