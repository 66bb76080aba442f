using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using welnoRen.Common;
using welnoRen.Resources;
using ActivePlus.Web.Controls;

namespace welnoRen.UI.Web.Controls
{
    /// <summary>
    /// A CheckBox that appends the <see cref="welnoRen.UI.Web.Javascript.SelectAllCheckBoxScriptfile"/>
    /// to the document, and uses the functions defined there to handle the batch selection feature.
    /// </summary>
    public class SelectAllCheckBox : ActivePlus.Web.Controls.SelectAllCheckBox
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectAllCheckBox"/> class.
        /// </summary>
        public SelectAllCheckBox()
            : base()
        {
        }

        /// <summary>
        /// Binds a data source to the invoked server control and all its child controls.
        /// </summary>
        public override void DataBind()
        {
            // The checkbox is expected to sit in a Repeater header or footer item, whose naming
            // container is the Repeater.
            Control nc = NamingContainer;
            if (nc != null)
            {
                Repeater list = (nc.NamingContainer as Repeater);
                if (list != null)
                {
                    ICollection c = (list.DataSource as ICollection);
                    if (c != null)
                    {
                        // Hidden when the bound collection is empty; left as it is when the data
                        // source is not an ICollection.
                        Visible = c.Count > 0;
                    }
                }
            }
            base.DataBind();
        }

        //--

        /// <summary>
        /// Gets or sets the tooltip for the select-all checkbox.
        /// </summary>
        /// <value>
        /// The tooltip for the select-all checkbox.
        /// </value>
        public override string ToolTip
        {
            get { return Resource.GetString("SelectAll"); }
            // The tooltip is always the localized "SelectAll" text and assigned values are
            // ignored.
            set { /* Do nothing here... */ }
        }
        /// <summary>
        /// Gets the list of selected positions.
        /// </summary>
        /// <value>
        /// The list of selected positions.
        /// </value>
        public ArrayList SelectedPositions
        {
            get
            {
                // Returns the same list as SelectedValues, so the sort below also reorders that
                // list.
                ArrayList pos = SelectedValues;
                if (SelectedValues.Count > 0)
                {
                    foreach (object o in SelectedValues)
                    {
                        int i;
                        if (!int.TryParse(o.ToString(), out i))
                            throw new ApplicationException("SelectedPositions property must contain only int values.");
                    }
                }
                // Sorted in descending order so that callers removing items by position keep the
                // lower indexes valid.
                pos.Sort(new PositionComparer()); pos.Reverse();
                return pos;
            }
        }

        private class PositionComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                return int.Parse(x.ToString()).CompareTo(int.Parse(y.ToString()));
            }
        }
    }
}
