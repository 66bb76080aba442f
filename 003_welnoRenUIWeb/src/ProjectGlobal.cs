/*
 * Tree node for the mailing's global script. It offers a single edit tab and passes only its type
 * as a URL parameter.
 */
namespace welnoRen.UI.Web
{
	
	public class ProjectGlobal: ProjectItem
	{
		#region Ctor

		private readonly Model.Mailing _mailing;

		public ProjectGlobal(ProjectItem parent): base(parent)
		{
			// The mailing is fetched once here, so GlobalScript reads from whichever mailing was
			// current when the node was built.
			_mailing = Common.GetCurrentMailing();
		}

		#endregion Ctor

		#region TreeItem Members
		public override string Type
		{
			get{return "globalscript";}
		}

		public override string Name
		{
			get { return Resources.Resource.GetString("TreeGlobalScript"); }
		}

		public override string Image
		{
			get { return Constants.Image.GlobalScriptIcon; }
		}

		public override TabItemList Tabs{get 
			{
				TabItemList tabItems = new TabItemList();
				tabItems.Add(this.GetTabItem(null,"edit","GlobalScript"));
				return tabItems;
			}
		}
		#endregion

		public Model.GlobalScript GlobalScript{get{return _mailing.GlobalScript;}}

		public override ParameterDictionary Parameters
		{
			get
			{
				if(_parameters.Count == 0)
				{
					_parameters.Add("type", new Parameter("type",Type));
				}
				return _parameters;
			}
		}

	}
}
