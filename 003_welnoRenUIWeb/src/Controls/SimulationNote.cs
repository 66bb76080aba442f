using System;
using welnoRen.Common;
using System.Web.UI;
using welnoRen.Model;
using welnoRen.Resources;

namespace welnoRen.UI.Web.Controls
{
    /// <summary>
    /// Class used to display a note about the simulation mode.
    /// </summary>
    /// <seealso cref="welnoRen.UI.Web.Controls.Note"/>
    public class SimulationNote : Note
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public SimulationNote()
        {
            Resource = "MsgQueuesInSimulationMode";
            Style.Add("float", "none");
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SimulationNote"/> is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        public override bool Visible
        {
            get
            {
                // Outside the web client the note is always hidden, whatever value was set.
                if (!welnoRenUIProcessor.Current.IsWebClient)
                {
                    return false;
                }
                Account acc = Common.GetCurrentAccount();
                if (acc == null)
                {
                    return base.Visible;
                }
                // When an account exists, visibility follows only its ModifyQueues right and
                // ignores the value that was set.
                return acc.Security.ModifyQueues;
            }
            set
            {
                base.Visible = value;
            }
        }

        /// <summary>
        /// Renders the control to the specified HTML writer.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            // Reading the account or server may throw UnauthorizedAccessException, and then
            // nothing is rendered.
            try
            {
                if (Visible &&
                    Common.GetCurrentServer().SimulateMode)
                {
                    base.Render(writer);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // User not authorized.
            }
        }
    }
}
