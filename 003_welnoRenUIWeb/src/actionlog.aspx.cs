/*
 * Settings page for a log-event action: on save the text box content is copied into the action's
 * Text, and before rendering the box gets focus and is registered with _sb.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ActivePlus.Web;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using welnoRen.Resources;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web {
    public partial class actionlog : ActionBase {
        protected TextBox _txtLog;

        protected LogEventAction Action {
            get { return (LogEventAction) CurrentRuleAction; }
        }

        protected void Page_Init(object sender, EventArgs e) {
            ((LinkButton) _sb.SaveButton).Click += SaveActionButton_Click;
        }

        /// <summary>
        /// There is no check here, so an empty text is stored as it is.
        /// </summary>
        private void SaveActionButton_Click(object sender, EventArgs e) {
            Action.Text = _txtLog.Text;
        }
        
        protected void Page_PreRender(object sender, EventArgs e) {
            _txtLog.Focus();
            _sb.RegisterControl(_txtLog);
        }
    }
}
