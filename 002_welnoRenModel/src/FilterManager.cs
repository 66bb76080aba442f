using System;
using System.Collections.Generic;
using System.Xml;
using welnoRenSrv;

namespace welnoRen.Model
{
    /// <summary>
    /// Manges filters applied to a list.
    /// </summary>
    [Serializable]
    public class FilterManager
    {
        internal const string FilteringNode = "Filtering";
        private const string EnabledAttribute = "enabled";
        private const string OperatorAttribute = "operator";

        private bool _enabled;
        private OperatorValue _operatorValue;
        private IList<Filter> _filters;

        /// <summary>
        /// Creates a new instance of welnoRen.Model.FilterManager.
        /// </summary>
        internal FilterManager()
        {
            // Defaults: filtering disabled, Or operator, no filters.
            _enabled = false;
            _operatorValue = OperatorValue.Or;
            _filters = new List<Filter>();
        }

        /// <summary>
        /// Gets or sets a value indicating whether filtering must be taken into account.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the operator to use whith filters.  And means all filters, Or means any of filters.
        /// </summary>
        public OperatorValue Operator
        {
            get
            {
                return _operatorValue;
            }
            set
            {
                _operatorValue = value;
            }
        }

        /// <summary>
        /// Gets filters of this filter manager.
        /// </summary>
        public IList<Filter> Filters
        {
            get
            {
                return _filters;
            }
        }

        internal bool Load(XmlNode node)
        {
            XmlElement el = node as XmlElement;
            if (el == null)
                return false;

            // A missing attribute keeps the current value rather than resetting it to the default.
            if (el.HasAttribute(EnabledAttribute))
                _enabled = String.Compare(el.GetAttribute(EnabledAttribute), "yes", true) == 0;
            if (el.HasAttribute(OperatorAttribute))
                _operatorValue = (OperatorValue)(String.Compare(el.GetAttribute(OperatorAttribute), "and", true) == 0 ? 0 : 1);
            // Replaces all previous filters. Child elements that fail Filter.Load are skipped
            // without error.
            _filters = new List<Filter>();
            foreach (XmlNode child in el.ChildNodes)
            {
                if (child is XmlElement)
                {
                    Filter f = new Filter();
                    if (f.Load(child))
                        _filters.Add(f);
                }
            }
            return true;
        }

        internal void Save(XmlElement parent)
        {
            XmlHelper xhelp = new XmlHelper(parent);
            XmlElement current = xhelp.Rebuild(FilteringNode) as XmlElement;
            // Both attributes are always written, so reloading restores them.
            current.SetAttribute(EnabledAttribute, Enabled ? "yes" : "no");
            current.SetAttribute(OperatorAttribute, Operator == OperatorValue.And ? "and" : "or");
            // Filters are saved in list order, and Load reads them back in that order.
            foreach (Filter f in Filters)
            {
                f.Save(current);        
            }
        }
    }
}
