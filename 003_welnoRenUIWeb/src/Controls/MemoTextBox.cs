/*
 * Multiline text box preset to 8 rows by 55 columns.
 */
using ActivePlus.Web.Controls;
namespace welnoRen.UI.Web.Controls
{
	public class MemoTextBox: TextBox
	{
		#region Constructors
		public MemoTextBox()
		{
			Rows = 8;
			Columns = 55;
			this.TextMode = System.Web.UI.WebControls.TextBoxMode.MultiLine;
		}
		#endregion
	}
}
