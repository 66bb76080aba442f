using System;
using welnoRen.Resources;

namespace welnoRen.Model
{
	/// <summary>
	/// Test a date against a field.
	/// </summary>
    [Serializable]
	public class DateTimeColumnCondition : ColumnCondition
	{
        /// <summary>
        /// Internal
        /// </summary>
        internal DateTimeColumnCondition()
        {
            // The base constructor still creates a string constant value, so Value does not match
            // this date type until it is set.
            Type = new FieldType(typeof(System.DateTime));
        }

        /// <summary>
        /// Initialise the condition.
        /// </summary>
        /// <param name="field">The name of the field.</param>
        /// <param name="type">The current type of the field.</param>
        /// <param name="relation">How the value must be compared.</param>
        /// <param name="val">The vlue (constant, header field) used in the comparison.</param>
        public DateTimeColumnCondition(string field, FieldType type, Relation relation, FieldValue val)
            : base(field, type, relation, val){ }

        /// <summary>
        /// From <see cref="object.ToString"/>.
        /// </summary>
        /// <returns>A string describing the condition.</returns>
        public override string ToString()
        {
            // The fourth argument is null and the format only uses it if it has a fourth
            // placeholder.
            return string.Format(Resource.GetString(ResourceConditionSentence), 
                FieldName, Relation, Relation.NeedValue ?  Value : null, null);
        }
}
}
