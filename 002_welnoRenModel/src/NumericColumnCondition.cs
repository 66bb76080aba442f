using System;
using welnoRen.Resources;

namespace welnoRen.Model
{
    /// <summary>
    /// Test an integer value against a field.
    /// </summary>
    [Serializable]
    public class NumericColumnCondition : ColumnCondition
    {
        /// <summary>
        /// Internal
        /// </summary>
        internal NumericColumnCondition(FieldType type)
        {
            // The numeric type is kept as given so the exact database type is preserved.
            Type = type;
        }

        /// <summary>
        /// From <see cref="object.ToString"/>.
        /// </summary>
        /// <returns>A string describing the condition.</returns>
        public override string ToString()
        {
            return string.Format(Resource.GetString(ResourceConditionSentence),
                FieldName, Relation, Relation.NeedValue ? Value : null, null);
        }
    }
}
