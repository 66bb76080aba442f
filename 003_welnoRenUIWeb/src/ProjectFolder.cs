/*
 * Shows a mail folder as a node in the project tree. It builds one child node for each subfolder
 * and exposes the folder's tab and URL parameters. Sort order and page come from GetFolderSort,
 * which prefers query-string values aimed at this folder and otherwise falls back to a per-folder
 * struct kept in session state. SortColumn and SortDesc are filled only as a side effect of
 * building Parameters, so they hold values only after Parameters has been read once.
 */
using System;
using System.Collections.Specialized;

namespace welnoRen.UI.Web
{
    public class ProjectFolder : ProjectItem
    {
		#region Data Members
		protected Model.Folder _folder;
		protected Model.FolderColumn _sortColumn;
		protected bool _sortDesc;
		#endregion Data Members

		#region Ctor
		public ProjectFolder(ProjectItem parent, Model.Folder folder)
			: base(parent)
		{
			_folder = folder;

			// The constructor recurses, so the whole subtree is built at once: a folder with two
			// subfolders that each hold one more gets four descendant nodes.
			foreach (Model.Folder folderIt in folder.Folders)
			{
				_children.Add(
					new ProjectFolder(
					this,
					folderIt
					)
					);
			}
		}
		#endregion Ctor

		#region Properties
		public Model.Folder Folder
		{
			get{return _folder;}
		}

		public ProjectFolder RootFolder
		{
			get
			{
				ProjectFolder root = this;
				// Climbs through the parents until it reaches a folder whose type is anything
				// other than a plain Folder. Every parent on the way must be a ProjectFolder, or
				// the cast throws.
				while(!root.IsWellKnownFolder())
				{
					root = (ProjectFolder)root.Parent;
				}

				return root;
			}
		}
		//Type
		public override string Type
		{
			get
			{
				return "folder";
			}
		}
		//Name
		public override string Name
		{
			get
			{
				return _folder.Name;
			}
		}
		//Image
		public override string Image
		{
			get
			{
				return Constants.Image.GetFolderIcon(_folder);
			}
		}
		//Tabs
		public override TabItemList Tabs
		{
			get
			{
				TabItemList tabItems = new TabItemList();
				tabItems.Add(
					new TabItem(
						"messages",
						String.Format(Resources.Resource.GetString("FolderMessagesInTabFmt"),_folder.Name),
						this.BuildUrl("folder.aspx"),
						this));
					
				return tabItems;
			}
		}
		//Parameters
		public override ParameterDictionary Parameters
		{
			get
			{
				// The dictionary is built on the first read and then returned as is, so the sort
				// and page are fixed for the node's lifetime.
				if (_parameters.Count == 0)
				{
					_parameters.Add("type", new Parameter("type", Type));
					_parameters.Add("id", new Parameter("id", _folder.ID.ToString()));
					//Sort
					{
						ProjectFolderSessionItem si = this.GetFolderSort();
						_sortColumn = si.Column;
						_sortDesc = si.Desc;
						if(si.Column != Model.FolderColumn.None)
						{
							_parameters.Add("sort", new Parameter("sort", si.Column.ToString(), false));
							_parameters.Add("order", new Parameter("order", si.Desc ? "desc" : "asc", false));
						}
						if(si.Page > 1)
						{
							_parameters.Add("p", new Parameter("p", si.Page.ToString(), false));
						}
					}
				}
				return _parameters;
			}
		}
		#endregion

		public Model.FolderColumn SortColumn{ get{return _sortColumn;}}
		public bool IsWellKnownFolder()
		{
			return _folder.Type != Model.FolderType.Folder;
		}

		public bool SortDesc{ get{return _sortDesc;}}
		/// <summary>
		/// The sort is cleared in memory and in session before Parameters is touched, so the stored
		/// copy is gone before sort and order are removed from the cached parameters and the page
		/// redirects.
		/// </summary>
		public void RemoveSort()
		{
			_sortColumn = Model.FolderColumn.None;
			_sortDesc = false;
			Session.Remove(this.GetSessionID());
			this.Parameters.Remove("sort");
			this.Parameters.Remove("order");
			Response.Redirect(this.BuildUrl("."));
		}

		private string GetSessionID()
		{
			return this.GetSessionItemId(this.Folder.ID.ToString());
		}

		#region ProjectFolderSessionItem
		/// <summary>
		/// Boxed into session state once per folder. A Page below 1 together with no column counts
		/// as empty, meaning there is nothing to remember.
		/// </summary>
		public struct ProjectFolderSessionItem{
			private Model.FolderColumn column;
			private bool desc;
			private int page;

			public ProjectFolderSessionItem(Model.FolderColumn column, bool desc, int page)
			{
				this.column = column;
				this.desc = desc;
				this.page = page;
			}

			public Model.FolderColumn Column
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
					return this.page < 1 && this.column == Model.FolderColumn.None;
				}
			}
		}
		#endregion

		protected ProjectFolderSessionItem GetFolderSort()
		{
			NameValueCollection query = Request.QueryString;
			ProjectFolderSessionItem si = new ProjectFolderSessionItem();
			string sessionId = this.GetSessionID();

			// Query values count only when the request's id matches this folder, so sort links for
			// another folder leave this one unchanged.
			if (query["id"] == this.Folder.ID.ToString())
			{
				string colSortStr = query["sort"];
				if(!String.IsNullOrEmpty(colSortStr))
				{
					try
					{
						// The parse ignores case. An unknown name throws ArgumentException, which
						// leaves the item with no column.
						si.Column = (Model.FolderColumn)Enum.Parse(typeof(Model.FolderColumn), colSortStr, true);
						si.Desc = String.Compare("desc", query["order"], true) == 0;
					}
					catch (ArgumentException)
					{
						si.Column = Model.FolderColumn.None;
					}
				}
				int p;
				// A missing or non-numeric p makes TryParse fail and set p to 0, so Page stays 0.
				// For example, ?p=3 gives Page 3.
				if (Int32.TryParse(query["p"], out p) || p > 1)
				{
					si.Page = p;
				}

			}
			// The stored session item is used only when the query gave neither a column nor a
			// positive page. Any non-empty result is written back so that later requests keep it.
			if (si.IsEmpty)
			{
				object siObj = Session[sessionId];
				if (siObj != null)
				{
					si = (ProjectFolderSessionItem)siObj;
				}
			}
			if(!si.IsEmpty)
			{
				Session[sessionId] = si;
			}
			return si;
		}
	}
}
