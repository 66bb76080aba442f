// Stand-in for the maker's ActivePlus library (ActivePlus.Web.EmailAddress): parses and checks one e-mail address,
// optionally written as "Display Name <user@domain>".
using System;
using System.Net;
using System.Text.RegularExpressions;

namespace ActivePlus.Web
{
    public enum DomainClass
    {
        Name,
        IPAddress
    }

    public class EmailAddress
    {
        static readonly Regex LocalPart = new Regex(@"^[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*$");
        static readonly Regex DomainName = new Regex(@"^([A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?\.)*[A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?$");

        readonly string _literal;
        bool _valid;

        public EmailAddress(string address) : this(address, true) { }

        public EmailAddress(string address, bool allowDisplayName)
        {
            _literal = (address ?? string.Empty).Trim();
            AllowDisplayName = allowDisplayName;
            DisplayName = string.Empty;
            Email = _literal;
            int lt = _literal.LastIndexOf('<');
            if (allowDisplayName && lt >= 0 && _literal.EndsWith(">"))
            {
                DisplayName = _literal.Substring(0, lt).Trim().Trim('"').Trim();
                Email = _literal.Substring(lt + 1, _literal.Length - lt - 2).Trim();
            }
            int at = Email.LastIndexOf('@');
            Domain = at < 0 ? string.Empty : Email.Substring(at + 1);
            string local = at < 0 ? string.Empty : Email.Substring(0, at);
            if (Domain.StartsWith("[") && Domain.EndsWith("]"))
            {
                DomainClass = DomainClass.IPAddress;
                IPAddress ip;
                _valid = IPAddress.TryParse(Domain.Substring(1, Domain.Length - 2), out ip);
            }
            else _valid = Domain.Length <= 255 && DomainName.IsMatch(Domain);
            _valid = _valid && local.Length <= 64 && LocalPart.IsMatch(local);
        }

        public bool AllowDisplayName { get; private set; }
        internal string DisplayName { get; private set; }
        public string Email { get; private set; }
        public string Domain { get; private set; }
        public DomainClass DomainClass { get; private set; }
        public bool IsValid { get { return _valid; } }
        public bool IsEmpty { get { return _literal.Length == 0; } }

        // The address with its display name, quoted when it holds characters that need it.
        public string FullEmailAddress
        {
            get
            {
                if (DisplayName.Length == 0) return Email;
                string name = Regex.IsMatch(DisplayName, @"[()<>\[\]:;@\\,.""]") ? "\"" + DisplayName.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"" : DisplayName;
                return name + " <" + Email + ">";
            }
        }

        // Overrides the outcome of the syntax check with a caller's own rule.
        public void ForceValidation(bool valid)
        {
            _valid = valid;
        }

        // The text the address was made from.
        public override string ToString()
        {
            return _literal;
        }
    }
}
