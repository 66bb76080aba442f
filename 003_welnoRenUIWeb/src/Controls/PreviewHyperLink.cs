/*
 * Renders a hyperlink whose content is a preview icon, with the localized "Preview" string as both
 * tooltip and image alt text.
 */
namespace welnoRen.UI.Web.Controls;

using System.Web.UI.WebControls;

using welnoRen.Resources;

public class PreviewHyperLink : HyperLink
{
	protected override void CreateChildControls()
	{
		base.CreateChildControls();

		ToolTip = Resource.GetString("Preview");
		var img = new Image();
		img.AlternateText = ToolTip;
		img.ImageUrl = UI.Web.Constants.Image.PreviewIcon;

		Controls.Add(img);
	}
}
