/*
 * Page shown when tracking is off; NoteHtml fills a resource message with the design item's
 * messagestatistics.aspx URL, built with tab and tracking and HTML-attribute-encoded.
 */
using System.Web;

using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
    public class trackingdisabled : ProjectPageBase
    {
        protected static string NoteHtml
        {
            get
            {
                string sUrl = ProjectItemManager.Current.Root.FindItem(typeof(ProjectDesign)).BuildUrl("messagestatistics.aspx", new string[] { "tab", "tracking" });
                return string.Format(Resource.GetString("TrackingDisabledFmt"), HttpUtility.HtmlAttributeEncode(sUrl));
            }
        }
    }
}
