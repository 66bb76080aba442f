using System;
using System.Collections.Generic;

namespace welnoRen.Model
{
    /// <summary>
    /// Represents a list with up/down moveable items.
    /// </summary>
    [Serializable]
    public class MoveableList<T> : List<T>
    {
        #region Constructors
        /// <summary>
        /// Initializes an instance of a MoveableList object.
        /// </summary>
        public MoveableList() : base()
        { }
        /// <summary>
        /// Initializes an instance of a MoveableList object
        /// that has the specified initial capacity.
        /// </summary>
        public MoveableList(Int32 capacity) : base(capacity)
        { }
        #endregion

        #region Methods
        /// <summary>
        /// Move up the element specified by index.
        /// </summary>
        /// <param name="index">A zero-based index.</param>
        public void MoveUp(Int32 index)
        {
            // An index of 0 or lower is ignored. An index at or past Count throws on access.
            if (index > 0 && Count > 1)
            {
                T item = this[index];
                RemoveAt(index);
                Insert(index - 1, item);
            }
        }
        /// <summary>
        /// Move down the element specified by index.
        /// </summary>
        /// <param name="index">A zero-based index.</param>
        public void MoveDown(Int32 index)
        {
            // The last index is ignored, but a negative index is not checked.
            if (index < Count - 1 && Count > 1)
            {
                T item = this[index];
                RemoveAt(index);
                Insert(index + 1, item);
            }
        }
        #endregion
    }
}
