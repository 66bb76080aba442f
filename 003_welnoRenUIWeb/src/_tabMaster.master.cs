/*
 * Master page based on MasterPageBase that adds only a center content placeholder.
 */
using System.Web.UI.WebControls;
using welnoRen.UI.Web.Controls;
using welnoRen.Model;
using welnoRen.Resources;

namespace welnoRen.UI.Web {
    public partial class _tabMaster : MasterPageBase {
        protected System.Web.UI.WebControls.ContentPlaceHolder _plhCenter;
    }
}
