using System;

namespace welnoRen.Model
{
	/// <summary>
	/// A queue of incoming mail known to the server, named as the server lists it. A mailing
	/// subscribes to it under that name (InnerName); Name is what pages show.
	/// </summary>
	[Serializable]
	public sealed class IncomingQueue
	{
		private readonly string _name;

		public IncomingQueue(string name)
		{
			_name = name;
		}

		public string Name
		{
			get { return _name; }
		}

		internal string InnerName
		{
			get { return _name; }
		}
	}
}
