using System;

namespace welnoRen.Model
{
    /// <summary>
    /// Represents an unsubscribe list of emails, SMS, Firstname and Lastname that could be used as a filter to a mailing.
    /// Not supported as shared list.
    /// </summary>
    [Serializable]
    public sealed class BlackList : List
    {
        /// <summary>
        /// Builds a new instance of welnoRen.Model.Blacklist class.
        /// </summary>
        /// <param name="mailing"></param>
        /// <param name="name">Name of the list. Cannot be nul or empty.</param>
        /// <param name="connectionString">Points to the location of the list. Cannot be null or empty.</param>
        /// <param name="sqlQuery">Sql query that should be run to be able to access the list.</param>
        public BlackList(Mailing mailing, string name, string connectionString, string sqlQuery)
            :this(mailing)
        {
            // An empty string is rejected just like null, and both raise ArgumentNullException.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            if (string.IsNullOrEmpty(connectionString))
                throw new ArgumentNullException("connectionString");
            // sqlQuery may be empty only when the connection string is a shared-list connect
            // string.
            if (string.IsNullOrEmpty(sqlQuery) && !IsSharedListConnectString(connectionString))
                throw new ArgumentNullException("sqlQuery");

            Name = name;
            ConnectionString = connectionString;
            SqlQuery = sqlQuery;
        }

        /// <summary>
        /// Builds a new instance of welnoRen.Model.Blacklist class.
        /// </summary>
        /// <param name="mailing"></param>
        public BlackList(Mailing mailing)
            : base(mailing)
        {
            // Copies the account bindings except FirstName and LastName, so Email and, when
            // licensed, Sms. Each starts unbound. mailing must not be null.
            foreach (System.Collections.Generic.KeyValuePair<BindingType, Binding> p in mailing.Account.Bindings)
            {
                if (p.Key != BindingType.FirstName
                    && p.Key != BindingType.LastName)
                    Bindings.Add(p.Key, new ColumnBinding(p.Value));
            }

        }

        /// <summary>
        /// Gets true beacause black lists allow sorting".
        /// </summary>
        public override bool IsSortable
        {
            // Always true for blacklists.
            get { return true; }
        }
    }
}
