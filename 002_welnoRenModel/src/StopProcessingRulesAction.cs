namespace welnoRen.Model
{

    using System;
    using System.Data;
    using System.Xml;
    using welnoRen.Model.Exceptions;

    /// <summary>
	/// Azione utilizzata per interrompere l'elaborazione delle regole
	/// successive.
	/// </summary>
	[Serializable]
	public class StopProcessingRulesAction : IncomingRuleAction {

		/// <summary>
		/// Etichetta rappresentativa dell'azione.
		/// </summary>
		public override string Label {
			get { return Resources.Resource.GetString("OptIncActStopProcessingRules"); }
		}

		/// <summary>
		/// Specifica se l'azione può essere editata.
		/// </summary>
		public override bool Editable { get { return false; } }

		/// <summary>
		/// No data is stored; any element loads successfully.
		/// </summary>
		internal override bool Load(XmlNode node) {
			// non c'è nulla, quindi 
			if (!(node is XmlElement)) return false;

			return true;
		}

		/// <summary>
		/// Writes an empty StopProcessingRules element, which is all Load needs.
		/// </summary>
		internal override void Save(XmlElement parent) {
			XmlElement oAction = parent.OwnerDocument.CreateElement(StopProcessingRulesElement);
			parent.AppendChild(oAction);
		}

		/// <summary>
		/// Stringa rappresentativa dell'azione.
		/// </summary>
		public override string ToString() {
			return welnoRen.Resources.Resource.GetString("IncActStopProc");
		}
	
    }
}
