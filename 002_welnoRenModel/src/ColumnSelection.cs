using welnoRen.Model.Data;

namespace welnoRen.Model
{
    /// <summary>
    /// Represents a selection relative to a column.
    /// think a column with a checkbox near, or a tree item with a check box.
    /// </summary>
    public sealed class ColumnSelection
    {
        private readonly Column _column;
        private bool _selected;
        private readonly bool _mandatory;

        /// <summary>
        /// The mandatory flag is fixed for the lifetime of the selection.
        /// </summary>
        internal ColumnSelection(Column column, bool selected, bool mandatory)
        {
            _column = column;
            _selected = selected;
            _mandatory = mandatory;
        }

        /// <summary>
        /// Gets column involved in this selection.
        /// </summary>
        public Column Column
        {
            get
            {
                return _column;
            }
        }

        /// <summary>
        /// Gets or sets true if Column is selected..
        /// </summary>
        public bool Selected
        {
            get
            {
                // A mandatory column always reads as selected, and the setter ignores it. The
                // stored flag is left untouched.
                if (_mandatory)
                    return _mandatory;
                return _selected;
            }
            set
            {
                if (!_mandatory)
                    _selected = value;
            }
        }

        /// <summary>
        /// True if Column is mandatory, false otherwise.
        /// </summary>
        public bool Mandatory
        {
            get 
            {
                return _mandatory;
            }
        }
    }
}
