/*
 * Page where the user picks a new action type for the current rule from a list box. Editable
 * actions go on to their own settings page; other actions are appended to the rule's actions at
 * once, and the user returns to rule.aspx.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ActivePlus;
using ActivePlus.Web;
using ActivePlus.Collections;
using ActivePlus.Text;
using welnoRen.UI.Web.Controls;
using welnoRen.Resources;
using welnoRen.Model;
using welnoRen.Model.Data;

namespace welnoRen.UI.Web {
    public partial class actionadd : ActionBase {
        protected ListBox _lstActions;

        protected override void SaveButton_Click(object sender, EventArgs e) {
            try {
                // An index of -1 means nothing is selected, and the click then does nothing.
                int index = _lstActions.SelectedIndex;
                if (index != -1) {
                    // GetActionList builds the list again on each access, and the selected index
                    // takes the entry at the same position; an index of -1 marks the action as new
                    // rather than one already in the rule.
                    CurrentRuleAction = Actions[index];
                    CurrentRuleActionIndex = -1;
                    if (CurrentRuleAction.Editable) {
                        KeepRuleActionAndRedirect(GetActionPageName(CurrentRuleAction, false));
                    } else {
                        RuleDirty = true;
                        CurrentRuleActions.Add(CurrentRuleAction);
                        KeepRuleAndRedirect("rule.aspx");
                    }
                }
            } catch (System.Threading.ThreadAbortException) {
            } catch (Exception ex) {
                KeepRuleAndRedirectError(ex);
            }
        }

        protected IncomingRuleActionCollection Actions {
            get { return IncomingRuleActionCollection.GetActionList(); }
        }

        /// <summary>
        /// Preselects the first entry after binding, so that saving without a choice still picks an
        /// action.
        /// </summary>
        public override void DataBind() {
            base.DataBind();
            if (_lstActions.Items.Count > 0)
                _lstActions.SelectedIndex = 0;
        }

    }
}
