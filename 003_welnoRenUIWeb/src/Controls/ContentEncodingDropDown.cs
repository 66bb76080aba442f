/*
 * Drop-down that its constructor fills with four content-encoding choices, Automatic first. Each
 * item has a localized label and the name of a ContentEncoding member as its value.
 */
using System.Web.UI.WebControls;

using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls
{
	public class ContentEncodingDropDown : DropDownList
	{
		public ContentEncodingDropDown()
		{
			// The items are added in the constructor, so they exist on every request before view
			// state is loaded.
			Items.Add(new ListItem(Resource.GetString("ContentEncodingAutomatic"), ContentEncoding.Automatic.ToString()));
			Items.Add(new ListItem(Resource.GetString("ContentEncodingBase64"), ContentEncoding.Base64.ToString()));
         Items.Add(new ListItem(Resource.GetString("ContentEncodingQuotedPrintable"), ContentEncoding.QuotedPrintable.ToString()));
         Items.Add(new ListItem(Resource.GetString("ContentEncodingText8Bit"), ContentEncoding.Text8Bit.ToString()));
		}
	}
}
