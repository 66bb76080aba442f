/*
 * Shows the current mailing's rendering performance figures and offers one web-part command that
 * clears them. CurrentStats caches Mailing.Performance for the request, and the helper methods
 * format counts, rates and time spans for display. At pre-render, the clear item's client event is
 * wrapped in a confirmation dialog. The server click handler then resets the counters and reloads
 * the page, converting an access failure into the application's access-denied exception.
 */
#region Using directives

using System;
using System.Data;
using System.Text;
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
using welnoRen.Model;
using welnoRen.Model.Messaging;
using welnoRen.Model.Messaging.Messages;
using welnoRen.Model.Trends;
using welnoRen.UI.Web;
using ActivePlus.Web;
using ActivePlus.Web.Configuration;
using ActivePlus.Web.Controls;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web.Util;

#endregion Using directives

namespace welnoRen.UI.Web
{
	public class performance : ProjectPageBase
    {
        #region Constants

        /// <summary>
        /// Item key shared by StatsItems, the pre-render lookup and the click switch, so all three
        /// must use the same value.
        /// </summary>
        protected const string Clear = "clear";

        #endregion Constants

        #region Fields

        protected welnoRen.Model.Performance _oStats = null;
        #endregion Fields

        #region Controls -----

        #region Controls generated -----
        protected welnoRen.UI.Web.Controls.WebPart _wpStats;
        #endregion Controls generated -----

        #endregion Controls -----

        #region Properties

        protected welnoRen.Model.Performance CurrentStats
        {
            get
            {
                if (_oStats == null)
                {
                    _oStats = Mailing.Performance;
                }
                return _oStats;
            }
        }

        protected WebPartItemCollection StatsItems
        {
            get
            {
                // A new collection is built on every access; its single item carries
                // Security.ModifyQueues as its security argument, along with enabled and disabled
                // icons.
                return new WebPartItemCollection
                    {
                        new WebPartItem(Clear, Resource.GetString("Clear"), Resource.GetString("ClearStatsTitle"), Constants.Image.ClearIcon, Constants.Image.ClearDisabledIcon, Security.ModifyQueues)
                    };
            }
        }

        #endregion Properties
        #region Web form event handlers

        protected void _wpStats_Click(object sender, WebPartClickEventArgs e)
        {
            try
            {
                // Only the clear item is handled; any other key falls through and does nothing.
                switch (e.ClickedItem)
                {
                    case Clear:
                        try
                        {
                            // Resets through Mailing.Performance directly rather than the cached
                            // CurrentStats, then reloads so the page shows fresh values.
                            Mailing.Performance.Reset();
                        }
                        catch (System.UnauthorizedAccessException)
                        {
                            // UnauthorizedAccessException is rethrown as AccessDeniedException,
                            // which the outer catch passes to RedirectError.
                            throw new welnoRen.Model.Exceptions.AccessDeniedException();
                        }
                        Common.ReloadPage();
                        break;
                }
            }
            catch (System.Threading.ThreadAbortException) { throw; }
            catch (Exception ex)
            {
                // ThreadAbortException is rethrown by the catch above so a reload's response end
                // is not reported as an error; every other exception is redirected.
                Common.RedirectError(ex, true);
            }
        }

        protected void Page_PreRender(object sender, System.EventArgs e)
        {
            WebPartItem oWebPartItem;

            oWebPartItem = _wpStats.Items[Clear];
            // Produces "if (<confirm>) <default event>;", so the item's default client action runs
            // only when the user confirms the dialog.
            oWebPartItem.ClientEvent = string.Format("if ({0}) {1};", Common.SetJavascriptConfirm(Resource.GetString("MsgConfirmClearStats"), false), _wpStats.GetDefaultClientEvent(oWebPartItem));

        }
        #endregion Web form event handlers

        #region custom functions

        protected string FormatMessageString(long lMessageNumber)
        {
            // The plural format is used only for counts above one, so 0 and 1 take the singular
            // text; e.g. 1500 gives "1,500" in the plural format under en-US. The formatted text
            // is HTML-encoded.
            string format = Resource.GetString(lMessageNumber > 1 ? "PerformanceMessagesFmt" : "PerformanceMessageFmt");
            return System.Web.HttpUtility.HtmlEncode(string.Format(format, lMessageNumber.ToString("N0")));
        }

        protected string FormatMessagePerSecondString(double dMessPerSecond)
        {
            // When no messages were rendered, "--" is returned instead of a rate. Otherwise
            // CurrentStats.RenderedMessagesPerSecond is shown with two decimals, using the plural
            // format when the rate is above 1.
            if (CurrentStats.RenderedMessages == 0)
            {
                return "--";
            }
            else
            {
                string format = Resource.GetString(CurrentStats.RenderedMessagesPerSecond > 1 ?
                    "PerformanceMessagesPerSecondFmt" : "PerformanceMessagePerSecondFmt");
                return string.Format(format, CurrentStats.RenderedMessagesPerSecond.ToString("N2"));
            }
        }

        protected string GetTimeSpanDuration(TimeSpan t)
        {
            ActivePlus.Text.DurationUnit d = new ActivePlus.Text.DurationUnit(t);
            return d.ToString("N2");
        }

        protected string GetTimeSpanAsTime(TimeSpan t)
        {
            // Days are folded into hours so spans longer than a day don't wrap; e.g. 1 day 2 h 3
            // min 4 s gives "26:03:04".
            return string.Format("{0:00}:{1:00}:{2:00}", t.Hours + t.Days * 24, t.Minutes, t.Seconds);
        }

        #endregion custom member functions
    }
}
