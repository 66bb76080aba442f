using System;
using System.Collections.Generic;
using System.Xml;

namespace welnoRen.Model
{
	/// <summary>
	/// Ordered incoming conditions and the operator that combines them. Saved as a
	/// "Conditions" element with an "operator" attribute, "and" or "or", holding one element
	/// per condition.
	/// </summary>
	[Serializable]
	public abstract class IncomingConditionCollectionBase : MoveableList<IncomingCondition>, IIncomingConditionList, ICloneable
	{
		protected const string ConditionsElement = "Conditions";
		private const string OperatorAttribute = "operator";

		protected IncomingBooleanOperator _eOperator;

		public IncomingBooleanOperator Operator
		{
			get { return _eOperator; }
			set { _eOperator = value; }
		}

		public abstract object Clone();

		/// <summary>
		/// Replaces the conditions with those of the node's child elements; children that name no
		/// condition or fail to load are skipped, and a missing operator keeps the current one.
		/// Returns false, changing nothing, when the node is not an element.
		/// </summary>
		internal virtual bool Load(XmlNode node)
		{
			XmlElement element = node as XmlElement;
			if (element == null)
				return false;

			Clear();
			string op = element.GetAttribute(OperatorAttribute);
			if (op.Length > 0)
				_eOperator = string.Compare(op, "and", true) == 0 ? IncomingBooleanOperator.And : IncomingBooleanOperator.Or;

			foreach (XmlNode child in element.ChildNodes)
			{
				XmlElement childElement = child as XmlElement;
				if (childElement == null)
					continue;
				IncomingCondition condition = IncomingCondition.GetIncomingCondition(childElement);
				if (condition != null && condition.Load(childElement))
					Add(condition);
			}
			return true;
		}

		internal virtual void Save(XmlElement parent)
		{
			XmlElement element = parent.OwnerDocument.CreateElement(ConditionsElement);
			element.SetAttribute(OperatorAttribute, _eOperator == IncomingBooleanOperator.And ? "and" : "or");
			foreach (IncomingCondition condition in this)
				condition.Save(element);
			parent.AppendChild(element);
		}

		#region IIncomingConditionList Members
		bool IIncomingConditionList.IsFixedSize { get { return false; } }

		bool IIncomingConditionList.IsReadOnly { get { return false; } }

		int IIncomingConditionList.Add(IncomingCondition value)
		{
			Add(value);
			return Count - 1;
		}

		void IIncomingConditionList.Remove(IncomingCondition value)
		{
			Remove(value);
		}

		bool IIncomingConditionCollection.IsSynchronized { get { return false; } }

		object IIncomingConditionCollection.SyncRoot { get { return this; } }

		IIncomingConditionEnumerator IIncomingConditionCollection.GetEnumerator()
		{
			return new Enumerator(this);
		}

		private sealed class Enumerator : IIncomingConditionEnumerator
		{
			private readonly IList<IncomingCondition> _list;
			private int _index = -1;

			public Enumerator(IList<IncomingCondition> list)
			{
				_list = list;
			}

			public IncomingCondition Current { get { return _list[_index]; } }

			public bool MoveNext() { return ++_index < _list.Count; }

			public void Reset() { _index = -1; }
		}
		#endregion
	}
}
