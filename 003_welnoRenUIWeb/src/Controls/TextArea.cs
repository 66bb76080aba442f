using ActivePlus.Web.Controls;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace welnoRen.UI.Web.Controls
{
    /// <summary>
    /// Simple TextArea (multiline TextBox) server control.
    /// </summary>
    public class TextArea : ActivePlus.Web.Controls.TextBox
    {
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public TextArea()
        {
            this.CssClass = "script";
            this.TextMode = TextBoxMode.MultiLine;
            // Every instance sets the fixed ID "txt"; two in the same naming container would clash
            // unless the ID is changed.
            this.ID = "txt";
            this.Wrap = false;
            this.Rows = 35;
        }
    }
}
