namespace welnoRen.UI.Web
{
	/// <summary>
	/// A display theme: one folder under ~/App_Themes, named as the theme.
	/// </summary>
	public sealed class Theme
	{
		private readonly string _sName;

		public Theme(string name)
		{
			_sName = name;
		}

		public string Name{get{return _sName;}}
	}
}
