namespace welnoRen.UI.Web
{
    /// <summary>
    /// Represents the project tracking data node of the project tree structure.
    /// </summary>
    public class ProjectTrackingData : ProjectItem
    {
        /// <param name="parent">A <see cref="ProjectItem"/> that represents the parent of the project tree structure node.</param>
        /// <summary>
        /// Initializes a new instance of the ProjectTrackingData class.
        /// </summary>
        public ProjectTrackingData(ProjectItem parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Gets a list of the TabItem used to describe the project tree structure node.
        /// </summary>
        /// <returns>a TabItemList instance with tabs of the project tree structure node.</returns>
        public override TabItemList Tabs
        {
            get
            {
                // ProjectTracking adds this node only when tracking is active and the
                // RecordRowData flag is clear. The tab ids 'general', 'statisticsopens' and
                // 'statisticsclicks' are the same ones ProjectTrackingReports uses.
                return new TabItemList
                {
                    GetTabItem("statisticsdata.aspx", "general", "TrackingDataDeliveries"),
                    GetTabItem("statisticsdataopens.aspx", "statisticsopens", "TrackingDataOpens"),
                    GetTabItem("statisticsdataclicks.aspx", "statisticsclicks", "TrackingDataClicks"),
                 };
            }
        }

        /// <summary>
        /// Gets the type of the project tree structure node: statisticsdata.
        /// </summary>
        /// <value>The type of the project tree structure node: statisticsdata.</value>
        public override string Type
        {
            get
            {
                return ProjectItemManager.ProjectTrackingDataType;
            }
        }

        /// <summary>
        /// Gets the name of the project tree structure node: statisticsdata.
        /// </summary>
        /// <value>The name of the project tree structure node.</value>
        public override string Name
        {
            get
            {
                return welnoRen.Resources.Resource.GetString("TreeTrackingData");
            }
        }

        /// <summary>
        /// Gets the image of the project tracking data node.
        /// </summary>
        /// <value>The image of the project tracking data node.</value>
        public override string Image
        {
            get
            {
                return Constants.Image.TrackingDataIcon;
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
                // Only the type parameter. Unlike ProjectTrackingReports, this node takes nothing
                // from its parent.
                if (this._parameters.Count == 0)
                {
                    this._parameters.Add("type", new Parameter("type", Type));
                }
                return this._parameters;
            }
        }

    }
}
