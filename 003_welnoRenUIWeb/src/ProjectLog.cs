/*
 * Tree node for the current mailing's log, with one general tab on log.aspx and only its type as a
 * URL parameter.
 */
namespace welnoRen.UI.Web
{
    using System;
	using System.Data;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.WebControls.WebParts;
	using System.Web.UI.HtmlControls;

	public class ProjectLog : ProjectItem
	{
		#region Data Members

		protected Model.Log _oLog;

		#endregion Data Members

		#region Ctor

		public ProjectLog(ProjectItem parent) : base(parent)
		{
			_oLog = Common.GetCurrentMailing().Log;
		}

		#endregion Ctor
		#region TreeItem Members
		public override string Name
		{
			get { return Resources.Resource.GetString("Log"); }
		}

		public override string Type
		{
			get { return "log"; }
		}

		public override string Image
		{
			get 
			{
				Model.Mailing mailing = Common.GetCurrentMailing();
				if(mailing != null)
				{
					// The changed icon shows only while the log is dirty and this node is not the
					// selected one. When there is no current mailing, the plain icon is used.
					if(mailing.LogDirty && !Selected)
					{
						return Constants.Image.LogChangedIcon;
					}
				}
				return Constants.Image.LogIcon;
			}
		}


		public override TabItemList Tabs{get 
			{
				TabItemList tabItems = new TabItemList();
				tabItems.Add(this.GetTabItem("log.aspx", "log", "General"));
				return tabItems;
			}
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
		#endregion
	}
}
