using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using welnoRen.Model.SpamChecker;
using welnoRenClient;

namespace welnoRen.Model
{
	/// <summary>
	/// A message as the engine renders it for one record of a list, to be looked at before it is
	/// sent.
	/// </summary>
	public sealed class MessagePreview
	{
		private readonly IMilMessage _message;
		private string _rootUrl;

		public MessagePreview(IMilMessage message)
		{
			if (message == null)
				throw new ArgumentNullException("message");
			_message = message;
		}

		internal IMilMessage MilMessage
		{
			get { return _message; }
		}

		/// <summary>
		/// The address that serves the parts of this message; a part is asked for with its name in
		/// a "partname" parameter.
		/// </summary>
		public string RootUrl
		{
			get { return _rootUrl; }
			set { _rootUrl = value; }
		}

		public MessagePreviewPart RootPart
		{
			get { return new MessagePreviewPart(this, _message); }
		}

		public string GetHeader(string name)
		{
			return _message.GetHeader(name);
		}

		/// <summary>
		/// The whole message, as MIME bytes.
		/// </summary>
		public object GetData()
		{
			return _message.Source;
		}

		/// <summary>
		/// The part of that name, or null.
		/// </summary>
		public MessagePreviewPart FindPart(string name)
		{
			foreach (MessagePreviewPart part in GetLeaves(RootPart))
				if (part.Name == name)
					return part;
			return null;
		}

		/// <summary>
		/// The body to show: the HTML part, else the first text part, as GetHtml of the part gives
		/// it; empty when the message has no text.
		/// </summary>
		public byte[] GetHtml()
		{
			MessagePreviewPart text = null;
			foreach (MessagePreviewPart part in GetLeaves(RootPart))
			{
				if (part.Attachment || !part.Type.StartsWith("text/", StringComparison.OrdinalIgnoreCase))
					continue;
				if (part.Type.StartsWith("text/html", StringComparison.OrdinalIgnoreCase))
					return part.GetHtml();
				if (text == null)
					text = part;
			}
			return text == null ? new byte[0] : text.GetHtml();
		}

		/// <summary>
		/// The spam check service's verdict on this message.
		/// </summary>
		public ReportResult SpamAnalyze
		{
			get
			{
				using (SpamCheckerService service = new SpamCheckerService())
					return service.GetReport(Encoding.GetEncoding(28591).GetString((byte[]) GetData()), Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
			}
		}

		/// <summary>
		/// The address of the part with that Content-ID, or null.
		/// </summary>
		internal string GetPartUrl(string contentId)
		{
			if (_rootUrl == null)
				return null;
			foreach (MessagePreviewPart part in GetLeaves(RootPart))
				if (string.Compare((part.GetHeader("Content-ID") ?? string.Empty).Trim('<', '>', ' '), contentId, true) == 0)
					return GetPartUrl(part);
			return null;
		}

		/// <summary>
		/// The address of a part, or null when no RootUrl is set.
		/// </summary>
		internal string GetPartUrl(MessagePreviewPart part)
		{
			return _rootUrl == null ? null : _rootUrl + "&partname=" + ActivePlus.Web.HttpUtility.UrlEncode(part.Name);
		}

		private static IEnumerable<MessagePreviewPart> GetLeaves(MessagePreviewPart part)
		{
			if (!part.MultiPart)
			{
				yield return part;
				yield break;
			}
			for (int i = 0; i < part.PartCount; i++)
				foreach (MessagePreviewPart leaf in GetLeaves(part.GetPart(i)))
					yield return leaf;
		}
	}
}
