/*
 * Maps each tracking column kind to a list of columns, with no ordering of keys.
 */
using System.Collections.Generic;
using welnoRen.Model;

namespace welnoRen.Model.Tracking
{
    public sealed class TrackingColumnDictionary : Dictionary<TrackingColumnKind, List<TrackingColumn>>
    {
        public TrackingColumnDictionary()
            : base()
        {
        }
    }
}
