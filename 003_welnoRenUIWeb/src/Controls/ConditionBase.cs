/*
 * Base class for pages that edit one incoming condition, which belongs either to the current
 * rule's condition list or to the incoming condition list. Which list is used is read from the
 * ConditionTypeQuery query-string value on every call to IsRuleCondition. Save writes the edited
 * condition into that list by index, or appends it when the index is -1, and marks it dirty. Both
 * save and cancel then redirect through KeepAndRedirect: rule.aspx for rule conditions,
 * incomingdownload.aspx for incoming ones. Static helpers map condition types to editor pages and
 * help IDs, and prune record fields against the mailing's columns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI.WebControls;
using System.Web.UI;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web.Constants;
using welnoRen.Model.Data;

namespace welnoRen.UI.Web.Controls
{
	public class ConditionBase : IncomingBase
	{
		protected SaveBar _sb;

		#region Method Override
		/// <summary>
		/// No null check here, so _sb must already be assigned when OnInit runs.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			this._sb.SaveButton.Click += new EventHandler(this.SaveButton_Click);
			this._sb.CancelButton.Click += new EventHandler(this.CancelButton_Click);
		}

		/// <summary>
		/// In each branch an index of -1 appends the condition and any other index overwrites that
		/// slot. Only the dirty flag of the list that was changed is set.
		/// </summary>
		protected void SaveButton_Click(object sender, EventArgs e)
		{
			// Under Mono a page's handler that redirected does not end the request.
			if (Response.IsRequestBeingRedirected) return;
			try
			{
				if(IsRuleCondition() == true)
				{
					RuleDirty = true;
					if (CurrentRuleConditionIndex == -1)
					{
						CurrentRuleConditions.Add(CurrentRuleCondition);
					}
					else
					{
						((IncomingConditionCollectionBase) CurrentRuleConditions) [CurrentRuleConditionIndex] = CurrentRuleCondition;
					}
				}
				else
				{
					IncomingDirty = true;
					if (CurrentConditionIndex == -1)
					{
						CurrentIncomingConditions.Add(CurrentCondition);
					}
					else
					{
						((IncomingConditionCollectionBase) CurrentIncomingConditions)[CurrentConditionIndex] = CurrentCondition;
					}
					CurrentIncomingConditions.Action = IncomingAvailableAction.Delete;
				}
				KeepAndRedirect();
			}
			catch(System.Threading.ThreadAbortException)	// do not log redirect
			{}
			catch(Exception ex)
			{
				Common.RedirectError(ex);
			}
		}
		
		protected void CancelButton_Click(object sender, EventArgs e)
		{
			if (Response.IsRequestBeingRedirected) return;
			KeepAndRedirect();
		}
		#endregion

		#region Public Static Methods
		/// <summary>
		/// The first two checks compare only the direct base type, so a type that inherits
		/// NamedComparableCondition or ComparableCondition through another class falls through to
		/// the exact-type checks. UnsubscribeCondition has no editor of its own and returns the
		/// list page for the current mode. An unmatched type throws an ApplicationException.
		/// </summary>
		public static string GetConditionPageName(IncomingCondition condition, 
													bool editMode)
		{
			string sName = null;
			Type oType = condition.GetType();
			if(oType.BaseType == typeof(NamedComparableCondition))
			{
				sName = "conditionnamedcomparable.aspx";
			}
			else if(oType.BaseType == typeof(ComparableCondition))
			{
				sName = "conditioncomparable.aspx";
			}
			else if(oType == typeof(DateCondition))
			{
				sName = "conditiondate.aspx";
			}
			else if(oType == typeof(SizeCondition))
			{
				sName = "conditionsize.aspx";
			}
			else if(oType == typeof(PriorityCondition))
			{
				sName = "conditionpriority.aspx";
			}
			else if(oType == typeof(SMimeCondition))
			{
				sName = "conditionsmime.aspx";
			}
			else if(oType == typeof(ScheduleCondition))
			{
				sName = "conditionschedule.aspx";
			}
			else if(oType == typeof(DsnCondition))
			{
				sName = "conditiondsn.aspx";
			}
			else if(oType == typeof(RecordExistCondition) ||
				oType == typeof(RecordMissingCondition))
			{
				sName = (editMode)?"conditionrecordedit.aspx":"conditionrecord.aspx";
			}
			else if(oType == typeof(UnsubscribeCondition))
			{
				sName = (IsRuleCondition() == true)?"rule.aspx":"incomingdownload.aspx";
			}
			if(sName == null)
			{
				throw new ApplicationException(string.Format(welnoRen.Resources.Resource.GetString("ErrUnknownConditionTypeFmt"),oType));
			}
			return sName;
		}

		/// <summary>
		/// An empty list returns before the mailing's columns are fetched. Otherwise it removes
		/// every condition whose field is absent from the column dictionary or maps to null,
		/// walking backwards so removals don't skip items.
		/// </summary>
		public static void EnsureFields(RecordCondition cond, IncomingRecordConditionCollection conds)
		{
			if (conds.Count == 0)
			{
				return;
			}
			ColumnDictionary oDict = cond.GetColumns(Common.GetCurrentMailing());
			for(int i = conds.Count - 1;i >= 0; --i)
			{
				ColumnCondition oCond = (ColumnCondition) conds[i];
				if(oDict.ContainsKey(oCond.FieldName) == false || oDict[oCond.FieldName] == null)
				{
					conds.Remove(oCond);
				}
			}
		}
		#endregion

		#region Protected Static Methods
		/// <summary>
		/// Builds the same tab and rule-condition query pairs as ActionBase.GetUrl, but for
		/// conditionrecordedit.aspx.
		/// </summary>
		protected static string GetConditionRecordEditUrl()
		{
			TabItem sel = TabItemList.Current.Selected;
			if(TabItemList.Current.Selected != null)
			{
				string tab = sel.Name;
				return Common.UrlResolve(ProjectItemManager.Current.Selected.BuildUrl("conditionrecordedit.aspx",new string[]{"tab",tab,ConditionTypeQuery,RuleConditionQueryValue}));
			}
			else
			{
				return Common.UrlResolve(ProjectItemManager.Current.Selected.BuildUrl("conditionrecordedit.aspx"));
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Comparisons ignore case. A missing or unrecognised value counts as an incoming condition
		/// (false), the same as ConditionQueryValue.
		/// </summary>
		protected static bool IsRuleCondition()
		{
			string type = System.Web.HttpContext.Current.Request.QueryString[ConditionTypeQuery];
			if(string.Compare(type, ConditionQueryValue, true) == 0)
			{
				return false;
			}
			else if(string.Compare(type, RuleConditionQueryValue, true) == 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Shows the add icon when the index for the current mode is -1. In rule mode with
		/// CurrentRuleConditionIndex = 2, the first clause is false, so the edit icon is used.
		/// </summary>
		virtual protected string GetHeaderIcon()
		{
			return ((IsRuleCondition() == false || CurrentRuleConditionIndex == -1) &&
				(IsRuleCondition() == true || CurrentConditionIndex == -1))?welnoRen.UI.Web.Constants.Image.AddIcon:welnoRen.UI.Web.Constants.Image.EditIcon;
		}
		virtual protected string GetHeaderText()
		{
			return (IsRuleCondition() == false)?CurrentCondition.Label:CurrentRuleCondition.Label;
		}

		/// <summary>
		/// In rule mode, any code that reads CurrentCondition, including the base class, gets the
		/// rule condition instead.
		/// </summary>
		override protected welnoRen.Model.IncomingCondition CurrentCondition
		{
			get
			{
				return (IsRuleCondition() == false)?base.CurrentCondition:CurrentRuleCondition;
			}
		}

		/// <summary>
		/// Branches are tested in order with 'is' and the first match wins. In rule mode a found ID
		/// gets a "rule." prefix, e.g. "condition.date" becomes "rule.condition.date". An unmatched
		/// type stays null and gets no prefix.
		/// </summary>
		protected string GetConditionHelpID()
		{
			bool isRule = IsRuleCondition();
			IncomingCondition cond = (isRule == false)?CurrentCondition:CurrentRuleCondition;
			string helpId = null;
			if(cond is RecordExistCondition)
			{
				helpId = "condition.recordexists";
			}
			else if(cond is RecordMissingCondition)
			{
				helpId = "condition.recordmissing";
			}
			else if(cond is NamedComparableCondition)
			{
				helpId = "condition.namedcomparable";
			}
			else if(cond is ComparableCondition)
			{
				helpId = "condition.comparable";
			}
			else if(cond is DsnCondition)
			{
				helpId = "condition.dsn";
			}
			else if(cond is ScheduleCondition)
			{
				helpId = "condition.schedule";
			}
			else if(cond is DateCondition)
			{
				helpId = "condition.date";
			}
			else if(cond is SMimeCondition)
			{
				helpId = "condition.smime";
			}
			else if(cond is SizeCondition)
			{
				helpId = "condition.size";
			}
			else if(cond is PriorityCondition)
			{
				helpId = "condition.priority";
			}
			if((helpId != null)& isRule)
			{
				helpId = "rule."+helpId;
			}
			return helpId;
		}
		#endregion
		#region Private Methods
		private void KeepAndRedirect()
		{
			if(IsRuleCondition() == true)
			{
				KeepRuleAndRedirect("rule.aspx");
			}
			else
			{
				KeepIncomingAndRedirect("incomingdownload.aspx");
			}
		}
		#endregion
	}
}
