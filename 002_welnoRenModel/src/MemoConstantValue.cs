using System;

namespace welnoRen.Model
{
	/// <summary>
	/// A text constant for a memo field; it is read like any text constant.
	/// </summary>
	[Serializable]
	public class MemoConstantValue : StringConstantValue
	{
		public MemoConstantValue(string constant)
			: base(constant)
		{
		}
	}
}
