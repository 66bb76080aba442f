using System;
using System.Text;
using System.Text.RegularExpressions;
using ActivePlus.Web;
using welnoRenClient;

namespace welnoRen.Model
{
	/// <summary>
	/// One MIME part of a previewed message.
	/// </summary>
	public sealed class MessagePreviewPart
	{
		private readonly MessagePreview _message;
		private readonly IMilMessage _part;

		internal MessagePreviewPart(MessagePreview message, IMilMessage part)
		{
			_message = message;
			_part = part;
		}

		/// <summary>
		/// The part's file name, else its position in the message ("1", "1.2", ...).
		/// </summary>
		public string Name
		{
			get { return _part.Name; }
		}

		/// <summary>
		/// The Content-Type header, parameters included.
		/// </summary>
		public string Type
		{
			get { return _part.ContentType; }
		}

		public bool Attachment
		{
			get { return _part.Attachment; }
		}

		public bool MultiPart
		{
			get { return _part.MultiPart; }
		}

		public int PartCount
		{
			get { return _part.PartCount; }
		}

		public MessagePreviewPart GetPart(int index)
		{
			return new MessagePreviewPart(_message, _part.GetPart(index));
		}

		internal string GetHeader(string name)
		{
			return _part.GetHeader(name);
		}

		/// <summary>
		/// The decoded content of the part (a byte array).
		/// </summary>
		public object GetData()
		{
			return _part.GetData();
		}

		/// <summary>
		/// The part as a page, in its own charset: HTML with its "cid:" references turned into the
		/// addresses of the parts they name, any other text in a pre block; an image is shown, other
		/// data is a link to the part.
		/// </summary>
		public byte[] GetHtml()
		{
			if (!Type.StartsWith("text/", StringComparison.OrdinalIgnoreCase))
			{
				string url = HttpUtility.HtmlEncode(_message.GetPartUrl(this) ?? string.Empty);
				return Encoding.UTF8.GetBytes(Type.StartsWith("image/", StringComparison.OrdinalIgnoreCase)
					? "<img src=\"" + url + "\" alt=\"\">" : "<a href=\"" + url + "\">" + HttpUtility.HtmlEncode(Name) + "</a>");
			}
			Encoding encoding;
			try
			{
				Match charset = Regex.Match(Type, "charset\\s*=\\s*\"?([^\";\\s]+)", RegexOptions.IgnoreCase);
				encoding = charset.Success ? Encoding.GetEncoding(charset.Groups[1].Value) : Encoding.UTF8;
			}
			catch (ArgumentException)
			{
				encoding = Encoding.UTF8;
			}
			string text = encoding.GetString((byte[]) GetData());
			if (Type.StartsWith("text/html", StringComparison.OrdinalIgnoreCase))
				text = Regex.Replace(text, "cid:([^\"'\\s>)]+)", m => _message.GetPartUrl(m.Groups[1].Value) ?? m.Value);
			else
				text = "<pre>" + HttpUtility.HtmlEncode(text) + "</pre>";
			return encoding.GetBytes(text);
		}
	}
}
