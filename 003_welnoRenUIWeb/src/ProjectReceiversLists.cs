/*
 * Two container nodes for the current mailing's lists. One holds a ProjectList child for each
 * receivers list, and the other one for each blacklist. Each captures the mailing when it is built
 * and reads its collection lazily through a property. Each offers a single data tab on lists.aspx
 * with tab=data and passes only its type as a URL parameter.
 */
namespace welnoRen.UI.Web
{
    public class ProjectReceiversLists: ProjectLists
    {
        private readonly Model.Mailing _mailing;

        /*-------------------------------------------------------------------*\
            private members
        \*-------------------------------------------------------------------*/

        private Model.ReceiversListCollection _receiversLists;

        /*-------------------------------------------------------------------*\
            constructor
        \*-------------------------------------------------------------------*/
        public ProjectReceiversLists(ProjectItem parent) : base(parent)
		{
			// Must be set before the loop below, because the ReceiversLists getter reads the
			// collection through this field.
			_mailing = Common.GetCurrentMailing();

			foreach (Model.ReceiversList list in ReceiversLists)
			{
				// Each child takes its type from the list's class, so these become "receiver"
				// nodes.
				_children.Add(
					new ProjectList(
						this,
						list
						)
					);
			}
		}

        /*-------------------------------------------------------------------*\
            public properties
        \*-------------------------------------------------------------------*/
        public Model.ReceiversListCollection ReceiversLists
		{
			get
			{
				// The collection is fetched from the mailing on first access, and the same
				// reference is returned afterwards.
				if (_receiversLists == null)
				{
					_receiversLists = _mailing.Receivers;
				}
				return _receiversLists;
			}
		}
		public override string Type
		{
			get { return "receivers"; }
		}

		public override string Name
		{
			get { return Resources.Resource.GetString("TreeReceiversLists"); }
		}

		public override string Image
		{
			get { return Constants.Image.ReceiversListsIcon; }
		}

		public override ParameterDictionary Parameters
		{
			get
			{
				if (_parameters.Count == 0)
				{
					_parameters.Add("type", new Parameter("type", Type));
				}
				return _parameters;
			}
		}

		public override TabItemList Tabs
		{
			get
			{
				TabItemList tabItems = new TabItemList();
				// The URL always carries tab=data, which matches this tab's name "data" when
				// TabItem.Selected compares them.
				tabItems.Add(
					new TabItem(
						"data",
						Resources.Resource.GetString("ReceiversLists"),
						this.BuildUrl("lists.aspx",
						"tab", "data"),
						this));

				return tabItems;
			}
		}
	}


    public class ProjectBlackLists : ProjectLists{
		
        private readonly Model.Mailing _mailing;

		/*-------------------------------------------------------------------*\
            private members
        \*-------------------------------------------------------------------*/

        private Model.BlackListCollection _blackLists;

		/*-------------------------------------------------------------------*\
            constructor
        \*-------------------------------------------------------------------*/

		public ProjectBlackLists(ProjectItem parent) : base(parent)
		{
			// Set before the loop for the same reason: the BlackLists getter reads through this
			// field.
			_mailing = Common.GetCurrentMailing();

			foreach (Model.BlackList list in BlackLists)
			{
				// Children built from these lists report "blacklist" unless a list is a
				// ReceiversList.
				_children.Add(
					new ProjectList(
						this,
						list
						)
					);
			}
		}

		/*-------------------------------------------------------------------*\
            public properties
        \*-------------------------------------------------------------------*/
        public Model.BlackListCollection BlackLists
		{
			get
			{
				if (_blackLists == null)
				{
					// Cached on first read, like ReceiversLists.
					_blackLists = _mailing.BlackLists;
				}
				return _blackLists;
			}
		}
		
        public override string Type
		{	
            get { return "blacklists"; }
		}

		public override string Name
		{
			get { return Resources.Resource.GetString("TreeBlackLists"); }
		}

		public override string Image
		{
			get { return Constants.Image.BlackListsIcon;}
		}

		public override ParameterDictionary Parameters
		{
			get
			{
				if (_parameters.Count == 0)
				{
					_parameters.Add("type", new Parameter("type",Type));
				}
				return _parameters;
			}
		}

		public override TabItemList Tabs{get 
			{
				TabItemList tabItems = new TabItemList();
				tabItems.Add(
					new TabItem(
						"data",
						Resources.Resource.GetString("BlackLists"),
						this.BuildUrl("lists.aspx", "tab", "data"),
						this));

				return tabItems;
			}
		}

	}
}
