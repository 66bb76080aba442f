namespace welnoRen.UI.Web
{
    /// <summary>
    /// Represents the project design node of the project tree structure.
    /// The <see cref="ProjectDesign"/> usually defines the parameters and options used to 
    /// manipulate the mailing definition.
    /// </summary>
    public class ProjectDesign : ProjectItem
    {
        /// <summary>
        /// Filled on the first read of Tabs. The license and security checks made then are not
        /// repeated for this instance.
        /// </summary>
        private TabItemList _oTabs;

        /// <summary>
        /// Represents the string 'header'.
        /// </summary>
        public const string HeaderTab = "header";

        /// <summary>
        /// Represents the string 'mailer'.
        /// </summary>
        public const string MailerTab = "mailer";

        /// <summary>
        /// Represents the string 'smime'.
        /// </summary>
        public const string SmimeTab = "smime";

        /// <summary>
        /// Represents the string 'dialing'.
        /// </summary>
        public const string DialingTab = "dialing";

        /// <summary>
        /// Represents the string 'sms'.
        /// </summary>
        public const string SmsTab = "sms";

        /// <summary>
        /// Represents the string 'tracking'.
        /// </summary>
        public const string TrackingTab = "tracking";

        /// <summary>
        /// Represents the string 'fm'.
        /// </summary>
        public const string FileManagerTab = "fm";

        /// <summary>
        /// Initializes a new instance of the ProjectDesign class.
        /// </summary>
        /// <param name="parent">A <see cref="ProjectItem"/> that represents the parent of the project tree structure node.</param>
        public ProjectDesign(ProjectItem parent)
            : base(parent)
        {
            // Children are added in this fixed order, and the rules node only when the account may
            // view rules. Each child constructor builds its own subtree, so the whole design
            // branch exists once this constructor returns.
            this._children.Add(new ProjectContents(this));
            this._children.Add(new ProjectReceiversLists(this));
            this._children.Add(new ProjectBlackLists(this));
            this._children.Add(new ProjectGlobal(this));
            this._children.Add(new ProjectPreview(this));
            if (Security.ViewRules)
            {
                _children.Add(new ProjectRules(this));
            }
        }
        
        /// <summary>
        /// Gets the type of the project tree structure node: project.
        /// </summary>
        /// <value>The type of the project tree structure node: project.</value>
        public override string Type
        {
            get
            {
                return ProjectItemManager.ProjectDesignType;
            }
        }

        /// <summary>
        /// Gets the name of the project.
        /// </summary>
        /// <value>The name of the project.</value>
        public override string Name
        {
            get
            {
                return welnoRen.Resources.Resource.GetString("TreeProject");
            }
        }

        /// <summary>
        /// Gets the image of the project design node.
        /// </summary>
        /// <value>The image of the project design node.</value>
        public override string Image
        {
            get
            {
                return Constants.Image.ProjectIcon;
            }
        }

        /// <summary>
        /// Gets a list of the tabs used to show information about the project tree structure node.
        /// </summary>
        /// <returns>a TabItemList instance with tabs of the project tree structure node.</returns>
        public override TabItemList Tabs
        {
            get
            {
                // Built once per instance. General always comes first and the file manager last.
                // The tabs in between depend on the license and on the account's rights.
                if (this._oTabs == null)
                {
                    this._oTabs = new TabItemList();
                    this._oTabs.Add(this.GetTabItem("project.aspx", "general", "General"));
                    this._oTabs.Add(GetTabItem("header.aspx", HeaderTab, "Header"));
                    this._oTabs.Add(GetTabItem("mailer.aspx", MailerTab, "Mailer"));

                    if (Common.License.Smime)
                    {
                        this._oTabs.Add(GetTabItem("smime.aspx", SmimeTab, "Smime"));
                    }

                    // The dialing and SMS tabs both depend on the same Sms license flag, so either
                    // both appear or neither does.
                    if (Common.License.Sms)
                    {
                        this._oTabs.Add(GetTabItem("dialing.aspx", DialingTab, "NumDialingTransformation"));
                    }

                    if (Common.License.Sms)
                    {
                        this._oTabs.Add(GetTabItem("sms.aspx", SmsTab, "Sms"));
                    }

                    if (Security.ViewTracking)
                    {
                        _oTabs.Add(GetTabItem("messagestatistics.aspx", TrackingTab, "StatisticsConfTab"));
                    }

                    this._oTabs.Add(GetTabItem("filemanager.aspx", FileManagerTab, "FileManager"));
                }

                return this._oTabs;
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
                // Only the type parameter, so the node is selected whenever the selected type is
                // 'project'.
                if (this._parameters.Count == 0)
                {
                    this._parameters.Add("type", new Parameter("type", this.Type));
                }
                return this._parameters;
            }
        }
    }
}
