namespace welnoRen.Model {

	using System;
	using System.Data;
	using System.Xml;
	using welnoRen.Model.Exceptions;
	using welnoRen.Model.Data;
	using welnoRen.Resources;
	/// <summary>
	/// Rappresenta una regola di ricezione.
	/// </summary>
	[Serializable]
	public class IncomingRule : ICloneable {
		/// <summary>
		/// Nome dell'elemento.
		/// </summary>
		protected const string RuleElement = "Rule";
		/// <summary>
		/// Nome dell'attributo per impostare il nome della regola. Vedi
		/// <see cref="Name"/>.
		/// </summary>
		protected const string NameAttribute = "name";
		/// <summary>
		/// Nome dell'attributo per impostare lo stato di attivazione regola. Vedi
		/// <see cref="Enabled"/>.
		/// </summary>
		protected const string EnabledAttribute = "enabled";

		/// <summary>
		/// Nome regola.
		/// </summary>
		protected string _name;

		/// <summary>
		/// Stato di attivazione.
		/// </summary>
		protected bool _enabled;

		/// <summary>
		/// Lista condizioni di ricezione.
		/// </summary>
		protected IncomingRuleConditionCollection _conditions;

		/// <summary>
		/// Lista azioni da eseguire.
		/// </summary>
		protected IncomingRuleActionCollection _actions;

		/// <summary>
		/// Costruttore vuoto.
		/// </summary>
		public IncomingRule() {
			// Valori predefiniti
			Enabled = true;
		}

		/// <summary>
		/// Nome regola.
		/// </summary>
		public string Name {
			set { _name = value; }
			get { return _name; }
		}

		/// <summary>
		/// Stato di attivazione.
		/// </summary>
		public bool Enabled {
			set { _enabled = value; }
			get { return _enabled; }
		}

		/// <summary>
		/// Lista condizioni di ricezione.
		/// </summary>
		public IncomingRuleConditionCollection Conditions {
			get {
				if (_conditions == null)  _conditions = new IncomingRuleConditionCollection();
				return _conditions;
			}
			set { _conditions = value; }
		}

		/// <summary>
		/// Lista azioni da eseguire.
		/// </summary>
		public IncomingRuleActionCollection Actions {
			get {
				if (_actions == null) {
					_actions = new IncomingRuleActionCollection();
				}
				return _actions;
			}
			set { _actions = value; }
		}

		/// <summary>
		/// Salva la regola.
		/// </summary>
		internal void Save(XmlElement parent) {
			// The element is appended to the parent only after its conditions and actions are
			// written, so a failure partway leaves the parent unchanged.
			XmlElement oRule = parent.OwnerDocument.CreateElement(RuleElement);
			oRule.SetAttribute(NameAttribute, Name);
			// Enabled is written as "yes" or "no"; Load treats anything other than a
			// case-insensitive "yes" as disabled.
			oRule.SetAttribute(EnabledAttribute, Enabled ? "yes" : "no");

			Conditions.Save(oRule);
			Actions.Save(oRule);

			parent.AppendChild(oRule);
		}

		/// <summary>
		/// Carica la regola.
		/// </summary>
		internal bool Load(XmlNode node) {
			XmlElement oRule = node as XmlElement;
			if (oRule == null) return false;

			string sText = oRule.GetAttribute(NameAttribute);
			// A rule with a missing or empty name attribute is rejected and the rest of the
			// element is not read.
			if ((sText == null) || (sText.Length == 0)) return false;
			this.Name = sText;
			this.Enabled = (String.Compare(oRule.GetAttribute(EnabledAttribute), "yes", true) == 0);

			// SelectSingleNode returns null when the child is absent, so the collections' Load
			// receives null in that case.
			this.Conditions.Load(node.SelectSingleNode("Conditions"));
			this.Actions.Load(node.SelectSingleNode("Actions"));

			return true;
		}

		#region ICloneable Members
		/// <summary>
		/// Clona la regola.
		/// </summary>
		public Object Clone() {
			// MemberwiseClone shares the collection references, so both are replaced with clones
			// to keep the copy's lists separate.
			IncomingRule oRule = (IncomingRule)MemberwiseClone();
			oRule.Conditions = (IncomingRuleConditionCollection)this.Conditions.Clone();
			oRule.Actions = (IncomingRuleActionCollection)this.Actions.Clone();
			return oRule;
		}
		#endregion
	}
}
