using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using welnoRen.Model.Exceptions;
using welnoRen.Resources;

namespace welnoRen.Model.Schedules
{
	/// <summary>
	/// The scheduled task of a mailing: the account it runs under, what it does and its triggers.
	/// It is kept as schedule.xml in the mailing's folder, beside the Project folder, so it is not
	/// published with the project files; RawXml is that document:
	/// &lt;schedule action="RenderAndSend" login="user" password="..."&gt;&lt;trigger type="Daily" begin="2024-05-01"
	/// start="10:30" interval="2" [repeatInterval="10" repeatDuration="60"] /&gt;...&lt;/schedule&gt;
	/// (weekly triggers add days="Monday, Friday"; repeat values are minutes).
	/// </summary>
	[Serializable]
	public sealed class Schedule : ICloneable
	{
		private const string FileName = "schedule.xml";

		/// <summary>
		/// Not serialized: the pages keep the schedule in view state and set the mailing again on
		/// each request.
		/// </summary>
		[NonSerialized]
		private Mailing _mailing;
		private ScheduleActions _action = ScheduleActions.None;
		private string _login;
		private string _password;
		private List<Trigger> _triggers = new List<Trigger>();

		internal Schedule(Mailing mailing)
		{
			_mailing = mailing;
			string path = FilePath;
			if (File.Exists(path))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(path);
				Load(doc.DocumentElement);
			}
		}

		private Schedule()
		{
		}

		/// <summary>
		/// A schedule that does nothing and has no trigger.
		/// </summary>
		public static Schedule CreateEmptyTask()
		{
			return new Schedule();
		}

		public static Trigger CreateTrigger(TriggerType type)
		{
			switch (type)
			{
				case TriggerType.Daily:
					return new DailyTrigger();
				case TriggerType.Weekly:
					return new WeeklyTrigger();
				default:
					return new RunOnceTrigger();
			}
		}

		/// <summary>
		/// Sunday is 1, Monday 2 ... Saturday 64.
		/// </summary>
		public static DaysOfTheWeek GetInnerDayOfWeek(DayOfWeek day)
		{
			return (DaysOfTheWeek)(1 << (int)day);
		}

		public Mailing Mailing
		{
			get { return _mailing; }
			set { _mailing = value; }
		}

		public ScheduleActions Action
		{
			get { return _action; }
			set { _action = value; }
		}

		public string Login
		{
			get { return _login; }
			set { _login = value; }
		}

		public string Password
		{
			get { return _password; }
			set { _password = value; }
		}

		public List<Trigger> Triggers
		{
			get { return _triggers; }
		}

		/// <summary>
		/// Setting it replaces the whole schedule and saves it at once.
		/// </summary>
		public XmlDocument RawXml
		{
			get
			{
				XmlDocument doc = new XmlDocument();
				XmlElement root = doc.CreateElement("schedule");
				root.SetAttribute("action", Action.ToString());
				if (!string.IsNullOrEmpty(Login))
					root.SetAttribute("login", Login);
				if (!string.IsNullOrEmpty(Password))
					root.SetAttribute("password", Password);
				foreach (Trigger trigger in Triggers)
				{
					XmlElement element = doc.CreateElement("trigger");
					trigger.Save(element);
					root.AppendChild(element);
				}
				doc.AppendChild(root);
				return doc;
			}
			set
			{
				Load(value.DocumentElement);
				Save();
			}
		}

		/// <summary>
		/// Checks the schedule, then writes it: a schedule that acts needs a trigger and a
		/// password, and each repetition must be shorter than its window.
		/// </summary>
		public void Save()
		{
			if (Action != ScheduleActions.None && Triggers.Count == 0)
				throw new ScheduleNoTriggerException();
			if (Action != ScheduleActions.None && string.IsNullOrEmpty(Password))
				throw new SchedulePasswordEmptyException();
			foreach (Trigger trigger in Triggers)
				trigger.Validate();

			RawXml.Save(FilePath);
		}

		public string ToShortScheduleString()
		{
			if (Action == ScheduleActions.None || Triggers.Count == 0)
				return Resource.GetString("ScheduleTaskNotScheduled");
			if (Triggers.Count > 1)
				return Resource.GetString("ScheduleTaskMultiple");
			return Triggers[0].ToString();
		}

		/// <summary>
		/// The copy has its own trigger list; the triggers themselves are shared, the pages
		/// replace them rather than change them.
		/// </summary>
		public object Clone()
		{
			Schedule copy = (Schedule)MemberwiseClone();
			copy._triggers = new List<Trigger>(_triggers);
			return copy;
		}

		/// <summary>
		/// The schedule's file in the mailing's folder, outside its project folder.
		/// </summary>
		private string FilePath
		{
			get { return Path.Combine(_mailing.Directory, FileName); }
		}

		private void Load(XmlElement root)
		{
			Action = (ScheduleActions)Enum.Parse(typeof(ScheduleActions), root.GetAttribute("action"));
			Login = root.GetAttribute("login");
			Password = root.GetAttribute("password");
			Triggers.Clear();
			foreach (XmlElement element in root.SelectNodes("trigger"))
			{
				Trigger trigger = CreateTrigger((TriggerType)Enum.Parse(typeof(TriggerType), element.GetAttribute("type")));
				trigger.Load(element);
				Triggers.Add(trigger);
			}
		}
	}
}
