/*
 * Whether a tab is selected is worked out from the request's tab query value until Selected is
 * assigned. After that, the stored value wins for this instance.
 */
namespace welnoRen.UI.Web
{
	/// <summary>
    /// This class represents the tabs items which can belong to a project item
    /// </summary>
    public sealed class TabItem
    {
		public const string TabParameter = "tab";

        private string _sName;
		private string _sCaption;
		private string _sUrl;
		private bool _bVisible;
		private bool _bSniffSelection;
		private bool _bSelected;
		private ProjectItem _prjItem;

		public TabItem(string name, string caption, string url, ProjectItem projectItem)
		{
			_sName = name;
			_sCaption = caption;
			_sUrl = url;
			_prjItem = projectItem;

			_bVisible = true;
			_bSniffSelection = true;
		}

		public string Name{get{return _sName;}}

		public string Caption{get{return _sCaption;}}

		public string Url{get{return _sUrl;}}

        public ProjectItem ProjectItem { get{return _prjItem;} }

		/// <summary>
		/// Each read asks the project item for its tabs again, and the shown Tabs overrides build a
		/// new list every time.
		/// </summary>
		public TabItemList Parent{get{return ProjectItem.Tabs;}}

		public bool Selected
		{
			get
			{
				if(_bSniffSelection){
					string qsTab = System.Web.HttpContext.Current.Request.QueryString[TabParameter];
					// With no tab in the query, the owning item's first tab counts as selected, so
					// that item must have at least one tab. For example, a list node with no tab
					// value selects "disp".
					if(qsTab == null || qsTab.Length == 0){
						qsTab = ProjectItem.Tabs[0].Name;
                    }
					return string.Compare(qsTab,Name,true,System.Globalization.CultureInfo.InvariantCulture) == 0;
				}
				return _bSelected;
			}
			set
			{
				if(_bSniffSelection){
					_bSniffSelection = false;
                }
				_bSelected = value;
			}
		}

        /// <summary>
		/// This property lets you show or hide this tab item
        /// </summary>
        public bool Visible
        {
			get{ return _bVisible; }
			set{ _bVisible = value;}
		}
    }
}
