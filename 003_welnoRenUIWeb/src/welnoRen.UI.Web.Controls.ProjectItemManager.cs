namespace welnoRen.UI.Web
{
    /// <summary>
    /// Provides the mechanism that builds dynamically the project tree structure 
    /// on which welnoRen© platform is based. 
    /// </summary>
    public sealed class ProjectItemManager
    {

        #region Fields

		/// <summary>
		/// Represents the string 'project'.
		/// </summary>
		public const string ProjectDesignType = "project";

		/// <summary>
		/// Represents the string 'contents'.
		/// </summary>
        public const string ProjectContentsType = "contents";

		/// <summary>
		/// Represents the string 'content'.
		/// </summary>
        public const string ProjectContentType = "content";

		/// <summary>
		/// Represents the string 'queues'.
		/// </summary>
        public const string ProjectQueuesType = "queues";

		/// <summary>
		/// Represents the string 'statistics'.
		/// </summary>
        public const string ProjectTrackingType = "statistics";

		/// <summary>
		/// Represents the string 'statisticsreports'.
		/// </summary>
        public const string ProjectTrackingReportsType = "statisticsreports";

		/// <summary>
		/// Represents the string 'statisticsdata'.
		/// </summary>
        public const string ProjectTrackingDataType = "statisticsdata";

		/// <summary>
		/// Represents the string 'receivers'.
		/// </summary>
        public const string ProjectReceiversType = "receivers";

		/// <summary>
		/// Represents the string 'blacklists'.
		/// </summary>
        public const string ProjectBlackListsType = "blacklists";

		/// <summary>
		/// Represents the string 'receiver'.
		/// </summary>
        public const string ProjectReceiverType = "receiver";

		/// <summary>
		/// Represents the string 'blacklist'.
		/// </summary>
        public const string ProjectBlackListType = "blacklist";

		/// <summary>
		/// Represents the string 'globalscript'.
		/// </summary>
        public const string ProjectGlobalScriptType = "globalscript";

		/// <summary>
		/// Represents the string 'part'.
		/// </summary>
        public const string ProjectPartType = "part";

		/// <summary>
		/// Represents the string 'preview'.
		/// </summary>
        public const string ProjectPreviewType = "preview";

		/// <summary>
		/// Represents the string 'folder'.
		/// </summary>
        public const string ProjectFolderType = "folder";

		/// <summary>
		/// Represents the string 'log'.
		/// </summary>
        public const string ProjectLogType = "log";

		/// <summary>
		/// Represents the string 'incoming'.
		/// </summary>
        public const string ProjectRulesType = "incoming";
		
        private ProjectRoot _oRoot;
        private ProjectItem _oSelected;

        /// <summary>
        /// Key in HttpContext.Items, so a manager lives for one request only.
        /// </summary>
        private const string CurrentKey = "welnoRen.UI.Web.Controls.ProjectItemManager.Current";
        #endregion

        /// <summary>
        /// Initializes a new instance of the ProjectItemManager class.
        /// </summary>
        public ProjectItemManager()
        {
            this._oRoot = null;
        }

        /// <summary>
        /// Gets the current instance that is part of the current HttpContext.
        /// </summary>
        /// <value>The current instance of ProjectItemManager.</value>
        public static ProjectItemManager Current
        {
            get
            {
                // Created on first access in each request. The tree under Root is therefore built
                // again for every request.
                var items = System.Web.HttpContext.Current.Items;
           
                var manager = items[CurrentKey] as ProjectItemManager;

                if (manager == null)
                {
                    manager = new ProjectItemManager();
                    items[CurrentKey] = manager;
                }

                return manager;
            }
        }

        /// <summary>
        /// Gets the selected type.
        /// </summary>
        /// <value>The selected type.</value>
        public static string SelectedType
        {
            get
            {
                System.Web.HttpRequest request = System.Web.HttpContext.Current.Request;

                // A non-empty query value wins. Otherwise the page file name is used without its
                // extension, so '/app/header.aspx' gives 'header'.
                string type = request.QueryString["type"]; 
                if (string.IsNullOrEmpty(type))
                {
                    type = GetTypeFromUrl(request.Path);
                }

                return type;
            }
        }

        /// <summary>
        /// Gets the root node of the project tree structure being managed.
        /// </summary>
        /// <value>The root node of the project tree structure being managed.</value>
        public ProjectRoot Root
        {
            get
            {
                // ProjectRoot's constructor builds the whole tree on first access, reading the
                // account's rights and the current mailing.
                if (this._oRoot == null)
                {
                    this._oRoot = new ProjectRoot();
                   
                }

                return this._oRoot;
            }
        }

        /// <summary>
        /// Gets the tracking node of the project.
        /// </summary>
        /// <value>The tracking.</value>
        public ProjectTracking Tracking
        {
            get
            {
                // Null when the tree has no tracking node, for example when the account may not
                // view tracking.
                return this.Root.FindItem(typeof(ProjectTracking)) as ProjectTracking;
            }

        }

        /// <summary>
        /// Gets the currently selected node of the project tree structure.
        /// </summary>
        /// <value>The currently selected node of the project tree structure.</value>
        public ProjectItem Selected
        {
            get
            {
                // Kept once found. If no node matches, the root's first child is used. The result
                // is null only when the root has no children, and in that case the search runs
                // again on each read. The root itself is never returned.
                if (this._oSelected == null)
                {
                    ProjectItemList items = this.Root.Children;
                    this._oSelected = GetSelectedItem(items);

                    if (this._oSelected == null && items.Count > 0)
                    {
                        this._oSelected = items[0];
                    }
                }

                return this._oSelected;
            }
        }

        /// <summary>
        /// Pre-order search: a selected parent is returned before any of its children are looked
        /// at.
        /// </summary>
        private static ProjectItem GetSelectedItem(System.Collections.Generic.IEnumerable<ProjectItem> items)
        {
            foreach (ProjectItem item in items)
            {
                if (item.Selected)
                {
                    return item;
                }

                if (item.Children != null)
                {
                    ProjectItem childItem = GetSelectedItem(item.Children);
                    if (childItem != null)
                    {
                        return childItem;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the project type associated with the given URL.
        /// </summary>
        /// <param name="url">The URL to examine.</param>
        public static string GetTypeFromUrl(string url)
        {
            // Strips, in this order, the path up to the last '/', the query, and the extension.
            // For example, '/a/statistics.aspx?x=1' gives 'statistics'. url must not be null.
            string file = url;
            int i;
            i = file.LastIndexOf('/');
            if(i != -1)
            {
                file = file.Substring(i + 1);
            }
            i = file.LastIndexOf('?');
            if(i != -1)
            {
                file = file.Substring(0, i);
            }
            i = file.LastIndexOf('.');
            if(i != -1)
            {
                file = file.Substring(0, i);
            }
            return file;
        }

        /// <summary>
        /// Returns an absolute URL pointing to the root node of the project tree associated with the given mailing.
        /// </summary>
        /// <param name="mailingID">The ID of the mailing.</param>
        public static string BuildRootUrl(string mailingID)
        {
            welnoRen.Model.Account account = welnoRen.Model.Common.GetAccount(Common.GetCurrentServer(), mailingID);

            string page;
            // A null account falls to the design page. Otherwise the first page the account's
            // rights allow wins: design, then queues, then tracking. The result is a bare page
            // name without a '~/' prefix.
            if (account == null || account.Security.ViewMailings)
            {
                page = ProjectItemManager.ProjectDesignType + ".aspx";
            }
            else if (account.Security.ViewQueues)
            {
                page = ProjectItemManager.ProjectQueuesType + ".aspx";
            }
            else
            {
                // No right to see the mailing, go ahead to top page
                page = ProjectItemManager.ProjectTrackingType + ".aspx";
            }

            return string.Format("{0}?{1}={2}", page, "mlg", ActivePlus.Web.HttpUtility.UrlEncode(mailingID));
        }

        /// <summary>
        /// Builds an absolute URL in the form of 'folder/page?mlg=&lt;mailing_id&gt;&amp;type=&lt;id&gt;&amp;&lt;param1&gt;=&lt;value1&gt;&amp;...'.
        /// </summary>
        /// <param name="type">The id used to describe the URL.</param>
        /// <param name="page">The folder and page name. If null, the default page is 'page.aspx'.</param>
        /// <param name="parameters">The URL parameters to add to the &lt;mailing_id&gt;&amp;type=&lt;id&gt;.</param>
        public static string BuildUrl(string type, string page, System.Collections.SortedList parameters)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // mlg is copied from the current request, so every built link stays in the same
            // mailing.
            string id = System.Web.HttpContext.Current.Request.QueryString["mlg"];

            if (page == null)
            {
                page = type + ".aspx";
            }
            // Paths that do not start with '/' are made application-relative ('~/') before
            // Common.UrlResolve runs.
            if(!page.StartsWith("/"))
            {
                page = "~/" + page;
            }
            sb.AppendFormat("{0}?mlg={1}", Common.UrlResolve(page), ActivePlus.Web.HttpUtility.UrlEncode(id));
            // The type is added only when the list has no 'type' key and the page name differs
            // from the type, ignoring case. For example, type 'content' adds nothing on
            // 'content.aspx' but '&type=content' on 'contentactivation.aspx'. A null list adds no
            // type at all.
            if(parameters != null && parameters["type"] == null && string.Compare(type, GetTypeFromUrl(page), true) != 0)
            {
                sb.AppendFormat("&type={0}", ActivePlus.Web.HttpUtility.UrlEncode(type));
            }
            if(parameters!=null)
            {
                // Keys and values are cast to string, so any other type throws
                // InvalidCastException. Entries come out in the list's sorted key order.
                foreach(System.Collections.DictionaryEntry entry in parameters)
                {
                    sb.AppendFormat("&{0}={1}", ActivePlus.Web.HttpUtility.UrlEncode((string) entry.Key), ActivePlus.Web.HttpUtility.UrlEncode((string) entry.Value));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds an url in the form of 'folder/page?mlg=&lt;mailing_id&gt;&amp;type=&lt;id&gt;&amp;&lt;param1&gt;=&lt;value1&gt;&amp;...'.
        /// </summary>
        /// <param name="type">The id associated for this url.</param>
        /// <param name="page">The folder 'folder/page'. If null the default page is "page.aspx"</param>
        /// <param name="parameters">The url additional parameters</param>
        public static string BuildUrl(string type, string page, params string[] parameters)
        {
            System.Collections.SortedList list = new System.Collections.SortedList();
            // The array holds key/value pairs, and an odd trailing key is ignored. A null array
            // throws NullReferenceException on Length.
            for (int i = 0; i + 1 < parameters.Length; i += 2)
            {
                list[parameters[i]] = parameters[i + 1];
            }
            return ProjectItemManager.BuildUrl(type, page, list);
        }
    }
}
