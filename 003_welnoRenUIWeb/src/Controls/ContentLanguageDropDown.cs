/*
 * Language drop-down with an extra default entry, valued "0", placed ahead of the inherited
 * language items.
 */
using System.Web.UI.WebControls;

using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls
{
	public class ContentLanguageDropDown : LanguageDropDown
	{
		public ContentLanguageDropDown() : base()
		{
         // The entry is inserted while the list is still empty. LanguageDropDown appends the
         // cultures later, in OnInit, so this entry stays first.
         Items.Insert(0, new ListItem(Resource.GetString("ContentLanguageDefault"), "0"));
		}
	}
}
