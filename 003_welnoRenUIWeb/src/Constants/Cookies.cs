/*
 * Defines the cookie name used for the theme.
 */
namespace welnoRen.UI.Web.Constants
{
    public sealed class Cookies
    {
        public const string Theme = "Theme";
    }
}
