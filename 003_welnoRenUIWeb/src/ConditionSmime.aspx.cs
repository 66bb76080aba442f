/*
 * Edits an S/MIME condition with two image check boxes. Saving copies their Signed and Encrypted
 * states into the current condition, which must be an SMimeCondition for the cast in Condition to
 * succeed. The save handler is wired during Init, and PreRender focuses the signed box and
 * registers both boxes with the save bar.
 */
using System;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using ActivePlus.Web.UI;
using welnoRen.Resources;
using Emt = welnoRen.Model;
using ActivePlus.Text;
using welnoRen.UI.Web.Controls;
using welnoRen.Model;

namespace welnoRen.UI.Web
{
    /// <summary>
    /// Page to change the signed and encrypted states of the output..
    /// </summary>
    public class conditionsmime : ConditionBase
    {
        #region Protected Members
        protected ImageCheckBox _chkSigned;
        protected ImageCheckBox _chkEncrypted;
        /// <summary>
        /// Returns the current S/MIME condition.
        /// </summary>
        protected Emt.SMimeCondition Condition => (Emt.SMimeCondition)this.CurrentCondition;
        #endregion Protected Members
        #region EventHandlers
        #region Page_Init
        protected void Page_Init(object sender, EventArgs e)
        {
            this._sb.SaveButton.Click += new System.EventHandler(this.SaveConditionButton_Click);
        }
        #endregion Page_Init
        #region SaveConditionButton_Click
        private void SaveConditionButton_Click(object sender, EventArgs e)
        {
            // Both states are stored exactly as checked, so a condition with neither box checked
            // is saved as well.
            this.Condition.Signed = this._chkSigned.Checked;
            this.Condition.Encrypted = this._chkEncrypted.Checked;
        }
        #endregion SaveConditionButton_Click
        #region Page_PreRender
        protected void Page_PreRender(object sender, EventArgs e)
        {
            this._chkSigned.Focus();
            this._sb.RegisterControl(_chkEncrypted);
            this._sb.RegisterControl(_chkSigned);
        }
        #endregion Page_PreRender
        #endregion EventHandlers
    }
}
