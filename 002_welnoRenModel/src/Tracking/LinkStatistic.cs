/*
 * Statistic labelled by its resource string, which is also its text form; sorting puts higher
 * values first.
 */
using System;

namespace welnoRen.Model.Tracking {

	public class LinkStatistic : Statistic, IComparable {

		public LinkStatistic(string resource) : base(resource){
		}

		internal LinkStatistic(int value, int total, string resource) : base(value, total, resource){
		}

		public override string ToString() {
			return _resource;
		}

		public int CompareTo(Object obj) {
			if(obj == null) {
				throw new ArgumentNullException("obj");
			}
			LinkStatistic o = (LinkStatistic)obj;
			int comparison=_value.CompareTo(o.Value);
			if(comparison == 0) {
				comparison=_resource.CompareTo(o._resource);
			}
			// Negating the result sorts in descending order: value 7 comes before value 3, and
			// equal values are ordered by resource in reverse.
			return -comparison;
		}

	}

}
