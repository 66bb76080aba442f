using System;
using welnoRen.Resources;
using welnoRen.Model;

namespace welnoRen.Model
{
	/// <summary>
	/// Handles incoming condition body.
	/// </summary>
	[Serializable]
	public class BodyCondition : NamedComparableCondition
	{
		/// <summary>
		/// Initialize the BodyCondition object.
		/// </summary>
		public BodyCondition()
			: base(null, "IncCondBodyFieldFmt", "BodyField") { }

		/// <summary>
		/// Gets the condition label.
		/// </summary>
		public override string Label
		{
			get { return Resource.GetString("OptIncCondBodyField"); }
		}
	}
}
