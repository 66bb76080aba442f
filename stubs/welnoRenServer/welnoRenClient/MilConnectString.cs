// Stand-in for the welnoRen mail engine: keeps a connection string in a stored form, its password
// apart. The stored form is a reversible encoding (base64 behind a "mil:" mark), not a secret; a
// string without the mark is taken as clear text, as older projects stored it.
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace welnoRenClient
{
    public class MilConnectString : IMilConnectString
    {
        private const string Mark = "mil:";
        private static readonly Regex PasswordKey = new Regex(@"(^|;)(\s*(password|pwd)\s*=)([^;]*)", RegexOptions.IgnoreCase);

        public string connectString { get; set; }

        public string Password { get; set; }

        public void SetFullConnectString(string connectString)
        {
            string password = string.Empty;
            string rest = PasswordKey.Replace(connectString ?? string.Empty, m =>
            {
                password = m.Groups[4].Value;
                return m.Groups[1].Value + m.Groups[2].Value;
            }, 1);
            Password = password;
            this.connectString = Mark + Convert.ToBase64String(Encoding.UTF8.GetBytes(rest));
        }

        public string GetFullConnectString()
        {
            string s = connectString ?? string.Empty;
            if (!s.StartsWith(Mark))
                return s;
            s = Encoding.UTF8.GetString(Convert.FromBase64String(s.Substring(Mark.Length)));
            if (string.IsNullOrEmpty(Password))
                return s;
            return PasswordKey.Replace(s, m => m.Groups[1].Value + m.Groups[2].Value + Password, 1);
        }
    }
}
