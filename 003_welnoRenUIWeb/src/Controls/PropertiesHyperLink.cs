/*
 * Renders a hyperlink whose content is a properties icon, with the localized "Properties" string
 * as both tooltip and image alt text.
 */
namespace welnoRen.UI.Web.Controls;

using System.Web.UI.WebControls;

using welnoRen.Resources;

public class PropertiesHyperLink : HyperLink
{
	protected override void CreateChildControls()
	{
		base.CreateChildControls();

		ToolTip = Resource.GetString("Properties");
		var img = new Image();
		img.AlternateText = ToolTip;
		img.ImageUrl = UI.Web.Constants.Image.PropertiesIcon;

		Controls.Add(img);
	}
}
