/*
 * Tree node for one receivers list or blacklist, with display, filtering and properties tabs.
 * GetListSort supplies the sort column, order and page. It takes them from the query only when the
 * query's listname and type match the list, and otherwise reuses a copy kept in session under a
 * key built from the name and type. The static overload lets other code, such as the preview, read
 * a list's sort state without a node. RemoveSort clears the session copy, refreshes the list and
 * redirects.
 */
using System;

namespace welnoRen.UI.Web
{
    public class ProjectList : ProjectItem
    {
		#region Consts
		protected const string ListTab = "disp";
		protected const string FilteringTab = "filtering";
		protected const string PropertyTab = "prop";
		#endregion Consts

		#region Data Members
		protected Model.List _list;
		#endregion Data Members

		#region Ctor
		public ProjectList(ProjectItem parent,
			Model.List list
			) : base(parent)
		{
			_list = list;
		}
		#endregion Ctor

		#region Properties
		public Model.List MailingList
		{
			get{return _list;}
		}
		//Type
		public override string Type
		{
			get
			{
				// Any list that is not a ReceiversList reports "blacklist".
				if(_list is Model.ReceiversList)
					return "receiver";
				return "blacklist";
			}
		}
		//Name
		public override string Name
		{
			get
			{
				return _list.Name;
			}
		}
		//Image
		public override string Image
		{
			get
			{
				return Common.GetListImageUrl(_list);
			}
		}
		//Tabs
		public override TabItemList Tabs
		{
			get
			{
				TabItemList tabItems = new TabItemList();
				tabItems.Add(this.GetTabItem("list.aspx", ListTab, "General"));
				tabItems.Add(this.GetTabItem("listfiltering.aspx", FilteringTab, "Filtering"));
				tabItems.Add(this.GetTabItem("listproperties.aspx", PropertyTab, "Properties"));
				return tabItems;
			}
		}
		//Parameters
		public override ParameterDictionary Parameters
		{
			get
			{
				if(_parameters.Count == 0)
				{
					_parameters.Add("type", new Parameter("type",Type));
					_parameters.Add("listname", new Parameter("listname",Name));
					ProjectListSessionItem si = this.GetListSort();
					// Parameters are fixed after the first read. Sort, order and page are added
					// together, and only when some sort or page state exists.
					if(!si.IsEmpty)
					{
						_parameters.Add("sort", new Parameter("sort", si.Column, false));
						_parameters.Add("order", new Parameter("order", si.Desc ? "desc":"asc", false));
						_parameters.Add("p", new Parameter("p", si.Page.ToString(), false));
					}
				}
				return _parameters;
			}
		}
		#endregion

		public void RemoveSort()
		{
			Session.Remove(this.GetSessionID());
			this.Parameters.Remove("sort");
			this.Parameters.Remove("order");
			// Reloads the list through the current mailing's list manager once its stored sort has
			// been dropped.
			Common.GetCurrentMailing().ListManager.RefreshList(_list);
			string url = this.BuildUrl(".");
			Response.Redirect(url);
		}

		public ProjectListSessionItem GetListSort()
		{
			return GetListSort(Name, Type);
		}

		public static ProjectListSessionItem GetListSort(string name, string type)
		{
			System.Collections.Specialized.NameValueCollection query = Request.QueryString;
			ProjectListSessionItem si = new ProjectListSessionItem();
			string sessionId = GetSessionID(name, type);
			// Both comparisons ignore case, so ?listname=News&type=RECEIVER matches a receivers
			// list named news.
			if(
				String.Compare(query["listname"],name,true) == 0 &&
				String.Compare(query["type"],type,true) == 0
			){
				string sort = query["sort"];
				if(!String.IsNullOrEmpty(sort))
				{
					// The column is kept as the raw query text and is not checked against real
					// fields.
					si.Column = sort;
					si.Desc = String.Compare("desc", query["order"], true) == 0;
				}
				int p;
				// A missing or non-numeric p leaves Page at 0.
				if(Int32.TryParse(query["p"],out p) || p > 1)
				{
					si.Page = p;
				}
			}
			// Session state is used only when the query supplied nothing. Any non-empty result is
			// stored back for later requests.
			if(si.IsEmpty)
			{
				object siObj = Session[sessionId];
				if(siObj != null)
				{
					si = (ProjectListSessionItem)siObj;
				}
			}
			if(!si.IsEmpty)
			{
				Session[sessionId] = si;
			}
			return si;
		}

		private string GetSessionID()
		{
			return GetSessionID(Name,Type);
		}

		private static string GetSessionID(string name, string type)
		{
			return GetSessionItemId(name,string.Empty,type);
		}

		#region ProjectListSessionItem
		public struct ProjectListSessionItem{
			private string column;
			private bool desc;
			private int page;

			public ProjectListSessionItem(string column, bool desc, int page)
			{
				this.column = column;
				this.desc = desc;
				this.page = page;
			}

			public string Column
			{
				get{return this.column;}
				set{this.column = value;}
			}

			public bool Desc
			{
				get{return this.desc;}
				set{this.desc = value;}
			}

			public int Page
			{
				get{return this.page;}
				set{this.page = value;}
			}

			public bool IsEmpty{
				get
				{
					return this.page < 1 && String.IsNullOrEmpty(this.column);
				}
			}
		}
		#endregion
	}
}
