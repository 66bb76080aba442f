/*
 * Adds and removes columns in the database table behind a mailing list by running ALTER TABLE
 * statements over an ADO connection. Both paths take table and column quoting from a QueryInfo
 * that is fetched once per factory. They close the list through the mailing's list manager, open a
 * connection from the list's connection string, and close and release that COM connection at the
 * end. Index handling expects an index to carry the same name as its column, which is why
 * DropIndex is given the column name. Deleting a column also unbinds it and removes filters that
 * refer to it, plus message rules when asked. The mailing is saved when anything was removed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using welnoRen.Model.Data;

namespace welnoRen.Model
{
	public sealed class ColumnFactory
	{
		private const int options = 129;
		/// <summary>
		/// The size used for text columns when the caller gives none, which produces VARCHAR(50).
		/// </summary>
		private const int TextColumnDefaultSize = 50;

		private readonly List _list;
		private readonly Mailing _mailing;
        private QueryInfo _queryInfo;

		public ColumnFactory(List list, Mailing mailing)
		{
			if (list == null)
				throw new ArgumentNullException("list");
			if (mailing == null)
				throw new ArgumentNullException("mailing");

			_list = list;
			_mailing = mailing;
		}

		public QueryInfo QueryInfo
		{
			get
			{
				// Fetched on first use and cached, so later changes to the list's connection
				// string or query are not seen by this factory.
				if (_queryInfo == null)
					_queryInfo = _mailing.DatabaseManager.GetQueryInfo(_list.ConnectionString, _list.SqlQuery);

			    return _queryInfo;
			}
		}

		public void CreateColumn(string name, ColumnDataType type)
		{
			this.CreateColumn(name, type, ColumnIndexation.No, false, false);
		}

		public void CreateColumn(string name, ColumnDataType type, ColumnIndexation index, bool primaryKey, bool required)
		{
			this.CreateColumn(name, type, TextColumnDefaultSize, index, primaryKey, required);
		}

		public void CreateColumn(string name, ColumnDataType type, int size, ColumnIndexation index, bool primaryKey, bool required)
		{
            bool columnAdded = false;
			string constraint = null;

			// PRIMARY KEY takes precedence when both flags are set. With neither flag, constraint
			// stays null and string.Format writes nothing for it, giving for example "ALTER TABLE
			// <table> ADD <column> INT ".
			if (primaryKey)
				constraint = "PRIMARY KEY";
			else if (required)
				constraint = "NOT NULL";

			string columnType = GetSqlType(type, size);
			string uniqueTableName = this.QueryInfo.GetUniqueTableName();
			string actualTableName = this.QueryInfo.GetQuotedValue(uniqueTableName);
			string actualColumnName = this.QueryInfo.GetQuotedValue(name);

			string sqlstmt = string.Format("ALTER TABLE {0} ADD {1} {2} {3}", actualTableName, actualColumnName, columnType, constraint);

			ADODB.ConnectionClass connection = new ADODB.ConnectionClass();
			object recordsAffected;
			try
			{
				_mailing.ListManager.CloseList(_list);

				connection.Open(Common.GetFullConnectionString(_list.ConnectionString, _mailing), null, null, -1);
				// Before a primary key is added, any index named like the column is dropped;
				// DropIndex ignores the failure when no such index exists.
				if (primaryKey)
					DropIndex(connection, actualTableName, actualColumnName);

				connection.Execute(sqlstmt, out recordsAffected, options);
                columnAdded = true;

				if (index != ColumnIndexation.No)
				{
					// The index is named after the column. WithoutDuplicates gives CREATE UNIQUE
					// INDEX, and any other non-No value gives a plain CREATE INDEX.
					sqlstmt = string.Format("CREATE {0} INDEX {1} ON {2} ({1})", index == ColumnIndexation.WithoutDuplicates ? "UNIQUE" : "", actualColumnName, actualTableName);
					connection.Execute(sqlstmt, out recordsAffected, options);
				}

				return;
			}
			catch (COMException)
			{
                // Rollback happens only when the column was already added, meaning the index step
                // failed. In that case the index and the column are dropped before the error is
                // rethrown. Only a COMException triggers this.
                if (columnAdded)
                {
                    DropIndex(connection, actualTableName, actualColumnName);

                    sqlstmt = string.Format("ALTER TABLE {0} DROP COLUMN {1}", actualTableName, actualColumnName);
                    connection.Execute(sqlstmt, out recordsAffected, options);
                }

				throw;
			}
			finally
			{
				// Runs on both success and failure, so the connection does not stay open and its
				// COM reference is released.
				if (connection.State != (int) ADODB.ObjectStateEnum.adStateClosed)
					connection.Close();
				if (Marshal.IsComObject(connection)) Marshal.ReleaseComObject(connection);
			}
		}

		public void DeleteColumn(string name, bool deleteRules)
		{
			bool saveMailing = false;

			// A null or empty name does nothing.
			if (string.IsNullOrEmpty(name))
				return;

			ColumnBindingDictionary bindings = new ColumnBindingDictionary();
			try
			{
				// Bindings to the column are removed first and the list is validated. If
				// validation rejects the result, each removed binding is pointed back at the
				// column, or at null when the list no longer has it. The error is then rethrown
				// before any schema change.
				bindings = _list.Bindings.Unbind(name);
				_list.Validate();
			}
			catch (welnoRen.Model.Exceptions.ColumnBindingException)
			{
				foreach(ColumnBinding binding in bindings.Values)
				{
					_list.Bindings[binding.Binding.Type].Column = _list.Columns.ContainsKey(name) ? _list.Columns[name] : null;
				}
				throw;
			}

			ADODB.ConnectionClass connection = new ADODB.ConnectionClass();
			try
			{
				string actualTableName = this.QueryInfo.GetQuotedValue(this.QueryInfo.GetUniqueTableName());
				string actualColumnName = this.QueryInfo.GetQuotedValue(name);
				string sqlstmt = string.Format("ALTER TABLE {0} DROP COLUMN {1}", actualTableName, actualColumnName);

				_mailing.ListManager.CloseList(_list);

				connection.Open(Common.GetFullConnectionString(_list.ConnectionString, _mailing), null, null, -1);

				bool columnDropped = false;
				try
				{
					object recordsAffected;
					try
					{
						// On a COMException, the index named like the column is dropped and the
						// DROP COLUMN statement is retried once; a second failure propagates.
						connection.Execute(sqlstmt, out recordsAffected, options);
                        columnDropped = true;
					}
					catch (COMException)
					{
						DropIndex(connection, actualTableName, actualColumnName);
						connection.Execute(sqlstmt, out recordsAffected, options);
                        columnDropped = true;
					}
				}
				finally
				{
                    // Filters, and rules when deleteRules is set, are removed only once the column
                    // is actually gone.
                    if (columnDropped)
					{
						DeleteAttachedFilters(name, ref saveMailing);
						if (deleteRules)
							DeleteAttachedRules(name, ref saveMailing);
					}
				}
			}
			finally
			{
				if (connection.State != (int) ADODB.ObjectStateEnum.adStateClosed)
				{
					connection.Close();
					if (Marshal.IsComObject(connection)) Marshal.ReleaseComObject(connection);
				}
			}
			// The mailing is saved after the connection is closed, and only when a filter or rule
			// was removed.
			if (saveMailing)
				_mailing.Save();
		}

		private void DeleteAttachedFilters(string columnName, ref bool saveMailing)
		{
			IList<Filter> list = _list.Filtering.Filters;

			// The loop walks backwards so RemoveAt does not shift entries not yet visited. Filter
			// names are matched to the column name ignoring case.
			for (int i = list.Count - 1 ; i >= 0 ; i--)
			{
				if (string.Compare(list[i].Name, columnName, true) == 0)
				{
					list.RemoveAt(i);
					if (!saveMailing) saveMailing = true;
				}
			}

			// Filtering is turned off whenever no filters remain, including when the list was
			// already empty.
			if (list.Count == 0)
				_list.Filtering.Enabled = false;
		}

		private void DeleteAttachedRules(string columnName, ref bool saveMailing)
		{
			IncomingRuleCollection incomingRules = _list.GetUnderlyingMessageRules(
				_mailing, columnName);

			if (incomingRules.Count > 0)
			{
				foreach (IncomingRule rule in incomingRules)
					_mailing.MessageProcessor.IncomingRules.Remove(rule);

				if (!saveMailing)
					saveMailing = true;
			}
		}

		/// <summary>
		/// COM errors are swallowed, so dropping an index that does not exist causes no error for
		/// callers.
		/// </summary>
		private static void DropIndex(ADODB._Connection connection, string table, string index)
		{
			object recordsAffected;
			try
			{
				connection.Execute(string.Format("DROP INDEX {0} ON {1}", index, table), out recordsAffected, options);
			}
			catch (COMException)
			{}
		}

		/// <summary>
		/// Maps each data type to a Jet/Access SQL type name. Size matters only for Text: Text with
		/// 80 gives VARCHAR(80). A type not listed yields null, and a negative size throws even for
		/// types that ignore it.
		/// </summary>
		private static string GetSqlType(ColumnDataType type, int size)
		{
			if (size < 0)
				throw new ArgumentException("size");

			string columnType = null;
			switch (type)
			{
				case ColumnDataType.Text:
					columnType = string.Format("VARCHAR({0})", size);
					break;
				case ColumnDataType.Memo:
					columnType = "MEMO";
					break;
				case ColumnDataType.DateTime:
					columnType = "DATETIME";
					break;
				case ColumnDataType.Byte:
					columnType = "BYTE";
					break;
				case ColumnDataType.SmallInteger:
					columnType = "SMALLINT";
					break;
				case ColumnDataType.Integer:
					columnType = "INT";
					break;
				case ColumnDataType.LongInteger:
					columnType = "LONG";
					break;
				case ColumnDataType.Single:
					columnType = "SINGLE";
					break;
				case ColumnDataType.Double:
					columnType = "DOUBLE";
					break;
				case ColumnDataType.Guid:
					columnType = "GUID";
					break;
				case ColumnDataType.Currency:
					columnType = "CURRENCY";
					break;
				case ColumnDataType.AutoNumber:
					columnType = "AUTOINCREMENT";
					break;
				case ColumnDataType.Boolean:
					columnType = "YESNO";
					break;
			}

			return columnType;
		}
	}
}
