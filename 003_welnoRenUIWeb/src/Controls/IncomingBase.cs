/*
 * Holds the editing state of a multi-page editor for incoming conditions and rules: the two
 * top-level collections, the rule being edited with its conditions and actions, the condition or
 * action open inside that rule, their list indexes and their dirty flags. Between pages the state
 * travels through Session: each Keep...AndRedirect helper writes one group of values before
 * redirecting, and OnInit on the next page reads them into fields and removes the keys. Within a
 * page, the same values round-trip through view state as a Hashtable keyed by the same constants.
 * Lazy getters fill missing collections from Mailing.MessageProcessor or from clones taken from
 * the current rule or action.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using welnoRen.Model;

namespace welnoRen.UI.Web.Controls
{
	public class IncomingBase : DataSourceWizardBase
	{
		public const string ConditionTypeQuery = "conditiontype";

		public const string ConditionQueryValue = "condition";
		public const string RuleConditionQueryValue = "rulecondition";

		/// <summary>
		/// Each key serves both Session and view state, so OnInit, LoadViewState, SaveViewState and
		/// the Keep methods must all use the same constant for a value.
		/// </summary>
		public const string IncomingConditionsKey = "CurrentIncomingConditions";
		public const string IncomingRulesKey = "CurrentIncomingRules";
		public const string IncomingDirtyKey = "CurrentIncomingDirty";

		public const string RuleKey = "CurrentRule";
		public const string RuleConditionsKey = "CurrentRuleConditions";
		public const string RuleConditionConditionsKey = "CurrentRuleConditionConditions";
		public const string RuleActionsKey = "CurrentRuleActions";
		public const string RuleActionConditionsKey = "CurrentRuleActionConditions";
		public const string RuleActionActionsKey = "CurrentRuleActionActions";
		public const string RuleDirtyKey = "CurrentRuleRuleDirty";
		public const string RuleIndexKey = "CurrentRuleRuleIndex";
		public const string RuleFieldConditionKey = "CurrentRuleFieldCondition";

		public const string ConditionKey = "CurrentCondition";
		public const string RuleConditionKey = "CurrentRuleCondition";
		public const string RuleConditionDirtyKey = "CurrentRuleConditionDirty";
		public const string RuleActionKey = "CurrentRuleAction";
		public const string RuleActionDirtyKey = "CurrentRuleActionDirty";
		public const string ConditionIndexKey = "CurrentConditionIndex";
		public const string RuleConditionIndexKey = "CurrentRuleConditionKey";
		public const string RuleActionIndexKey = "CurrentRuleActionKey";
		public const string RuleFieldConditionIndexKey = "CurrentRuleFieldConditionKey";

		private IncomingConditionCollection _oConditions;
		private IncomingRuleCollection _oRules;

		/// <summary>
		/// Dirty flags and indexes are kept boxed so that null means "never set"; the properties
		/// below turn null into false or -1.
		/// </summary>
		object _oIncomingDirty;

		object _oRuleDirty;
		object _oRuleConditionDirty;
		object _oRuleActionDirty;

		object _oRuleIndex;
		object _oConditionIndex;
		object _oRuleConditionIndex;
		object _oRuleActionIndex;
		object _oRuleFieldConditionIndex;

		/// <summary>
		/// Working objects for the rule and the item open inside it; most are filled from Session
		/// in OnInit, from view state on postback, or lazily by the getters.
		/// </summary>
		IncomingRule _oRule;
		IncomingRuleActionCollection _oRuleActions;
		IncomingRuleConditionCollection _oRuleConditions;
		IncomingCondition _oCondition;
		IncomingCondition _oRuleCondition;
		IncomingRecordConditionCollection _oRuleConditionConditions;
		IncomingRecordConditionCollection _oRuleActionConditions;
		IncomingRecordConditionCollection _oRuleActionActions;
		IncomingRuleAction _oRuleAction;
		ColumnCondition _oRuleFieldCondition;

		/// <summary>
		/// Each group is read and then its keys are removed, so Session values reach only the first
		/// page that loads after a redirect. A key that was not kept reads as null and leaves the
		/// lazy getters or the null defaults in force. On a postback, LoadViewState runs after this
		/// and overwrites the fields it restores.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// Load state
			_oConditions = (IncomingConditionCollection)Session[IncomingConditionsKey];
			_oRules = (IncomingRuleCollection)Session[IncomingRulesKey];
			_oIncomingDirty = Session[IncomingDirtyKey];
			Session.Remove(IncomingConditionsKey);
			Session.Remove(IncomingRulesKey);
			Session.Remove(IncomingDirtyKey);

			// KeepRule never writes RuleConditionConditionsKey; that value is present only after
			// KeepRuleConditionConditions has run.
			_oRule = (IncomingRule) Session[RuleKey];
			_oRuleConditions = (IncomingRuleConditionCollection) Session[RuleConditionsKey];
			_oRuleConditionConditions = (IncomingRecordConditionCollection) Session[RuleConditionConditionsKey];
			_oRuleActions = (IncomingRuleActionCollection) Session[RuleActionsKey];
			_oRuleDirty = Session[RuleDirtyKey];
			_oRuleIndex = Session[RuleIndexKey];
			Session.Remove(RuleKey);
			Session.Remove(RuleConditionsKey);
			Session.Remove(RuleConditionConditionsKey);
			Session.Remove(RuleActionsKey);
			Session.Remove(RuleDirtyKey);
			Session.Remove(RuleIndexKey);
	
			_oCondition = (IncomingCondition) Session[ConditionKey];
			_oRuleCondition = (IncomingCondition) Session[RuleConditionKey];
			_oRuleAction = (IncomingRuleAction) Session[RuleActionKey];
			_oConditionIndex = Session[ConditionIndexKey];
			_oRuleConditionDirty = Session[RuleConditionDirtyKey];
			_oRuleActionDirty = Session[RuleActionDirtyKey];
			_oRuleConditionIndex = Session[RuleConditionIndexKey];
			_oRuleActionIndex = Session[RuleActionIndexKey];
			_oRuleActionConditions = (IncomingRecordConditionCollection) Session[RuleActionConditionsKey];
			_oRuleActionActions = (IncomingRecordConditionCollection) Session[RuleActionActionsKey];
			_oRuleFieldCondition = (ColumnCondition) Session[RuleFieldConditionKey];
			_oRuleFieldConditionIndex = Session[RuleFieldConditionIndexKey];
			Session.Remove(ConditionKey);
			Session.Remove(RuleConditionKey);
			Session.Remove(RuleActionKey);
			Session.Remove(ConditionIndexKey);
			Session.Remove(RuleConditionDirtyKey);
			Session.Remove(RuleActionDirtyKey);
			Session.Remove(RuleConditionIndexKey);
			Session.Remove(RuleActionIndexKey);
			Session.Remove(RuleActionConditionsKey);
			Session.Remove(RuleActionActionsKey);
			Session.Remove(RuleFieldConditionKey);
			Session.Remove(RuleFieldConditionIndexKey);
		}

		/// <summary>
		/// Reverses SaveViewState: the base state and the three incoming values are always read,
		/// while each nested group is read only when its key exists, because SaveViewState writes a
		/// group only when its object is non-null.
		/// </summary>
		protected override void LoadViewState(object savedState)
		{
			if (savedState != null)
			{
				Hashtable viewState = (Hashtable)savedState;

				// Load any other state
				base.LoadViewState(viewState["base"]);
				
				_oConditions = (IncomingConditionCollection) viewState[IncomingConditionsKey];
				_oRules = (IncomingRuleCollection) viewState[IncomingRulesKey];
				// The unboxing cast is safe here because SaveViewState always stores IncomingDirty
				// as a bool.
				_oIncomingDirty = (bool) viewState[IncomingDirtyKey];

				if (viewState[RuleKey] != null)
				{
					_oRule = (IncomingRule) viewState[RuleKey];
					_oRuleConditions = (IncomingRuleConditionCollection) viewState[RuleConditionsKey];
					_oRuleActions = (IncomingRuleActionCollection) viewState[RuleActionsKey];
					_oRuleDirty = (bool) viewState[RuleDirtyKey];
					_oRuleIndex = (int) viewState[RuleIndexKey];
				}

				if (viewState[ConditionKey] != null)
				{
					_oCondition = (IncomingCondition) viewState[ConditionKey];
					_oConditionIndex = (int) viewState[ConditionIndexKey];
				}
				
				if (viewState[RuleConditionKey] != null)
				{
					_oRuleCondition = (IncomingCondition) viewState[RuleConditionKey];
					_oRuleConditionDirty = (bool) viewState[RuleConditionDirtyKey];
					_oRuleConditionIndex = (int) viewState[RuleConditionIndexKey];
				}

				if (viewState[RuleConditionConditionsKey] != null)
				{
					_oRuleConditionConditions = (IncomingRecordConditionCollection) viewState[RuleConditionConditionsKey];
				}

				if (viewState[RuleActionKey] != null)
				{
					_oRuleAction = (IncomingRuleAction) viewState[RuleActionKey];
					_oRuleActionDirty = (bool) viewState[RuleActionDirtyKey];
					_oRuleActionIndex = (int) viewState[RuleActionIndexKey];
				}

				if (viewState[RuleActionConditionsKey] != null)
				{
					_oRuleActionConditions = (IncomingRecordConditionCollection) viewState[RuleActionConditionsKey];
				}

				if (viewState[RuleActionActionsKey] != null)
				{
					_oRuleActionActions = (IncomingRecordConditionCollection) viewState[RuleActionActionsKey];
				}

				if (viewState[RuleFieldConditionKey] != null)
				{
					_oRuleFieldCondition = (ColumnCondition) viewState[RuleFieldConditionKey];
					_oRuleFieldConditionIndex = (int) viewState[RuleFieldConditionIndexKey];
				}
			}
		}

		/// <summary>
		/// Values are read through the properties, so saving can itself trigger the lazy loads, for
		/// example cloning CurrentRule.Conditions into CurrentRuleConditions. The rule-condition
		/// and rule-action groups are nested under CurrentRule, so they are not saved when there is
		/// no rule, while CurrentCondition is saved on its own.
		/// </summary>
		protected override object SaveViewState()
		{
			// Get any other state
			Hashtable viewState = new Hashtable();
			viewState["base"] = base.SaveViewState();
			viewState[IncomingConditionsKey] = CurrentIncomingConditions;
			viewState[IncomingRulesKey] = CurrentIncomingRules;
			viewState[IncomingDirtyKey] = IncomingDirty;
			if (CurrentRule != null)
			{
				viewState[RuleKey] = CurrentRule;
				viewState[RuleConditionsKey] = CurrentRuleConditions;
				viewState[RuleActionsKey] = CurrentRuleActions;
				viewState[RuleDirtyKey] = RuleDirty;
				viewState[RuleIndexKey] = CurrentRuleIndex;

				// Rule Condition
				if (CurrentRuleCondition != null)
				{
					viewState[RuleConditionKey] = CurrentRuleCondition;
					viewState[RuleConditionDirtyKey] = RuleConditionDirty;
					viewState[RuleConditionIndexKey] = CurrentRuleConditionIndex;

					// This getter fills itself only from a RecordCondition, so for other condition
					// types it stays null and the key is left out.
					if (CurrentRuleConditionConditions != null)
					{
						viewState[RuleConditionConditionsKey] = CurrentRuleConditionConditions;
					}
				}

				// Rule Action
				if (CurrentRuleAction != null)
				{
					// Reading these two properties clones the matching field lists from the action
					// on first access; a null result is simply not stored.
					if (CurrentRuleActionConditions != null)
					{
						viewState[RuleActionConditionsKey] = CurrentRuleActionConditions;
					}

					if (CurrentRuleActionActions != null)
					{
						viewState[RuleActionActionsKey] = CurrentRuleActionActions;
					}

					viewState[RuleActionKey] = CurrentRuleAction;
					viewState[RuleActionDirtyKey] = RuleActionDirty;
					viewState[RuleActionIndexKey] = CurrentRuleActionIndex;

					if (CurrentRuleFieldCondition != null)
					{
						viewState[RuleFieldConditionKey] = CurrentRuleFieldCondition;
						viewState[RuleFieldConditionIndexKey] = CurrentRuleFieldConditionIndex;
					}
				}
			}
			if (CurrentCondition != null)
			{
				viewState[ConditionKey] = CurrentCondition;
				viewState[ConditionIndexKey] = CurrentConditionIndex;
			}
			
			// Return the control state
			return viewState;
		}


		/// <summary>
		/// After base binding, if neither incoming list field was restored from Session or view
		/// state, the thrown exception lands in the general catch and the user is sent back to the
		/// page from GetIncomingSelectedPage. Any other failure in base.DataBind takes the same
		/// redirect. The empty ThreadAbortException catch keeps the abort raised by a redirect from
		/// being handled as an error and redirected a second time.
		/// </summary>
		public override void DataBind()
		{
			try
			{
				base.DataBind();
				// The fields are tested, not the properties, because the properties would load
				// from MessageProcessor and hide that no state arrived.
				if (_oConditions == null && _oRules == null)
				{
					throw new ApplicationException();
				}
			}
			catch (System.Threading.ThreadAbortException)
			{
			}
			catch (System.Exception)
			{
				string url = ProjectItemManager.Current.Selected.BuildUrl(GetIncomingSelectedPage(), true);
				Response.Redirect(url);
			}
		}

		protected bool IncomingDirty
		{
			get
			{
				if (_oIncomingDirty == null) return false;
				return (bool) _oIncomingDirty;
			}
			set
			{
				_oIncomingDirty = value;
			}
		}

		protected bool RuleDirty
		{
			get
			{
				if (_oRuleDirty == null) return false;
				return (bool) _oRuleDirty;
			}
			set
			{
				_oRuleDirty = value;
			}
		}

		protected bool RuleConditionDirty
		{
			get
			{
				// When CurrentContainer is set and IsFinished, the rule condition counts as
				// changed whatever the stored flag says.
				if (CurrentContainer != null && CurrentContainer.IsFinished) return true;
				if (_oRuleConditionDirty == null) return false;
				return (bool) _oRuleConditionDirty;
			}
			set
			{
				_oRuleConditionDirty = value;
			}
		}

		protected bool RuleActionDirty
		{
			get
			{
				// Same rule as RuleConditionDirty: a finished CurrentContainer forces the action
				// to count as changed.
				if (CurrentContainer != null && CurrentContainer.IsFinished) return true;
				if (_oRuleActionDirty == null) return false;
				return (bool) _oRuleActionDirty;
			}
			set
			{
				_oRuleActionDirty = value;
			}
		}

		protected int CurrentRuleIndex
		{
			get
			{
				// -1 is returned when no index has been stored.
				if (_oRuleIndex == null) return -1;
				return (int) _oRuleIndex;
			}
			set
			{
				_oRuleIndex = value;
			}
		}


		/// <summary>
		/// Virtual, as is CurrentCondition, so a derived page can supply its own condition and
		/// index.
		/// </summary>
		protected virtual int CurrentConditionIndex
		{
			get
			{
				if (_oConditionIndex == null) return -1;
				return (int) _oConditionIndex;
			}
			set
			{
				_oConditionIndex = value;
			}
		}

		protected int CurrentRuleConditionIndex
		{
			get
			{
				if (_oRuleConditionIndex == null) return -1;
				return (int) _oRuleConditionIndex;
			}
			set
			{
				_oRuleConditionIndex = value;
			}
		}

		protected int CurrentRuleActionIndex
		{
			get
			{
				if (_oRuleActionIndex == null) return -1;
				return (int) _oRuleActionIndex;
			}
			set
			{
				_oRuleActionIndex = value;
			}
		}

		protected int CurrentRuleFieldConditionIndex
		{
			get
			{
				if (_oRuleFieldConditionIndex == null) return -1;
				return (int) _oRuleFieldConditionIndex;
			}
			set
			{
				_oRuleFieldConditionIndex = value;
			}
		}

		// Simple properties
		protected IncomingConditionCollection CurrentIncomingConditions
		{
			get
			{
				// The list is loaded from Mailing.MessageProcessor only when nothing was restored;
				// no Clone call is made here.
				if (_oConditions == null)
				{
					_oConditions = Mailing.MessageProcessor.IncomingConditions;
				}
				return _oConditions;
			}
		}

		protected IncomingRecordConditionCollection CurrentRuleConditionConditions
		{
			get
			{
				// Only a RecordCondition has WhereConditions; for any other condition, or when
				// none is set, the result stays null. No Clone call is made here.
				if (_oRuleConditionConditions == null && CurrentRuleCondition is RecordCondition)
				{
					_oRuleConditionConditions = ((RecordCondition) CurrentRuleCondition).WhereConditions;
				}
				return _oRuleConditionConditions;
			}
		}

		protected IncomingRecordConditionCollection CurrentRuleActionConditions
		{
			get
			{
				// Delete and Update actions supply their WhereFields, and Add actions their
				// InsertFields. Each is cloned, and if Clone returns another type, the as cast
				// yields null and the getter tries again on the next call.
				if (_oRuleActionConditions == null)
				{
					if (CurrentRuleAction is DeleteRecordAction)
					{
						_oRuleActionConditions = ((DeleteRecordAction) CurrentRuleAction).WhereFields.Clone() as IncomingRecordConditionCollection;
					}
					else if (CurrentRuleAction is AddRecordAction)
					{
						_oRuleActionConditions = ((AddRecordAction) CurrentRuleAction).InsertFields.Clone() as IncomingRecordConditionCollection;
					}
					else if (CurrentRuleAction is UpdateRecordAction)
					{
						_oRuleActionConditions = ((UpdateRecordAction) CurrentRuleAction).WhereFields.Clone() as IncomingRecordConditionCollection;
					}
				}
				return _oRuleActionConditions;
			}
		}

		protected IncomingRecordConditionCollection CurrentRuleActionActions
		{
			get
			{
				// Add actions supply InsertFields (cloned separately from the conditions list
				// above) and Update actions UpdateFields; for Delete actions and all other types
				// the result stays null.
				if (_oRuleActionActions == null)
				{
					if (CurrentRuleAction is AddRecordAction)
					{
						_oRuleActionActions = ((AddRecordAction) CurrentRuleAction).InsertFields.Clone() as IncomingRecordConditionCollection;
					}
					else if (CurrentRuleAction is UpdateRecordAction)
					{
						_oRuleActionActions = ((UpdateRecordAction) CurrentRuleAction).UpdateFields.Clone() as IncomingRecordConditionCollection;
					}
				}
				return _oRuleActionActions;
			}
		}

		protected IncomingRuleCollection CurrentIncomingRules
		{
			get
			{
				if (_oRules == null)
				{
					_oRules = Mailing.MessageProcessor.IncomingRules;
				}
				return _oRules;
			}
		}

		protected IncomingRuleActionCollection CurrentRuleActions
		{
			get
			{
				// CurrentRule must be set before the first read, or the Actions access throws
				// NullReferenceException; SaveViewState reads this only inside its CurrentRule
				// check.
				if (_oRuleActions == null)
				{
					_oRuleActions = CurrentRule.Actions.Clone() as IncomingRuleActionCollection;
				}
				return _oRuleActions;
			}
		}

		protected IncomingRuleConditionCollection CurrentRuleConditions
		{
			get
			{
				if (_oRuleConditions == null)
				{
					// Same precondition as CurrentRuleActions: a null CurrentRule makes the first
					// read throw.
					_oRuleConditions = CurrentRule.Conditions.Clone() as IncomingRuleConditionCollection;
				}
				return _oRuleConditions;
			}
		}

		protected IncomingRule CurrentRule
		{
			get
			{
				return _oRule;
			}
			set
			{
				_oRule = value;
			}
		}

		protected virtual IncomingCondition CurrentCondition
		{
			get
			{
				return _oCondition;
			}
			set
			{
				_oCondition = value;
			}
		}

		protected IncomingCondition CurrentRuleCondition
		{
			get
			{
				return _oRuleCondition;
			}
			set
			{
				_oRuleCondition = value;
			}
		}

		protected IncomingRuleAction CurrentRuleAction
		{
			get
			{
				return _oRuleAction;
			}
			set
			{
				_oRuleAction = value;
			}
		}

		protected ColumnCondition CurrentRuleFieldCondition
		{
			get
			{
				return _oRuleFieldCondition;
			}
			set
			{
				_oRuleFieldCondition = value;
			}
		}

		// Controlling IncomingBase page navigation
		void KeepIncoming()
		{
			// The Keep methods write under the keys that OnInit consumes on the next request;
			// values are taken through the properties, so unloaded lists are loaded first.
			Session[IncomingConditionsKey] = CurrentIncomingConditions;
			Session[IncomingRulesKey] = CurrentIncomingRules;
			Session[IncomingDirtyKey] = IncomingDirty;
		}

		void KeepRule()
		{
			Session[RuleKey] = CurrentRule;
			Session[RuleConditionsKey] = CurrentRuleConditions;
			Session[RuleActionsKey] = CurrentRuleActions;
			Session[RuleDirtyKey] = RuleDirty;
			Session[RuleIndexKey] = CurrentRuleIndex;
		}

		void KeepCondition()
		{
			Session[ConditionKey] = CurrentCondition;
			Session[ConditionIndexKey] = CurrentConditionIndex;
		}

		void KeepRuleCondition()
		{
			Session[RuleConditionKey] = CurrentRuleCondition;
			// For an Ado-type record condition with CurrentContainer set, the data source wizard
			// state is kept too, through KeepDsWzd.
			if (CurrentRuleCondition is RecordCondition && ((RecordCondition) CurrentRuleCondition).Type == RecordActionListType.Ado && CurrentContainer != null)
			{
				KeepDsWzd();
			}
			Session[RuleConditionDirtyKey] = RuleConditionDirty;
			Session[RuleConditionIndexKey] = CurrentRuleConditionIndex;
		}

		void KeepRuleConditionConditions()
		{
			Session[RuleConditionConditionsKey] = CurrentRuleConditionConditions;
		}

		void KeepRuleAction()
		{
			Session[RuleActionKey] = CurrentRuleAction;
			// Same rule as KeepRuleCondition, applied to an Ado-type record action.
			if (CurrentRuleAction is RecordAction && ((RecordAction) CurrentRuleAction).Type == RecordActionListType.Ado && CurrentContainer != null)
			{
				KeepDsWzd();
			}
			Session[RuleActionDirtyKey] = RuleActionDirty;
			Session[RuleActionIndexKey] = CurrentRuleActionIndex;
		}

		void KeepRuleActionConditions()
		{
			Session[RuleActionConditionsKey] = CurrentRuleActionConditions;
			Session[RuleActionActionsKey] = CurrentRuleActionActions;
		}

		void KeepRuleFieldCondition()
		{
			Session[RuleFieldConditionKey] = CurrentRuleFieldCondition;
			Session[RuleFieldConditionIndexKey] = CurrentRuleFieldConditionIndex;
		}


		/// <summary>
		/// State is written to Session before Response.Redirect, because that redirect ends the
		/// request and nothing after it would run.
		/// </summary>
		protected void KeepIncomingAndRedirect(string page, params string[] addParams)
		{
			KeepIncoming();
			ProjectItem item = ProjectItemManager.Current.Selected;
			Response.Redirect(item.BuildUrl(page, true, addParams));
		}
		
		
		/// <summary>
		/// Keeps the incoming lists and the rule, then hands the exception to Common.RedirectError.
		/// </summary>
		protected void KeepRuleAndRedirectError(System.Exception ex)
		{
			KeepIncoming();
			KeepRule();
			Common.RedirectError(ex);
		}

		protected void KeepRuleAndRedirect(string page, params string[] addParams)
		{
			KeepIncoming();
			KeepRule();
			ProjectItem item = ProjectItemManager.Current.Selected;
			Response.Redirect(item.BuildUrl(page, true, addParams));
		}

		protected void KeepConditionAndRedirect(string page, params string[] addParams)
		{
			KeepIncoming();
			KeepCondition();
			ProjectItem item = ProjectItemManager.Current.Selected;
			Response.Redirect(item.BuildUrl(page, true, addParams));
		}

		/// <summary>
		/// Keeps the incoming lists, the rule and the rule condition, then calls KeepDsWzd
		/// regardless of the condition type.
		/// </summary>
		protected void KeepRuleConditionAndRedirect(string page, params string[] addParams)
		{
			KeepIncoming();
			KeepRule();
			KeepRuleCondition();
            KeepDsWzd();
			ProjectItem item = ProjectItemManager.Current.Selected;
			Response.Redirect(item.BuildUrl(page, true, addParams));
		}

		protected void KeepRuleConditionAndRedirect(string url)
		{
			KeepIncoming();
			KeepRule();
			KeepRuleCondition();
            KeepDsWzd();
			Response.Redirect(url);
		}

		/// <summary>
		/// Builds the URL from the selected project item, then delegates to
		/// KeepRuleActionAndRedirectToUrl.
		/// </summary>
		protected void KeepRuleActionAndRedirect(string page, params string[] addParams)
		{
			ProjectItem item = ProjectItemManager.Current.Selected;

			KeepRuleActionAndRedirectToUrl(item.BuildUrl(page, true, addParams));
		}

		protected void KeepRuleActionAndRedirectToUrl(string url)
		{
			KeepIncoming();
			KeepRule();
			KeepRuleAction();
            KeepDsWzd();
			Response.Redirect(url);
		}

		protected void KeepRuleConditionConditionsAndRedirectError(System.Exception ex)
		{
			KeepIncoming();
			KeepRule();
			KeepRuleCondition();
			KeepRuleConditionConditions();
			Common.RedirectError(ex);
		}

		protected void KeepRuleConditionConditionsAndRedirect(string page, params string[] addParams)
		{
			ProjectItem item = ProjectItemManager.Current.Selected;
			KeepRuleConditionConditionsAndRedirectToUrl(item.BuildUrl(page, true, addParams));
		}

		protected void KeepRuleConditionConditionsAndRedirectToUrl(string url)
		{
			KeepIncoming();
			KeepRule();
			KeepRuleCondition();
			KeepRuleConditionConditions();
			Response.Redirect(url);
		}

		/// <summary>
		/// Keeps every level from the incoming lists down to the action's field lists and the
		/// selected field condition, then hands the exception to Common.RedirectError.
		/// </summary>
		protected void KeepRuleActionConditionsAndRedirectError(System.Exception ex)
		{
			KeepIncoming();
			KeepRule();
			KeepRuleAction();
			KeepRuleActionConditions();
			KeepRuleFieldCondition();
			Common.RedirectError(ex);
		}

		protected void KeepRuleActionConditionsAndRedirect(string page, params string[] addParams)
		{
			KeepIncoming();
			KeepRule();
			KeepRuleAction();
			KeepRuleActionConditions();
			KeepRuleFieldCondition();
			ProjectItem item = ProjectItemManager.Current.Selected;
			Response.Redirect(item.BuildUrl(page, true, addParams));
		}

		/// <summary>
		/// When a tab is selected, its name is added as the "tab" parameter of the rule.aspx URL;
		/// otherwise the URL has no tab parameter.
		/// </summary>
		protected static string GetRuleUrl()
		{
			TabItem tab = TabItemList.Current.Selected;
			if (TabItemList.Current.Selected != null)
			{
				string tabName = tab.Name;
				return Common.UrlResolve(ProjectItemManager.Current.Selected.BuildUrl("rule.aspx", "tab", tabName));
			}
			else
			{
				return Common.UrlResolve(ProjectItemManager.Current.Selected.BuildUrl("rule.aspx"));
			}
		}
	}
}
