/*
 * Master page code-behind that only declares the controls of its markup as fields: the form, the
 * toolkit script manager, a BlockEnterTextBox, the master content placeholder, a debug footer and
 * the footer control.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace welnoRen.UI.Web
{
	/// <summary>
	/// Summary description for _base.
	/// </summary>
	public partial class _base : System.Web.UI.MasterPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm frm;
		protected AjaxControlToolkit.ToolkitScriptManager sm;
		protected ActivePlus.Web.Controls.BlockEnterTextBox _txtBlock;
		protected System.Web.UI.WebControls.ContentPlaceHolder _plhMaster;
		protected ActivePlus.Web.Controls.DebugFooter _oDebug;
		protected welnoRen.UI.Web._footer Footer;
	}
}
