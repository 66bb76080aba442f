/*
 * First page for the add, delete and update record actions, where the user picks the data source:
 * a receivers list, a blacklist or a direct ADO connection. For a list, the save handler copies
 * the list's name, connection string and query into the action. It then moves on to the insert,
 * delete or update page that matches the action's type. For ADO, it fills a
 * DataSourceWizardContainer and redirects to the wizard's first page. When the mailing has neither
 * receivers lists nor blacklists, Page_Load skips the choice and takes the ADO path at once.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ActivePlus.Web;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using welnoRen.Resources;
using ActivePlus.Text;
using ActivePlus.Collections;
using ActivePlus;
using welnoRen.Model.Data;

namespace welnoRen.UI.Web {
    public partial class actionrecord : ActionBase {
        protected RadioButton _rbReceivers;
        protected DropDownList _ddlReceivers;
        protected RadioButton _rbBlacklists;
        protected DropDownList _ddlBlacklists;
        protected RadioButton _rbAdo;

        /// <summary>
        /// The current action as a RecordAction when it is one of the three record action types,
        /// otherwise null; GetNextPageName and GetNextUrlName branch on the same types.
        /// </summary>
        protected RecordAction Action {
            get {
                if (CurrentRuleAction is AddRecordAction) {
                    return (AddRecordAction)CurrentRuleAction;
                } else if (CurrentRuleAction is DeleteRecordAction) {
                    return (DeleteRecordAction)CurrentRuleAction;
                } else if (CurrentRuleAction is UpdateRecordAction) {
                    return (UpdateRecordAction)CurrentRuleAction;
                }
                return null;
            }
        }

        /// <summary>
        /// Keeps only the receivers lists that do not use a script; the save handler looks the
        /// chosen name up in this filtered collection.
        /// </summary>
        protected ReceiversListCollection Receivers {
            get { 
                ReceiversListCollection toRet = new ReceiversListCollection(Mailing, Mailing.Receivers.Count);
                foreach (ReceiversList l in Mailing.Receivers) {
                    if (!l.UseScript) {
                        toRet.Add(l);
                    }
                }
                return toRet;
            }
        }

        /// <summary>
        /// Copy of all the mailing's blacklists, built the same way as Receivers.
        /// </summary>
        protected BlackListCollection Blacklists {
            get {
                BlackListCollection toRet = new BlackListCollection(Mailing, Mailing.BlackLists.Count);
                foreach (BlackList l in Mailing.BlackLists) {
                    toRet.Add(l);
                }
                return toRet;
            }
        }

        protected void Page_Init(object sender, EventArgs e) {
            ((LinkButton) _sb.SaveButton).Click += SaveActionButton_Click;
            ((LinkButton)_sb.CancelButton).Click += CancelActionButton_Click;
        }

        /// <summary>
        /// Runs on every load, postbacks included, and calls the save handler directly with null
        /// event args, which it does not read.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) {
            if (Mailing.Receivers.Count == 0 && Mailing.BlackLists.Count == 0) {
                _rbAdo.Checked = true;
                SaveActionButton_Click(_sb, null);
            }
        }

        protected void Page_PreRender(object sender, EventArgs e) {
            _rbReceivers.Focus();

            Javascript.AppendToAttribute(_rbAdo, "onclick", "refreshUI()");
            Javascript.AppendToAttribute(_rbReceivers, "onclick", "refreshUI()");
            Javascript.AppendToAttribute(_rbBlacklists, "onclick", "refreshUI()");
        }

        private void SaveActionButton_Click(object sender, EventArgs e) {
            try {
                RecordActionListType t = GetListType();
                Action.Type = t;
                RuleActionDirty = true;
                CurrentRuleAction = Action;

                // For a list, the name comes from the drop-down that matches the chosen type; an
                // empty selection raises ErrListNotSelected.
                if (t != RecordActionListType.Ado) {
                    string listName = ((t == RecordActionListType.Receivers) ? _ddlReceivers.SelectedValue : _ddlBlacklists.SelectedValue);
                    if (String.IsNullOrEmpty(listName)) {
                        throw new ApplicationException(Resource.GetString("ErrListNotSelected"));
                    } else {
                        Action.ListName = listName;
                        EnsureColumns(Action);

                        // Looks the name up in Blacklists or in the filtered Receivers collection,
                        // and the action takes that list's connection string and SQL query.
                        welnoRen.Model.List l = (t != RecordActionListType.Receivers) ? (welnoRen.Model.List)Blacklists[listName] : Receivers[listName];
                        Action.ConnectionString = l.ConnectionString;
                        Action.SqlQuery = l.SqlQuery;
                    }
                    // Moves on to the page for the action's type, for example
                    // actionrecordinsert.aspx for an AddRecordAction, and passes
                    // ConditionTypeQuery and RuleConditionQueryValue along.
                    KeepRuleActionAndRedirect(GetNextPageName(), 
                        ConditionTypeQuery, RuleConditionQueryValue);
                } else {
                    //ADO
                    CurrentContainer = new DataSourceWizardContainer(DataSourceWizardEntry.RecordAction,
                        GetNextUrlName(),
                        DataSourceWizardBase.GetDataSourceWizardProvidersUrl(),
                        GetNextUrlName(),
                        IncomingBase.GetRuleUrl());
                    CurrentContainer.PreviousPage = Request.RawUrl;
                    //Setting database and query
                    if (CurrentRuleActionIndex != -1) {
                        // Only when the action already exists in the rule (index not -1) does the
                        // wizard start from the action's saved connection string, password and SQL
                        // query; the query is resolved against the database info that was just
                        // loaded.
                        CurrentContainer.Database = Mailing.DatabaseManager.GetDatabaseInfo(Action.ConnectionString, Action.Password, true);
                        CurrentContainer.Query = Mailing.DatabaseManager.GetQueryInfo(((ConnectionStringInfo)CurrentContainer.Database).ConnectionString, Action.SqlQuery);
                    }
                    KeepRuleActionAndRedirectToUrl(CurrentContainer.FirstPage);
                }
            } catch (System.Threading.ThreadAbortException) {
            } catch (Exception ex) { 
                Common.RedirectError(ex);  
            }
        }

        /// <summary>
        /// For an existing action, cancel leads on to its detail page; for a new one this handler
        /// does nothing.
        /// </summary>
        private void CancelActionButton_Click(object sender, EventArgs e) {
            if (CurrentRuleActionIndex != -1) {
                KeepRuleActionAndRedirect(GetNextPageName());
            }
        }

        /// <summary>
        /// ADO takes precedence when its button is checked; otherwise the result is Blacklist if
        /// that button is checked, and Receivers in every other case, even when no button is
        /// checked.
        /// </summary>
        protected RecordActionListType GetListType() {
            RecordActionListType t;
            if (_rbAdo.Checked) {
                t = RecordActionListType.Ado;
            } else {
                t = (_rbBlacklists.Checked) ? RecordActionListType.Blacklist : RecordActionListType.Receivers;
            }
            return t;
        }

        /// <summary>
        /// Page name for the action's type; null when Action is null.
        /// </summary>
        protected string GetNextPageName() {
            string name = null;
            if (Action is AddRecordAction) {
                name = "actionrecordinsert.aspx";
            } else if (Action is DeleteRecordAction) {
                name = "actionrecorddelete.aspx";
            } else if (Action is UpdateRecordAction) {
                name = "actionrecordupdate.aspx";
            }
            return name;
        }

        /// <summary>
        /// Makes the same choice as GetNextPageName but returns URLs from the helper methods; null
        /// for any other action.
        /// </summary>
        protected string GetNextUrlName() {
            string url = null;
            if (Action is AddRecordAction) {
                url = GetActionRecordInsertUrl();
            } else if (Action is DeleteRecordAction) {
                url = GetActionRecordDeleteUrl();
            } else if (Action is UpdateRecordAction) {
                url = GetActionRecordUpdateUrl();
            }
            return url;
        }
    }
}
