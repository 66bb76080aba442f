// Stand-in for the FreeTextBox HTML editor (FreeTextBoxControls.Support.ToolbarItemCollection):
// the items of a toolbar, in order.
using System.Collections.Generic;

namespace FreeTextBoxControls.Support
{
    public class ToolbarItemCollection : List<ToolbarItem> { }
}
