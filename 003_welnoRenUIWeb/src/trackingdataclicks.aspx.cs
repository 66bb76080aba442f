/*
 * Page class that adds no code of its own to TrackingBase. It only declares fields for two
 * TrackingWebPart controls and one _statisticsFilter, which ASP.NET fills from controls with
 * matching IDs in the page markup. Any behaviour beyond that comes from TrackingBase and the
 * markup.
 */
#region Using directives

using System.Resources;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel.Design;
using System.Web;
using System.Web.Hosting;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using welnoRen.Model.Messaging;
using welnoRen.Model.Messaging.Messages;
using welnoRen.Model.Trends;
using welnoRen.UI.Web;
using ActivePlus.Web;
using ActivePlus.Web.Configuration;
using ActivePlus.Web.Controls;
using welnoRen.Model;
using welnoRen.Model.Tracking;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web.Util;
using welnoRen.UI.Web.Tracking;

#endregion Using directives

namespace welnoRen.UI.Web
{
    public class trackingdataclicks : TrackingBase
    {
        #region controls generated -----
        protected TrackingWebPart TrackingWebPart;
        protected _statisticsFilter trkFilter;
        protected TrackingWebPart TrackingWebPart1;
        #endregion controls generated -----
    }
}
