/*
 * A div that shows text with an optional background icon and 20px of left padding. The text
 * becomes a hyperlink only when NavigateUrl is set and the control is enabled. ImageUrl, Text and
 * NavigateUrl are kept in view state and read as empty when unset.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ActivePlus.Web.Controls;

namespace welnoRen.UI.Web.Controls {
	public class HyperLinkIcon : HtmlDiv {
		#region Properties - Public
		public string ImageUrl {
			get {
				object oVal = ViewState["ImageUrl"];
				if(oVal != null) return (string)oVal;
				return string.Empty;
			}// get
			set { ViewState["ImageUrl"] = value; }
		}// ImageUrl
		public string Text {
			get {
				object oVal = ViewState["Text"];
				if(oVal != null) return (string)oVal;
				return string.Empty;
			}// get
			set { ViewState["Text"] = value; }
		}// Text
		public string NavigateUrl {
			get {
				object oVal = ViewState["NavigateUrl"];
				if(oVal != null) return (string)oVal;
				return string.Empty;
			}// get
			set { ViewState["NavigateUrl"] = value; }
		}// NavigateUrl
		#endregion

		protected override void CreateChildControls() {
			base.CreateChildControls();

			// Add background and padding to text.
			if(!string.IsNullOrEmpty(ImageUrl)) {
				base.Style.Add("background", string.Format("transparent url('{0}') no-repeat left center", ImageUrl));
				base.Style.Add(HtmlTextWriterStyle.PaddingLeft, "20px");
			}

			// Create text
			if((NavigateUrl == string.Empty) || !Enabled) {
				HtmlEncoder div = new HtmlEncoder(Text, true);
				div.Wrap = false;
				Controls.Add(div);
				return;
			}
			HyperLink link = new HyperLink();
			link.Text = ActivePlus.Web.HttpUtility.HtmlAttributeEncode(Text);
			link.ToolTip = this.ToolTip;
			link.NavigateUrl = NavigateUrl;
			Controls.Add(link);
		}// CreateChildControls()
	}// HyperLinkIcon
}
