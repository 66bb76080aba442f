namespace welnoRen.UI.Web
{
    /// <summary>
    /// Represents the project tracking node of the project tree structure.
    /// The <see cref="ProjectTracking"/> usually defines the parameters and options used to 
    /// view the tracking information about the mailing being managed on the portal.
    /// </summary>
    public class ProjectTracking : ProjectItem
    {
        public const string FromKey = "From";
        public const string ToKey = "To";

        private welnoRen.Model.MailingInfos _infos;

        private readonly string _filterBagSessionKey;
        private readonly bool _trackingActivated;
        private readonly bool _statisticsActivated;

        /// <param name="parent">A <see cref="ProjectItem"/> that represents the parent of the project tree structure node.</param>
        /// <summary>
        /// Initializes a new instance of the ProjectTracking class.
        /// </summary>
        public ProjectTracking(ProjectItem parent)
            : base(parent)
        {
            // Order matters here. Tracking counts as active only when statistics are recorded and
            // the mode is known. The reports node is added whenever tracking is active, the data
            // node only when the RecordRowData flag is clear.
            this._statisticsActivated = this.Infos.RecordMessagesStatistics;
            this._trackingActivated = this._statisticsActivated && (this.Infos.TrackingMode != welnoRen.Model.TrackingMode.Unknown);
            // One session entry per mailing. For example, mailing ID 42 uses 'filterBag42', so the
            // filters of different mailings kept in one session stay apart.
            this._filterBagSessionKey = "filterBag" + Common.GetCurrentMailing().ID;
            if (_trackingActivated)
            {
                this._children.Add(new ProjectTrackingReports(this));
                if ((this.Infos.TrackingMode & welnoRen.Model.TrackingMode.RecordRowData) == 0)
                {
                    _children.Add(new ProjectTrackingData(this));
                }
            }
        }
        
        /// <summary>
        /// Gets the type of the project tree structure node: statistics.
        /// </summary>
        /// <value>The type of the project tree structure node: statistics.</value>
        public override string Type
        {
            get
            {
                return ProjectItemManager.ProjectTrackingType;
            }
        }

        /// <summary>
        /// Gets the name of the project tree structure node: statistics.
        /// </summary>
        /// <value>The name of the project tree structure node.</value>
        public override string Name
        {
            get
            {
                return welnoRen.Resources.Resource.GetString("TreeTracking");
            }
        }

        /// <summary>
        /// Gets the image of the project tracking node.
        /// </summary>
        /// <value>The image of the project tracking node.</value>
        public override string Image
        {
            get
            {
                return Constants.Image.TrackingIcon;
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
                // Exactly one tab, and its id is 'general' either way. Only the page and the label
                // change with the statistics setting.
                return new TabItemList
                {
                    _statisticsActivated ?
                        GetTabItem("statistics.aspx", "general", "TrackingDashboard")
                        : GetTabItem("statisticsdisabled.aspx", "general", "TrackingGeneral"),
                };
            }
        }

        /// <summary>
        /// Sets the filter used in the tracking page.
        /// </summary>
        /// <value>The Filter used in the tracking page.</value>
		public welnoRen.Model.Tracking.Filtering.Filter Filter
        {
            set
            {
                // Reading FilterBag creates and stores an empty bag if none exists. The changed
                // bag is then written back under the same key.
                TrackingFilterBag filterBag = this.FilterBag;

                filterBag.SaveFilter(value);

                this.FilterBag = filterBag;
            }
        }

        /// <summary>
        /// Gets or sets the FilterBag that holds the Filter used in the tracking page and the current ProjectTreeStructure.
        /// </summary>
        /// <value>The filter bag used to hold the information in the tracking page.</value>
        public TrackingFilterBag FilterBag
        {
            get
            {
                // Never returns null: a missing entry is created and stored. A stored object of
                // another type throws InvalidCastException on the cast.
                object o = Session[this._filterBagSessionKey];
                if(o == null)
                {
                    Session[this._filterBagSessionKey] = o = new TrackingFilterBag();
                }
				return (TrackingFilterBag) o;
            }
            set
            {
                // Null removes the entry, so the next read starts a fresh empty bag.
                if (value == null)
                {
                    Session.Remove(this._filterBagSessionKey);
                }
                else
                {
                    Session[this._filterBagSessionKey] = value;
                }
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

        /// <summary>
        /// Gets the current welnoRen.Model.MailingInfos object.
        /// </summary>
        /// <value>The current welnoRen.Model.MailingInfos object.</value>
        public welnoRen.Model.MailingInfos Infos
        {
            get
            {
                // Read from the current mailing on first use and kept for this instance.
                if (this._infos == null)
                {
                    this._infos = Common.GetCurrentMailing().Infos;
                }
                return this._infos;
            }
        }

    }
}
