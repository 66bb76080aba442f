/*
 * Keeps a list of column conditions joined by one operator, which every constructor sets to Or.
 * Two static lists hold the relations a column can use: eight general relations, and for strings
 * those eight plus four text relations. The accessors return read-only copies, so callers cannot
 * change the shared lists.
 */
using System;
using System.Collections.Generic;

namespace welnoRen.Model.Tracking {

	[Serializable]
	public sealed class ColumnMatchCollection : List<ColumnMatch> {
		private OperatorValue _operator;
		private static readonly IList<Relation> _stringRelations;
		private static readonly IList<Relation> _allRelations;

		static ColumnMatchCollection() {
			_allRelations = new List<Relation>();
			_allRelations.Add(new Relation(RelationType.Is));
			_allRelations.Add(new Relation(RelationType.IsNot));
			_allRelations.Add(new Relation(RelationType.IsLower));
			_allRelations.Add(new Relation(RelationType.IsLowerOrEqual));
			_allRelations.Add(new Relation(RelationType.IsHigher));
			_allRelations.Add(new Relation(RelationType.IsHigherOrEqual));
			_allRelations.Add(new Relation(RelationType.IsEmpty));
			_allRelations.Add(new Relation(RelationType.IsNotEmpty));
			// The general relations are copied first so the string list can extend them without
			// changing _allRelations.
			_stringRelations = new List<Relation>(_allRelations);
			_stringRelations.Add(new Relation(RelationType.Contains));
			_stringRelations.Add(new Relation(RelationType.DoesNotContain));
			_stringRelations.Add(new Relation(RelationType.BeginsWith));
			_stringRelations.Add(new Relation(RelationType.EndsWith));
		}

		public ColumnMatchCollection() {
			SetDefaultValues();
		}

		public ColumnMatchCollection(IEnumerable<ColumnMatch> collection) : base(collection){
			SetDefaultValues();
		}

		public ColumnMatchCollection(int capacity) : base(capacity){
			SetDefaultValues();
		}

		public static IEnumerable<Relation> AllRelations {
			get {
				return new List<Relation>(_allRelations).AsReadOnly();
			}
		}

		public static IEnumerable<Relation> StringRelations {
			get {
				return new List<Relation>(_stringRelations).AsReadOnly();
			}
		}

		public OperatorValue Operator {
			get {
				return _operator;
			}
			set {
				_operator = value;
			}
		}

		private void SetDefaultValues(){
			_operator = OperatorValue.Or;
		}

		/// <summary>
		/// Adding the member hashes makes the result independent of the order of the conditions,
		/// while the type name and operator set the starting value.
		/// </summary>
		public override int GetHashCode() {
			int h = (this.GetType().FullName +"|"+ Operator.ToString()).GetHashCode();
			foreach(ColumnMatch cm in this) {
				h += cm.GetHashCode();
			}
			return h;
		}
	}

}
