/*
 * Base class for pages that edit one action of an incoming-mail rule. It maps action types to
 * their editor pages and builds those pages' URLs. It also prunes record fields that name columns
 * missing from the current mailing. It wires the save bar's buttons and, on save, writes
 * CurrentRuleAction back into CurrentRuleActions. After a save or cancel it hands the rule on
 * through KeepRuleAndRedirect("rule.aspx"). Every redirect's ThreadAbortException is swallowed so
 * it is not treated as an error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI.WebControls;
using System.Web.UI;
using welnoRen.Model;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web;
using welnoRen.Model.Data;

namespace welnoRen.UI.Web.Controls
{
	public class ActionBase : IncomingBase
	{
		/// <summary>
		/// Matches the exact runtime type with ==, so a subclass of a listed action matches none of
		/// them and throws. For the three record actions, editMode picks the type's own editor
		/// page; otherwise they share actionrecord.aspx. Any other type leaves sName null and
		/// raises an ApplicationException built from the ErrUnknownConditionTypeFmt resource.
		/// </summary>
		public static string GetActionPageName(IncomingRuleAction action, bool editMode)
		{
			string sName = null;
			Type oType = action.GetType();
			if(oType == typeof(ForwardMessageAction))
			{
				sName = "actionforward.aspx";
			}
			else if(oType == typeof(MoveMessageAction))
			{
				sName = "actionmove.aspx";
			}
			else if(oType == typeof(ReplyMessageAction))
			{
				sName = "actionreply.aspx";
			}
			else if(oType == typeof(LogEventAction))
			{
				sName = "actionlog.aspx";
			}
			else if (oType == typeof(AddRecordAction))
			{
				sName = (editMode)?"actionrecordinsert.aspx":"actionrecord.aspx";
			}
			else if (oType == typeof(UpdateRecordAction))
			{
				sName = (editMode)?"actionrecordupdate.aspx":"actionrecord.aspx";
			}
			else if (oType == typeof(DeleteRecordAction))
			{
                sName = (editMode) ? "actionrecorddelete.aspx" : "actionrecord.aspx";
			}
			else if (oType == typeof(CallUrlAction))
			{
				sName = "actioncallurl.aspx";
			}
			if(sName == null)
			{
				throw new ApplicationException(string.Format(welnoRen.Resources.Resource.GetString("ErrUnknownConditionTypeFmt"),oType));
			}
			return sName;
		}

		public const string ActionIndexQueryValue = "index";

		/// <summary>
		/// Save bar whose buttons OnInit wires; it must be assigned before OnInit runs or no
		/// handlers are attached.
		/// </summary>
		protected SaveBar _sb;

		/// <summary>
		/// Trims each field list of a record action against the columns of the current mailing. The
		/// checks run in order and only the first matching branch runs; an update action has both
		/// its update and its where fields trimmed.
		/// </summary>
		protected static void EnsureColumns(RecordAction act)
		{
			ColumnDictionary oDict = act.GetColumns(Common.GetCurrentMailing());
			if(act is DeleteRecordAction)
			{
				DeleteRecordAction oDelete = (DeleteRecordAction)act;
				EnsureCol(oDict, oDelete.WhereFields);
			}
			else if(act is UpdateRecordAction)
			{
				UpdateRecordAction oUpdate = (UpdateRecordAction)act;
				EnsureCol(oDict, oUpdate.UpdateFields);
				EnsureCol(oDict, oUpdate.WhereFields);
			}
			else if(act is AddRecordAction)
			{
				AddRecordAction oAdd = (AddRecordAction)act;
				EnsureCol(oDict, oAdd.InsertFields);
			}
		}

		/// <summary>
		/// If baseCol is null, nothing is removed.
		/// </summary>
		private static void EnsureCol(IDictionary<string,Column> baseCol,
			IIncomingConditionList compareCol)
		{
			if(baseCol == null)
			{
				return;
			}
			// Walks backwards so a removal never shifts an item not yet visited: with 3 items,
			// removing index 2 and then index 1 leaves index 0 still to check.
			for(int i = compareCol.Count - 1;i >= 0; --i)
			{
				ColumnCondition oCond = (ColumnCondition)compareCol[i];
				if(baseCol.ContainsKey(oCond.FieldName) == false)
				{
					compareCol.Remove(oCond);
				}
			}
		}

		protected string GetActionRecordDeleteUrl()
		{
			return GetUrl("actionrecorddelete.aspx");
		}
		protected string GetActionRecordInsertUrl()
		{
			return GetUrl("actionrecordinsert.aspx");
		}
		protected string GetActionRecordUpdateUrl()
		{
			return GetUrl("actionrecordupdate.aspx");
		}
		/// <summary>
		/// When a tab is selected, the URL also carries tab=&lt;name&gt; and
		/// ConditionTypeQuery=RuleConditionQueryValue, so the target page treats the condition it
		/// edits as a rule condition; otherwise only the page is passed.
		/// </summary>
		protected string GetUrl(string page)
		{
			TabItem sel = TabItemList.Current.Selected;
			if(TabItemList.Current.Selected != null)
			{
				string tab = sel.Name;
				return Common.UrlResolve(ProjectItemManager.Current.Selected.BuildUrl(page, new string[]{"tab",tab,ConditionTypeQuery,RuleConditionQueryValue}));
			}
			else
			{
				return Common.UrlResolve(ProjectItemManager.Current.Selected.BuildUrl(page));
			}
		}
		/// <summary>
		/// An index of -1 marks a new action, which is appended; any other index replaces the
		/// action at that position. RuleDirty is set before the redirect so rule.aspx sees the rule
		/// as changed.
		/// </summary>
		protected virtual void SaveButton_Click(object sender, EventArgs e)
		{
			// Under Mono a page's handler that redirected does not end the request.
			if (Response.IsRequestBeingRedirected) return;
			try
			{
				if(this.CurrentRuleActionIndex == -1)
				{
					CurrentRuleActions.Add(CurrentRuleAction);
				}
				else
				{
					this.CurrentRuleActions[CurrentRuleActionIndex] = CurrentRuleAction;
				}
				this.RuleDirty = true;

				KeepRuleAndRedirect("rule.aspx");
			}
			catch(System.Threading.ThreadAbortException)	// do not log redirect
			{}
			catch(Exception ex)
			{
				Common.RedirectError(ex);
			}
		}
		/// <summary>
		/// If keeping the rule fails, falls back to incomingprocess.aspx instead of the error page.
		/// </summary>
		protected virtual void CancelButton_Click(object sender, EventArgs e)
		{
			if (Response.IsRequestBeingRedirected) return;
			try
			{
				KeepRuleAndRedirect("rule.aspx");
			}
			catch(System.Threading.ThreadAbortException)	// do not log redirect
			{}
			catch(Exception)
			{
				Common.RedirectToPage("incomingprocess.aspx");
			}
		}
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			if(_sb != null)
			{
				_sb.SaveButton.Click += new EventHandler(this.SaveButton_Click);
				_sb.CancelButton.Click += new EventHandler(this.CancelButton_Click);
			}
		}
		/// <summary>
		/// -1 means the action is new, so the add icon is shown; an existing action gets the edit
		/// icon.
		/// </summary>
		protected virtual string GetHeaderIcon()
		{
			  return (CurrentRuleActionIndex == -1)?welnoRen.UI.Web.Constants.Image.AddIcon:welnoRen.UI.Web.Constants.Image.EditIcon;
		}
		protected virtual string GetHeaderText()
		{
			    return CurrentRuleAction.Label;
		}
		/// <summary>
		/// Exact type match; any other action type yields null.
		/// </summary>
		protected string GetActionHelpID()
		{
			Type type = CurrentRuleAction.GetType();
            if (type == typeof(AddRecordAction))
            {
                return "rule.action.recordinsert";
            }
            if (type == typeof(UpdateRecordAction))
            {
                return "rule.action.recordupdate";
            }
            if (type == typeof(DeleteRecordAction))
            {
                return "rule.action.recorddelete";
            }
            return null;
		}
		/// <summary>
		/// Uses 'is', so subclasses of the record actions also match; the first matching branch
		/// wins and any other type gives null.
		/// </summary>
		protected string GetActionConditionHelpID()
		{
			string helpId = null;
			if(CurrentRuleAction is AddRecordAction)
			{
				helpId = "rule.action.recordconditionadd";
			}
			else if(CurrentRuleAction is DeleteRecordAction)
			{
				helpId = "rule.action.recordconditiondelete";
			}
			else if(CurrentRuleAction is UpdateRecordAction)
			{
				helpId = "rule.action.recordconditionupdate";
			}
			return helpId;
		}
		/// <summary>
		/// A missing CurrentRule is turned into an exception so the catch can redirect. When the
		/// selected project item is a ProjectRules, the redirect goes to its incoming page from
		/// GetIncomingSelectedPage; otherwise it goes to the error page.
		/// </summary>
		public override void DataBind()
		{
			try
			{
				if(CurrentRule == null)
				{
					throw new ApplicationException();
				}
				base.DataBind ();
			}
			catch(System.Threading.ThreadAbortException)		// do not log redirect
			{}
			catch(Exception ex)
			{
				ProjectItem projItem = ProjectItemManager.Current.Selected as ProjectRules;
				if(projItem != null)
				{
					string page = GetIncomingSelectedPage();
					Response.Redirect(projItem.BuildUrl(page,true));
				}
				else
				{
					Common.RedirectError(ex);
				}
			}
		}
	}
}
