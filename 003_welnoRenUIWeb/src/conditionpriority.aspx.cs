/*
 * Edits a priority condition: a relation and one of five priority levels. The list of levels is
 * built on first use from localized labels and PriorityValue values, from lowest to highest.
 * Saving parses both list selections into the current condition.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
	public class conditionpriority : ConditionBase
	{
		protected ListBox _lstRelation;
		protected ListBox _lstPriority;

		protected ListItemCollection _oPriorities;

		protected PriorityCondition Condition
		{
			get
			{
				return CurrentCondition as PriorityCondition;
			}
		}
		protected ListItemCollection Priorities
		{
			get
			{
				if (_oPriorities == null)
				{
					// set up on demand
					ListItemCollection priorities = new ListItemCollection();
					// Each entry's value is the Value of a PriorityValue for that level, turned
					// into text with ToString.
					priorities.Add(new ListItem(Resource.GetString("PriorityLowest"), new PriorityValue(PriorityType.Lowest).Value.ToString()));
                    priorities.Add(new ListItem(Resource.GetString("PriorityLow"), new PriorityValue(PriorityType.Low).Value.ToString()));
                    priorities.Add(new ListItem(Resource.GetString("PriorityNormal"), new PriorityValue(PriorityType.Normal).Value.ToString()));
                    priorities.Add(new ListItem(Resource.GetString("PriorityHigh"), new PriorityValue(PriorityType.High).Value.ToString()));
					priorities.Add(new ListItem(Resource.GetString("PriorityHighest"), new PriorityValue(PriorityType.Highest).Value.ToString()));
					_oPriorities = priorities;
				}
				return _oPriorities;
			}
		}

		protected void Page_Init(object sender, EventArgs e)
		{
			_sb.SaveButton.Click += new EventHandler(SaveConditionButton_Click);
		}
		private void SaveConditionButton_Click(object sender, EventArgs e)
		{
			// Enum.Parse throws when the relation list value names no RelationType member.
			RelationType rt = (RelationType)Enum.Parse(typeof(RelationType), _lstRelation.SelectedValue, true);
			Condition.Relation = new Relation(rt);

			// The selected value is parsed as a PriorityType without regard to case. Enum.Parse
			// accepts a member name or an integer string and throws for anything else.
			PriorityType pt = (PriorityType)Enum.Parse(typeof(PriorityType), _lstPriority.SelectedValue, true);
			Condition.Priority = new PriorityValue(pt);
		}
		protected void Page_PreRender(object sender, EventArgs e)
		{
			// Focus starts on the relation list, and both lists are registered with _sb.
			_lstRelation.Focus();
			_sb.RegisterControl(_lstPriority);
			_sb.RegisterControl(_lstRelation);
		}
    }
}
