/*
 * A link that starts with the fixed ID "_lnkEdit" and, when its children are built, adds an edit
 * icon whose alt and title both hold the attribute-encoded localized "Edit" string.
 */
using System.Web.UI.HtmlControls;

using ActivePlus.Web;
using ActivePlus.Web.Controls;

using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls {
	public sealed class EditLink : Link {
		#region Constants
		public const string CommonID = "_lnkEdit";
		#endregion

		public EditLink() {
			ID = CommonID;
		}

		#region Methods - Protected (Overrides)
		protected override void CreateChildControls() {
			base.CreateChildControls();
			using (HtmlImage oImg = new HtmlImage()) {
				oImg.Src = Image.EditIcon;
				oImg.Attributes["title"] = oImg.Alt = HttpUtility.HtmlAttributeEncode(Resource.GetString("Edit"));
				Controls.Add(oImg);
			}// using (HtmlImage())
		}// CreateChildControls()
		#endregion
	}
}
