/*
 * Root page class that, before initialization, either retries a request whose context is not valid
 * by redirecting to the same URL or picks the page theme.
 */
using System;
using System.Web.UI;
using System.Web;
using System.Runtime.InteropServices;

using welnoRen.Model;

using ActivePlus.Web;

namespace welnoRen.UI.Web.Controls
{
    public class WelnorenWebClientPage : Page
    {
        public WelnorenWebClientPage()
        {
            this.PreInit += new EventHandler(WelnorenWebClientPage_PreInit);
        }

        /// <summary>
        /// Under Mono a redirect that page code catches does not end the request: a redirected
        /// page renders nothing.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (!Response.IsRequestBeingRedirected)
                base.Render(writer);
        }

        void WelnorenWebClientPage_PreInit(object sender, EventArgs e)
        {
            if (!Common.IsContextValid)
            {
                // When Common.IsContextValid is false, the request is retried by redirecting to
                // its own raw URL.
                HttpContext.Current.Response.Redirect(HttpContext.Current.Request.RawUrl);
            }
            else
            {
                if (!EnableTheming)
                    return;

                // The theme is the private label's unless that label allows changing it and the
                // user has a Theme cookie; an unknown name, or a COMException while reading the
                // server settings, falls back to the manager's fallback theme.
                ThemeManager manager = new ThemeManager();
                string theme;
                try
                {
                    PrivateLabel pl = Common.GetCurrentServer().PrivateLabel;
                    if (!pl.CanChangeTheme)
                    {
                        theme = pl.Theme;
                    }
                    else if ((theme = Common.GetUserCookieValue("Theme")) == null)
                    {
                        theme = pl.Theme;
                    }

                    if (!manager.Exists(theme))
                    {
                        theme = manager.GetFallbackThemeName();
                    }
                }
                catch (COMException)
                {
                    theme = manager.GetFallbackThemeName();
                }
                // ASP.NET only accepts a Theme set during or before PreInit, which is why this
                // runs in the PreInit handler.
                Theme = theme;
            }
        }
    }
}
