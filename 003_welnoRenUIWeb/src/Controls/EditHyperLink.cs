/*
 * A hyperlink that renders an edit icon as its content, with a localized "Edit" tooltip.
 */
using System.Web.UI.WebControls;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls
{
	/// <summary>
	/// Summary description for EditHyperLink.
	/// </summary>
	public class EditHyperLink : HyperLink
	{
		protected override void CreateChildControls()
		{
			base.CreateChildControls ();

			// The tooltip is also used as the image's alternate text, so both show the same
			// localized string.
			ToolTip = Resource.GetString("Edit");
			System.Web.UI.WebControls.Image img = new System.Web.UI.WebControls.Image();
			img.AlternateText = ToolTip;
			img.ImageUrl = Constants.Image.EditIcon;
			this.Controls.Add(img);
		}
	}
}
