/*
 * Declares strongly typed collection, list and enumerator interfaces for four element types:
 * Field, IncomingCondition, IncomingRuleAction and IncomingRule. Each element type gets the same
 * set of three interfaces. Their members copy the shape of the non-generic ICollection, IList and
 * IEnumerator, with the element type in place of object. Each list interface extends its
 * collection interface, so a class that implements the list must also supply counting, copying and
 * enumeration alongside indexed access and editing. None of these interfaces inherits a
 * System.Collections interface, so a value typed only as one of them cannot be passed where
 * IEnumerable or IList is expected.
 */
namespace welnoRen.Model
{
    #region Interface IFieldCollection

    public interface IFieldCollection
    {
        int Count { get; }

        bool IsSynchronized { get; }

        object SyncRoot { get; }

        /// <summary>
        /// CopyTo takes a typed Field array, so the compiler rejects an array of any other element
        /// type.
        /// </summary>
        void CopyTo(Field[] array, int arrayIndex);

        /// <summary>
        /// The returned type has Current and MoveNext, so foreach works on a variable typed as
        /// IFieldCollection through the C# enumerator pattern, with the loop variable already typed
        /// as Field.
        /// </summary>
        IFieldEnumerator GetEnumerator();
    }

    #endregion

    #region Interface IFieldEnumerator

    public interface IFieldEnumerator
    {
        Field Current { get; }

        bool MoveNext();

        void Reset();
    }

    #endregion

    #region Interface IFieldList

    public interface IFieldList : IFieldCollection
    {
        bool IsFixedSize { get; }

        bool IsReadOnly { get; }

        Field this[int index] { get; set; }

        int Add(Field value);

        void Clear();

        bool Contains(Field value);

        int IndexOf(Field value);

        void Insert(int index, Field value);

        void Remove(Field value);

        void RemoveAt(int index);
    }

    #endregion

    #region Interface IIncomingConditionCollection

    /// <summary>
    /// Same members as IFieldCollection, typed for IncomingCondition.
    /// </summary>
    public interface IIncomingConditionCollection
    {
        int Count { get; }

        bool IsSynchronized { get; }

        object SyncRoot { get; }

        void CopyTo(IncomingCondition[] array, int arrayIndex);

        IIncomingConditionEnumerator GetEnumerator();
    }

    #endregion

    #region Interface IIncomingConditionEnumerator

    public interface IIncomingConditionEnumerator
    {
        IncomingCondition Current { get; }

        bool MoveNext();

        void Reset();
    }

    #endregion

    #region Interface IIncomingConditionList

    /// <summary>
    /// Extends IIncomingConditionCollection in the same way that IFieldList extends
    /// IFieldCollection.
    /// </summary>
    public interface IIncomingConditionList : IIncomingConditionCollection
    {
        bool IsFixedSize { get; }

        bool IsReadOnly { get; }

        IncomingCondition this[int index] { get; set; }

        int Add(IncomingCondition value);

        void Clear();

        bool Contains(IncomingCondition value);

        int IndexOf(IncomingCondition value);

        void Insert(int index, IncomingCondition value);

        void Remove(IncomingCondition value);

        void RemoveAt(int index);
    }

    #endregion

    #region Interface IIncomingRuleActionCollection

    /// <summary>
    /// Same members as IFieldCollection, typed for IncomingRuleAction.
    /// </summary>
    public interface IIncomingRuleActionCollection
    {
        int Count { get; }

        bool IsSynchronized { get; }

        object SyncRoot { get; }

        void CopyTo(IncomingRuleAction[] array, int arrayIndex);

        IIncomingRuleActionEnumerator GetEnumerator();
    }

    #endregion

    #region Interface IIncomingRuleActionEnumerator

    public interface IIncomingRuleActionEnumerator
    {
        IncomingRuleAction Current { get; }

        bool MoveNext();

        void Reset();
    }

    #endregion

    #region Interface IIncomingRuleActionList

    public interface IIncomingRuleActionList : IIncomingRuleActionCollection
    {
        bool IsFixedSize { get; }

        bool IsReadOnly { get; }

        IncomingRuleAction this[int index] { get; set; }

        int Add(IncomingRuleAction value);

        void Clear();

        bool Contains(IncomingRuleAction value);

        int IndexOf(IncomingRuleAction value);

        void Insert(int index, IncomingRuleAction value);

        void Remove(IncomingRuleAction value);

        void RemoveAt(int index);
    }

    #endregion

    #region Interface IIncomingRuleCollection

    /// <summary>
    /// Same members as IFieldCollection, typed for IncomingRule.
    /// </summary>
    public interface IIncomingRuleCollection
    {
        int Count { get; }

        bool IsSynchronized { get; }

        object SyncRoot { get; }

        void CopyTo(IncomingRule[] array, int arrayIndex);

        IIncomingRuleEnumerator GetEnumerator();
    }

    #endregion

    #region Interface IIncomingRuleEnumerator

    public interface IIncomingRuleEnumerator
    {
        IncomingRule Current { get; }

        bool MoveNext();

        void Reset();
    }

    #endregion

    #region Interface IIncomingRuleList

    public interface IIncomingRuleList : IIncomingRuleCollection
    {
        bool IsFixedSize { get; }

        bool IsReadOnly { get; }

        IncomingRule this[int index] { get; set; }

        int Add(IncomingRule value);

        void Clear();

        bool Contains(IncomingRule value);

        int IndexOf(IncomingRule value);

        void Insert(int index, IncomingRule value);

        void Remove(IncomingRule value);

        void RemoveAt(int index);
    }

    #endregion
}
