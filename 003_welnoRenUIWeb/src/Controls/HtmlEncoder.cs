/*
 * An encoder whose text can come from a resource key, resolved at PreRender. The two-argument
 * constructor treats its string as literal text when forceText is true and as a resource key
 * otherwise.
 */
using welnoRen.Resources;

namespace welnoRen.UI.Web.Controls {
	public class HtmlEncoder : ActivePlus.Web.Controls.HtmlEncoder {
		#region Fields
		protected string _sResource;
		#endregion

		public HtmlEncoder()
			: base() {
			MaxLength = 0;
		}// HtmlEncoder()

		public HtmlEncoder(string v) : this(v, false) { }

		public HtmlEncoder(string v, bool forceText)
			: this() {
			if(forceText) Text = v;
			else Resource = v;
		}// HtmlEncoder()

		#region Properties - Public
		public string Resource {
			get { return _sResource; }
			set { _sResource = value; }
		}// Resource
		#endregion

		protected override void OnPreRender(System.EventArgs e) {
			base.OnPreRender(e);
			// A non-empty Resource replaces any Text.
			if(!string.IsNullOrEmpty(Resource)) Text = welnoRen.Resources.Resource.GetString(Resource);
		}// OnPreRender()

		
	}// HtmlEncoder
}
