/*
 * Tree node for the message preview of one recipient in a receivers list, with a child node for
 * each leaf MIME part. The built preview is a PreviewCacheItem kept in session and mirrored in the
 * request's Items. Within one request, every GetCache caller therefore sees the same item.
 * Building also records the active list name and position in session, and GetListName and
 * GetListPosition fall back on these when the query omits them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using welnoRen.Model;
using welnoRen.Model.Exceptions;
using System.Web;

namespace welnoRen.UI.Web
{
    public class ProjectPreview : ProjectItem
    {
		/// <summary>
		/// Snapshot of one built preview together with the list name, position, list size and sort
		/// it was built from. A null message marks a failed build, and ErrorMessage holds the
		/// reason.
		/// </summary>
		internal class PreviewCacheItem
		{
			private MessagePreview _message;
			private string _listName;
			private string _sortedField;
			private int _position;
			private int _listCount;
			private bool _desc;
			private string _errorMessage;

			public PreviewCacheItem(MessagePreview message, string listName, int position, int listCount, string sortedField, bool desc, string errorMessage)
			{
				_message = message;
				_listName = listName;
				_position = position;
				_listCount = listCount;
				_sortedField = sortedField;
				_desc = desc;
				_errorMessage = errorMessage;
			}

			public MessagePreview Message
			{
				get{return _message;}
			}

			public string List
			{
				get{return _listName;}
			}

			public string SortedField
			{
				get{return _sortedField;}
			}

			public bool Desc
			{
				get{return _desc;}
			}

			public int Position
			{
				get{return _position;}
			}

			public int ListCount
			{
				get{return _listCount;}
			}

			public bool Error
			{
				get{return _message == null;}
			}

			public string ErrorMessage
			{
				get{return _errorMessage;}
			}
		}

		PreviewCacheItem _item;
		#region Ctor
		public ProjectPreview(ProjectItem parent) : base(parent)
		{
			// The refresh check runs only when a preview page or part is selected. Other pages
			// reuse whatever is cached.
			_item = GetCache(IsPreview);
			if(_item != null)
			{
				MessagePreview mp = _item.Message;
				if(mp != null)
				{
					AddPart(mp.RootPart);
				}
			}
		}
		#endregion Ctor

		#region TreeItem Members
		public override string Type
		{
			get
			{
				return "preview";
			}
		}

		public override string Name
		{
			get
			{
				return Resources.Resource.GetString("TreePreview");
			}
		}

		public override string Image
		{
			get
			{
				return Constants.Image.PreviewIcon;
			}
		}

		public override  TabItemList Tabs
		{
			get
			{
				TabItemList tabItems = new TabItemList();
				tabItems.Add(this.GetTabItem(null, "message", "Message"));
				if(!Error)
				{
					tabItems.Add(this.GetTabItem("previewmime.aspx", "mime", "Mime"));
				}
				return tabItems;
			}
		}

		/// <summary>
		/// True for the preview and part node types and for the previewhtml, previewdata and
		/// previewmime pages, all compared ignoring case. Page names lose their extension first, so
		/// "previewmime.aspx" becomes "previewmime".
		/// </summary>
		public static bool IsPreview
		{
			get
			{
				string type = ProjectItemManager.SelectedType;
				if(
					String.Compare(type,"preview",true) == 0
					|| String.Compare(type,"part",true) == 0
				){
					return true;
				}

				return String.Compare(type, GetPageWithoutExtension("previewhtml.aspx"), true) == 0
					|| String.Compare(type, GetPageWithoutExtension("previewdata.aspx"), true) == 0
					|| String.Compare(type, GetPageWithoutExtension("previewmime.aspx"), true) == 0;
			}
		}

		private static bool MustRefresh(PreviewCacheItem item)
		{
			// The checks run in order and the first hit forces a rebuild. They are: no item or no
			// list name, a p in the query that differs from the cached position, a query listname
			// naming another list, a changed sort field or direction, or refresh=force or
			// refresh=yes.
			if(item == null){
				return true;
			}

			if(String.IsNullOrEmpty(item.List)) {
				return true;
			}

			if(!String.IsNullOrEmpty(Request.QueryString["p"]) && item.Position != GetListPosition()){
				return true;
			}

			if(!String.IsNullOrEmpty(Request.QueryString["listname"])
				&& String.Compare(item.List, GetListName(), true) != 0)
			{
				return true;
			}
			ProjectList.ProjectListSessionItem si = ProjectList.GetListSort(item.List, "receiver");
			if(!si.IsEmpty)
			{
				if(String.Compare(item.SortedField,si.Column,true) != 0)
				{
					return true;
				}
				if(item.Desc != si.Desc)
				{
					return true;
				}
			}

			if(	Request.QueryString["refresh"] == "force"
				|| Request.QueryString["refresh"] == "yes"
			){
				return true;
			}
			return false;
		}

		internal static PreviewCacheItem GetCache()
		{
			return GetCache(true);
		}

		internal static PreviewCacheItem GetCache(bool checkRefresh)
		{
			// Items lives for one request, so the session lookup and any rebuild happen once. If
			// the result is null, Items stays empty and the next call repeats the lookup.
			if(HttpContext.Current.Items["PreviewCacheItem.Cache"] == null)
			{
				string sessionId = GetSessionId();
				PreviewCacheItem cache = (PreviewCacheItem)Session[sessionId];
				if(checkRefresh && MustRefresh(cache))
				{
					cache = BuildPreviewCacheItem();
				}
				HttpContext.Current.Items["PreviewCacheItem.Cache"] = Session[GetSessionId()] =  cache;
			}
			return (PreviewCacheItem)HttpContext.Current.Items["PreviewCacheItem.Cache"];
		}

		internal static void SetCache(PreviewCacheItem value)
		{
			HttpContext.Current.Items["PreviewCacheItem.Cache"] = Session[GetSessionId()] = value;
		}

		internal static bool IsCacheSet()
		{
			return HttpContext.Current.Items["PreviewCacheItem.Cache"] != null;
		}

		public override ParameterDictionary Parameters
		{
			get
			{
				if(_parameters.Count == 0)
				{
					_parameters.Add("type", new Parameter("type", Type));
				}
				return _parameters;
			}
		}
		#endregion TreeItem Members

		public bool Error
		{
			get{return _item != null && _item.Error;}
		}
		public string ErrorMessage
		{
			get{return _item == null ? null : _item.ErrorMessage;}
		}

		static string GetSessionId()
		{
			return GetSessionItemId(String.Empty, String.Empty, "preview");
		}

		/// <summary>
		/// Clearing both stores means the next GetCache, even in this request, finds nothing and
		/// rebuilds when it checks.
		/// </summary>
		public static void Refresh()
		{
			SetCache(null);
		}

		static string GetActiveListNameId()
		{
			return String.Format("ActiveListName:{0}",Common.GetCurrentMailing().ID);
		}

		static string GetActiveListPositionId()
		{
			return String.Format("ActiveListPosition:{0}",Common.GetCurrentMailing().ID);
		}

		static PreviewCacheItem BuildPreviewCacheItem()
		{
			MessagePreview mp = null;
			string listName = null;
			string errorMessage = null;

			string sortedField = null;
			int position = 0;
			int listCount = 0;
			bool desc = false;
			// Any failure is turned into an error message with a null preview instead of being
			// thrown. This includes NoListException when no list can be chosen.
			try{
				Mailing mailing = Common.GetCurrentMailing();
				listName = GetListName();
				position = GetListPosition();

				if(String.IsNullOrEmpty(listName))
				{
					throw new NoListException();
				}

				List list = mailing.Receivers[listName];
				listCount = mailing.ListManager.GetMilList(list).Count;

				mp = mailing.GetMessagePreview(listName, position);
				mp.RootUrl = ProjectItemManager.BuildUrl(null, "previewdata.aspx", "p", Request["p"]);

				ProjectList.ProjectListSessionItem si = ProjectList.GetListSort(GetListName(),"receiver");
				sortedField = si.Column;
				desc = si.Desc;
			}catch(Exception ex){
				errorMessage = ex.Message;
			}

			// Recorded even after a failure, so the chosen list and position persist as fallbacks
			// for the next request.
			Session[GetActiveListNameId()] = listName;
			Session[GetActiveListPositionId()] = position;
			return new PreviewCacheItem(mp,listName, position, listCount, sortedField, desc, errorMessage);
		}

		static string GetPageWithoutExtension(string page)
		{
			if(String.IsNullOrEmpty(page))
			{
				return string.Empty;
			}

			int pos = page.LastIndexOf('.');
			if(pos == -1)
				return page;
			return page.Substring(0, pos);
		}

		/// <summary>
		/// Flattens the part tree depth-first, and multipart parts add only their children. For
		/// example, a multipart holding a text part and a nested multipart with two attachments
		/// yields three child nodes, in that order.
		/// </summary>
		void AddPart(MessagePreviewPart part)
		{
			if(part.MultiPart)
			{
				for(int i=0; i< part.PartCount;i++)
				{
					AddPart(part.GetPart(i));
				}
			}
			else
			{
				_children.Add(new ProjectPart(this, part.Name, GetListPosition()));
			}
		}

		static string GetListName()
		{
			string listName = Request.QueryString["listname"];
			ReceiversListCollection lists = Common.GetCurrentMailing().Receivers;

			if (String.IsNullOrEmpty(listName))
			{
				listName = Session[GetActiveListNameId()] as string;
			}

			// A name that is empty or unknown to the mailing's receivers is replaced by the first
			// enabled list. If the name is still null after that, the first list is used, or the
			// empty string when there are no lists.
			if (String.IsNullOrEmpty(listName) || lists[listName] == null)
			{
				foreach (ReceiversList list in lists)
				{
					if (list.Enabled)
					{
						listName = list.Name;
						break;
					}
				}

				if (listName == null)
				{
					listName = lists.Count > 0 ? lists[0].Name : String.Empty;
				}
			}
			return listName;
		}

		static int GetListPosition()
		{
			int position = 0;
			// Position applies only when a preview or part node is selected, and is 0 otherwise.
			// For example, ?p=-2 becomes 1, and without a parsable p the stored active position is
			// taken, such as 4.
			if (String.Compare(ProjectItemManager.SelectedType, "preview", true) == 0 || String.Compare(ProjectItemManager.SelectedType, "part", true) == 0)
			{
				if (!Int32.TryParse(Request.QueryString["p"], out position))
				{
					object positionStr = Session[GetActiveListPositionId()];
					if (positionStr is int)
					{
						position = (int)positionStr;
					}
				}
				if (position <= 0)
				{
					position = 1;
				}
			}
			return position;
		}
	}
}
