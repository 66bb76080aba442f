using System;

namespace welnoRen.Model.Contents
{
	/// <summary>
	/// The value of a variable of the rendering server, e.g. CONTENT_NAME.
	/// </summary>
	[Serializable]
	public sealed class ServerVariableValue : SingleFieldValue
	{
		private string _variable;

		public override HttpSingleFieldType Type
		{
			get { return HttpSingleFieldType.ServerVariable; }
		}

		public string Variable
		{
			get { return _variable; }
			set { _variable = value; }
		}
	}
}
