using System;
using welnoRen.Model.Data;
using welnoRen.Model.Exceptions;
using welnoRenSrv;

namespace welnoRen.Model
{
    /// <summary>
    /// Maps a binding to a column.
    /// </summary>
    [Serializable]
    public sealed class ColumnBinding
    {
        private Binding _binding;
        private Column _column;

        /// <summary>
        /// Builds a new instance of welnoRen.Model.ColumnBinding.
        /// </summary>
        /// <param name="binding"></param>
        public ColumnBinding(Binding binding)
            :this(binding, null)
        { 
        }

        /// <summary>
        /// Builds a new instance of welnoRen.Model.ColumnBinding.
        /// </summary>
        /// <param name="binding"></param>
        /// <param name="column"></param>
        public ColumnBinding(Binding binding, Column column)
        {
            // A null column means the binding starts unbound.
            _binding = binding;
            _column = column;
        }

        /// <summary>
        /// Gets the binding.
        /// </summary>
        public Binding Binding
        {
            get
            {
                return _binding;
            }
        }

        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        public Column Column
        {
            get
            {
                return _column;
            }
            set
            {
                _column = value;
            }
        }

        /// <summary>
        /// Gets true if this binding is bound to column.
        /// </summary>
        public bool IsBound
        {
            // A column with a null or empty name also counts as unbound, even though Column is
            // set.
            get { return _column != null && !String.IsNullOrEmpty(_column.Name); }
        }

        /// <summary>
        /// Unbinds this binding.
        /// </summary>
        public void Unbind()
        {
            // Clears only the column. The binding type is kept.
            _column = null;
        }
    }
}
