/*
 * Stores a date comparison (Is, at most, at least or between) and maps it to and from an XML
 * element that has optional low and high date attributes. Load works out the relation from which
 * attributes are present and whether they are equal. Save writes the attributes back from the
 * relation. BeginDate holds the single date for every one-date relation. EndDate is written and
 * shown only for IsBetween.
 */
using System;
using System.Xml;
using welnoRen.Resources;

namespace welnoRen.Model
{
	/// <summary>
	/// DateCondition to compare date values.
	/// </summary>
	[Serializable]
	public class DateCondition : IncomingCondition
	{
		protected static Relation[] _oRelations;
		protected const string LowDateAttribute = "lodate";
		protected const string HighDateAttribute = "hidate";
		private DateTime _dBegin;
		private DateTime _dEnd;
		protected Relation _oRelation;

		/// <summary>
		/// Initialize the DateCondition objects.
		/// </summary>
		static DateCondition()
		{
			_oRelations = new Relation[4]
				{
					new Relation(RelationType.Is),
					new Relation(RelationType.IsLowerOrEqual),
					new Relation(RelationType.IsHigherOrEqual),
					new Relation(RelationType.IsBetween)
				};
		}

		/// <summary>
		/// Initialize a new DateCondition object.
		/// </summary>
		public DateCondition()
		{
			// Both dates start at today's midnight and the relation starts on Is, so a new
			// condition shows a short date with no time.
			_dBegin = _dEnd = DateTime.Today;
			_oRelation = _oRelations[0];
		}

		/// <summary>
		/// Load data from node.
		/// </summary>
		/// <param name="node"></param>
		internal override bool Load(System.Xml.XmlNode node)
		{
			XmlElement element = node as XmlElement;

			if (element == null)
				return false;

			string loDate = element.GetAttribute(LowDateAttribute);
			string hiDate = element.GetAttribute(HighDateAttribute);

			// With no low date there is only an upper bound. The high date becomes BeginDate and
			// the relation is IsLowerOrEqual. If both attributes are empty, this branch is also
			// the one taken.
			if (loDate.Equals(String.Empty))
			{
				try
				{
					BeginDate = XmlHelper.ConvertFromXmlUtcDate(hiDate);
				}
				catch (FormatException)
				{
					// Only a FormatException is caught. An unreadable date becomes the current
					// time instead of failing the load.
					BeginDate = DateTime.Now;
				}

				Relation = new Relation(RelationType.IsLowerOrEqual);
			}
			else if (hiDate.Equals(String.Empty))
			{
				try
				{
					BeginDate = XmlHelper.ConvertFromXmlUtcDate(loDate);
				}
				catch (FormatException)
				{
					BeginDate = DateTime.Now;
				}

				// A low date with no high date is a lower bound. Save writes it back under the low
				// attribute only.
				Relation = new Relation(RelationType.IsHigherOrEqual);
			}
			else if (loDate.Equals(hiDate))
			{
				try
				{
					BeginDate = XmlHelper.ConvertFromXmlUtcDate(loDate);
				}
				catch (FormatException)
				{
					BeginDate = DateTime.Now;
				}

				// Equal low and high values mean Is. Save produces exactly this shape by writing
				// BeginDate into both attributes.
				Relation = new Relation(RelationType.Is);
			}
			else
			{
				try
				{
					BeginDate = XmlHelper.ConvertFromXmlUtcDate(loDate);
				}
				catch (FormatException)
				{
					BeginDate = DateTime.Now;
				}

				try
				{
					EndDate = XmlHelper.ConvertFromXmlUtcDate(hiDate);
				}
				catch (FormatException)
				{
					EndDate = DateTime.Now;
				}

				// Two different dates give IsBetween, with the low date as BeginDate and the high
				// date as EndDate.
				Relation = new Relation(RelationType.IsBetween);
			}
			return true;
		}

		/// <summary>
		/// Save data to node.
		/// </summary>
		/// <param name="parent"></param>
		internal override void Save(System.Xml.XmlElement parent)
		{
			XmlElement element = parent.OwnerDocument.CreateElement(DateElement);
			string loDate = XmlHelper.ConvertToXmlUtcDate(_dBegin);
			string hiDate = XmlHelper.ConvertToXmlUtcDate(_dEnd);

			// Each branch writes the attribute shape that Load maps back to the same relation, so
			// a save and reload keeps the relation.
			if (Relation.Type == RelationType.Is)
			{
				element.SetAttribute(LowDateAttribute, loDate);
				element.SetAttribute(HighDateAttribute, loDate);
			}
			else if (Relation.Type == RelationType.IsBetween)
			{
				element.SetAttribute(LowDateAttribute, loDate);
				element.SetAttribute(HighDateAttribute, hiDate);
			}
			else if (Relation.Type == RelationType.IsHigherOrEqual)
			{
				element.SetAttribute(LowDateAttribute, loDate);
			}
			else
			{
				// This covers IsLowerOrEqual and any other relation. BeginDate goes into the high
				// attribute, which is the reverse of Load's first branch.
				element.SetAttribute(HighDateAttribute, loDate);
			}
			parent.AppendChild(element);
		}

		public DateTime BeginDate
		{
			get { return _dBegin; }
			set { _dBegin = value; }
		}

		public DateTime EndDate
		{
			get { return _dEnd; }
			set { _dEnd = value; }
		}

		public Relation Relation
		{
			get { return _oRelation; }
			set { _oRelation = value; }
		}

		public override string Label
		{
			get { return Resource.GetString("OptIncCondDate"); }
		}

		public Relation[] Relations
		{
			get { return _oRelations; }
		}

		public override string ToString()
		{
			if (Relation == null)
				return null;

			// Only IsBetween shows two dates. Every other relation shows BeginDate alone.
			if (Relation.Type == RelationType.IsBetween)
				return String.Format(Resource.GetString("IncCondDateBetweenFmt"), Relation.Text, GetDateString(BeginDate), GetDateString(EndDate));
			else
				return String.Format(Resource.GetString("IncCondDateFmt"), Relation.Text, GetDateString(BeginDate));
		}

		/// <summary>
		/// Gets a short date string if the time is 00:00:00, a complete format otherwise.
		/// </summary>
		/// <param name="d">DateTime to format.</param>
		/// <returns>Formatted date string.</returns>
		private static string GetDateString(DateTime d)
		{
			// A value exactly at midnight shows as a short date. Any nonzero hour, minute or
			// second gives the full date and time. Milliseconds are not checked.
			if ((d.Hour == 0) && (d.Minute == 0) && (d.Second == 0))
			{
				return d.ToShortDateString();
			}
			else
			{
				return d.ToString();
			}
		}
	}
}
