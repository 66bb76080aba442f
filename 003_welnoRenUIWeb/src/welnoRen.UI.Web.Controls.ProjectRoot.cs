namespace welnoRen.UI.Web
{
    /// <summary>
    /// Represents the root node of the project tree structure.
    /// </summary>
    public class ProjectRoot : ProjectItem
    {
		/// <summary>
		/// Initializes a new instance of the ProjectRoot class.
		/// </summary>
		/// <returns>A new instance of ProjectRoot type.</returns>
        public ProjectRoot()
            : base(null)
        {
            // Reading Security here loads the current account. Children are added in this order
            // and only for granted rights, so an account without any of these rights gets an empty
            // tree. ProjectItemManager.Selected then returns null.
            if(Security.ViewMailings)
            {
				_children.Add(new ProjectDesign(this));
            }
            if(Security.ViewQueues)
            {
				_children.Add(new ProjectQueues(this));
            }
            if (Security.ViewLog)
            {
                _children.Add(new ProjectLog(this));
            }
            if (Security.ViewTracking)
            {
                _children.Add(new ProjectTracking(this));
            }
            
        }

        /// <summary>
        /// Gets the type of the project tree structure node: root.
        /// </summary>
        /// <value>The type of the project tree structure node: root.</value>
        public override string Type
        {
			get
			{
				// The Parameters override holds type=Root. ProjectItemManager.Selected searches
				// only the root's children, so the root never becomes the selected node.
				return "Root";
			}
        }

        /// <summary>
        /// Gets the name of the project tree structure node. For this instance returns null.
        /// </summary>
        /// <value>null; root does not have a name.</value>
        public override string Name
        {
			get 
			{
                return null;
            }
        }

        /// <summary>
        /// Gets the image of the project tree structure node. For this instance returns null.
        /// </summary>
        /// <value>null; root does not have an icon.</value>
        public override string Image
        {
			get
			{
                return null;
			}
        }

        /// <summary>
        /// Gets a list of the TabItem used to describe the project tree structure node. For this instance returns null.
        /// </summary>
        /// <returns>null; root does not have any tabs.</returns>
        public override TabItemList Tabs
        {
            get
            {
                // Callers must check for null before iterating.
                return null;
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
                if (this._parameters.Count == 0)
                {
                    this._parameters.Add("type", new Parameter("type", Type));
                }
                return this._parameters;
            }
        }
    }
}
