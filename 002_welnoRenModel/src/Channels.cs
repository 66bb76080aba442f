/*
 * Models delivery channels, each a ChannelType with a selected flag, and a list of them that can
 * be searched by type. A channel becomes text in the form "type:flag", such as "sms:1", through
 * ToString. The internal string constructor parses that same form back, so the two must stay in
 * step.
 */
using System;
using System.Text;
using welnoRen.Resources;

namespace welnoRen.Model
{
    [Serializable]
    public sealed class ChannelCollection : MoveableList<Channel>
    {
        public ChannelCollection()
        {
        }

        public ChannelCollection(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Scans the list and returns the first channel whose Type matches, or null when none does;
        /// a later channel with the same type is never returned.
        /// </summary>
        public Channel this[ChannelType type]
        {
            get
            {
                foreach (Channel channel in this)
                    if (channel.Type == type)
                        return channel;

                return null;
            }
        }
    }

    [Serializable]
    public sealed class Channel
    {
        /// <summary>
        /// A shared, unselected email channel, created once when the class is first used.
        /// </summary>
        public static readonly Channel Email = new Channel(ChannelType.Email);

        private bool selected;
        private ChannelType type;

        public Channel()
            : this(ChannelType.Email)
        {
        }

        public Channel(ChannelType type)
            : this(type, false)
        {
        }

        public Channel(ChannelType type, bool selected)
        {
            this.type = type;
            this.selected = selected;
        }

        /// <summary>
        /// Parses the form that ToString writes: "sms:1" gives a selected Sms channel. Any text
        /// without exactly one colon, such as "sms" or "a:b:c", throws.
        /// </summary>
        internal Channel(string xmlValue)
        {
            string[] channelData = xmlValue.Split(':');
            if (channelData.Length != 2)
                throw new ArgumentOutOfRangeException("xmlValue");

            type = GetTypeFromString(channelData[0]);
            selected = GetValueFromString(channelData[1]);
        }

        public ChannelType Type
        {
            get { return type; }
            set { type = value; }
        }

        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        public string Caption
        {
            get
            {
                // Any type other than Email and Sms gets an empty caption.
                switch (type)
                {
                    case ChannelType.Email:
                        return Resource.GetString("Email");
                    case ChannelType.Sms:
                        return Resource.GetString("Sms");
                    default:
                        return String.Empty;
                }
            }
        }

        public override string ToString()
        {
            return GetStringFromType() + GetStringFromSelected();
        }

        /// <summary>
        /// Every type except Sms is written as "email:", so parsing that text back yields Email.
        /// </summary>
        private string GetStringFromType()
        {
            if (Type == ChannelType.Sms)
                return "sms:";
            return "email:";
        }

        /// <summary>
        /// The comparison ignores case, so "SMS" and "sms" both give Sms; any other text falls back
        /// to Email.
        /// </summary>
        private static ChannelType GetTypeFromString(string s)
        {
            if (s.ToLower() == "sms")
                return ChannelType.Sms;
            return ChannelType.Email;
        }

        private static bool GetValueFromString(string s)
        {
            // Only the exact text "1" counts as selected; "true" or " 1" parse as false.
            return s == "1" ? true : false;
        }

        private string GetStringFromSelected()
        {
            if (!Selected)
                return "0";
            return "1";
        }
    }
}
