using System;

namespace welnoRen.UI.Web.Controls {
	/// <summary>
	/// Shows a date and time in the short form of the current culture.
	/// </summary>
	public static class DateTimeLabel {
		public static string GetString(DateTime value) {
			return value.ToString("g");
		}// GetString()
	}// DateTimeLabel
}
