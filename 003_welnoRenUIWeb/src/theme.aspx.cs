/*
 * Lets a user pick a site theme from those installed. The list is built once per page from
 * ThemeManager. A query-string theme is applied in PreInit, and changing the list selection
 * reloads the page through KeepThemeAndReloadPage. Save stores the choice in the user's Theme
 * cookie and then returns to the home page. PreInit and Save both first check that the server's
 * private label allows theme changes.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

using welnoRen.Model;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using WebControls = System.Web.UI.WebControls;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
    public class theme : ThemeBase
	{
        private WebControls.ListItemCollection _oThemes;
        protected WebControls.ListBox _lstTheme;
        protected CreateBar _sb;

        protected WebControls.ListItemCollection InstalledThemes
        {
            get
            {
                // Built once per page instance; ListItemCollection.Add(string) makes each theme
                // name both the text and the value.
                if(_oThemes == null)
                {
                    _oThemes = new WebControls.ListItemCollection();

                    Dictionary<string, Theme> themes = new ThemeManager().Themes;
                    Dictionary<string, Theme>.ValueCollection col = themes.Values;
                    Dictionary<string, Theme>.ValueCollection.Enumerator en = col.GetEnumerator();
                    Theme theme;
                    while(en.MoveNext())
                    {
                        theme = en.Current;
                        _oThemes.Add(theme.Name);
                    }
                }

                return _oThemes;
            }
        }

        protected string GetSelectedTheme()
        {
            foreach(WebControls.ListItem item in InstalledThemes)
            {
                // A case-insensitive match returns the installed spelling; for example, a current
                // Theme of "blue" with "Blue" installed gives "Blue". No match gives an empty
                // string.
                if (string.Compare(item.Value, Theme, true) == 0)
                    return item.Value;
            }

            return string.Empty;
        }

        #region Event Handlers
        private void Page_PreInit(object sender, System.EventArgs e)
        {
            try
            {
                // Check permissions
                CheckSecurity();

                // An explicit theme query value overrides the current theme this early in the page
                // lifecycle; an empty value is ignored.
                string sTheme = Request.QueryString["theme"];
                if (!string.IsNullOrEmpty(sTheme))
                    Theme = sTheme;
            }
            catch (Exception ex)
            {
                // A denied permission from CheckSecurity also lands here and goes to the default
                // error page.
                Common.RedirectDefaultError(ex);
            }
        }

        private void Page_Init(object sender, System.EventArgs e)
        {
            _sb.SaveButton.Click += new EventHandler(SaveButton_Click);
            _sb.CancelButton.Click += new EventHandler(CancelButton_Click);
        }

        private void SaveButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Check permissions
                CheckSecurity();

                // Set the cookies
                Common.SetUserCookie("Theme", _lstTheme.SelectedValue);

                // Redirect back to the home page.  It will reload an use the new theme
                Response.Redirect("default.aspx");
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                Common.RedirectDefaultError(ex);
            }
        }

        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Redirect back to the home page
                Response.Redirect("default.aspx");
            }
            catch (System.Threading.ThreadAbortException)
            {

            }
            catch (Exception ex)
            {
                Common.RedirectDefaultError(ex);
            }
        }
        #endregion

        protected void _lstTheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the selection only marks the theme dirty and reloads with it; the cookie is
            // written only by Save.
            this.ThemeDirty = true;
            KeepThemeAndReloadPage(_lstTheme.SelectedValue);
        }

        /// <summary>
        /// Throws AccessDeniedException when the private label's CanChangeTheme is false; callers
        /// route it to the default error page.
        /// </summary>
        private void CheckSecurity()
        {
            // Can the client change the theme
            if (Common.GetCurrentServer().PrivateLabel.CanChangeTheme == false)
                throw new welnoRen.Model.Exceptions.AccessDeniedException();
        }
	}
}
