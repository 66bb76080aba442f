using System;
using System.Xml;

namespace welnoRen.Model
{
	/// <summary>
	/// The ordered incoming rules of a mailing and how they are applied. Saved as a "Rules"
	/// element whose "action" attribute is the IncomingRuleOperator name, holding one "Rule"
	/// element per rule.
	/// </summary>
	[Serializable]
	public class IncomingRuleCollection : MoveableList<IncomingRule>
	{
		internal const string RulesElement = "Rules";
		private const string ActionAttribute = "action";

		private IncomingRuleOperator _action;

		public IncomingRuleOperator Action
		{
			get { return _action; }
			set { _action = value; }
		}

		/// <summary>
		/// The first rule with that name, ignoring case, or null when there is none.
		/// </summary>
		public IncomingRule this[string name]
		{
			get { return Find(r => string.Compare(r.Name, name, true) == 0); }
		}

		/// <summary>
		/// Reads the rules of a Rules element, skipping those that fail to load; a null node
		/// gives no rules, and an unknown action keeps the current one.
		/// </summary>
		internal void Load(XmlNode node)
		{
			Clear();
			XmlElement element = node as XmlElement;
			if (element == null)
				return;

			IncomingRuleOperator action;
			if (Enum.TryParse(element.GetAttribute(ActionAttribute), true, out action))
				_action = action;

			foreach (XmlNode child in element.SelectNodes("Rule"))
			{
				IncomingRule rule = new IncomingRule();
				if (rule.Load(child))
					Add(rule);
			}
		}

		internal void Save(XmlElement parent)
		{
			XmlElement element = parent.OwnerDocument.CreateElement(RulesElement);
			element.SetAttribute(ActionAttribute, _action.ToString());
			foreach (IncomingRule rule in this)
				rule.Save(element);
			parent.AppendChild(element);
		}
	}
}
