/*
 * Master page based on MasterPageBase with two content placeholders, one for the right column and
 * one for the center.
 */
using System.Web.UI.WebControls;
using welnoRen.UI.Web.Controls;
using welnoRen.Model;
using welnoRen.Resources;

namespace welnoRen.UI.Web {
    public partial class _tabWpMaster : MasterPageBase {
        protected System.Web.UI.WebControls.ContentPlaceHolder _plhRight;
        protected System.Web.UI.WebControls.ContentPlaceHolder _plhCenter;
    }
}
