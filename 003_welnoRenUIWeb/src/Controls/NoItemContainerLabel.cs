/*
 * When EnableContent is set, adds a centred div that shows the MsgNoItemInView message through an
 * HtmlEncoder.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using ActivePlus.Web.Controls;
using welnoRen.Resources;

namespace welnoRen.UI.Web.Controls
{
	/// <summary>
	/// Container where no item html appears
	/// </summary>
	public class NoItemContainerLabel: Container
	{
		#region Constructors
		public NoItemContainerLabel()
		{
		}
		#endregion

		#region Methods Override
		protected override void CreateChildControls()
		{
			base.CreateChildControls();
			if(EnableContent)
			{
				HtmlDiv oDiv = new HtmlDiv();
				HtmlEncoder oEncoder = new HtmlEncoder("MsgNoItemInView");
				oDiv.Controls.Add(oEncoder);
				oDiv.Style.Add(HtmlTextWriterStyle.TextAlign,"center");
				this.Controls.Add(oDiv);
			}
		}
		#endregion
	}
}
