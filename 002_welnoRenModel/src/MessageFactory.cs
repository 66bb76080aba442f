/*
 * Builds XML query strings against one mailing's message store and sends them through the
 * mailing's QueryStore or its mailer object. Listing, single lookup, moving, redirecting and the
 * delete, resend, abort and reprocess actions all use the same query shape, targeting either an
 * explicit id list or a whole folder. "Messages" results are parsed into Message objects keyed by
 * id. Each column is found by name in the result, so the field order can vary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using System.Net.Mail;

using ActivePlus.Text;

using welnoRen.Model.Collections;
using welnoRen.Model.Exceptions;
using welnoRen.Model.Threading;
using System.Globalization;

namespace welnoRen.Model
{
	/// <summary>
	/// Represents a factory that creates <see cref="Message"/> instances.
	/// </summary>
	internal sealed class MessageFactory
	{
		#region Fields

		private readonly Mailing _mailing;

		#endregion

		#region Constructor

		internal MessageFactory(Mailing mailing)
		{
			if (mailing == null)
				throw new ArgumentNullException("mailing");

			_mailing = mailing;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Queries a single id, parses the result with no folder and returns the first message, or
		/// null if none comes back.
		/// </summary>
		internal Message GetMessage(Int64 messageID)
		{
			String qry = String.Format("<query type=\"Messages\"><messages><ids>{0}</ids></messages></query>", messageID);

			XmlElement resultElement = _mailing.QueryStore(qry).SelectSingleNode("result[@type=\"Messages\"]/messages") as XmlElement;
			foreach (Message message in GetMessages(resultElement, null).Values)
			{
				return message;
			}

			return null;
		}

		internal IDictionary<Int64, Message> GetMessages(Int32 startAt, Int32 pageSize, Folder folder, String sortedField, Boolean desc)
		{
			if (folder == null)
				throw new ArgumentNullException("folder");

			// Negative starts are clamped to 0 and page sizes below 1 become 20.
			if (startAt < 0)
				startAt = 0;

			if (pageSize < 1)
				pageSize = 20;

			Int32 fromPos = startAt;
			// Positions are an inclusive range, so startAt 40 with pageSize 20 gives "40..59".
			Int32 toPos = startAt + pageSize - 1;
			String positions = String.Format("{0}..{1}", fromPos, toPos);

			String qry = String.IsNullOrEmpty(sortedField)
				? String.Format("<query type=\"Messages\"><messages><folderId>{0}</folderId><positions>{1}</positions></messages></query>", folder.ID, positions)
				: String.Format("<query type=\"Messages\"><messages><folderId>{0}</folderId><positions>{1}</positions><order>{3}{2}</order></messages></query>", folder.ID, positions, sortedField, desc ? "-" : "+");

			XmlElement resultElement = _mailing.QueryStore(qry).SelectSingleNode("result[@type=\"Messages\"]/messages") as XmlElement;

			return GetMessages(resultElement, folder);
		}

		internal Byte[] GetMessageMimeSource(Int64 messageID)
		{
			try
			{
				// Any COM failure fetching the raw MIME bytes is reported as an
				// ApplicationException with a localized not-found message.
				return (Byte[]) _mailing.MilMailerMailing.GetMessage(messageID, 0);
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				throw new ApplicationException(Resources.Resource.GetString("ErrMessageNotFoundOrDeleted"));
			}
		}

		/// <summary>
		/// Exports a folder through a query carrying the culture's ANSI code page and list
		/// separator; the COM stream result is wrapped in a MilStream.
		/// </summary>
		internal System.IO.Stream ExportMessages(Folder folder)
		{
			String separator = null;

			try
			{
				separator = Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator;
			}
			catch (InvalidOperationException)
			{
				separator = null;
			}
			catch (ArgumentNullException)
			{
				separator = null;
			}
			finally
			{
				// An empty or unavailable list separator falls back to a comma.
				if (String.IsNullOrEmpty(separator))
				    //  EN: a comma
				    //  DE: ein Komma
				    //  FR: virgule
				    //  IT: una virgola
					separator = ','.ToString();
			}

			String query = String.Format(@"<query type=""Messages"">
	<format>
		<codePage>{0}</codePage>
		<separator>{1}</separator>
	</format>
	<messages>
		<folderId>{2}</folderId>
	</messages>
</query>", Thread.CurrentThread.CurrentCulture.TextInfo.ANSICodePage, separator, folder.ID);

			return new MilStream(_mailing.MilMailerMailing.QueryStoreStream(query));
		}

		internal void RedirectMessages(IntegerCollection ids, MailAddressCollection receivers)
		{
			if (receivers == null || receivers.Count == 0)
				throw new ApplicationException(Resources.Resource.GetString("ErrEmptyMailRedirect"));

			// The receiver list is XML-escaped before insertion, while the ids are inserted
			// through their ToString form.
			_mailing.QueryStore(String.Format("<query type=\"RedirectMessages\"><receivers>{0}</receivers><messages><ids>{1}</ids></messages></query>", System.Security.SecurityElement.Escape(receivers.ToString()), ids));
		}

		internal void RedirectMessages(Folder folder, MailAddressCollection receivers)
		{
			if (receivers == null || receivers.Count == 0)
				throw new ApplicationException(Resources.Resource.GetString("ErrEmptyMailRedirect"));

			_mailing.QueryStore(String.Format("<query type=\"RedirectMessages\"><receivers>{0}</receivers><messages><folderId>{1}</folderId></messages></query>", System.Security.SecurityElement.Escape(receivers.ToString()), folder.ID));
		}

		internal void MoveMessages(IntegerCollection ids, Folder destinationFolder)
		{
			if (destinationFolder == null)
				throw new ArgumentNullException("destinationFolder");

			// The folderId after the messages element names the destination folder.
			_mailing.QueryStore(String.Format("<query type=\"MoveMessages\"><messages><ids>{0}</ids></messages><folderId>{1}</folderId></query>", ids, destinationFolder.ID));
		}

		internal void MoveMessages(Folder folder, Folder destinationFolder)
		{
			if (folder == null)
				throw new ArgumentNullException("folder");

			if (destinationFolder == null)
				throw new ArgumentNullException("destinationFolder");

			_mailing.QueryStore(String.Format("<query type=\"MoveMessages\"><messages><folderId>{0}</folderId></messages><folderId>{1}</folderId></query>", folder.ID, destinationFolder.ID));
		}

		internal void DeleteMessages(IntegerCollection ids)
		{
			DoActionOnIds(ids, "DeleteMessages");
		}

		internal void DeleteMessages(Folder folder)
		{
			DoActionOnFolder(folder, "DeleteMessages");
		}

		internal void ResendMessages(IntegerCollection ids)
		{
			DoActionOnIds(ids, "ResendMessages");
		}

		internal void ResendMessages(Folder folder)
		{
			DoActionOnFolder(folder, "ResendMessages");
		}

		internal void AbortMessages(IntegerCollection ids)
		{
			DoActionOnIds(ids, "AbortMessages");
		}

		internal void AbortMessages(Folder folder)
		{
			DoActionOnFolder(folder, "AbortMessages");
		}

		internal void ReprocessMessages(IntegerCollection ids)
		{
			DoActionOnIds(ids, "ReprocessMessages");
		}

		internal void ReprocessMessages(Folder folder)
		{
			DoActionOnFolder(folder, "ReprocessMessages");
		}

		private void DoActionOnIds(IntegerCollection ids, String queryType)
		{
			if (String.IsNullOrEmpty(queryType))
				throw new ArgumentNullException("queryType");

            // A null id list becomes an empty collection, so the query is still sent, with an
            // empty ids element.
            if (ids == null)
                ids = new IntegerCollection(0);

			_mailing.QueryStore(String.Format("<query type=\"{0}\"><messages><ids>{1}</ids></messages></query>", queryType, ids));
		}

		private void DoActionOnFolder(Folder folder, String queryType)
		{
			if (folder == null)
				throw new ArgumentNullException("folder");

			_mailing.QueryStore(String.Format("<query type=\"{0}\"><messages><folderId>{1}</folderId></messages></query>", queryType, folder.ID));
		}

		private static MessageStatus GetMessageStatus(String xmlValue)
		{
			if (String.IsNullOrEmpty(xmlValue))
				return MessageStatus.Unknown;

			// Matching ignores case through ToLower; empty or unrecognised values map to Unknown.
			xmlValue = xmlValue.ToLower();
			switch(xmlValue)
			{
				case "aborted":
					return MessageStatus.Aborted;
				case "inprogress":
					return MessageStatus.InProgress;
				case "read":
					return MessageStatus.Read;
				case "received":
					return MessageStatus.Received;
				case "sending":
					return MessageStatus.Sending;
				case "sendpending":
					return MessageStatus.SendPending;
				case "sent":
					return MessageStatus.Sent;
				case "bounced":
					return MessageStatus.Bounced;
				default:
					return MessageStatus.Unknown;
			}
		}

		/// <summary>
		/// Returns an empty dictionary when the result, its rows element or its row list is
		/// missing.
		/// </summary>
		private IDictionary<Int64, Message> GetMessages(XmlElement resultElement, Folder folder)
		{
			Dictionary<Int64, Message> messages = new Dictionary<Int64, Message>(0);

			if (resultElement == null)
				return messages;

			XmlElement rowsElement = resultElement.SelectSingleNode("rows") as XmlElement;
			if (rowsElement == null)
				return messages;

			XmlNodeList rowElements = rowsElement.SelectNodes("row");
			if (rowElements == null)
				return messages;

			// Each index is the field's position within a row's value elements, or -1 when the
			// column is absent.
			Int32 messageIdIndex = XmlHelper.GetFieldIndex(resultElement, "MessageID");
			Int32 messageDateIndex = XmlHelper.GetFieldIndex(resultElement, "MessageDate");
			Int32 sendDateIndex = XmlHelper.GetFieldIndex(resultElement, "SendDate");
			Int32 openDateIndex = XmlHelper.GetFieldIndex(resultElement, "OpenDate");
			Int32 retryDateIndex = XmlHelper.GetFieldIndex(resultElement, "RetryDate");
			Int32 retryCountIndex = XmlHelper.GetFieldIndex(resultElement, "RetryCount");
			Int32 sizeIndex = XmlHelper.GetFieldIndex(resultElement, "Size");
			Int32 statusIndex = XmlHelper.GetFieldIndex(resultElement, "Status");
			Int32 diagnosticIndex = XmlHelper.GetFieldIndex(resultElement, "Diagnostic");
			Int32 archiveIndex = XmlHelper.GetFieldIndex(resultElement, "Archive");
			Int32 messageIDIndex = XmlHelper.GetFieldIndex(resultElement, "Message-ID");
			Int32 xReceiverIndex = XmlHelper.GetFieldIndex(resultElement, "X-Receiver");
			Int32 xSenderIndex = XmlHelper.GetFieldIndex(resultElement, "X-Sender");
			Int32 fromIndex = XmlHelper.GetFieldIndex(resultElement, "From");
			Int32 toIndex = XmlHelper.GetFieldIndex(resultElement, "To");
			Int32 subjectIndex = XmlHelper.GetFieldIndex(resultElement, "Subject");

			messages = new Dictionary<Int64, Message>(rowElements.Count);
			foreach (XmlElement rowElement in rowElements)
			{
				XmlNodeList valueElements = rowElement.SelectNodes("value");
				if (valueElements != null)
				{
					// Without a MessageID column every id is -1; Dictionary.Add throws on a
					// repeated id.
					Int64 id = (messageIdIndex == -1) ? -1 : Int64.Parse(valueElements[messageIdIndex].InnerText);
					DateTime messageDate = XmlHelper.GetDateTimeValue(valueElements[messageDateIndex]);
					DateTime sendDate = XmlHelper.GetDateTimeValue(valueElements[sendDateIndex]);
					DateTime openDate = XmlHelper.GetDateTimeValue(valueElements[openDateIndex]);
					DateTime retryDate = XmlHelper.GetDateTimeValue(valueElements[retryDateIndex]);
					Int32 retryCount = (retryCountIndex == -1) ? -1 : Int32.Parse(valueElements[retryCountIndex].InnerText);
					// Size is parsed as Int32 and widened to Int64; a missing column gives 0
					// bytes.
					ByteUnit size = new ByteUnit((Int64) ((sizeIndex == -1) ? 0 : Int32.Parse(valueElements[sizeIndex].InnerText)));
					MessageStatus status = (statusIndex == -1) ? MessageStatus.Unknown : GetMessageStatus(valueElements[statusIndex].InnerText);
					String diagnostic = (diagnosticIndex == -1) ? null : valueElements[diagnosticIndex].InnerText;
					String archive = (archiveIndex == -1) ? null : valueElements[archiveIndex].InnerText;
					String messageID = (messageIDIndex == -1) ? null : valueElements[messageIDIndex].InnerText;
					String xReceiver = (xReceiverIndex == -1) ? null : valueElements[xReceiverIndex].InnerText;
					String xSender = (xSenderIndex == -1) ? null : valueElements[xSenderIndex].InnerText;
					String from = (fromIndex == -1) ? null : valueElements[fromIndex].InnerText;
					String to = (toIndex == -1) ? null : valueElements[toIndex].InnerText;
					String subject = (subjectIndex == -1) ? null : valueElements[subjectIndex].InnerText;

				    messages.Add(id, new Message(id, folder, messageDate, sendDate, openDate, retryDate, retryCount, size, status, diagnostic, archive, messageID, xReceiver, xSender, from, to, subject, this));
				}
			}

			return messages;
		}
        #endregion
    }
}
