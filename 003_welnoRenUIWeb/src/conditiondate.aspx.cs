/*
 * Edits a date condition: a relation plus a begin date and an end date picked with calendar
 * popups. Like the other condition pages, it passes the relations to the browser as relationsArr
 * and calls setValueVisible() at start-up and when the relation changes. Saving stores the
 * relation and both dates on the current condition.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using AP = ActivePlus.Web;
using AP2 = ActivePlus.Text;

namespace welnoRen.UI.Web
{
	public class conditiondate : ConditionBase
	{
		protected ListBox _lstRelation;
		protected CalendarPopup _clpBegin;
		protected Label _lblComp;
        protected CalendarPopup _clpEnd;
        protected const string VisibleFunction = "setValueVisible();";
        protected const string RelationArray = "relationsArr";

		protected DateCondition Condition
		{
			get
			{
				return CurrentCondition as DateCondition;
			}
		}

		protected void Page_Init(object sender, EventArgs e)
		{
			_sb.SaveButton.Click += new EventHandler(SaveConditionButton_Click);
			// Mono wires no Page_DataBind by its name.
			DataBinding += Page_DataBind;
		}

        private void SaveConditionButton_Click(object sender, EventArgs e)
        {
			// The list value is parsed case-insensitively; a value naming no RelationType member
			// throws.
			Relation relation = new Relation((RelationType)Enum.Parse(typeof(RelationType), _lstRelation.SelectedValue, true));
			Condition.Relation = relation;
			// Both dates are stored whatever relation was chosen.
			Condition.BeginDate = _clpBegin.SelectedDate;
			Condition.EndDate = _clpEnd.SelectedDate;
        }

		protected void Page_DataBind(object sender, EventArgs e)
		{
			Page.ClientScript.RegisterArrayDeclaration(RelationArray, GetRelationArray());
			if (!Page.ClientScript.IsStartupScriptRegistered(typeof(conditiondate), VisibleFunction))
				Page.ClientScript.RegisterStartupScript(typeof(conditiondate), VisibleFunction, Common.JavascriptEmbed(VisibleFunction));
		}

		protected void Page_PreRender(object sender, EventArgs e)
		{
			// Focus starts on the relation list, and each input is registered with _sb.
			_lstRelation.Focus();
			_sb.RegisterControl(_lstRelation);
			_sb.RegisterControl(_clpBegin);
			_sb.RegisterControl(_clpEnd);
			AP.Javascript.AppendToAttribute(_lstRelation, "onchange", VisibleFunction);
		}

		protected string GetRelationArray()
		{
			System.Text.StringBuilder ret = new System.Text.StringBuilder();
			foreach (Relation relation in this.Condition.Relations)
			{
				if (ret.Length > 0) ret.Append(',');
				// The flag is 1 only for IsBetween and 0 for every other relation. Relations A and
				// IsBetween give 'A',0,'IsBetween',1.
				ret.AppendFormat("'{0}',{1}", AP2.StringUtility.Escape(relation.Type.ToString(), "'"),
					(relation.Type == RelationType.IsBetween ? "1" : "0"));
			}
			return ret.ToString();
		}
    }
}
