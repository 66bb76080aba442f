/*
 * Holds a read-only snapshot of one stored message. Every value is given once to the constructor
 * and kept in a readonly field, and each getter returns its field unchanged. The MIME source is
 * not held in the object; GetBuffer asks the factory passed to the constructor for it by ID.
 */
using System;

using ActivePlus.Text;

namespace welnoRen.Model {

	public sealed class Message {

		readonly MessageFactory _factory;

		readonly long _id;
		readonly Folder _folder;
		readonly DateTime _creationDate;
		readonly DateTime _sendDate;
		readonly DateTime _openDate;
		readonly DateTime _retryDate;
		readonly int _retryCount;
		readonly ByteUnit _size;
		readonly MessageStatus _status;
		readonly string _diagnostic;
		readonly string _archive;
		readonly string _messageId;
		readonly string _x_Receiver;
		readonly string _x_Sender;
		readonly string _from;
		readonly string _to;
		readonly string _subject;

		/// <summary>
		/// Internal, so snapshots can only be created inside this assembly. The factory argument is
		/// used only by GetBuffer.
		/// </summary>
		internal Message(long id, Folder folder, DateTime creationDate, DateTime sendDate, DateTime openDate, DateTime retryDate, int retryCount, ByteUnit size, MessageStatus status, string diagnostic, string archive, string messageId, string x_Receiver, string x_Sender, string from, string to, string subject, MessageFactory factory) {

			_factory = factory;

			_id = id;
			_folder = folder;
			_creationDate = creationDate;
			_sendDate = sendDate;
			_openDate = openDate;
			_retryDate = retryDate;
			_retryCount = retryCount;
			_size = size;
			_status = status;
			_diagnostic = diagnostic;
			_archive = archive;
			_messageId = messageId;
			_x_Receiver = x_Receiver;
			_x_Sender = x_Sender;
			_from = from;
			_to = to;
			_subject = subject;
		}

		public long ID {

			get { return _id; }
		}

		public Folder Folder {

			get { return _folder; }
		}

		public DateTime CreationDate {

			get { return _creationDate; }
		}

		public DateTime SendDate {

			get { return _sendDate; }
		}

		public DateTime OpenDate {

			get { return _openDate; }
		}

		public DateTime RetryDate {

			get { return _retryDate; }
		}

		public int RetryCount {

			get { return _retryCount; }
		}

		public ByteUnit Size {

			get { return _size; }
		}

		public MessageStatus Status {

			get { return _status; }
		}

		public string Diagnostic {

			get { return _diagnostic; }
		}

		public string Archive {

			get { return _archive; }
		}

		public string MessageID {

			get { return _messageId; }
		}

		/// <summary>
		/// Receiver and Sender return the x_Receiver and x_Sender values. These are separate from
		/// the To and From fields.
		/// </summary>
		public string Receiver {

			get { return _x_Receiver; }
		}

		public string Sender {

			get { return _x_Sender; }
		}

		public string From {

			get { return _from; }
		}

		public string To {

			get { return _to; }
		}

		public string Subject {

			get { return _subject; }
		}

		/// <summary>
		/// Nothing is cached, so each call goes back to the factory with this message's ID.
		/// </summary>
		public byte[] GetBuffer() {

			return _factory.GetMessageMimeSource(ID);
		}
	}
}
