/*
 * User control that exposes the server's head-include text, read once from Server.EwcHeadInclude
 * and cached per instance, with null turned into an empty string.
 */
using System.Web.UI;

namespace welnoRen.UI.Web {
    public partial class _head : System.Web.UI.UserControl {
        private string _include;

        public string Include {
            get {
                if (_include == null) {
                    _include = welnoRen.Model.Server.EwcHeadInclude;
                    if (_include == null) {
                        _include = string.Empty;
                    }
                }
                return _include;
            }
        }
    }
}
