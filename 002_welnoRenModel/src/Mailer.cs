using System;
using System.Collections.Generic;
using System.Xml;
using Iesi.Collections;

using welnoRen.Model.Exceptions;
using welnoRen.Resources;

namespace welnoRen.Model
{
    ////////////////////////////////////////////////////////////////////////
    //////////////////// M A I L E R      c l a s s //////////////////////////
    ////////////////////////////////////////////////////////////////////////

    public sealed class Mailer
    {
        /// <summary>
        /// Mailer has no state of its own on the server: it reads and writes the "Mailer" element
        /// of the owning mailing's project and delegates start/stop and queue subscriptions to the
        /// mailing's MIL object.
        /// </summary>
        private readonly Mailing _mailing;
        private MailingBackupStatus _saveSent;
        private MailingBackupStatus _saveAborted;

        private uint _maxMessagesSentPerMinute;
        private uint _maxRetries;
        private uint _firstRetryInterval;
        private uint _secondInterval;
        private uint _subsequentInterval;
        private bool _createDsnForAbortedMessages;
        private ReturnedMessage _returnedMessage;
        private IList<DeliveryStatusNotification> _deliveryStatusNotifications;
        private OutgoingQueueSubscriptionCollection _outgoingQueueSubscriptions;

        private const string SaveSentElement = "SaveSent";
        private const string SaveAbortedElement = "SaveAborted";
        private const string MaxMessagesPerMinuteElement = "MaxMessagesPerMinute";
        private const string RetryCountElement = "RetryCount";
        private const string FirstRetryIntervalElement = "FirstRetryInterval";
        private const string SecondRetryIntervalElement = "SecondRetryInterval";
        private const string SubsequentRetryIntervalElement = "SubsequentRetryInterval";
        private const string DsnNotifyElement = "DSNNotify";
        private const string DsnReturnElement = "DSNReturn";
        private const string DsnSimulateElement = "DSNSimulate";

        private const string Never = "NEVER";
        private const string Success = "SUCCESS";
        private const string Failure = "FAILURE";
        private const string Delay = "DELAY";
        private const string HeaderOnly = "HDRS";
        private const string EntireMessage = "FULL";

        /// <summary>
        /// Only the subscription collection is created here; the other settings keep their type
        /// defaults until Load runs, which the Mailing.Mailer getter skips when the account lacks
        /// ViewMailings.
        /// </summary>
        internal Mailer(Mailing mailing) {
            _mailing = mailing;
            _outgoingQueueSubscriptions = new OutgoingQueueSubscriptionCollection();
        }

        private Security Account {
            get { return _mailing.Account.Security; }
        }

        #region Properties
        /// <summary>
        /// Recupera lo stato del <see cref="Mailer"/> relativo ad
        /// un <see cref="Mailing"/>
        /// </summary>
        public MailerStatus Status
        {
            get
            {
                // The status comes from the mailing infos only when the account's security allows
                // Render; otherwise the mailer always reports NotAvailable, which also makes
                // CanStart and CanStop false.
                if (_mailing.Account.Security.Render)
                {
                    return _mailing.Infos.MailerStatus;
                }
                else
                {
                    return MailerStatus.NotAvailable;
                }
            }
        }

        /// <summary>
        /// Recupera un valore che stabilisce se è possibile fare il
        /// lancio del <see cref="Mailer"/>
        /// </summary>
        public bool CanStart
        {
            get {
                // Both the stopped state and the account's Mailer permission are required; Start
                // does nothing silently when either fails.
                return
                    Status == MailerStatus.Stopped &&
                    Account.Mailer ;
            }
        }

        /// <summary>
        /// Recupera un valore che stabilisce se è possibile fermare il
        /// <see cref="Mailer"/>
        /// </summary>
        public bool CanStop
        {
            get {
                // Mirrors CanStart: stopping needs the started state plus the Mailer permission,
                // and Stop is a no-op otherwise.
                return 
                    Status == MailerStatus.Started &&
                    Account.Mailer ;
            }
        }

        /// <summary>
        /// Recupera o imposta se salvare i messaggi nella cartella dei
        /// messaggi inviati
        /// </summary>
        /// <seealso cref="MailingBackupStatus">MailingBackupStatus Enum</seealso>
        public MailingBackupStatus SaveSentMessages
        {
            get { return _saveSent; }
            set { _saveSent = value; }
        }

        /// <summary>
        /// Recupera o imposta se salvare i messaggi nella cartella dei
        /// messaggi abortiti
        /// </summary>
        /// <seealso cref="MailingBackupStatus">MailingBackupStatus Enum</seealso>
        public MailingBackupStatus SaveAbortedMessages
        {
            get { return _saveAborted; }
            set { _saveAborted = value; }
        }

