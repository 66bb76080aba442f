/*
 * Flag values stored as short; OpenClick is Opens | Clicks, and CookieTicket is an alias equal to
 * Anonymous.
 */
using System;

namespace welnoRen.Model
{
    #region TrackingMode Enumeration

    [Flags]
    public enum TrackingMode : short
    {
        Unknown     = 0,
        Opens       = 1,
        Clicks      = 2,
        Anonymous   = 4,
        Disabled    = 8,
        OpenClick   = Opens | Clicks,
        CookieTicket = Anonymous,
        RecordRowData = 32
    }

    #endregion
}
