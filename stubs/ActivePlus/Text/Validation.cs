// Stand-in for the maker's ActivePlus library (ActivePlus.Text.Validation): address syntax checks.
using System.Text.RegularExpressions;
using ActivePlus.Web;

namespace ActivePlus.Text
{
    public static class Validation
    {
        public static bool IsEmail(string s)
        {
            return s != null && new EmailAddress(s, false).IsValid;
        }

        // A phone number: an optional leading '+', then 3 to 20 digits, which may be grouped by spaces, dots, dashes, slashes or brackets.
        public static bool IsSmsAddress(string s)
        {
            if (s == null || !Regex.IsMatch(s.Trim(), @"^\+?[\d\s().\-/]+$")) return false;
            int digits = Regex.Replace(s, @"\D", "").Length;
            return digits >= 3 && digits <= 20;
        }
    }
}
