/*
 * Passes the outcome of a finished asynchronous call to its handler and exposes the first returned
 * value as an XML node.
 */
namespace welnoRen.Model.welnoRenOptInService
{
    public class GetListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal GetListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public System.Xml.XmlNode Result
        {
            get
            {
                // Throws the call's error, or reports a cancellation, so that a failed call never
                // yields a node.
                this.RaiseExceptionIfNecessary();
                return ((System.Xml.XmlNode)(this.results[0]));
            }
        }
    }
}
