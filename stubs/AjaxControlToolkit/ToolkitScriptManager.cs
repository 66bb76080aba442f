// Stand-in for the AJAX Control Toolkit's script manager (AjaxControlToolkit.ToolkitScriptManager):
// the page's System.Web.Extensions script manager, which the update panels need.
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ToolkitScriptManager : ScriptManager { }
}
