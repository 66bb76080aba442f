namespace welnoRen.UI.Web
{
    /// <summary>
    /// Represents a parameter in the project tree structure.
    /// The <see cref="Parameter"/> type can be used to define a data member to store the parameters 
    /// used in a particullar node of the project tree.
    /// </summary>
    public sealed class Parameter
    {
        private readonly string _name;
        private readonly string _value;
        private readonly bool _selection;
        private readonly bool _isPropagatedToChildren;

        /// <summary>
        /// The fields are readonly, so a Parameter never changes after construction.
        /// ProjectTrackingReports relies on this when it puts its parent's instances into its own
        /// dictionary instead of copies.
        /// </summary>
        public Parameter(string name, string value, bool selection, bool isPropagatedToChildren)
        {
            this._name = name;
            this._value = value;
            this._selection = selection;
            this._isPropagatedToChildren = isPropagatedToChildren;
        }

        /// <summary>
        /// IsPropagatedToChildren defaults to false, so only the four-argument form can mark a
        /// parameter for inheritance by child nodes.
        /// </summary>
        public Parameter(string name, string value, bool selection)
            : this(name, value, selection, false)
        {

        }

        /// <summary>
        /// Selection defaults to true, so ProjectItem.Selected compares this parameter with the
        /// request value.
        /// </summary>
        public Parameter(string name, string value)
            : this(name, value, true)
        {
        }

        /// <summary>
        /// Gets the name of the parameter.
        /// </summary>
        /// <value>The name of the parameter.</value>
        public string Name
        {
            get
            {
                return this._name;
            }
        }

        /// <summary>
        /// Gets the value of the parameter.
        /// </summary>
        /// <value>The value of the parameter.</value>
        public string Value
        {
            get
            {
                return this._value;
            }
        }

        /// <summary>
        /// Gets wheater this parameter is part of the url identifying the item.
        /// </summary>
        /// <value>The selection.</value>
        public bool Selection
        {
            get
            {
                return this._selection;
            }
        }

        /// <summary>
        /// Gets wheater if this parameter is propagated to child items.
        /// </summary>
        /// <value>true if this instance is inherited; otherwise, false.</value>
        public bool IsPropagatedToChildren
        {
            get
            {
                return this._isPropagatedToChildren;
            }
        }

    }
}
