using System;

namespace welnoRen.Model.Tracking
{
	/// <summary>
	/// Represents a clicks in a hypertext link in a opened email.
	/// </summary>
	public sealed class Click
	{
		/// <summary>
		/// All fields are set once in the constructor, so instances never change.
		/// </summary>
		private readonly string _url;
		private readonly DateTime _clicked;
		private readonly string _name;

		/// <summary>
		/// Initializes a new instance of the <see cref="Click"/> class.
		/// </summary>
		/// <param name="url">The URL of the link with the click.</param>
		/// <param name="clicked">The date when the click was performed.</param>
		/// <param name="name">The name of the link that has been clicked.</param>
		public Click(string url, DateTime clicked, string name)
		{
			_url = url;
			// Data passes DateTime.MinValue here when the click date cannot be parsed.
			_clicked = clicked;
			_name = name;
		}

		/// <summary>
		/// Gets the URL.
		/// </summary>
		public string Url
		{
			get { return _url; }
		}

		/// <summary>
		/// Gets when the click was performed.
		/// </summary>
		public DateTime Clicked
		{
			get { return _clicked; }
		}

		/// <summary>
		/// Name of the link.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}
	}
}
