/*
 * Renders the page footer, shown only for web clients, and supplies values for its markup: whether
 * a bug-report link may appear, a product name with version, and a feedback URL built from that
 * name. The private label is read in Page_Init, so BugReportEnabled must not be read before that
 * event runs.
 */
using System;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using ActivePlus.Web;
using System.Reflection;

namespace welnoRen.UI.Web
{
    public class _footer : System.Web.UI.UserControl
    {
        private PrivateLabel _label;
	    private static readonly Version _assemblyVersion;
        protected Controls.Copyright copyright;

        static _footer()
        {
            _assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
        }

		#region Event Handlers
        protected void Page_Init(object sender, EventArgs e)
        {
            Visible = welnoRenUIProcessor.Current.IsWebClient;
            _label = Common.GetCurrentServer().PrivateLabel;
        }
		#endregion

        protected bool BugReportEnabled
        {
            get
            {
                return welnoRen.Model.Server.BugReportEnabled && _label.HideCopyright == false && _label.CopyrightHtmlValue == null;
            }
        }

        protected static string ApplicationName
        {
            get
            {
                return Resource.GetString("WelnorenName") + _assemblyVersion.ToString(3);
            }
        }

        protected static string BugReportUrl
        {
            get
            {
                return string.Format("{0}?ProductVersion={1}", Url.FeedBackUrl, 
                                      HttpUtility.UrlEncode(ApplicationName));
            }
        }
    }
}
