using System;
using System.Xml;

namespace welnoRen.Model
{
	/// <summary>
	/// The ordered actions of an incoming rule, saved as an "Actions" element holding one
	/// element per action.
	/// </summary>
	[Serializable]
	public class IncomingRuleActionCollection : MoveableList<IncomingRuleAction>, ICloneable
	{
		internal const string ActionsElement = "Actions";

		/// <summary>
		/// A new list of one new action of every kind a rule can run, in the order they are
		/// offered.
		/// </summary>
		public static IncomingRuleActionCollection GetActionList()
		{
			IncomingRuleActionCollection actions = new IncomingRuleActionCollection();
			actions.Add(new AddRecordAction());
			actions.Add(new AddSenderCertificateToStoreAction());
			actions.Add(new DeleteMessageAction());
			actions.Add(new DeleteRecordAction());
			actions.Add(new LogEventAction());
			actions.Add(new MoveMessageAction());
			actions.Add(new ForwardMessageAction());
			actions.Add(new ReplyMessageAction());
			actions.Add(new UpdateRecordAction());
			actions.Add(new CallUrlAction());
			actions.Add(new StopProcessingRulesAction());
			return actions;
		}

		/// <summary>
		/// A new list holding a copy of each action, so the copy can be edited on its own.
		/// </summary>
		public object Clone()
		{
			IncomingRuleActionCollection copy = new IncomingRuleActionCollection();
			foreach (IncomingRuleAction action in this)
				copy.Add((IncomingRuleAction)action.Clone());
			return copy;
		}

		/// <summary>
		/// Replaces the actions with those of the node's child elements, skipping those that
		/// name no action or fail to load; a null node leaves the list empty.
		/// </summary>
		internal void Load(XmlNode node)
		{
			Clear();
			if (node == null)
				return;
			foreach (XmlNode child in node.ChildNodes)
			{
				IncomingRuleAction action = IncomingRuleAction.GetIncomingRuleAction(child as XmlElement);
				if (action != null && action.Load(child))
					Add(action);
			}
		}

		internal void Save(XmlElement parent)
		{
			XmlElement element = parent.OwnerDocument.CreateElement(ActionsElement);
			foreach (IncomingRuleAction action in this)
				action.Save(element);
			parent.AppendChild(element);
		}
	}
}