        /// <summary>
        /// Recupera o imposta il massimo numero di ritentativi di invio
        /// </summary>
        public uint MaximumRetries
        {
            get { return _maxRetries; }
            set { _maxRetries = value; }
        }

        /// <summary>
        /// Recupera o imposta l'intervallo del primo ritentativo
        /// </summary>
        public uint FirstRetryInterval
        {
            get { return _firstRetryInterval; }
            set { _firstRetryInterval = value; }
        }

        /// <summary>
        /// Recupera o imposta l'intervallo del secondo ritentativo
        /// </summary>
        public uint SecondRetryInterval
        {
            get { return _secondInterval; }
            set { _secondInterval = value; }
        }

        /// <summary>
        /// Recupera o imposta l'intervallo dei ritentativi successivi
        /// </summary>
        public uint SubsequentRetryInterval {
            get { return _subsequentInterval; }
            set { _subsequentInterval = value; }
        }

        /// <summary>
        /// Recupera o imposta il massimo numero di messaggi per minuto
        /// da inviare
        /// </summary>
        public uint MaximumMessagesPerMinute {
            get { return _maxMessagesSentPerMinute; }
            set { _maxMessagesSentPerMinute = value; }
        }

        /// <summary>
        /// Recupera o imposta il flag di creazione delle Delivery Status
        /// Notification per i messaggi abortiti
        /// </summary>
        public bool CreateDsnForAbortedMessages
        {
            get { return _createDsnForAbortedMessages; }
            set { _createDsnForAbortedMessages = value; }
        }

        /// <summary>
        /// Recupera o imposta il tipo di messaggio da ritornare in caso
        /// di messaggio non spedito
        /// </summary>
        public ReturnedMessage ReturnedMessage
        {
            get { return _returnedMessage; }
            set { _returnedMessage = value; }
        }       

        /// <summary>
        /// Recupera o imposta le varie notifiche di consegna da utilizzare
        /// </summary>
        public IList<DeliveryStatusNotification> DeliveryStatusNotifications
        {
            // Created on first access so Load and callers can always Add or Clear without a null
            // check.
            get
            {
                if (_deliveryStatusNotifications == null)
                {
                    _deliveryStatusNotifications = new List<DeliveryStatusNotification>();
                }
                return _deliveryStatusNotifications;
            }
        }

        public OutgoingQueueSubscriptionCollection OutgoingQueueSubscriptions
        {
            get { return _outgoingQueueSubscriptions; }
        }
        #endregion
        
        #region Public methods
        /// <summary>
        /// Start the <see cref="Mailer"/>
        /// </summary>
        /// <seealso cref="CanStart">Property Completed on Mailer</seealso>
        public void Start() {
            // The guard makes Start idempotent: calling it on a running mailer or without
            // permission has no effect and raises nothing.
            if (CanStart) {
                _mailing.MilMailerMailing.StartMailer();
            }
        }

        /// <summary>
        /// Stop the <see cref="Mailer"/>
        /// </summary>
        /// <seealso cref="CanStop">Property Completed on Mailer</seealso>
        public void Stop()
        {
            if(CanStop)
            {
                _mailing.MilMailerMailing.StopMailer();
            }
        }
        #endregion
        
        #region Internal methods
        /// <summary>
        /// Load a Mailer from a mailing
        /// </summary>
        /// <param name="node">The XmlNode which contains
        /// informations about mailer</param>
        internal bool Load(XmlNode node)
		{
			// A missing node is replaced by an empty, unattached "Mailer" element, so every
			// setting below falls back to its default instead of failing.
			XmlHelper helper = new XmlHelper(node as XmlElement ?? 
                _mailing.ProjectDocument.Document.CreateElement("Mailer"));
			// Parsing the attributes
            SaveSentMessages = GetMailingBackupStatus(helper.GetValue(SaveSentElement, string.Empty));
            SaveAbortedMessages = GetMailingBackupStatus(
                helper.GetValue(SaveAbortedElement, string.Empty));
            // Defaults when the elements are absent: 0 messages per minute, 8 retries, then
            // intervals of 30, 60 and 120.
            MaximumMessagesPerMinute = helper.GetValue(MaxMessagesPerMinuteElement, 0U);
            MaximumRetries = helper.GetValue(RetryCountElement, 8U);  
            FirstRetryInterval = helper.GetValue(FirstRetryIntervalElement, 30U);
            SecondRetryInterval = helper.GetValue(SecondRetryIntervalElement, 60U);
            SubsequentRetryInterval = helper.GetValue(SubsequentRetryIntervalElement, 120U);

			// Cleared first so repeated loads replace the list instead of appending to it.
			DeliveryStatusNotifications.Clear();
            // A missing element yields "FAILURE", so the list then holds one Failure entry. Split
            // always returns at least one item, so the length check never skips the loop.
            string[] notifications = helper.GetValue(DsnNotifyElement, Failure).Split(',');
            if (notifications.Length != 0)
            {
                foreach (string notification in notifications)
                {
                    // Unrecognised tokens, including an empty one from "A,,B", become Failure; a
                    // value with spaces such as "SUCCESS, DELAY" turns " DELAY" into Failure
                    // because matching is exact and case-sensitive.
                    DeliveryStatusNotifications.Add(GetNotification(notification));
                }
            }

            // The default is "HDRS", so a missing DSNReturn element loads as HeaderOnly.
            string returnedMessage = helper.GetValue(
                DsnReturnElement, GetReturnedMessage(welnoRen.Model.ReturnedMessage.HeaderOnly));
            ReturnedMessage = GetReturnedMessage(returnedMessage);

			// A missing element reads as '1', so DSN creation for aborted messages defaults to on;
			// any character other than '1' means off.
			CreateDsnForAbortedMessages = helper.GetValue(DsnSimulateElement, '1') == '1';

            // Subscriptions come from the MIL object, not from the XML node, so this runs even
            // when the node was missing.
            LoadOutgoingQueuesSubscriptions();
			return true;
		}

