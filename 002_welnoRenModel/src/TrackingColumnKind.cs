/*
 * Declares three tracking enums: column kinds, a two-way column type, and filter types stored as
 * short, numbered 0 to 2 for reports and 3 to 5 for data.
 */
using System;

namespace welnoRen.Model
{
	#region TrackingColumnKind Enumeration

	public enum TrackingColumnKind
	{
		None,
		Custom,
		Message,
		Hit,
		Shared,
		Calc
	}

	#endregion

	#region TrackingColumnType Enumeration

	public enum TrackingColumnType
	{
		String,
		Other
	}

	#endregion

    #region TrackingFilterType Enumeration

    public enum TrackingFilterType : short
    {
        DeliveriesReport = 0,
        OpensReport      = 1,
        ClicksReport     = 2,
        DeliveriesData   = 3,
        OpensData        = 4,
        ClicksData       = 5
    }

    #endregion
}
