/*
 * Holds one fixed filter condition on a tracking column, made up of the column, a relation, a
 * kind, a type and a raw string value. TypedValue rewrites date columns into a year-month-day
 * form. The hash code joins all five fields into one string and hashes that.
 */
using System;
using welnoRen.Resources;

namespace welnoRen.Model.Tracking {
	[Serializable]
	public sealed class ColumnMatch {
		private readonly TrackingColumn _column;
		private readonly Relation _relation;
		private readonly string _value;
		private readonly TrackingColumnKind _columnKind;
		private readonly TrackingColumnType _columnType;

		/// <summary>
		/// Leaves the column null, so IsEmpty reports true, and sets the relation to Is.
		/// </summary>
		public ColumnMatch() {
			_relation = new Relation(RelationType.Is);
		}

		/// <summary>
		/// Chaining to this() runs the default setup first, and the relation given here then
		/// replaces the default Is.
		/// </summary>
		public ColumnMatch(TrackingColumn column, RelationType relationType, TrackingColumnKind columnKind, TrackingColumnType columnType, string value):this() {
			if(column == null) {
				throw new ArgumentNullException("column");
			}
			_column = column;
			_relation = new Relation(relationType);
			_columnKind = columnKind;
			_columnType = columnType;
			_value = value;
		}

		public TrackingColumn Column {
			get {
				return _column;
			}
		}

		public Relation Relation {
			get {
				return _relation;
			}
		}

		public string Value {
			get {
				return _value;
			}
		}

		public string TypedValue {
			get {
				// Applies only to OpenDate and SendDate on Message columns and to Date on Hit
				// columns. A parseable value is rewritten without zero padding, so month 3 and day
				// 7 end in -3-7. Unparseable values and all other columns return the raw value.
				if(
					(ColumnKind == TrackingColumnKind.Message &&  (Column.Name == "OpenDate" || Column.Name == "SendDate")) ||
					(ColumnKind==TrackingColumnKind.Hit && Column.Name=="Date")) {
					DateTime d;
					if(DateTime.TryParse(_value, out d)) {
						return String.Format("{0}-{1}-{2}", d.Year, d.Month, d.Day);
					}
				}
				return _value;
			}
		}

		public TrackingColumnKind ColumnKind {
			get {
				return _columnKind;
			}
		}

		public TrackingColumnType ColumnType {
			get {
				return _columnType;
			}
		}

		public bool IsEmpty {
			get {
				return _column == null || String.IsNullOrEmpty(_column.Name);
			}
		}

		public override int GetHashCode() {
			return (this.GetType().FullName + "|" + Column.GetHashCode().ToString() + "|" + Relation.GetHashCode().ToString() + "|" + Value + "|" + ColumnKind.ToString() + "|" + ColumnType.ToString()).GetHashCode();
		}

	}

}
