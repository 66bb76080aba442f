/*
 * Describes a tracking column by name, caption and value type, all fixed at construction. The
 * name-only constructor sets the type to String and leaves the caption null. The resource
 * constructor fetches the caption text once through Resource.GetString and stores it, then
 * overrides the default type.
 */
using System;
using welnoRen.Resources;
using welnoRen.Model.Data;
using welnoRen.Model.Types;

namespace welnoRen.Model.Tracking
{
    ///<summary>
    ///<para>Object model for welnoRen / Tracking / TrackingColumn.</para>
    ///</summary>
    [Serializable]
    public sealed class TrackingColumn
    {
        #region Properties: private and protected member variables

        private readonly TrackingColumnType _type;
        private readonly string _name;
        private readonly string _caption;

        #endregion

        #region Constructors

        public TrackingColumn(string name)
        {
            _name = name;
            _type = TrackingColumnType.String;
        }
        public TrackingColumn(string name, string caption)
            :
            this(name)
        {
            _caption = caption;
        }

        internal TrackingColumn(string name, string resource, TrackingColumnType type)
            :
            this(name)
        {
            _caption = Resource.GetString(resource);
            _type = type;
        }

        #endregion

        #region Properties: public

        public string Caption
        {
            get
            {
                return _caption;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public TrackingColumnType Type
        {
            get
            {
                return _type;
            }
        }

        #endregion

        #region Methods: public

        public override int GetHashCode()
        {
            // Hashes one string built from the type name, name, caption and type, so columns with
            // equal fields hash alike; a null caption joins as an empty string. Equals is not
            // overridden, so equality stays by reference.
            return (GetType().FullName + "|" + Name + "|" + Caption + "|" + Type.ToString()).GetHashCode();
        }
        #endregion
    }
}
