namespace welnoRen.UI.Web
{
    /// <summary>
    /// Represents the project tracking reports node of the project tree structure.
    /// </summary>
    public class ProjectTrackingReports : ProjectItem
    {
		/// <param name="parent">A <see cref="ProjectItem"/> that represents the parent of the project tree structure node.</param>
        /// <summary>
        /// Initializes a new instance of the ProjectTrackingReports class.
        /// </summary>
        public ProjectTrackingReports(ProjectItem parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Gets the type of the project tree structure node: statisticsreports.
        /// </summary>
        /// <value>The type of the project tree structure node: statisticsreports.</value>
        public override string Type
        {
            get
            {
                return ProjectItemManager.ProjectTrackingReportsType;
            }
        }

        /// <summary>
        /// Gets the name of the project tree structure node: statisticsreports.
        /// </summary>
        /// <value>The name of the project tree structure node.</value>
        public override string Name
        {
            get
            {
                return welnoRen.Resources.Resource.GetString("TreeTrackingReports");
            }
        }

        /// <summary>
        /// Gets the image of the project tracking reports node.
        /// </summary>
        /// <value>The image of the project tracking reports node.</value>
        public override string Image
        {
            get
            {
                return Constants.Image.TrackingReportsIcon;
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
                    // After its own type, the node copies the parent's parameters marked
                    // IsPropagatedToChildren, sharing the same instances. A propagated parent
                    // parameter keyed 'type' would make Add throw ArgumentException. With
                    // ProjectTracking as parent, whose only parameter is type and is not
                    // propagated, nothing is copied.
                    this._parameters.Add("type", new Parameter("type", Type));
                    foreach (System.Collections.Generic.KeyValuePair<string, Parameter> pair in this.Parent.Parameters)
                    {
                        if (pair.Value.IsPropagatedToChildren)
                        {
                            _parameters.Add(pair.Key, pair.Value);
                        }
                    }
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
                // Same three tab ids as ProjectTrackingData, each pointing at a reports page.
                return new TabItemList
                {
                    GetTabItem("statisticsreports.aspx", "general", "TrackingReportsDeliveries"),
                    GetTabItem("statisticsreportsopens.aspx", "statisticsopens", "TrackingReportsOpens"),
                    GetTabItem("statisticsreportsclicks.aspx", "statisticsclicks", "TrackingReportsClicks"),
                };
            }
        }
    }
}
