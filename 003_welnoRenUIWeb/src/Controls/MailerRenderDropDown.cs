/*
 * Drop-down with two MessageDateSet choices, RenderTime and then SendingTime. They are added in
 * the constructor with localized labels and the member names as values.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

using welnoRen.UI.Web.Constants;
using welnoRen.Model;
using welnoRen.Common;
using welnoRen.Resources;

namespace welnoRen.UI.Web.Controls
{
	public class MailerRenderDropDown : DropDownList
	{
		public MailerRenderDropDown() : base ()
		{
         Items.Add(new ListItem(Resource.GetString("OptRenderDate"), MessageDateSet.RenderTime.ToString()));
         Items.Add(new ListItem(Resource.GetString("OptSendDate"), MessageDateSet.SendingTime.ToString()));
		}
	}
}
