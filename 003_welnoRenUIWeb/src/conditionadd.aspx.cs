/*
 * Lets the user pick a new condition from a list, for either the incoming settings or a rule
 * depending on the condition-type query value. Saving takes the selected entry from Conditions and
 * finds its editing page with ConditionBase.GetConditionPageName. An unsubscribe condition is then
 * added at once; any other condition is stored as the current condition with index -1, and the
 * page redirects. Cancel returns to the page that the query value points to. Errors other than a
 * thread abort go to Common.RedirectError.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AP = ActivePlus.Web;
using welnoRen.Resources;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
	public class conditionadd : IncomingBase
	{
		protected ListBox _lstConditions;
		protected NextBar _sb;

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			_sb.SaveButton.Click += new EventHandler(SaveButton_Click);
			_sb.CancelButton.Click += new EventHandler(CancelButton_Click);
		}

		public override void DataBind()
		{
			base.DataBind();

			// Preselects the first entry when nothing is selected and the list is not empty, so
			// Save has a selection by default.
			if (_lstConditions.SelectedIndex == -1 && Conditions.Count > 0)
				_lstConditions.SelectedIndex = 0;
		}

		private void SaveButton_Click(object sender, EventArgs e)
		{
			// A redirect that ends the response throws ThreadAbortException, which is caught
			// separately so it never reaches Common.RedirectError.
			try
			{
				// The selected position indexes Conditions directly, so the list box must list
				// conditions in the same order as that collection.
				int index = _lstConditions.SelectedIndex;
				if (index == -1)
					throw new ApplicationException(Resource.GetString("ErrConditionNotSelected"));

				IncomingCondition condition = Conditions[index] as IncomingCondition;
				string resultPage = ConditionBase.GetConditionPageName(condition, false);

                if (IsRuleCondition())
                {
                    // An unsubscribe condition is added to the rule straight away and the rule is
                    // marked changed, instead of being opened for editing.
                    if (condition is UnsubscribeCondition)
                    {
                        RuleDirty = true;
                        CurrentRuleConditions.Add(condition);
                        KeepRuleAndRedirect(resultPage, ConditionTypeQuery, RuleConditionQueryValue);
                    }
                    else
                    {
                        // An index of -1 marks the current condition as a new one rather than an
                        // edit of an existing entry.
                        CurrentRuleConditionIndex = -1;
                        CurrentRuleCondition = condition;
                        KeepRuleConditionAndRedirect(resultPage,
                            ConditionTypeQuery, RuleConditionQueryValue);
                    }
                }
                else
                {
                    if (condition is UnsubscribeCondition)
                    {
                        IncomingDirty = true;
                        // Adding an unsubscribe condition also switches the incoming action to
                        // redirecting to a URL.
                        CurrentIncomingConditions.Action = IncomingAvailableAction.RedirectUrl;
                        CurrentIncomingConditions.Add(condition);
                        KeepIncomingAndRedirect(resultPage, ConditionTypeQuery, ConditionQueryValue);
                    }
                    else
                    {
                        CurrentConditionIndex = -1;
                        CurrentCondition = condition;
                        KeepConditionAndRedirect(resultPage,
                            ConditionTypeQuery, ConditionQueryValue);
                    }
                }

			}
			catch (System.Threading.ThreadAbortException)
			{
				// Ignore this exception
			}
			catch (Exception ex)
			{
				Common.RedirectError(ex);

			}
		}
		private void CancelButton_Click(object sender, EventArgs e)
		{
			try
			{
                // The comparisons ignore case. A missing or unknown query value matches neither
                // branch, and the click then does nothing.
                if (String.Compare(Request.QueryString[ConditionTypeQuery], ConditionQueryValue, true) == 0)
                {
                    Common.RedirectToPage("incomingdownload.aspx");
                }
                else if (String.Compare(Request.QueryString[ConditionTypeQuery], RuleConditionQueryValue, true) == 0)
                {
                    KeepRuleAndRedirect("rule.aspx");
                }
			}
			catch (System.Threading.ThreadAbortException)
			{
				// Ignore this exception
			}
			catch (Exception ex)
			{
				Common.RedirectError(ex);

			}
		}
		protected IncomingConditionCollectionBase Conditions
		{
			get
			{
                // Rule conditions and incoming conditions come from separate lists, chosen by the
                // same query test used elsewhere on the page.
                if (IsRuleCondition())
                {
                    return IncomingRuleConditionCollection.GetConditionList();
                }
                else
                {
                    return IncomingConditionCollection.GetConditionList();
                }
			}
		}

        private bool IsRuleCondition()
        {
            // A missing value compares unequal to both constants, so the page falls back to
            // incoming conditions.
            string condition = Request.QueryString[ConditionTypeQuery];
            if (String.Compare(condition, ConditionQueryValue, true) == 0)
                return false;
            if (String.Compare(condition, RuleConditionQueryValue, true) == 0)
                return true;

            return false;
        }

        protected string GetAddConditionHelpID()
        {
            bool isRuleCondition = IsRuleCondition();

            if (isRuleCondition)
            {
                IncomingCondition rc = CurrentRuleCondition;
            }
            else
            {
                IncomingCondition c = CurrentCondition;
            }

            // Gives "condition.new" for incoming conditions and "rule.condition.new" for rule
            // conditions.
            string helpKey = "condition.new";
            if (isRuleCondition)
            {
                helpKey = "rule." + helpKey;
            }

            return helpKey;
        }
	}
}
