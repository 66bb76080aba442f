using System;
using welnoRen.Resources;

namespace welnoRen.Model
{
    /// <summary>
    /// Test a boolean value against a field.
    /// </summary>
    [Serializable]
    public class BooleanColumnCondition : ColumnCondition
    {
        /// <summary>
        /// Internal
        /// </summary>
        internal BooleanColumnCondition()
        {
            // As with the other typed conditions, the default value created by the base
            // constructor is still a string constant.
            Type = new FieldType(typeof(bool));
        }

        /// <summary>
        /// Initialise the condition.
        /// </summary>
        /// <param name="field">The name of the field.</param>
        /// <param name="type">The current type of the field.</param>
        /// <param name="relation">How the value must be compared.</param>
        /// <param name="val">The vlue (constant, header field) used in the comparison.</param>
        public BooleanColumnCondition(string field, FieldType type, Relation relation, FieldValue val)
            : base(field, type, relation, val){ }

        /// <summary>
        /// From <see cref="object.ToString"/>.
        /// </summary>
        /// <returns>A string describing the condition.</returns>
        public override string ToString()
        {
            // A null value argument is passed when the relation needs no operand.
            return string.Format(Resource.GetString(ResourceConditionSentence),
                FieldName, Relation, Relation.NeedValue ? Value : null, null);
        }
    }
}
