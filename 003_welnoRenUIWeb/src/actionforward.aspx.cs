/*
 * Settings page for a forward-message action. The user edits the receiver list in the browser with
 * the add(), update() and remove() scripts, and fillInputHidden() copies the list into a hidden
 * field when Save is clicked. The save handler parses that field into Action.Receivers and also
 * stores the as-reply flag.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ActivePlus.Web;
using ActivePlus.Text;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;
using System.Collections;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web {
    public partial class actionforward : ActionBase {
        protected TextBox _txtInput;
        protected HtmlInputButton _btOk;
        protected HtmlInputButton _btUpdate;
        protected HtmlInputButton _btRemove;
        protected ListBox _lstReceivers;
        protected HtmlInputHidden _ihReceivers;
        protected CheckBox _chkAsReply;

        protected welnoRen.Model.ForwardMessageAction Action {
            get { return (welnoRen.Model.ForwardMessageAction) CurrentRuleAction; }
        }

        /// <summary>
        /// List items whose text and value are both the address; null or blank entries are left
        /// out.
        /// </summary>
        protected ListItemCollection Receivers {
            get {
                ListItemCollection toRet = new ListItemCollection();

                foreach (string email in Action.Receivers) {
                    if (email != null && email.Trim().Length > 0) {
                        toRet.Add(new ListItem(email, email));
                    }
                }

                return toRet;
            }
        }

        protected void Page_Init(object sender, EventArgs e) {
            ((LinkButton) _sb.SaveButton).Click += SaveActionButton_Click;
        }

        private void SaveActionButton_Click(object sender, EventArgs e) {
            try {
                ArrayList newReceivers = new ArrayList();
                string[] receivers = _ihReceivers.Value.Split(',');
                foreach (string email in receivers) {
                    if (email != null && email.Trim().Length > 0 && Validation.IsEmail(email)) {
                        newReceivers.Add(email);
                    }
                }

                // Refuses to save an action with no valid receiver; the exception goes to
                // Common.RedirectError with true.
                if (newReceivers.Count == 0) {
                    throw new ApplicationException(Resource.GetString("ErrEmptyReceivers"));
                }

                Action.Receivers = newReceivers;
                Action.AsReply = _chkAsReply.Checked;
            } catch (Exception ex) {
                Common.RedirectError(ex, true);
            }
        }

        /// <summary>
        /// Registers the list-editing buttons with _sb and attaches their client scripts;
        /// fillInputHidden() is appended to the save button so the hidden field is filled before
        /// the postback.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e) {
            _sb.RegisterControl(_btOk);
            _sb.RegisterControl(_btUpdate);
            _sb.RegisterControl(_btRemove); 

            Javascript.AppendToAttribute(_btOk, "onclick", "add()");
            Javascript.AppendToAttribute(_btUpdate, "onclick", "update()");
            Javascript.AppendToAttribute(_btRemove, "onclick", "remove()");
            
            Javascript.AppendToAttribute(_lstReceivers, "onchange", "refreshInput()");

            Javascript.AppendToAttribute((IAttributeAccessor) _sb.SaveButton, "onclick", "fillInputHidden()");
            _txtInput.Focus();
        }
    }
}
