using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace welnoRen.Model.Tracking
{
	/// <summary>
	/// Represents an open action and the related clicks.
	/// </summary>
	public sealed class ClickAction : OpenAction
	{
		private readonly IList<Click> _clicks;

		/// <summary>
		/// Internal, so only built inside this assembly. The clicks list is stored as passed, not
		/// copied.
		/// </summary>
		internal ClickAction(string email, DateTime sent, DateTime opened, NameValueCollection values, IList<Click> clicks)
			: base(email, sent, opened, values)
		{
			_clicks = clicks;
		}

		/// <summary>
		/// Gets a read only list of clicks for this action.
		/// </summary>
		public IList<Click> Clicks
		{
			get { return _clicks; }
		}
	}
}
