using System;

namespace welnoRen.Model
{
	/// <summary>
	/// A collection of receivers lists.
	/// </summary>
	[Serializable]
	public class ReceiversListCollection : ListCollection<ReceiversList>
	{
		/// <summary>Default constructor.</summary>
        public ReceiversListCollection(Mailing mailing) : base(mailing)
		{
        }

        /// <summary>Initializes a new instance of the class.</summary>
        public ReceiversListCollection(Mailing mailing, int count) : base(mailing, count)
		{
        }

	    /// <inheritdoc />
		protected override string DefaultListNameResource
	    {
            get
            {
                return "MailingListDefaultName";
            }
        }

	    /// <inheritdoc />
		protected override string ListsElement
	    {
            get
            {
                return "Receivers";
            }
        }

        /// <inheritdoc />
        public override ListType Type
        {
            get
            {
                return ListType.Receivers;
            }
        }
    }
}
