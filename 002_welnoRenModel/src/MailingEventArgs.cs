/*
 * Carries a mailing name and its account name as event data. The constructor accepts them only
 * when both are non-null and non-empty, and the values are then fixed for the life of the object.
 */
using System;
using welnoRen.Model.Exceptions;
using welnoRen.Resources;

namespace welnoRen.Model
{
    public class MailingEventArgs : EventArgs
    {
        private readonly string _mailingName;
        private readonly string _accountName;

        public MailingEventArgs(string mailing, string account)
        {
            // The mailing name is checked before the account name, so when both are invalid the
            // exception names the mailing.
            if (mailing == null)
            {
                throw new ArgumentNullException("mailing");
            }

            if (mailing.Length == 0)
            {
                throw new ArgumentEmptyException("mailing");
            }

            if (account == null)
            {
                throw new ArgumentNullException("account");
            }

            if (account.Length == 0)
            {
                throw new ArgumentEmptyException("account");
            }
            // Assignment happens only after all four checks pass.
            _mailingName = mailing;
            _accountName = account;
        }

        public string AccountName
        {
            get { return _accountName; }
        }

        public string MailingName
        {
            get { return _mailingName; }
        }
    }
}
