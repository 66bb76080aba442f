// Stand-in for the AJAX Control Toolkit's collapsible panel (AjaxControlToolkit.CollapsiblePanelExtender):
// a script that shows and hides the target control when the expand or collapse control is clicked.
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class CollapsiblePanelExtender : Control
    {
        public bool Enabled { get; set; } = true;
        public string TargetControlID { get; set; }
        public string ExpandControlID { get; set; }
        public string CollapseControlID { get; set; }
        public bool Collapsed { get; set; }

        // A startup script, so the controls are on the page when it runs, also after a partial postback.
        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            Control target = NamingContainer.FindControl(TargetControlID ?? "");
            if (!Enabled || target == null) return;
            ScriptManager.RegisterStartupScript(this, GetType(), UniqueID, string.Format("(function(){{var t=document.getElementById('{0}'),e=document.getElementById('{1}'),"
                + "c=document.getElementById('{2}'),s={3};function f(){{t.style.display=s?'none':'';return false;}}f();"
                + "if(e)e.onclick=function(){{s=e==c?!s:false;return f();}};if(c&&c!=e)c.onclick=function(){{s=true;return f();}};}})();",
                target.ClientID, ClientIDOf(ExpandControlID), ClientIDOf(CollapseControlID), Collapsed ? "true" : "false"), true);
        }

        string ClientIDOf(string id)
        {
            Control control = id == null ? null : NamingContainer.FindControl(id);
            return control == null ? "" : control.ClientID;
        }
    }
}
