/*
 * Tree node for incoming mail rules. It exposes queues, download and process tabs and passes only
 * its type, "incoming", as a URL parameter.
 */
using System;
using System.Text;

namespace welnoRen.UI.Web
{
    public class ProjectRules: ProjectItem
    {
		/// <summary>
		/// These are the tab names matched against the query's tab value, and they are public so
		/// other code can refer to the same tabs.
		/// </summary>
		public const string QueuesTab = "queues";
		public const string DownloadTab = "download";
		public const string ProcessTab = "process";

		public ProjectRules(ProjectItem parent) : base(parent)
		{
		}

		#region TreeItem Members
		public override string Name
		{
			get{return Resources.Resource.GetString("TreeRules");}
		}

		public override string Type
		{
			get{return "incoming";}
		}

		public override string Image
		{
			get { return Constants.Image.RuleIcon; }
		}

		public override TabItemList Tabs
		{
			get
			{
				TabItemList tabItems = new TabItemList();
				// Order matters: with no tab in the query, the first tab, queues, is selected.
				tabItems.Add(this.GetTabItem("incomingqueues.aspx", QueuesTab, "IncomingQueuesTab"));
				tabItems.Add(this.GetTabItem("incomingdownload.aspx", DownloadTab, "IncomingDownloadTab"));
				tabItems.Add(this.GetTabItem("incomingprocess.aspx", ProcessTab, "IncomingProcessTab"));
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
