using System;
using System.Collections.Generic;
using System.Xml;

namespace welnoRen.Model
{
	/// <summary>
	/// How a mailing handles incoming mail: the incoming queues it takes mail from, the
	/// conditions that filter that mail and the rules run on it. Kept in the mailing's
	/// &lt;MessageProcessor&gt; element as
	/// &lt;MessageProcessor modified=".."&gt;&lt;IncomingQueues&gt;&lt;Queue name=".."/&gt;..&lt;/IncomingQueues&gt;&lt;Filtering ..&gt;..&lt;/Filtering&gt;&lt;Rules ..&gt;..&lt;/Rules&gt;&lt;/MessageProcessor&gt;.
	/// </summary>
	public class MessageProcessor
	{
		private const string ModifiedAttribute = "modified";
		private const string QueuesElement = "IncomingQueues";
		private const string QueueElement = "Queue";
		private const string FilteringElement = "Filtering";

		private readonly Mailing _mailing;
		private DateTime _modificationDate;
		private IncomingRuleCollection _incomingRules = new IncomingRuleCollection();
		private IncomingConditionCollection _incomingConditions = new IncomingConditionCollection();
		private readonly List<string> _subscribedQueues = new List<string>();
		private IList<IncomingQueueSubscription> _incomingQueueSubscriptions;

		internal MessageProcessor(Mailing mailing)
		{
			_mailing = mailing;
		}

		public DateTime ModificationDate
		{
			get { return _modificationDate; }
			set { _modificationDate = value; }
		}

		public IncomingRuleCollection IncomingRules
		{
			get { return _incomingRules; }
			set { _incomingRules = value; }
		}

		public IncomingConditionCollection IncomingConditions
		{
			get { return _incomingConditions; }
			set { _incomingConditions = value; }
		}

		/// <summary>
		/// One subscription for each incoming queue the server offers the account, subscribed
		/// when the mailing names the queue. Built on first use; the mailing saves the state the
		/// caller leaves in it.
		/// </summary>
		public IList<IncomingQueueSubscription> IncomingQueueSubscriptions
		{
			get
			{
				if (_incomingQueueSubscriptions == null)
				{
					List<IncomingQueueSubscription> subscriptions = new List<IncomingQueueSubscription>();
					foreach (IncomingQueue queue in _mailing.Account.GetIncomingQueues().Values)
					{
						bool subscribed = _subscribedQueues.Exists(q => string.Compare(q, queue.InnerName, true) == 0);
						subscriptions.Add(new IncomingQueueSubscription(queue, subscribed));
					}
					_incomingQueueSubscriptions = subscriptions;
				}
				return _incomingQueueSubscriptions;
			}
		}

		/// <summary>
		/// A missing element leaves no queue, no condition and no rule.
		/// </summary>
		internal void Load(XmlNode node)
		{
			XmlElement element = node as XmlElement;
			if (element == null)
				return;

			string modified = element.GetAttribute(ModifiedAttribute);
			if (modified.Length > 0)
				_modificationDate = XmlConvert.ToDateTime(modified, XmlDateTimeSerializationMode.RoundtripKind);
			foreach (XmlElement queue in element.SelectNodes(QueuesElement + "/" + QueueElement))
				_subscribedQueues.Add(queue.GetAttribute("name"));
			XmlNode filtering = element.SelectSingleNode(FilteringElement);
			if (filtering != null)
				_incomingConditions.Load(filtering);
			_incomingRules.Load(element.SelectSingleNode(IncomingRuleCollection.RulesElement));
		}

		/// <summary>
		/// Replaces the MessageProcessor element under the mailing's root. Queue subscriptions
		/// that were never read are written back as they were loaded.
		/// </summary>
		internal void Save(XmlElement parent)
		{
			XmlElement element = new XmlHelper(parent).Rebuild(Mailing.MessageProcessorElement) as XmlElement;
			element.SetAttribute(ModifiedAttribute, XmlConvert.ToString(_modificationDate, XmlDateTimeSerializationMode.RoundtripKind));

			XmlElement queues = parent.OwnerDocument.CreateElement(QueuesElement);
			if (_incomingQueueSubscriptions == null)
			{
				foreach (string name in _subscribedQueues)
					AddQueue(queues, name);
			}
			else
			{
				foreach (IncomingQueueSubscription subscription in _incomingQueueSubscriptions)
					if (subscription.Subscribed)
						AddQueue(queues, subscription.InnerName);
			}
			element.AppendChild(queues);

			_incomingConditions.Save(element);
			_incomingRules.Save(element);
		}

		private static void AddQueue(XmlElement queues, string name)
		{
			XmlElement queue = queues.OwnerDocument.CreateElement(QueueElement);
			queue.SetAttribute("name", name);
			queues.AppendChild(queue);
		}
	}
}
