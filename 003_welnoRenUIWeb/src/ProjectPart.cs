/*
 * Leaf node for one part of the previewed message. It carries the part's name and the list
 * position it was built for, and both go into the URL.
 */
using System;

namespace welnoRen.UI.Web
{
    public class ProjectPart : ProjectItem
    {
		string _name;
		int _position;

		#region Constructors
		public ProjectPart(ProjectItem parent, string name, int position) : base(parent)
		{
			_name = name;
			_position = position;
		}
		#endregion

		#region TreeItem Members 

		public override string Type
		{
			get{return "part";}
		}

		public override string Name
		{
			get
			{
				return _name;
			}
		}

		public override string Image
		{
			get
			{
				try{
					// Reads the preview cache without a refresh check and looks up the part by
					// name. Any exception on the way, for example when nothing is cached, gives
					// the error icon.
					ProjectPreview.PreviewCacheItem cache = ProjectPreview.GetCache(false);
					return Constants.Image.GetContentTypeIcon(cache.Message.FindPart(_name).Type);
				}catch(Exception){
					return Constants.Image.ErrorIcon;
				}
			}
		}

		public override TabItemList Tabs
		{
			get
			{
				TabItemList tabItems = new TabItemList();
				tabItems.Add(this.GetTabItem(null, "content", "Content"));
				return tabItems;
			}
		}

		public override ParameterDictionary Parameters
		{
			get
			{
				if(_parameters.Count == 0)
				{
					_parameters.Add("partname", new Parameter("partname", _name));
					_parameters.Add("p", new Parameter("p", _position.ToString(), false));
				}
				return _parameters;
			}
		}
		#endregion
    }
}
