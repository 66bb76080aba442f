// Stand-in for the maker's ActivePlus framework library (ActivePlus.Web.HttpUtility):
// the encoding helpers its callers use, handed on to System.Web.HttpUtility.
namespace ActivePlus.Web
{
    public static class HttpUtility
    {
        public static string HtmlAttributeEncode(string s) { return System.Web.HttpUtility.HtmlAttributeEncode(s); }
        public static string HtmlEncode(string s) { return System.Web.HttpUtility.HtmlEncode(s); }
        public static string HtmlDecode(string s) { return System.Web.HttpUtility.HtmlDecode(s); }
        public static string UrlEncode(string s) { return System.Web.HttpUtility.UrlEncode(s); }
        public static string UrlDecode(string s) { return System.Web.HttpUtility.UrlDecode(s); }
    }
}
