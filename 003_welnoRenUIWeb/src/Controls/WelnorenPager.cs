/*
 * A pager that keeps its record count in its own view state slot next to the base state, and gives
 * the four navigation links their images and tooltips. Enabled links get a normal image and a
 * hover image; disabled links get only the disabled image.
 */
using System.Collections;

using ActivePlus.Web.Controls;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls {
	public class WelnorenPager : Pager {
		#region Constants
		protected const string RecordCountKey = "RecordCount";
		#endregion

		#region Fields
		protected object _oRecordCount;
		#endregion

		public WelnorenPager() {
		}// WelnorenPager()

		#region Methods - Protected
		protected override void LoadViewState(object savedState) {
			if(savedState != null) {
				// The saved state is the table built by SaveViewState, with the base state under
				// "base" and the count under RecordCountKey.
				Hashtable hashtable = (Hashtable)savedState;
				base.LoadViewState(hashtable["base"]);
				_oRecordCount = hashtable[RecordCountKey];
			}// if(savedState != null)
		}// LoadViewState()

		protected override object SaveViewState() {
			// The count is saved through the getter, so a value loaded on an earlier request is
			// carried forward even if the base has none.
			return new Hashtable() {
				{ "base", base.SaveViewState() }, 
				{ RecordCountKey, RecordCount }
			};
		}// SaveViewState()

		protected override void CreateChildControls() {
			base.CreateChildControls();
			if(FirstLink.Enabled) {
				FirstLink.ImageUrl = Image.FirstIcon;
				FirstLink.RollOverImageUrl = Image.FirstHoverIcon;
			}
			else FirstLink.ImageUrl = Image.FirstDisabledIcon;
			if(PreviousLink.Enabled) {
				PreviousLink.ImageUrl = Image.PreviousIcon;
				PreviousLink.RollOverImageUrl = Image.PreviousHoverIcon;
			}
			else PreviousLink.ImageUrl = Image.PreviousDisabledIcon;
			if(NextLink.Enabled) {
				NextLink.ImageUrl = Image.NextIcon;
				NextLink.RollOverImageUrl = Image.NextHoverIcon;
			}
			else NextLink.ImageUrl = Image.NextDisabledIcon;
			if(LastLink.Enabled) {
				LastLink.ImageUrl = Image.LastIcon;
				LastLink.RollOverImageUrl = Image.LastHoverIcon;
			}
			else LastLink.ImageUrl = Image.LastDisabledIcon;

			FirstLink.ToolTip = Resource.GetString("PagerFirst");
			PreviousLink.ToolTip = Resource.GetString("PagerPrevious");
			NextLink.ToolTip = Resource.GetString("PagerNext");
			LastLink.ToolTip = Resource.GetString("PagerLast");

		}// CreateChildControls()
		#endregion
		#region Properties - Public (Overrides)
		public override int RecordCount {
			get {
				// A stored count takes precedence over base.RecordCount.
				if(_oRecordCount != null) return (int)_oRecordCount;
				return base.RecordCount;
			}
			set {
				// Assigning sets the base value and caches it; for example, setting 250 makes the
				// getter return 250 from the cache.
				_oRecordCount = base.RecordCount = value;
			}// Set
		}// RecordCount
		#endregion
	}// WelnorenPager
}
