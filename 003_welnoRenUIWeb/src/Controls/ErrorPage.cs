/*
 * Base for error pages that reads the message from the URL-decoded msg query value.
 */
using System.Web;

namespace welnoRen.UI.Web.Controls
{
    public abstract class ErrorPage : WelnorenWebClientPage
    {
        protected const string ErrorMessageID = "ErrorMessage";

        protected string Message
        {
            get { return HttpUtility.UrlDecode(HttpContext.Current.Request.QueryString["msg"]); }
        }
    }
}
