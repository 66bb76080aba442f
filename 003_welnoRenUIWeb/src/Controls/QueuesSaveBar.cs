using System.Web.UI;
using welnoRen.Common;
using System.Security.Principal;
using welnoRen.Model;
using System.Web.UI.WebControls;

namespace welnoRen.UI.Web.Controls
{
    /// <summary>
    /// A <see cref="welnoRen.UI.Web.Controls.SaveBar"/> derived class for form's "Queues" page.
    /// </summary>
    public class QueuesSaveBar : SaveBar
    {
        private readonly bool queuesModify;

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public QueuesSaveBar()
        {
            // The flag is read once when the control is constructed; a change to the account's
            // rights during the same request is not seen.
            Security sec = Common.GetCurrentAccount().Security;
            queuesModify = _bCanModify = sec.ModifyQueues;
        }

        /// <summary>
        /// Binds a data source to the invoked server control and all its child controls.
        /// </summary>
        public override void DataBind()
        {
            // The base DataBind can overwrite the modify flag, so the value read from the
            // account's security in the constructor is put back afterwards.
            base.DataBind();
            _bCanModify = queuesModify;
        }
    }
}
