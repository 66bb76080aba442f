/*
 * Records one failure as an immutable triple: an exception, the integer position it concerned and
 * the value involved, all set once by the constructor and read back through getters.
 */
namespace welnoRen.UI.Web
{
    [System.Serializable]
    public sealed class ListExceptionLogLine
    {
        private readonly System.Exception _exception;
        private readonly int _position;
        private readonly object _value;

        /// <summary>
        /// No argument is checked, so a null ex or value is stored as given.
        /// </summary>
        public ListExceptionLogLine(System.Exception ex, int position, object value)
        {
            this._exception = ex;
            this._position = position;
            this._value = value;
        }

        public System.Exception Ex
        {
            get
            {
                return this._exception;
            }
        }

        public int Position
        {
            get
            {
                return this._position;
            }
        }

        public object Value
        {
            get
            {
                return this._value;
            }
        }

    }
}
