using ActivePlus.Web.Controls;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace welnoRen.UI.Web.Controls
{
    /// <summary>
    /// A CheckBox that appends the <see cref="welnoRen.UI.Web.Javascript.SelectCheckBoxScriptfile"/>
    /// to the document, and uses the functions defined there to handle the batch selection feature.
    /// </summary>
    public class SelectCheckBox : ActivePlus.Web.Controls.SelectCheckBox
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectCheckBox"/> class.
        /// </summary>
        public SelectCheckBox()
            : base()
        {
        }
    }
}
