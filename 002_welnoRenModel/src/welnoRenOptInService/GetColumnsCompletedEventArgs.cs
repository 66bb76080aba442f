/*
 * Passes the outcome of a finished asynchronous call to its handler and exposes the first returned
 * value as a string array.
 */
namespace welnoRen.Model.welnoRenOptInService
{
    public class GetColumnsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal GetColumnsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public string[] Result
        {
            get
            {
                // Throws the call's error, or reports a cancellation, before any result is read.
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }
}
