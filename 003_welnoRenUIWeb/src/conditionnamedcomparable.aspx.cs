/*
 * Edits a named comparable condition: a name typed by the user, a relation and comma-separated
 * values. It works like the comparable condition page, sending relations as relationsArr and
 * running setValueVisible() at start-up and on a relation change. It also stores the name and puts
 * the focus on the name box first.
 */
using System;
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
using System.Text;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web
{
	public class conditionnamedcomparable : ConditionBase
	{
		protected TextBox _txtName;
		protected ListBox _lstRelation;
		protected TextBox _txtValues;
		protected const string VisibleFunction = "setValueVisible();";
        protected const string RelationArray = "relationsArr";

		protected NamedComparableCondition Condition
		{
			get
			{
				return CurrentCondition as NamedComparableCondition;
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
            // The name is stored exactly as typed, before the relation and values.
            Condition.Name = _txtName.Text;

			// The parse is case-insensitive; a value naming no RelationType member throws.
			RelationType rt = (RelationType)Enum.Parse(typeof(RelationType), _lstRelation.SelectedValue, true);
			Condition.Relation = new Relation(rt);

			Condition.Value = new CommaSeparatedValues(_txtValues.Text);
		}

        protected void Page_DataBind(object sender, EventArgs e)
        {
            Page.ClientScript.RegisterArrayDeclaration(RelationArray, GetRelationArray());
            if (!Page.ClientScript.IsStartupScriptRegistered(typeof(conditionnamedcomparable), VisibleFunction))
                Page.ClientScript.RegisterStartupScript(typeof(conditionnamedcomparable), VisibleFunction, Common.JavascriptEmbed(VisibleFunction));
        }

		protected void Page_PreRender(object sender, EventArgs e)
		{
			// Focus starts on the name box, the first field of the form.
			_txtName.Focus();
			_sb.RegisterControl(_txtName);
			_sb.RegisterControl(_lstRelation);
			_sb.RegisterControl(_txtValues);
			AP.Javascript.AppendToAttribute(_lstRelation, "onchange", VisibleFunction);

		}

		protected string GetRelationArray()
		{
			System.Text.StringBuilder ret = new System.Text.StringBuilder();
			foreach (Relation relation in Condition.Relations)
			{
				if (ret.Length > 0) ret.Append(',');
				// Adds pairs of an escaped type name and 1 or 0 for whether the relation needs a
				// value, all joined by commas.
				ret.AppendFormat("'{0}',{1}", AP2.StringUtility.Escape(relation.Type.ToString(), "'"), (relation.NeedValue ? "1" : "0"));
			}
			return ret.ToString();
		}

    }
}
