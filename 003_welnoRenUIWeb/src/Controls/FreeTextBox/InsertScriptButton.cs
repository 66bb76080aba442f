/*
 * Defines a FreeTextBox toolbar button that opens the script page in a 450 by 450 popup.
 */
using System.Text;
using welnoRen.Resources;

namespace welnoRen.UI.Web.Controls.FreeTextBox
{
    public class InsertScriptButton : FreeTextBoxControls.ToolbarButton
    {
        #region constructor

        public InsertScriptButton() : base(Resource.GetString("FTB_InsertScript"), "script") 
        {
            // The page URL is built from the selected project item, with the pair insert, 1.
            string url = ProjectItemManager.Current.Selected.BuildUrl("freetextbox/ftb.script.aspx", new string[] { "insert", "1" });
            // Puts this.ftb on window before opening the popup, then focuses it.
            this.ScriptBlock = string.Format("window.ftb = this.ftb;" +
                "var frmSource = {0};" +
                "frmSource.focus();",
                ActivePlus.Web.Javascript.GetPopupOpen(Common.UrlResolve(url), 450, 450));
        }

        #endregion
    }
}
