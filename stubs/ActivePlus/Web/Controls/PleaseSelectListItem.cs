// Stand-in for the maker's ActivePlus library (ActivePlus.Web.Controls.PleaseSelectListItem): the empty first entry of
// a drop-down list that asks for a choice.
using System.Web.UI.WebControls;

namespace ActivePlus.Web.Controls
{
    public class PleaseSelectListItem
    {
        public ListItem Item
        {
            get { return new ListItem("-- Please select --", string.Empty); }
        }
    }
}
