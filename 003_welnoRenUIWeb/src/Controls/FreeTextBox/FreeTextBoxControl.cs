/*
 * Toolbar buttons for the FreeTextBox editor, each built wholly in its constructor. Every
 * constructor passes a localized label and a short button name to the base class, then sets
 * ScriptBlock, the client script run on click, and in some cases EnabledScriptBlock, a script that
 * sets the button's disabled flag. The data-source field and script buttons open a popup page
 * built from the currently selected project item, passing an "insert" flag of 0 or 1. The date and
 * time buttons insert a server script expression rather than literal text.
 */
using System.Text;
using System.Web.UI;
using welnoRen.Resources;
using ActivePlus.Web;

namespace welnoRen.UI.Web.Controls.FreeTextBox
{
    public class InsertUnsubscribeLinkButton : FreeTextBoxControls.ToolbarButton
    {
        public InsertUnsubscribeLinkButton() : base(Resource.GetString("FTB_InsertUnsubscribeLink"), "unsubscribe")
        {
            // The localized link text is placed inside single quotes as the only argument of the
            // client InsertUnsubscribeLink call.
            this.ScriptBlock = string.Format("this.ftb.InsertUnsubscribeLink('{0}')", Resource.GetString("FTB_InsertUnsubscribeLinkText"));
        }
    }

    public class EditDataSourceFieldButton : FreeTextBoxControls.ToolbarButton
    {
        public EditDataSourceFieldButton(bool enable) : base(Resource.GetString("FTB_EditDataSourceField"), "editfield")
        {
            // With enable true the button is active only while the client check isDataSourceField
            // succeeds; with false it stays disabled whatever is selected.
            if (enable)
            {
                this.EnabledScriptBlock = "this.disabled = !this.ftb.isDataSourceField();";

            }
            else
            {
                this.EnabledScriptBlock = "this.disabled = true;";
            }
            // Passes the pair "insert", "0", while InsertDataSourceFieldButton passes "1" to the
            // same page; this popup is 450 by 500 and the others are 450 by 450.
            string sUrl = ProjectItemManager.Current.Selected.BuildUrl("freetextbox/ftb.datasourcefield.aspx", new string[]{"insert", "0"});
            // The editor is stored in window.ftb before the popup is opened, and the popup is then
            // given focus.
            this.ScriptBlock = string.Format("window.ftb = this.ftb;var frmSource = {0};frmSource.focus();", Javascript.GetPopupOpen(Common.UrlResolve(sUrl), 450, 500));
        }
    }

    public class EditScriptButton : FreeTextBoxControls.ToolbarButton
    {
        public EditScriptButton() : base(Resource.GetString("FTB_EditScript"), "editscript")
        {
            this.EnabledScriptBlock = "this.disabled = !this.ftb.isScriptEmbedded();";
            string sUrl = ProjectItemManager.Current.Selected.BuildUrl("freetextbox/ftb.script.aspx", new string[]{"insert", "0"});
            this.ScriptBlock = string.Format("window.ftb = this.ftb;var frmSource = {0};frmSource.focus();", Javascript.GetPopupOpen(Common.UrlResolve(sUrl), 450, 450));
        }
    }

    public class InsertDataSourceFieldButton : FreeTextBoxControls.ToolbarButton
    {
        public InsertDataSourceFieldButton(bool enable) : base(Resource.GetString("FTB_InsertDataSourceField"), "field")
        {
            // When enable is true no EnabledScriptBlock is set, so the base class default state
            // applies.
            if (!enable)
            {
                this.EnabledScriptBlock = "this.disabled = true;";
            }
            string sUrl = ProjectItemManager.Current.Selected.BuildUrl("freetextbox/ftb.datasourcefield.aspx", new string[]{"insert", "1"});
            this.ScriptBlock = string.Format("window.ftb = this.ftb;var frmSource = {0};frmSource.focus();", Javascript.GetPopupOpen(Common.UrlResolve(sUrl), 450, 450));
        }
    }

    public class InsertDateButton : FreeTextBoxControls.ToolbarButton
    {
        public InsertDateButton() : base(Resource.GetString("FTB_InsertDateField"), "insertdate")
        {
            // addScript stores the expression and returns a key, and getScriptImageElement(key)
            // gives an element that stands for that script, so the date is evaluated only when the
            // expression itself is run. InsertTimeButton differs only in using vbLongTime.
            this.ScriptBlock = "var key = this.ftb.addScript(\"<%= FormatDateTime(Now(), vbLongDate) %>\"); this.ftb.insertElement(this.ftb.getScriptImageElement(key), false);";
        }
    }

    public class InsertTimeButton : FreeTextBoxControls.ToolbarButton
    {
        public InsertTimeButton() : base(Resource.GetString("FTB_InsertTimeField"), "inserttime")
        {
            this.ScriptBlock = "var key = this.ftb.addScript(\"<%= FormatDateTime(Now(), vbLongTime) %>\"); this.ftb.insertElement(this.ftb.getScriptImageElement(key), false);";
        }
    }
}
