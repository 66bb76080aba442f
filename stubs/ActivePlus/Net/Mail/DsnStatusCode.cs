// Stand-in for the maker's ActivePlus library (ActivePlus.Net.Mail.DsnStatusCode): describes a delivery status
// notification code such as "5.1.1" (the enhanced status codes of RFC 3463).
using System.Collections.Generic;

namespace ActivePlus.Net.Mail
{
    public static class DsnStatusCode
    {
        static readonly Dictionary<string, string> Details = new Dictionary<string, string>
        {
            { "0.0", "Other undefined status" },
            { "1.0", "Other address status" }, { "1.1", "Bad destination mailbox address" },
            { "1.2", "Bad destination system address" }, { "1.3", "Bad destination mailbox address syntax" },
            { "1.4", "Destination mailbox address ambiguous" }, { "1.5", "Destination address valid" },
            { "1.6", "Destination mailbox has moved" }, { "1.7", "Bad sender's mailbox address syntax" },
            { "1.8", "Bad sender's system address" },
            { "2.0", "Other or undefined mailbox status" }, { "2.1", "Mailbox disabled, not accepting messages" },
            { "2.2", "Mailbox full" }, { "2.3", "Message length exceeds administrative limit" },
            { "2.4", "Mailing list expansion problem" },
            { "3.0", "Other or undefined mail system status" }, { "3.1", "Mail system full" },
            { "3.2", "System not accepting network messages" }, { "3.3", "System not capable of selected features" },
            { "3.4", "Message too big for system" }, { "3.5", "System incorrectly configured" },
            { "4.0", "Other or undefined network or routing status" }, { "4.1", "No answer from host" },
            { "4.2", "Bad connection" }, { "4.3", "Directory server failure" }, { "4.4", "Unable to route" },
            { "4.5", "Mail system congestion" }, { "4.6", "Routing loop detected" }, { "4.7", "Delivery time expired" },
            { "5.0", "Other or undefined protocol status" }, { "5.1", "Invalid command" }, { "5.2", "Syntax error" },
            { "5.3", "Too many recipients" }, { "5.4", "Invalid command arguments" }, { "5.5", "Wrong protocol version" },
            { "6.0", "Other or undefined media error" }, { "6.1", "Media not supported" },
            { "6.2", "Conversion required and prohibited" }, { "6.3", "Conversion required but not supported" },
            { "6.4", "Conversion with loss performed" }, { "6.5", "Conversion failed" },
            { "7.0", "Other or undefined security status" }, { "7.1", "Delivery not authorized, message refused" },
            { "7.2", "Mailing list expansion prohibited" }, { "7.3", "Security conversion required but not possible" },
            { "7.4", "Security features not supported" }, { "7.5", "Cryptographic failure" },
            { "7.6", "Cryptographic algorithm not supported" }, { "7.7", "Message integrity failure" },
        };

        // "class.subject.detail" becomes e.g. "Permanent failure: Bad destination mailbox address (5.1.1)";
        // a code that is not of this form comes back unchanged.
        public static string GetString(string code)
        {
            string[] parts = (code ?? string.Empty).Trim().Split('.');
            string detail;
            if (parts.Length != 3 || !Details.TryGetValue(parts[1] + "." + parts[2], out detail)) return code;
            string kind = parts[0] == "2" ? "Success" : parts[0] == "4" ? "Persistent transient failure" : parts[0] == "5" ? "Permanent failure" : null;
            return kind == null ? code : kind + ": " + detail + " (" + code.Trim() + ")";
        }
    }
}
