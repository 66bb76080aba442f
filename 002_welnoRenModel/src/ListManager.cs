using System;
using System.Collections.Generic;

namespace welnoRen.Model
{
	/// <summary>
	/// A collection of <see cref="Recordset"/> references in this <see cref="Mailing"/> instance.
	/// </summary>
	public sealed class ListManager : IDisposable
	{
		#region Private fields
		private readonly Mailing _mailing;
		private readonly IDictionary<string, Recordset> _lists;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ListManager"/> class.
		/// </summary>
		/// <param name="mailing">A <see cref="Mailing"/> reference to owning mailing.</param>
		public ListManager(Mailing mailing)
		{
			if (mailing == null)
			{
				throw new ArgumentNullException("mailing");
			}

			_lists = new Dictionary<string, Recordset>();
			_mailing = mailing;
		}

		#region Public methods
		/// <summary>
		/// Gets the <see cref="Recordset"/> for a specified <see cref="List"/>.
		/// </summary>
		/// <param name="mlgLst">A <see cref="List"/> object to get <see cref="Recordset"/> from.</param>
		/// <returns>An existing or a newly created <see cref="Recordset"/> object for specified list.</returns>
		public Recordset GetMilList(List mlgLst)
		{
			return GetMilList(mlgLst, false);
		}

		/// <summary>
		/// Gets the <see cref="Recordset"/> for a specified <see cref="List"/>, optionally refreshing the schema.
		/// </summary>
		/// <param name="list">A <see cref="List"/> object to get <see cref="Recordset"/> from.</param>
		/// <param name="refreshSchema">If <see langword="true"/>, the schema of the underling query will be refreshed.</param>
		/// <returns>An existing or a newly created <see cref="Recordset"/> object for specified list.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="list"/> is <see langword="null"/>.</exception>
		public Recordset GetMilList(List list, bool refreshSchema)
		{
			if (list == null)
			{
				throw new ArgumentNullException("list");
			}

			// Blacklists and script-driven receiver lists always get a fresh record set that is
			// never cached or stamped with an access time. Any other list type that is not a
			// ReceiversList makes this cast throw.
			if (list is BlackList || ((ReceiversList)list).UseScript)
			{
				return new Recordset(list, _mailing, refreshSchema);
			}

			string key = Recordset.GetKey(list, _mailing);
			Recordset lst;

			// The key comes from the list and mailing, so two lists with the same source share one
			// cached record set.
			if (!_lists.ContainsKey(key))
			{
				lst = new Recordset(list, _mailing, refreshSchema);
				// A record set over a non-cacheable source is still returned, but it is not
				// tracked here, so the caller owns it and must close it.
				if (IsListCacheable(list.ConnectionString))
				{
					_lists.Add(key, lst);
				}
			}
			else
			{
				lst = _lists[key];
			}

			// The access time is refreshed on every hit so that RemoveOldLists measures idle time
			// from the last request, not from creation.
			lst.LastAccess = DateTime.Now;
			return lst;
		}

		/// <summary>
		/// Gets the <see cref="Recordset"/> for a connection string and a query.
		/// </summary>
		/// <param name="connectionString">The connection string to execute the query.</param>
		/// <param name="sqlQuery">The text of the query or table to open.</param>
		/// <returns>An existing or a newly created <see cref="Recordset"/> object.</returns>
		/// <exception cref="ArgumentException">No connection string has been supplied.</exception>
		public Recordset GetAdoList(string connectionString, string sqlQuery)
		{
			return GetAdoList(connectionString, sqlQuery, false);
		}

		private Recordset GetAdoList(string connectionString, string sqlQuery, bool noCache)
		{
			if (string.IsNullOrEmpty(connectionString))
			{
				throw new ArgumentException("connectionString");
			}

			string key = Recordset.GetKey(connectionString, sqlQuery, "ado");
			Recordset lst;

			// With noCache set, any cached entry for the same key is closed and dropped first, so
			// the caller never sees stale rows from it.
			if (noCache)
			{
				if (_lists.ContainsKey(key))
				{
					Recordset cached = _lists[key];
					CloseList(ref cached);
					RemoveList(key);
				}

				// The uncached record set is not stamped with an access time and is not tracked,
				// so closing it is the caller's job.
				return new Recordset(connectionString, sqlQuery, _mailing);
			}

			bool isListCacheable = IsListCacheable(connectionString);
			// A non-cacheable source always gets a new record set, even when an entry under the
			// same key already exists.
			if (!_lists.ContainsKey(key) || !isListCacheable)
			{
				lst = new Recordset(connectionString, sqlQuery, _mailing);
				if (isListCacheable)
				{
					_lists.Add(key, lst);
				}
			}
			else
			{
				lst = _lists[key];
			}

			lst.LastAccess = DateTime.Now;
			return lst;
		}

