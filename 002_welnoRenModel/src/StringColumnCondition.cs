using System;
using welnoRen.Resources;

namespace welnoRen.Model
{
    /// <summary>
    /// Test a string against a field.
    /// </summary>
    [Serializable]
    public class StringColumnCondition : ColumnCondition
    {
        /// <summary>
        /// Internal
        /// </summary>
        internal StringColumnCondition()
        {
            // Overrides the ADO string type set by the base constructor with a type built from
            // System.String.
            Type = new FieldType(typeof(string));
        }

        /// <summary>
        /// Initialise the condition.
        /// </summary>
        /// <param name="field">The name of the field.</param>
        /// <param name="type">The current type of the field.</param>
        /// <param name="relation">How the value must be compared.</param>
        /// <param name="val">The vlue (constant, header field) used in the comparison.</param>
        public StringColumnCondition(string field, FieldType type, Relation relation, FieldValue val)
            : base(field, type, relation, val){ }

        /// <summary>
        /// From <see cref="object.ToString"/>.
        /// </summary>
        /// <returns>A string describing the condition.</returns>
        public override string ToString()
        {
            // The value argument is null for relations such as IsNull, so the sentence is left
            // without a value.
            return string.Format(Resource.GetString(ResourceConditionSentence),
                FieldName, Relation, Relation.NeedValue ? Value : null);
        }
    }    
}
