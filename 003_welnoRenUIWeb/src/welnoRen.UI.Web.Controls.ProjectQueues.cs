namespace welnoRen.UI.Web
{
    /// <summary>
    /// Represents the project queues node of the project tree structure.
    /// The <see cref="ProjectQueues"/> usually defines the parameters and options used to 
    /// access into secure information related to the mailing.
    /// </summary>
    /// <remarks>
    /// This type of nodes offers an access to the folders in the server maintaining the mailing being managed.
    /// </remarks>
    public class ProjectQueues : ProjectItem
    {
        private readonly welnoRen.Model.Mailing mailing;
        private welnoRen.Model.FolderCollection folders;

        /// <param name="parent">A <see cref="ProjectItem"/> that represents the parent of the project tree structure node.</param>
        /// <summary>
        /// Initializes a new instance of the ProjectQueues class.
        /// </summary>
        public ProjectQueues(ProjectItem parent)
            : base(parent)
        {
            // mailing must be set first, because Folders reads it. A ProjectFolder child is made
            // for each visible folder.
            this.mailing = Common.GetCurrentMailing();
            foreach (welnoRen.Model.Folder folder in Folders)
            {
                _children.Add(new ProjectFolder(this, folder));
            }
        }

        /// <summary>
        /// Gets the folders.
        /// </summary>
        /// <value>The welnoRen.Model.FolderCollection instance with the folders required.</value>
        public welnoRen.Model.FolderCollection Folders
        {
            get
            {
                // Computed once per instance. Hidden folders are dropped, so they never get a tree
                // node. The list is sized to the full count, which is an upper bound.
                if (this.folders == null)
                {
                    // Filter out hidden folders
                    var foldersList = this.mailing.FolderFactory.Folders;
                    var folders = new System.Collections.Generic.List<welnoRen.Model.Folder>(foldersList.Count);
                    foreach (welnoRen.Model.Folder folder in foldersList)
                    {
                        if (!folder.Hidden)
                        {
                            folders.Add(folder);
                        }
                    }
                    
                    this.folders = new welnoRen.Model.FolderCollection(folders);
                }
                
                return this.folders;
            }

        }

        /// <summary>
        /// Gets the type of the project tree structure node: queues.
        /// </summary>
        /// <value>The type of the project tree structure node: queues.</value>
        public override string Type
        {
            get
            {
                return ProjectItemManager.ProjectQueuesType;
            }
        }

        /// <summary>
        /// Gets the name of the project tree structure node: queues.
        /// </summary>
        /// <value>The name of the project tree structure node.</value>
        public override string Name
        {
            get
            {
                return welnoRen.Resources.Resource.GetString("TreeQueues");
            }
        }

        /// <summary>
        /// Gets the image of the project queues node.
        /// </summary>
        /// <value>The image of the project queues node.</value>
        public override string Image
        {
            get
            {
                // Follows Selected, which is fixed once read, so the icon does not change for this
                // instance.
                if (!this.Selected)
                {
                    return Constants.Image.QueuesClosedIcon;
                }
                else
                {
                    return Constants.Image.QueuesOpenedIcon;
                }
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
                TabItemList tabs = new TabItemList();
                // The null page makes the link 'queues.aspx', taken from Type.
                tabs.Add(GetTabItem(null, "folders", "Folders"));

                // The schedule tab needs the right to view scheduled tasks. The folders and
                // performance tabs are always present.
                if (Security.ViewScheduledTasks)
                {
                    tabs.Add(GetTabItem("schedule.aspx", "schedule", "Schedule"));
                }

                tabs.Add(GetTabItem("performance.aspx", "performance", "Performance"));

                return tabs;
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
                // Only the type parameter, so any request for type 'queues' selects this node.
                if (this._parameters.Count == 0)
                {
                    this._parameters.Add("type", new Parameter("type", this.Type));
                }
                return this._parameters;
            }
        }
    }
}
