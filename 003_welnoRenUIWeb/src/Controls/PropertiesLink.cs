/*
 * A link carrying the fixed ID CommonID whose single child is the properties icon, labelled with
 * the HTML-attribute-encoded "Properties" string.
 */
namespace welnoRen.UI.Web.Controls;

using System.Web.UI;
using System.Web.UI.HtmlControls;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

using Link = ActivePlus.Web.Controls.Link;

public sealed class PropertiesLink : Link
{
	public const string CommonID = "_lnkProperties";

	public PropertiesLink()
	{
		ID = CommonID;
	}

	protected override void CreateChildControls()
	{
		base.CreateChildControls();
		using (var img = new HtmlImage())
		{
			img.Src = Image.PropertiesIcon;

			// Chained assignment: the encoded text becomes Alt and that same value is then copied
			// into the title attribute.
			img.Attributes["title"] =
				img.Alt = HttpUtility.HtmlAttributeEncode(Resource.GetString("Properties"));
			Controls.Add(img);
		}
	}
}
