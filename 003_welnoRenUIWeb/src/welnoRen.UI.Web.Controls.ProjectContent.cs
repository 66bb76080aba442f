namespace welnoRen.UI.Web
{
    /// <summary>
    /// Represents the project content node of the project tree structure.
    /// </summary>
    public class ProjectContent : ProjectItem
    {
        private readonly welnoRen.Model.Contents.Content _content;

        /// <summary>
        /// Query-string key that carries the content name. Both ID and the generated URLs use it,
        /// so renaming it changes every content link.
        /// </summary>
        public const string ContentParam = "q";
        /// <summary>
        /// These tab identifiers become the 'tab' query value in the URLs that GetTabItem builds.
        /// </summary>
        public const string EditionTab = "edit";
        public const string ConditionsTab = "cond";
        public const string PropertiesTab = "prop";
        public const string HttpTab = "http";

		/// <param name="parent">A <see cref="ProjectItem"/> that represents the parent of the project tree structure node.</param>
        /// <summary>
        /// Initializes a new instance of the ProjectContent class.
        /// </summary>
        /// <param name="content">The content represented by the node.</param>
        public ProjectContent(ProjectItem parent, welnoRen.Model.Contents.Content content)
            : base(parent)
        {
            this._content = content;
        }

        /// <summary>
        /// Gets current content object.
        /// </summary>
        /// <value>The current content object .</value>
        public welnoRen.Model.Contents.Content Content
        {
            get
            {
                return this._content;
            }
        }

        /// <summary>
        /// Gets the name of the project tree structure node.
        /// </summary>
        /// <value>The name of the project tree structure node.</value>
        public override string Name
        {
            get
            {
                return this._content.Name;
            }
        }

        /// <summary>
        /// Gets the type of the project tree structure node: content.
        /// </summary>
        /// <value>The type of the project tree structure node: content.</value>
        public override string Type
        {
            get
            {
                return ProjectItemManager.ProjectContentType;
            }
        }

        /// <summary>
        /// Gets the image of the project content node.
        /// </summary>
        /// <value>The image of the project content node.</value>
        public override string Image
        {
            get
            {
                return Constants.Image.GetContentIcon(this.Content);
            }
        }

        /// <summary>
        /// Gets the parameters used to identify the node into the project tree structure.
        /// </summary>
        /// <returns>A collection of <see cref="Parameter"/> with the parameters used to identify the node of the project tree structure.</returns>
        public override ParameterDictionary Parameters
        {
            get
            {
                // Filled on the first read, because the base constructor leaves _parameters empty.
                // Both entries keep Selection true, so this node is selected only when the
                // request's type and q both match, ignoring case. For example,
                // 'content.aspx?q=body' selects the content named 'Body'.
                if (this._parameters.Count == 0)
                {
                    this._parameters.Add("type", new Parameter("type", this.Type));
                    this._parameters.Add(ContentParam, new Parameter(ContentParam, this._content.Name));
                }
                return this._parameters;
            }
        }

        /// <summary>
        /// Gets a list of the TabItem used to describe the project tree structure node.
        /// </summary>
        /// <returns>a TabItemList instance with tabs of the project tree structure node.</returns>
        public override TabItemList Tabs
        {
            get
            {
                // A new list is built on every read, so the HTTP tab always reflects the content's
                // current IsHttpContent. When present, that tab sits between the activation and
                // properties tabs.
                TabItemList tabs = new TabItemList();
                tabs.Add(GetTabItem("content.aspx", EditionTab, "Edition"));
                tabs.Add(GetTabItem("contentactivation.aspx", ConditionsTab, "ActivationTab"));
                if (this.Content.IsHttpContent)
                {
                    tabs.Add(GetTabItem("contenthttp.aspx", HttpTab, "ContentHttpTab"));
                }
                tabs.Add(GetTabItem("contentproperties.aspx", PropertiesTab, "Properties"));
                return tabs;
            }
        }
    }
}
