using System;

namespace welnoRen.Model
{
	/// <summary>
	/// A queue of outgoing mail known to the server, named as the server lists it.
	/// </summary>
	[Serializable]
	public sealed class OutgoingQueue
	{
		private readonly string _name;

		public OutgoingQueue(string name)
		{
			_name = name;
		}

		public string Name
		{
			get { return _name; }
		}
	}
}