		/// <summary>
		/// Closes a specified <see cref="List"/>.
		/// </summary>
		/// <param name="mlgLst">A <see cref="List"/> object to close.</param>
		public void CloseList(List mlgLst)
		{
			if (mlgLst == null)
			{
				return;
			}

			// This may open and cache a record set only to close it again at once when nothing was
			// cached for the list.
			Recordset isLst = GetMilList(mlgLst);
			CloseList(ref isLst);
		}

		/// <summary>
		/// Closes a specified <see cref="Recordset"/> object.
		/// </summary>
		/// <param name="lst">A <see cref="Recordset"/> object to close</param>
		public void CloseList(ref Recordset lst)
		{
			if (lst == null)
			{
				return;
			}

			// The cache entry is removed before closing, so a Close that throws still leaves no
			// closed record set behind in the cache.
			RemoveList(lst.Key);
			lst.Close();
			// The caller's reference is cleared through ref so the closed record set cannot be
			// reused by mistake.
			lst = null;
		}

		/// <summary>
		/// Re-query a specified <see cref="List"/>.
		/// </summary>
		/// <param name="mlgLst">A <see cref="List"/> object to refresh.</param>
		/// <returns>An existing or a newly created <see cref="Recordset"/> object.</returns>
		public Recordset RefreshList(List mlgLst)
		{
			return RefreshList(mlgLst, false);
		}

		/// <summary>
		/// Re-query a specified <see cref="List"/>, optionally refreshing the schema.
		/// </summary>
		/// <param name="mlgLst">A <see cref="List"/> object to refresh.</param>
		/// <param name="refreshSchema">If <see langword="true"/>, the schema of the underling query will be refreshed.</param>
		/// <returns>An existing or a newly created <see cref="Recordset"/> object.</returns>
		public Recordset RefreshList(List mlgLst, bool refreshSchema)
		{
			// Closing first drops the cached entry, so the following GetMilList always builds a
			// new record set and the query runs again.
			CloseList(mlgLst);
			return GetMilList(mlgLst, refreshSchema);
		}

		/// <summary>
		/// Closes all lists.
		/// </summary>
		public void Dispose()
		{
			if (_lists == null || _lists.Values.Count == 0)
			{
				return;
			}

			foreach (Recordset lst in _lists.Values)
			{
				lst.Close();
			}

			// Record sets handed out earlier still hold references, but they are closed and no
			// longer tracked.
			_lists.Clear();
		}
		#endregion

		#region Internal methods
		/// <summary>
		/// Closes every cached record set that has been idle for 15 minutes or more since its last
		/// access. Example: last access 10:00, checked at 10:15, it is closed.
		/// </summary>
		internal void RemoveOldLists()
		{
			DateTime now = DateTime.Now;
			if (_lists.Count > 0)
			{
				// collect items to be removed (the dictionary can't change while enumerated)
				List<string> removeItems = new List<string>();
				foreach (KeyValuePair<string, Recordset> field in _lists)
				{
					// The comparison is inclusive, so exactly 15 idle minutes already counts as
					// expired.
					if (now.Subtract(field.Value.LastAccess).TotalMinutes >= 15)
					{
						removeItems.Add(field.Key);
					}
				}

				// remove them
				for (int i = 0; i < removeItems.Count; i++)
				{
					Recordset lst = _lists[removeItems[i]];
					// CloseList also removes the key, which is why the keys were collected first
					// instead of removing during the enumeration.
					CloseList(ref lst);
				}
			}
		}
		#endregion

		#region Private methods
		private void RemoveList(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return;
			}

			if (_lists.ContainsKey(key))
			{
				_lists.Remove(key);
			}
		}

		private static bool IsListCacheable(string connectionString)
		{
			/* don't save txt/csv datasources in cache (try to ensure that the datasource mught be open and continously updated)
			* we need to check the "Extended Properties" and "Extensions" properties of the connect string.
			*/
            if (string.IsNullOrEmpty(connectionString))
            {
                // With no connection string there is no file source to protect, so the list is
                // treated as cacheable.
                return true;
            }

            System.Data.Common.DbConnectionStringBuilder connString = new System.Data.Common.DbConnectionStringBuilder();
            connString.ConnectionString = connectionString;

			if (connString.ContainsKey("extended properties"))
			{
				// Only a value that begins with "text" disables caching. Example: "Text;HDR=Yes"
				// is not cached, while "Excel 8.0" is.
				string extendedValue = ((string)connString["extended properties"]).TrimStart();
				if (extendedValue.IndexOf("text", StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					// no caching
					return false;
				}
			}
            else if (connString.ContainsKey("extensions"))
            {
                // The entries are not trimmed, so "txt, csv" matches "txt" but not " csv".
                List<string> extensions = new List<string>(((string)connString["extensions"]).Split(','));
                foreach (string extension in extensions)
                {
                    if (String.Compare(extension, "txt", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return false;
                    }
                    if (String.Compare(extension, "csv", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return false;
                    }
                }
            }

			return true;
		}
		#endregion
	}
}
