using System;
using System.Collections.Generic;
using welnoRen.Model.Collections;
using welnoRen.Model.Data;
using System.Linq;

namespace welnoRen.Model
{
	public sealed class ListColumnDictionary : Dictionary<string, List<ColumnSelection>>
	{
		#region Constructors
		/// <summary>
		/// Keys are list names compared with InvariantCultureIgnoreCase. The empty key holds
		/// selected columns that were not found in any list.
		/// </summary>
		public ListColumnDictionary()
            : base(StringComparer.InvariantCultureIgnoreCase)
		{
		}

		public ListColumnDictionary(int count)
            : base(count, StringComparer.InvariantCultureIgnoreCase)
		{
		}

		#endregion
		
		#region Methods

		public IList<string> GetUniqueList(bool getSelectedOnly)
		{
			var uniqueDict = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);

			foreach (var columnList in this)
			{
				foreach (var columnSelection in columnList.Value)
				{
					// This condition accepts every column unless getSelectedOnly is set, in which
					// case only selected columns are taken.
					if (getSelectedOnly && columnSelection.Selected || !getSelectedOnly)
					{
						if (!uniqueDict.ContainsKey(columnSelection.Column.Name))
							uniqueDict.Add(columnSelection.Column.Name, null);
					}
				}
			}
			
            // The order follows the dictionary keys; it should not be relied on.
            var uniqueList = new string[uniqueDict.Count];
		    uniqueDict.Keys.CopyTo(uniqueList, 0);
		    return uniqueList;
		}

		#endregion

        private string[] FlattenNames
		{
			get
			{
				NotEmptyStringCollection flattenColumns = new NotEmptyStringCollection();
				foreach (KeyValuePair<string, List<ColumnSelection>> columnList in this)
				{
					foreach (ColumnSelection column in columnList.Value)
					{
						// Mandatory columns (the e-mail binding) are left out of the text form,
						// because they are always present anyway.
						if (column.Selected && !column.Mandatory && !flattenColumns.Contains(column.Column.Name))
						{
							flattenColumns.Add(column.Column.Name);
						}
					}
				}
				return flattenColumns.ToArray();
			}
		}

		#region Conversion
		/// <summary>
		/// Updates a <see cref="ListColumnDictionary"/> object from a string.
		/// </summary>
		/// <param name="mailing">The owner message instance.</param>
		/// <param name="columns">The list of columns.</param>
		/// <returns>A <see cref="ListColumnDictionary"/>.</returns>
		internal static ListColumnDictionary GetFromString(Mailing mailing, string columns)
		{
			if (mailing == null)
			{
				throw new ArgumentNullException("mailing");
			}

			IDictionary<string, bool> selects = GetDictionary(columns);
			ListColumnDictionary lists = new ListColumnDictionary(mailing.Receivers.Count);
			foreach (ReceiversList list in mailing.Receivers)
			{
				// This throws when a receivers list has no Email binding or the binding has no
				// column.
				string mailColumn = list.Bindings[BindingType.Email].Column.Name;
				// Lists with duplicate names, compared without case, keep only the first one's
				// columns.
				if (!lists.ContainsKey(list.Name))
				{
					List<ColumnSelection> columnsList = new List<ColumnSelection>();
					lists.Add(list.Name, columnsList);
					try
					{
						foreach (Column column in list.Columns.Values)
						{
							bool selected = selects.ContainsKey(column.Name);
							if (selected)
							{
								// Marking a name as found keeps it out of the missing-columns
								// group added below.
								selects[column.Name] = true;
							}
							bool mandatory = String.Compare(column.Name, mailColumn, StringComparison.OrdinalIgnoreCase) == 0;
							columnsList.Add(new ColumnSelection(column, selected, mandatory));
						}
					}
					catch(Exception)
					{
						// we will ignore query exceptions
					}
				}
			}

			// add missing columns
			List<ColumnSelection> missingColumns = new List<ColumnSelection>(selects.Count);
			foreach (KeyValuePair<string, bool> field in selects)
			{
				if (!field.Value)
				{
					if (!lists.ContainsKey(string.Empty))
					{
						lists.Add(string.Empty, missingColumns);
					}
					// Only names that matched no list column end up under the empty key, and they
					// are always selected and never mandatory.
					missingColumns.Add(new ColumnSelection(new Column(field.Key), true, false));
				}
			}

			return lists;
		}

		/// <summary>
		/// Updates a <see cref="ListColumnDictionary"/> object from a string.
		/// </summary>
		/// <param name="columns">The list of columns.</param>
		public void SetFromString(string columns)
		{
			IDictionary<string, bool> selects = GetDictionary(columns);
			foreach (KeyValuePair<string, List<ColumnSelection>> columnList in this)
			{
				foreach (ColumnSelection column in columnList.Value)
				{
					string name = column.Column.Name;
					bool selected = selects.ContainsKey(name);
					if (selected)
					{
						selects[name] = true;
					}
					// Every column not named in the string is deselected, including mandatory
					// ones.
					column.Selected = selected;
				}
			}

			// add missing columns
			if (!ContainsKey(string.Empty))
			{
				// The empty-key group is created even when nothing is missing, so it may stay
				// empty.
				Add(string.Empty, new List<ColumnSelection>(selects.Count));
			}

			List<ColumnSelection> missingColumns = this[string.Empty];
			foreach (KeyValuePair<string, bool> field in selects)
			{
				if (!field.Value)
				{
					// Missing columns are appended, so calling this repeatedly can add duplicate
					// entries to the empty-key group.
					missingColumns.Add(new ColumnSelection(new Column(field.Key), true, false));
				}
			}
		}

		/// <summary>
		/// Returns a string version of this object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return string.Join(",", FlattenNames);
		}

		/// <summary>
		/// Gets a dictionary looking as: columnName, isSelected (the second be always false).
		/// </summary>
		/// <param name="columns">The string representation of this object.</param>
		/// <returns>A <see cref="IDictionary{TKey,TValue}"/> object.</returns>
		private static IDictionary<string, bool> GetDictionary(string columns)
		{
			Dictionary<string, bool> selects = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
			if (!string.IsNullOrEmpty(columns))
			{
				// Example: "[Email], Name,,[Field 1]" gives Email, Name and Field 1, each mapped
				// to false.
				string[] items = columns.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string item in items)
				{
					string column = item.Trim();
					if (column.Length == 0)
					{
						continue;
					}
					// remove enclosing quotes ([])
					// [Email], [UserName], [Field 1]
					char first = column[0];
					char last = column[column.Length - 1];
					// Brackets are removed only when they appear as a pair at both ends.
					if (first == '[' && last == ']')
					{
						column = column.Substring(1, column.Length - 2);
					}

					// Duplicates that differ only in case are collapsed into the first spelling.
					if (!selects.ContainsKey(column))
					{
						selects.Add(column, false);
					}
				}
			}
			return selects;
		}
		#endregion
	}
}
