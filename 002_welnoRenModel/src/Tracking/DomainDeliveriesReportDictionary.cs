using System;
using System.Collections.Generic;
using welnoRen.Resources;

namespace welnoRen.Model.Tracking {

	/// <summary>
	/// Maps domain strings to delivery reports; its text form is the localized TrackingDomain
	/// label.
	/// </summary>
	public sealed class DomainDeliveriesReportDictionary : Dictionary<String, DomainDeliveriesReport> {

		public override string ToString() {
			return Resource.GetString("TrackingDomain");
		}

	}

}
