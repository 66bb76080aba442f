using System;
using System.Runtime.Serialization;
using welnoRen.Resources;

namespace welnoRen.Model
{
    /// <summary>
    /// Represents exceiption that can be throws when working with CsvReader.
    /// </summary>
    [Serializable]
    public class CsvReaderException : ApplicationException
    {
        /// <summary>
        /// Build a new instanca of welnoRen.Model.CsvReaderException with a generic message.
        /// </summary>
        public CsvReaderException()
            : this("The CSV Reader encountered an error.")
        { 
        }

        /// <summary>
        /// Build a new instanca of welnoRen.Model.CsvReaderException with a the supplied message.
        /// </summary>
        /// <param name="message"></param>
        public CsvReaderException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Build a new instanca of welnoRen.Model.CsvReaderException with a the supplied message, and a reference to the inner exception that catch the error.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public CsvReaderException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Build a new instanca of welnoRen.Model.CsvReaderException from serialized data.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected CsvReaderException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
