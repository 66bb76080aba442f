/*
 * Base for render web parts. It holds the action names used as item names and postback arguments,
 * and the four flags that derived classes fill and expose as read-only Can properties. It also
 * builds the JavaScript confirmation templates that wrap an item's postback.
 */
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using welnoRen.Common;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls
{
    public abstract class RenderWebPartBase : WebPart
    {
        /// <summary>
        /// RenderWebPart uses these strings as item names and postback arguments and switches on
        /// them, so renaming one changes both uses.
        /// </summary>
        internal const string Start          = "StartRender";
        internal const string Pause          = "PauseRender";
        internal const string Stop           = "StopRender";
        internal const string StopAndDelete  = "StopRenderAndDelete";
        internal const string ResumeAborted  = "ResumeAborted";

        #region · Protected attributes ·
        /// <summary>
        /// These stay false until a derived class sets them, as RenderWebPart does in DataBind.
        /// </summary>
        protected bool _bCanStart;
        protected bool _bCanStop;
        protected bool _bCanPause;
        protected bool _bCanResume;
        #endregion

        #region · Protected properties ·
        #region StopRenderFmt
        protected string StopRenderFmt
        {
            get
            {
                // The doubled braces are string.Format escapes. After formatting, the script is
                // if(confirm) { {0}; } else { {1}; }, where {0} is the confirmed postback and {1}
                // the item's default client event.
                return
                    "if(" + Common.SetJavascriptConfirm(Resource.GetString("MsgConfirmStopRender"), false) + ") {{\r\n" +
                    "\t{0};\r\n" +
                    "}} else {{\r\n" +
                    "\t{1};\r\n" +
                    "}}"; ;
            }
        }
        #endregion
        #region AbortedResumableRenderFmt
        protected string AbortedResumableRenderFmt
        {
            get
            {
                // Same template as StopRenderFmt, with the resume confirmation message.
                return
                    "if(" + Common.SetJavascriptConfirm(Resource.GetString("MsgConfirmResumeRender"), false) + ") {{\r\n" +
                    "\t{0};\r\n" +
                    "}} else {{\r\n" +
                    "\t{1};\r\n" +
                    "}}"; ;
            }
        }
        #endregion
        #region CanStart
        public bool CanStart
        {
            get { return _bCanStart; }
        }
        #endregion
        #region CanPause
        public bool CanPause
        {
            get { return _bCanPause; }
        }
        #endregion
        #region CanStop
        public bool CanStop
        {
            get { return _bCanStop; }
        }
        #endregion
        #region CanResume
        public bool CanResume
        {
            get { return _bCanResume; }
        }
        #endregion
        #endregion
    }
}
