/*
 * A base for record-action editors. It reads columns through the current RecordAction, checks
 * whether the action's named list exists in the mailing, and finds column conditions by name.
 * Fields and FieldsWithError each cache columns separately and differ only in failure handling.
 * Action updates the rule action's connection settings whenever the current container's connection
 * string differs from it.
 */
using System;
using welnoRen.Model;
using welnoRen.Model.Actions;
using welnoRen.Model.Data;
using welnoRen.UI.Web.Constants;
using welnoRen.Resources;

namespace welnoRen.UI.Web.Controls
{
	/// <summary>
	/// Summary description for RecordActionBase.
	/// </summary>
	public class RecordActionBase : ActionBase
	{
		#region Constants
		
			protected const string Clear = "clear";
			protected const string Add = "add";
			protected const string Delete = "delete";
			protected const string DataSourceWizard = "dsw";

		#endregion

		#region Fields
		
			private ColumnDictionary _columns;
			private ColumnDictionary _columnsWithError;

		#endregion

		#region Properties
		
			/// <summary>
			/// Columns are loaded once and cached. On any exception an empty dictionary is cached
			/// instead, so later calls also return it without retrying.
			/// </summary>
			protected ColumnDictionary Fields
			{
				get
				{
					try
					{
						if (_columns == null)
							_columns = Action.GetColumns(Mailing);
					}
					catch (Exception)
					{
						_columns = new ColumnDictionary();
					}

					return _columns;
				}
			}
			
			/// <summary>
			/// Unlike Fields, a failure here calls KeepRuleAndRedirectError and returns null, and
			/// nothing is cached.
			/// </summary>
			protected ColumnDictionary FieldsWithError
			{
				get
				{
					try
					{
						if (_columnsWithError == null)
							_columnsWithError = Action.GetColumns(Mailing);

						return _columnsWithError;
					}
					catch (Exception ex)
					{
						KeepRuleAndRedirectError(ex);
					}

					return null;
				}
			}
			
			/// <summary>
			/// This getter changes the rule action: when a container is present and its connection
			/// string differs, the action's connection string, password and SQL query are
			/// overwritten from the container.
			/// </summary>
			protected RecordAction Action
			{
				get
				{
					RecordAction action = (RecordAction)CurrentRuleAction;
					if (CurrentContainer != null && string.Compare(action.ConnectionString, CurrentContainer.ConnectionString)!=0)
					{
						action.ConnectionString = CurrentContainer.Database.ConnectionString;
						action.Password = CurrentContainer.Password;
						action.SqlQuery = CurrentContainer.SqlQuery;
					}

					return action;
				}
			}
			
			/// <summary>
			/// Ado lists are always valid; Receivers lists are looked up in Mailing.Receivers and
			/// any other type in Mailing.BlackLists.
			/// </summary>
			protected bool ListValid
			{
				get
				{
					RecordAction action = CurrentRuleAction as RecordAction;
					
					if (action == null)
						return false;					

					if (action.Type == RecordActionListType.Ado)
						return true;

					string sName = action.ListName;
					if (action.Type == RecordActionListType.Receivers)
						return Mailing.Receivers[sName] != null;
					else
						return Mailing.BlackLists[sName] != null;
				}
			}
			
			protected string ListWarningNote
			{
				get
				{
					RecordAction action = CurrentRuleAction as RecordAction;
					if (action == null)
						return null;

					return string.Format(Resource.GetString("ListNameDoesNotExistNoteFmt"), action.ListName);
				}
			}
			
			/// <summary>
			/// A new collection is built on each call. Clear is enabled only when the user may
			/// modify mailings and the rule action has at least one action.
			/// </summary>
			protected WebPartItemCollection FieldItems
			{
				get
				{
					return new WebPartItemCollection {
						new WebPartItem(RecordActionBase.Clear,
							Resource.GetString("Clear"),
							Resource.GetString("ClearFieldTitle"),
							Image.ClearIcon,
							Image.ClearDisabledIcon,
							(
								Security.ModifyMailings && CurrentRuleActionActions.Count > 0)
							)
						};
				}
			}
			
		#endregion

		#region Methods
			
			/// <summary>
			/// Returns null when the sender is not a Column or no condition exists, and an empty
			/// string when the condition has no value.
			/// </summary>
			protected string GetFieldValue(object sender)
		{
			Column column = sender as Column;
			if (column == null)
				return null;

			ColumnCondition condition = GetFieldCondition(column.Name);
			if (condition == null)
				return null;
		
			FieldValue fieldValue = condition.Value;
			if (fieldValue == null)
				return string.Empty;
		
			return fieldValue.ToString();
		}

			/// <summary>
			/// Field names are compared case-insensitively, and the first matching condition is
			/// returned.
			/// </summary>
			protected virtual ColumnCondition GetFieldCondition(string fieldName)
			{
				IncomingRecordConditionCollection cs = CurrentRuleActionConditions;
		
				foreach (IncomingCondition ic in cs)
				{
					ColumnCondition condition = (ColumnCondition)ic;
					if (string.Compare(condition.FieldName, fieldName, true)==0)
						return condition;
				}
		
				return null;
			}
			
			/// <summary>
			/// Only the first repeater item is capitalized, so a condition text "abc" becomes "Abc"
			/// at index 0 but stays "abc" later.
			/// </summary>
			protected static string GetConditionString(object sender)
			{
				using (System.Web.UI.WebControls.RepeaterItem oItem = sender as System.Web.UI.WebControls.RepeaterItem)
				{
					string sJoin = null;

					if (oItem != null)
					{
						ColumnCondition condition = oItem.DataItem as ColumnCondition;
						if (condition != null)
						{
							if (oItem.ItemIndex == 0)
							{
								string s = condition.ToString();
								sJoin = s.Substring(0, 1).ToUpper() + s.Substring(1);
							}
							else
								sJoin = condition.ToString();
						}
					}

					return sJoin;
				}
			}

		#endregion
	}
}
