/*
 * Settings page for a move-message action; it stores the target folder name that the user enters,
 * after collapsing repeated slashes.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using welnoRen.Resources;
using ActivePlus.Web;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web {
    public partial class actionmove : ActionBase {
        protected TextBox _txtName;

        protected MoveMessageAction Action {
            get { return (MoveMessageAction) CurrentRuleAction; }
        }

        protected void Page_Init(object sender, EventArgs e) {
            ((LinkButton) _sb.SaveButton).Click += SaveActionButton_Click;
        }

        private void SaveActionButton_Click(object sender, EventArgs e) {
            try {
                // An empty name is rejected with ErrEmptyFolderName, and the exception is handed
                // to Common.RedirectError.
                if (String.IsNullOrEmpty(_txtName.Text)) {
                    throw new ApplicationException(Resource.GetString("ErrEmptyFolderName"));
                }

                string toRet = _txtName.Text;

                // Loops until no "//" is left, because one Replace pass can leave pairs behind:
                // "a///b" becomes "a//b" and then "a/b".
                while (toRet.IndexOf("//") != -1) {
                    toRet = toRet.Replace("//", "/");
                }

                Action.Folder = toRet;
            } catch (Exception ex) {
                Common.RedirectError(ex, true);
            }
        }

        protected void Page_PreRender(object sender, EventArgs e) {
            _sb.RegisterControl(_txtName);
            _txtName.Focus();
        }
    }
}
