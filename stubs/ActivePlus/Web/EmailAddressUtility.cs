// Stand-in for the maker's ActivePlus library (ActivePlus.Web.EmailAddressUtility): splitting address lists and
// deriving names from addresses.
using System.Collections.Generic;
using System.Text;

namespace ActivePlus.Web
{
    public static class EmailAddressUtility
    {
        // Splits on any of the separator characters, except inside double quotes or angle brackets; empty entries are dropped.
        public static EmailAddress[] SplitEmailAddresses(string list, string separators, bool allowDisplayName)
        {
            List<EmailAddress> result = new List<EmailAddress>();
            if (list == null) return result.ToArray();
            StringBuilder part = new StringBuilder();
            bool quoted = false, bracket = false;
            foreach (char c in list + separators[0])
            {
                if (c == '"') quoted = !quoted;
                else if (c == '<' && !quoted) bracket = true;
                else if (c == '>' && !quoted) bracket = false;
                if (!quoted && !bracket && separators.IndexOf(c) >= 0)
                {
                    if (part.ToString().Trim().Length > 0) result.Add(new EmailAddress(part.ToString(), allowDisplayName));
                    part.Length = 0;
                }
                else part.Append(c);
            }
            return result.ToArray();
        }

        // Takes the first and last words of the display name, or else of the part before '@'; words are split on spaces, '.', '_' or '-'.
        // False when there are not two words.
        public static bool ExtractFirstLastName(string address, ref string firstName, ref string lastName)
        {
            EmailAddress email = new EmailAddress(address);
            string source = email.DisplayName;
            if (source.Length == 0)
            {
                int at = email.Email.IndexOf('@');
                source = at < 0 ? email.Email : email.Email.Substring(0, at);
            }
            string[] words = source.Split(new char[] { ' ', '.', '_', '-' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2) return false;
            firstName = words[0];
            lastName = words[words.Length - 1];
            return true;
        }
    }
}