        /// <summary>
        /// Save a Mailer into an xmlNode
        /// </summary>
        /// <param name="parent">The parent of the XmlNode which
        /// need to be saved</param>
        internal void Save(XmlElement parent) {
		    XmlHelper helper = new XmlHelper(parent);
		    // Rebuild is given the element name before every value is written, and the result
		    // becomes the target of the new helper below.
		    XmlElement node = (XmlElement)helper.Rebuild("Mailer");

            helper = new XmlHelper(node);
            // Backup statuses are written as their enum integers, while Load maps only the codes
            // "20" and "21"; any other stored number loads as Yes.
            helper.SetValue(SaveSentElement, (int) SaveSentMessages, true);
            helper.SetValue(SaveAbortedElement, (int) SaveAbortedMessages, true);
            helper.SetValue(MaxMessagesPerMinuteElement, MaximumMessagesPerMinute, true);
            helper.SetValue(RetryCountElement, MaximumRetries, true);
            helper.SetValue(FirstRetryIntervalElement, FirstRetryInterval, true);
            helper.SetValue(SecondRetryIntervalElement, SecondRetryInterval, true);
            helper.SetValue(SubsequentRetryIntervalElement, SubsequentRetryInterval, true);

            System.Text.StringBuilder notifications = new System.Text.StringBuilder(50);
            // Joined with commas and no spaces, e.g. [Success, Delay] becomes "SUCCESS,DELAY", the
            // form Load splits back.
            foreach (DeliveryStatusNotification notification in DeliveryStatusNotifications)
			{
				if (notifications.Length > 0)
				{
					notifications.Append(',');
				}
                // A value with no code appends an empty string, which Load later reads back as
                // Failure.
                notifications.Append(GetNotification(notification));
			}
            helper.SetValue(DsnNotifyElement, notifications.ToString(), true);
            helper.SetValue(DsnReturnElement, GetReturnedMessage(ReturnedMessage), true);
            // Written as '1' or '0' so Load's single-character comparison round-trips.
            helper.SetValue(DsnSimulateElement, CreateDsnForAbortedMessages ? '1' : '0', true);

            // Appended to the parent explicitly after all values are set.
            parent.AppendChild(node);

            // Subscriptions are persisted through the MIL object, separately from the XML written
            // above.
            SaveOutgoingQueuesSubscriptions();
        }
        #endregion

