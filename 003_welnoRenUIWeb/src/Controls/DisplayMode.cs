namespace welnoRen.UI.Web.Controls
{
	/// <summary>
	/// Determines how the controls inside a panel participating to an accordion
	/// are laid out.
	/// </summary>
	public enum DisplayMode
	{
		/// <summary>
		/// Controls inside the panel are laid out vertically.
		/// </summary>
		Vertical = 0,

		/// <summary>
		/// Controls inside the panel are laid out horizontally.
		/// (Often used in icon menu context).
		/// </summary>
		Horizontal = 1
	}
}
