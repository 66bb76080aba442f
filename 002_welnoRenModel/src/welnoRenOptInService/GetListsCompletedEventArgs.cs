/*
 * Passes the outcome of a finished asynchronous call to its handler and exposes the first returned
 * value as an array of List items.
 */
namespace welnoRen.Model.welnoRenOptInService
{
    public class GetListsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal GetListsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public List[] Result
        {
            get
            {
                // Runs before the cast, so an error or cancellation surfaces as an exception
                // instead of an array.
                this.RaiseExceptionIfNecessary();
                return ((List[])(this.results[0]));
            }
        }
    }
}