        #region Private methods
        public override string ToString()
        {
            // The Stopped state and any other value display as "-"; only NotAvailable and Started
            // have resource strings.
            switch (Status)
            {
                case MailerStatus.NotAvailable:
                    return Resource.GetString("NotAvailable");
                case MailerStatus.Started:
                    return Resource.GetString("MailerStarted");
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Ottiene l'enumerativo <see cref="MailingBackupStatus"> MailingBackupStatus enum</see>
        /// dal codice mil
        /// </summary>
        /// <param name="code">Codice mil dell'enumerativo</param>
        private static MailingBackupStatus GetMailingBackupStatus(string code)
		{
			// Codes "20" and "21" are No and Header; every other value, including empty, is Yes.
			switch (code)
			{
                case "20":
					return MailingBackupStatus.No;
				case "21":
					return MailingBackupStatus.Header;
				default:
					return MailingBackupStatus.Yes;
			}
		}

        /// <summary>
        /// Ottiene il codice per la notifica
        /// <see cref = "welnoRen.Model.DeliveryStatusNotification" />.
        /// </summary>
        /// <param name="notification">Notifica</param>
        /// <returns>Codice della notifica</returns>
        private static string GetNotification(DeliveryStatusNotification notification)
		{
			// Inverse of the string overload below, except that an unmapped value becomes an empty
			// string.
			switch (notification)
			{
				case DeliveryStatusNotification.Never:
					return Never;
				case DeliveryStatusNotification.Success:
					return Success;
				case DeliveryStatusNotification.Failure:
					return Failure;
				case DeliveryStatusNotification.Delay:
					return Delay;
				default:
					return string.Empty;
			}
		}

        /// <summary>
        /// Ottiene le notifiche di consegna come enumerativo
        /// <see cref = "welnoRen.Model.DeliveryStatusNotification" />
        /// </summary>
        /// <param name="notificationString">DSN in stringa</param>
        /// <returns>Notifica</returns>
        private static DeliveryStatusNotification GetNotification(string notificationString)
		{
			// Case-sensitive; "FAILURE" and every unknown token both map to Failure.
			switch (notificationString)
			{
				case Success:
					return DeliveryStatusNotification.Success;
				case Never:
					return DeliveryStatusNotification.Never;
				case Delay:
					return DeliveryStatusNotification.Delay;
                default:
					return DeliveryStatusNotification.Failure;
			}
		}
        
        /// <summary>
        /// Ottiene il tipo di messaggio da stampare in caso di messaggio
        /// non spedito
        /// </summary>
		private static string GetReturnedMessage(ReturnedMessage notification)
		{
			// Every value other than HeaderOnly is written as "FULL".
			if (notification == welnoRen.Model.ReturnedMessage.HeaderOnly)
			{
				return HeaderOnly;
			}
			return EntireMessage;
		}

        /// <summary>
        /// Matching is case-insensitive, so "hdrs" and "Full" are accepted; null, empty or unknown
        /// strings give HeaderOnly.
        /// </summary>
        private static ReturnedMessage GetReturnedMessage(string returnedMessageString)
		{
            if (string.IsNullOrEmpty(returnedMessageString)) return welnoRen.Model.ReturnedMessage.HeaderOnly;
			if (String.Compare(returnedMessageString, HeaderOnly, true) == 0)
			{
				return welnoRen.Model.ReturnedMessage.HeaderOnly;
			}
            if (String.Compare(returnedMessageString, EntireMessage, true) == 0)
			{
				return welnoRen.Model.ReturnedMessage.EntireMessage;
			}
            return welnoRen.Model.ReturnedMessage.HeaderOnly;
		}

        /// <summary>
        /// Load the value of outgoing queue subscriptions from the project
        /// </summary>
        private void LoadOutgoingQueuesSubscriptions() {
            // Clear the results
            _outgoingQueueSubscriptions = new OutgoingQueueSubscriptionCollection();

            // Get subscriptions stored in the project
            var subscribeOutgoingQueues = (string[])this._mailing.MilMailerMailing.GetSubscribedOutgoingQueues();
            // A set over the stored names so each available queue's membership check is a lookup
            // rather than a scan of the array.
            ISet subscribeOutgoingQueuesSet = new ListSet(subscribeOutgoingQueues);

            // Only queues the account currently offers are listed; stored names for queues no
            // longer available are dropped from the collection and will not be saved again.
            foreach (var availableOutgoingQueue in this._mailing.Account.GetOutgoingQueues()) {
                // Determine if the outgoing queue is subscribed
                Boolean subscribed = subscribeOutgoingQueuesSet.Contains(availableOutgoingQueue.Key);
                    
                // Add the current subscription
                _outgoingQueueSubscriptions.Add(
                    new OutgoingQueueSubscription(availableOutgoingQueue.Value, subscribed));
            }

            // Determine if all available queues are subscribed
            if (subscribeOutgoingQueuesSet.Contains("*")) {
                // "*" is a wildcard stored in place of names; individual Subscribed flags are
                // still set from any names stored beside it.
                _outgoingQueueSubscriptions.AllAvailable = true;
            }
        }

        /// <summary>
        /// Save the value of outgoing queue subscriptions in the project
        /// </summary>
        private void SaveOutgoingQueuesSubscriptions() {
            // The array to save
            List<string> subscribeOutgoingQueues = new List<String>();

            // AllAvailable overrides the individual flags: only "*" is stored and the per-queue
            // choices are lost.
            if (_outgoingQueueSubscriptions.AllAvailable) {
                // All queues are subscribed
                subscribeOutgoingQueues.Add("*");
            }
            else {
                // Search subscribed queues
                foreach (OutgoingQueueSubscription currentSubscription in _outgoingQueueSubscriptions) {
                    if (currentSubscription.Subscribed) {
                        subscribeOutgoingQueues.Add(currentSubscription.Name);
                    }
                }
            }
            // An empty array is passed when nothing is subscribed, clearing the stored
            // subscriptions.
            this._mailing.MilMailerMailing.SetSubscribedOutgoingQueues(
                subscribeOutgoingQueues.ToArray(), false);
        }
        #endregion Private methods
    }
}
