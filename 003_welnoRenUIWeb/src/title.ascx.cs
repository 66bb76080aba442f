/*
 * Page title strip, shown only for web clients. It holds an icon and name set by the host page,
 * and exposes the private label logo and whether the top menu appears.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using welnoRen.UI.Web.Code;
using welnoRen.Model;

namespace welnoRen.UI.Web {
	public partial class title : System.Web.UI.UserControl {

		#region Page Events

		protected override void OnInit(EventArgs e) {
			base.OnInit(e);
			// With view state off, Icon and Name do not persist and must be set again on each
			// request.
			this.EnableViewState = false;
			this.Visible = (welnoRenUIProcessor.Current.IsWebClient);
		}

		#endregion

		public string Icon {
			get {
				return _sIcon;
			}
			set {
				_sIcon = value;
			}
		}

		public string Name {
			get {
				return _sName;
			}
			set {
				_sName = value;
			}
		}

	    public string LogoUrl {
	        get {
	            // Resolved to a client URL from this control; null when the label defines no logo.
	            return Label.LogoUrl != null ? ResolveClientUrl(Label.LogoUrl) : null;
	        }
	    }

	    public PrivateLabel Label {
	        get { return Common.GetCurrentServer().PrivateLabel; }
	    }

	    protected bool TopMenuVisible {
	        get {
	            // The menu is hidden on the login page itself and when forms authentication is
	            // turned off.
	            return !(Page is login) && !welnoRen.Model.Server.IsFormAuthenticationDisabled();
	        }
	    }

		protected string _sIcon;
		protected string _sName;
		

	}
}
