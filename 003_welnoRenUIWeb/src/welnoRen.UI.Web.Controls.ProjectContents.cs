namespace welnoRen.UI.Web
{
    /// <summary>
    /// Represents the project contents node of the project tree structure.
    /// </summary>
    public class ProjectContents : ProjectItem
    {
        private readonly welnoRen.Model.Mailing _mailing;

        /// <param name="parent">A <see cref="ProjectItem"/> that represents the parent of the project tree structure node.</param>
        /// <summary>
        /// Initializes a new instance of the ProjectContents class.
        /// </summary>
        public ProjectContents(ProjectItem parent)
            : base(parent)
        {
            // _mailing must be set before the loop, because Contents reads it. One ProjectContent
            // child is created per content at construction. The children list is not rebuilt
            // later, so contents added afterwards get no node in this instance.
            this._mailing = Common.GetCurrentMailing();
            foreach (welnoRen.Model.Contents.Content content in Contents)
            {
                _children.Add(new ProjectContent(this, content));
            }	
        }

        /// <summary>
        /// Gets the contents.
        /// </summary>
        /// <value>The contents.</value>
        public welnoRen.Model.ContentCollection Contents
        {
            get
            {
                return this._mailing.Contents;
            }
        }
        
        /// <summary>
        /// Gets the type of the project tree structure node: contents.
        /// </summary>
        /// <value>The type of the project tree structure node: contents.</value>
        public override string Type
        {
            get
            {
                return ProjectItemManager.ProjectContentsType;
            }
        }

        /// <summary>
        /// Gets the name of the project contents.
        /// </summary>
        /// <value>The name of the project contents.</value>
        public override string Name
        {
            get
            {
                return welnoRen.Resources.Resource.GetString("TreeContents");
            }
        }

        /// <summary>
        /// Gets the image of the project contents node.
        /// </summary>
        /// <value>The image of the project contents node.</value>
        public override string Image
        {
            get
            {
                return Constants.Image.ContentsIcon;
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
                // A single tab, and a new list on every read.
                return new TabItemList
                {
                    GetTabItem("contents.aspx", "contents", "Contents"),
                };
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
                // Only the type parameter is added. Any request whose selected type is 'contents'
                // therefore selects this node, whatever the other query values are.
                if (this._parameters.Count == 0)
                {
                    this._parameters.Add("type", new Parameter("type", Type));
                }
                return this._parameters;
            }
        }
    }
}
