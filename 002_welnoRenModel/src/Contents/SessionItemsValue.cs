using System;

namespace welnoRen.Model.Contents
{
	/// <summary>
	/// Every item of the rendering session.
	/// </summary>
	[Serializable]
	public sealed class SessionItemsValue : FieldSetValue
	{
		public override HttpFieldSetType Type
		{
			get { return HttpFieldSetType.SessionItems; }
		}
	}
}
