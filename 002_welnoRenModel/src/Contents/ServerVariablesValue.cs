using System;

namespace welnoRen.Model.Contents
{
	/// <summary>
	/// Every variable of the rendering server.
	/// </summary>
	[Serializable]
	public sealed class ServerVariablesValue : FieldSetValue
	{
		public override HttpFieldSetType Type
		{
			get { return HttpFieldSetType.ServerVariables; }
		}
	}
}
