/*
 * Edits a comparable condition: a relation picked from a list plus comma-separated values. Data
 * binding sends the relations to the browser as the relationsArr array and registers one startup
 * call of setValueVisible(), which also runs when the relation list changes. Saving parses the
 * chosen relation and stores the typed values on the current condition.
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
using AP2 = ActivePlus.Text;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web
{
	public class conditioncomparable : ConditionBase
	{
		protected ListBox _lstRelation;
		protected TextBox _txtValues;
		protected const string VisibleFunction = "setValueVisible();";
        protected const string RelationArray = "relationsArr";

		protected ComparableCondition Condition
		{
			get
			{
				return CurrentCondition as ComparableCondition;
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
			// Enum.Parse ignores case and throws for a value that names no RelationType member.
			RelationType rt = (RelationType)Enum.Parse(typeof(RelationType), _lstRelation.SelectedValue, true);
			Condition.Relation = new Relation(rt);

			Condition.Value = new CommaSeparatedValues(_txtValues.Text);
		}

		protected void Page_PreRender(object sender, EventArgs e)
		{
			_lstRelation.Focus();
			_sb.RegisterControl(_lstRelation);
			_sb.RegisterControl(_txtValues);
			AP.Javascript.AppendToAttribute(_lstRelation, "onchange", VisibleFunction);

		}

        protected void Page_DataBind(object sender, EventArgs e)
        {
            Page.ClientScript.RegisterArrayDeclaration(RelationArray, GetRelationArray());
            // The check keeps the startup call from being registered twice for this page type.
            if (!Page.ClientScript.IsStartupScriptRegistered(typeof(conditioncomparable), VisibleFunction))
                Page.ClientScript.RegisterStartupScript(typeof(conditioncomparable), VisibleFunction, Common.JavascriptEmbed(VisibleFunction));
        }

		protected string GetLabelMessage()
		{
			// Label text for subject, to, cc and from conditions; any other condition type gets
			// null.
			if (Condition is SubjectCondition) return Resource.GetString("IncCondSubjectLbl");
			else if (Condition is ToCondition) return Resource.GetString("IncCondToLbl");
			else if (Condition is CcCondition) return Resource.GetString("IncCondCcLbl");
			else if (Condition is FromCondition) return Resource.GetString("IncCondFromLbl");
			else return null;
		}

		protected string GetRelationArray()
		{
			System.Text.StringBuilder ret = new System.Text.StringBuilder();
			foreach (Relation relation in Condition.Relations)
			{
				if (ret.Length > 0) ret.Append(',');
				// Each relation adds its type name in single quotes, with any quote escaped, then
				// 1 if it needs a value or 0 if not. Relations A (needs a value) and B (does not)
				// give 'A',1,'B',0.
				ret.AppendFormat("'{0}',{1}", AP2.StringUtility.Escape(relation.Type.ToString(), "'"), (relation.NeedValue ? "1" : "0"));
			}
			return ret.ToString();
		}
    }
}
