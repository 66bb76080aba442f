namespace welnoRen.UI.Web
{
    /// <summary>
    /// Represent an empty class that must be derived to represent a node of the project tree structure.
    /// The <see cref="ProjectItem"/> type can be used to define a data member to store the child nodes of 
    /// a particular node of the project tree structure.
    /// </summary>
    [System.Serializable]
    [System.ComponentModel.TypeConverter]
    public abstract class ProjectItem
    {
        #region Fields
        /// <summary>
        /// _selected, _childSelected and _id are computed on first use and never reset. The two
        /// selection flags are boxed bools, and null means "not yet computed". A node's selection
        /// is therefore fixed for the node's lifetime.
        /// </summary>
        protected ParameterDictionary _parameters;
        protected ProjectItem _parent;
        protected ProjectItemList _children;
        protected object _childSelected;
        protected object _selected;
        protected string _id;
        protected welnoRen.Model.Account _account;
        private welnoRen.Model.Security _security;
        #endregion


        /// <summary>
        /// Initializes a new instance of the ProjectItem class.
        /// </summary>
        /// <param name="parent">
        /// The parent node of the project tree structure: a <see cref="ProjectItem"/> instance.
        /// </param>
        protected ProjectItem(ProjectItem parent)
        {
            // _children must exist before derived constructors run, because they add children to
            // it. _parameters starts empty, and each Parameters override relies on the Count == 0
            // test to fill it exactly once.
            this._parent = parent;
            this._children = new ProjectItemList();
            this._childSelected = null;
            this._parameters = new ParameterDictionary();
        }

        /// <summary>
        /// Gets the type of the project tree structure node.
        /// </summary>
        /// <value>The type.</value>
        public abstract string Type
        {
            get;
        }

        /// <summary>
        /// Gets the name of the project tree structure node.
        /// </summary>
        /// <value>The name.</value>
        public abstract string Name
        {
            get;
        }

        /// <summary>
        /// Gets the image of the project tree structure node.
        /// </summary>
        /// <value>The image.</value>
        public abstract string Image
        {
            get;
        }

        /// <summary>
        /// Gets a list of the tabs used to show information about the project tree structure node.
        /// </summary>
        /// <returns>a TabItemList instance with tabs of the project tree structure node.</returns>
        public abstract TabItemList Tabs
        {
            get;
        }

        /// <summary>
        /// Gets the parameters used to identify the node into the project tree structure.
        /// </summary>
        /// <returns>A collection of <see cref="Parameter"/> with the parameters used to identify the node of the project tree structure.</returns>
        public abstract ParameterDictionary Parameters
        {
            get;
        }

        /// <summary>
        /// Gets the parent node of the project tree structure.
        /// </summary>
        /// <value>The parent.</value>
        public ProjectItem Parent
        {
            get
            {
                return this._parent;
            }
        }

        /// <summary>
        /// Gets the children of the project tree structure node.
        /// </summary>
        /// <value>The children of the project tree structure node.</value>
        public ProjectItemList Children
        {
            get
            {
                return this._children;
            }
        }

        /// <summary>
        /// Gets a value indicated wether this node of the project tree structure is selected.
        /// </summary>
        /// <value>true if this node is selected; otherwise, false.</value>
        public bool Selected
        {
            get
            {
                // Computed once. A node with no Selection parameters is selected by any request.
                // The comparison ignores case. A missing request value (null) matches only a null
                // parameter value.
                if (this._selected == null)
                {
                    this._selected = true;
                    foreach (Parameter parameter in this.Parameters.Values)
                    {
                        if(parameter.Selection)
                        {
                            // The HttpRequest indexer also searches form fields, cookies and
                            // server variables, not just the query string.
                            string requestValue = Request[parameter.Name];
                            string currentValue = parameter.Value;

                            // For 'type', the request value comes from SelectedType, which falls
                            // back to the page file name. So 'header.aspx' without a type query
                            // value still selects a node of type 'header'.
                            if (string.Compare(parameter.Name, "type", true) == 0)
                            {
                                requestValue = ProjectItemManager.SelectedType;
                            }

                            if (string.Compare(requestValue,  currentValue, true) != 0)
                            {
                                this._selected = false;
                                break;
                            }
                        }
                    }
                }
                return (bool) this._selected;
            }
        }

        /// <summary>
        /// Gets the unique identifier of the node in the project tree structure.
        /// </summary>
        /// <value>The unique identifier of the node in the project tree structure.</value>
        public string ID
        {
            get
            {
                // Built once and not URL-encoded. Type appears first and then again as the type
                // parameter. For example, the content 'Body' gives 'content&type=content&q=Body'.
                // Parameters are appended in the order the dictionary enumerates them.
                if(this._id == null)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append(this.Type);
                    ParameterDictionary parameters = this.Parameters;
                    if(parameters.Count > 0)
                    {
                        foreach(Parameter parameter in parameters.Values)
                        {
                            sb.AppendFormat("&{0}={1}", parameter.Name, parameter.Value);
                        }
                    }
                    this._id = sb.ToString();
                }
                return this._id;
            }
        }

        /// <summary>
        /// Gets the account asociated with the current session.
        /// </summary>
        /// <value>The account associated with the current session.</value>
        protected welnoRen.Model.Account Account
        {
            get
            {
                // Fetched on first use and kept. Security is taken from this account.
                if (this._account == null)
                {
                    this._account = Common.GetCurrentAccount();
                }

                return this._account;
            }
        }

        /// <summary>
        /// Gets the security used by the current session.
        /// </summary>
        /// <value>The security used by the current session.</value>
        protected welnoRen.Model.Security Security
        {
            get
            {
                if (this._security == null)
                {
                    this._security = this.Account.Security;
                }
                return this._security;
            }
        }

        /// <summary>
        /// Gets the <see cref="System.Web.SessionState.HttpSessionState"/> instance associated with the current Web request.
        /// </summary>
        /// <value>The <see cref="System.Web.SessionState.HttpSessionState"/> instance associated with the current Web request.</value>
        /// <remarks>This static method is convenient in the use of session objects when code is compiled with the Microsoft C# compiler.</remarks>
        public static System.Web.SessionState.HttpSessionState Session
        {
            // These read HttpContext.Current, so they throw NullReferenceException when no request
            // is in progress.
            get
            {
                return System.Web.HttpContext.Current.Session;
            }
        }

        /// <summary>
        /// Gets the <see cref="System.Web.HttpRequest"/> instance associated with the current Web request.
        /// </summary>
        /// <value>The <see cref="System.Web.HttpRequest"/> instance associated with the current Web request.</value>
        /// <remarks>This static method is convenient in the use of request objects when code is compiled with the Microsoft C# compiler.</remarks>
        public static System.Web.HttpRequest Request
        {
            get
            {
                return System.Web.HttpContext.Current.Request;
            }
        }

        /// <summary>
        /// Gets the <see cref="System.Web.HttpResponse"/> instance associated with the current Web request.
        /// </summary>
        /// <value>The <see cref="System.Web.HttpResponse"/> instance associated with the current Web request.</value>
        /// <remarks>This static method is convenient in the use of response objects when code is compiled with the Microsoft C# compiler.</remarks>
        public static System.Web.HttpResponse Response
        {
            get
            {
                return System.Web.HttpContext.Current.Response;
            }
        }

        /// <summary>
        /// Gets a <see cref="ProjectItem"/> instance within the children hierarchy.
        /// </summary>
        /// <param name="type">Type of the node to retrieve</param>
        /// <remarks>If the requested node is not found, the method returns a <see langword="null"/> value.</remarks>
        /// <returns>The requested project node in the current children hierarchy, or null if not found.</returns>
        public ProjectItem FindItem(System.Type type)
        {
            // Matches the exact runtime type only, never a base or derived type. The search is
            // depth-first in child order and returns the first match, or null.
            if (type == this.GetType())
            {
                return this;
            }

            foreach (ProjectItem item in this.Children)
            {
                ProjectItem childItem = item.FindItem(type);
                if (childItem != null)
                {
                    return childItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Determines whether any of the children of the project tree structure node is selected.
        /// </summary>
        public bool IsChildSelected()
        {
            // Computed once. Each child is checked, then its descendants, and the loop stops at
            // the first selected one. The node itself is not counted.
            if (this._childSelected == null)
            {
                this._childSelected = false;
                foreach (ProjectItem item in this.Children)
                {
                    if (item.Selected)
                    {
                        this._childSelected = true;
                        break;
                    }
                    else if (item.IsChildSelected())
                    {
                        this._childSelected = true;
                        break;
                    }
                }
            }
            return (bool)this._childSelected;
        }

        /// <summary>
        /// Builds an absolute URL in the form: 'folder/page?mlg=&lt;mailing_id&gt;&amp;type=&lt;current node id&gt;&amp;tab=&lt;current tab&gt;&amp;&lt;param1&gt;=&lt;value1&gt;&amp;...'.
        /// </summary>
        /// <param name="page">The URL location of the next page. If null, use current page.</param>
        /// <param name="addParams">The URL parameters added to the existing ones.</param>
        /// <returns>Returns a HTTP URL string that specifies the next page.</returns>
        /// <remarks>
        /// This method ensures that the URL maintains the same control state as the current page.
        /// </remarks>
        public string BuildUrl(string page, params string[] addParams)
        {
            return BuildUrl(page, false, addParams);
        }

        /// <summary>
        /// Builds an absolute URL in the form: 'folder/page?mlg=&lt;mailing_id&gt;&amp;type=&lt;current node id&gt;&amp;tab=&lt;current tab&gt;&amp;&lt;param1&gt;=&lt;value1&gt;&amp;...'.
        /// </summary>
        /// <param name="page">The URL location of the next page. If null, use current page.</param>
        /// <param name="keepTabs">true if current tab should be kept.</param>
        /// <param name="addParams">The URL parameters added to the existing ones.</param>
        /// <remarks>
        /// This method ensures that the URL maintains the same control state as the current page.
        /// </remarks>
        public string BuildUrl(string page, bool keepTabs, params string[] addParams)
        {
            System.Collections.SortedList list = new System.Collections.SortedList();
            // "." stands for the current page's file name. For example, '/app/header.aspx' gives
            // 'header.aspx'. A null page is passed on unchanged and becomes '<Type>.aspx'.
            if (page == ".")
            {
                page = Request.Path.Substring(Request.Path.LastIndexOf('/') + 1);
            }

            // Node parameters go in first, and addParams with the same key replace them.
            // SortedList orders the keys, so a content 'Body' with tab 'edit' yields
            // '&q=Body&tab=edit&type=content'.
            if (this.Parameters.Count > 0)
            {
                foreach (Parameter parameter in this.Parameters.Values)
                {
                    list[parameter.Name] = parameter.Value;
                }
            }
            if (addParams != null && addParams.Length > 0)
            {
                // addParams holds key/value pairs, and an odd trailing key is ignored. For
                // example, ("tab", "edit", "x") adds only tab=edit.
                for (int i = 0; i + 1 < addParams.Length; i += 2)
                {
					string key = addParams[i];
					string value = addParams[i + 1];
                    list[key] = value;
                }
            }

            // SortedList.Add throws ArgumentException when 'tab' is already a key. So keepTabs
            // cannot be combined with a 'tab' entry in addParams or in Parameters.
            if (keepTabs)
            {
                string tab = Request["tab"];
                if (!string.IsNullOrEmpty(tab))
                {
                    list.Add("tab", tab);
                }
            }
            
            return ProjectItemManager.BuildUrl(Type, page, list);
        }

        /// <summary>
        /// Builds and returns a <see cref="TabItem"/>.
        /// </summary>
        /// <param name="page">The next page.</param>
        /// <param name="tab">The sort id of the tab item.</param>
        /// <param name="resource">The resource id used to get the Name of the tab item.</param>
        /// <remarks>The Url for the tab is built so as to preserve the context of the current page.</remarks>
        /// <returns>A TabItem item instance.</returns>
        protected TabItem GetTabItem(string page, string tab, string resource)
        {
            // The tab URL carries the node's parameters plus tab=<tab>. A null page makes the link
            // '<Type>.aspx'.
            return new TabItem(tab, welnoRen.Resources.Resource.GetString(resource), this.BuildUrl(page, "tab", tab), this);
        }

        /// <summary>
        /// Gets the ID used to store and retrieve this item from the session state.
        /// </summary>
        /// <param name="projectItemIdentifier">Represents the key used to restore the session item when passed to this method with no other parameter along with the same identifier that was used to save the session item.
        /// <para> Specify a different value to restore a different item.</para>
        /// </param>
        /// <returns>Returns the concatenation of projectItemIdentifier and the ID generated in the procedure.</returns>
        protected string GetSessionItemId(string projectItemIdentifier)
        {
            return GetSessionItemId(projectItemIdentifier, null);
        }

        /// <summary>
        /// Gets the ID used to store and retrieve this item from the session state.
        /// </summary>
        /// <returns>Returns the concatenation of projectItemIdentifier and the ID generated in the procedure.</returns>
        /// <param name="projectItemIdentifier">Represents the key used to restore the session item when passed to this method with no other parameter along with the same identifier that was used to save the session item.
        /// <para> Specify a different value to restore a different item.</para>
        /// </param>
        /// <param name="queryStringParameter">This is the value of the query string parameter that is being passed to the page. <para>Use this to specify a value that makes the project item unique.</para></param>
        protected string GetSessionItemId(string projectItemIdentifier, string queryStringParameter)
        {
            return GetSessionItemId(projectItemIdentifier, queryStringParameter, this.Type);
        }


        /// <summary>
        /// Gets the ID used to store and retrieve this item from the session state.
        /// </summary>
        /// <returns>Returns the concatenation of projectItemIdentifier and the ID generated in the procedure.</returns>
        /// <param name="projectItemIdentifier">Represents the key used to restore the session item when passed to this method with no other parameter along with the same identifier that was used to save the session item.
        /// <para> Specify a different value to restore a different item.</para>
        /// </param>
        /// <param name="queryStringParameter">This is the value of the query string parameter that is being passed to the page. <para>Use this to specify a value that makes the project item unique.</para></param>
        /// <param name="type">Specify a different Type value to be used for searching the session. <para>This is particularly useful if the projectItemIdentifier is not unique within the mailing, for instance in the case of a header.aspx page where the project item identifier always Type='project'.This allows to differenciate between definitions for mailing, queue, tracking and incoming.</para></param>
        protected static string GetSessionItemId(string projectItemIdentifier, string queryStringParameter, string type)
        {
            // Requires an 'mlg' query value and a non-null type, otherwise ToLower throws
            // NullReferenceException. For example, mlg 'AB', type 'project', identifier 'header'
            // and no parameter give 'm=ab;t=project;i=header;p='.
            System.Collections.Specialized.NameValueCollection queryString = Request.QueryString;
            return string.Format("m={0};t={1};i={2};p={3}",
                queryString["mlg"].ToLower(),
                type.ToLower(),
                projectItemIdentifier,
                queryStringParameter);
        }
    }
}
