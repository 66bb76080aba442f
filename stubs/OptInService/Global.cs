// Stand-in for the opt-in list service: every request signs in with HTTP Basic authentication as a
// user of the sign-in stand-in (HKLM\Software\Active+\welnoRen\Users, value name = user name, value =
// password); a request without a known user and password is answered 401 with a Basic challenge.
using System;
using System.Text;
using System.Web;
using Microsoft.Win32;

namespace OptInService
{
    public class Global : HttpApplication
    {
        private const string UsersKey = @"Software\Active+\welnoRen\Users";

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {
            string user = SignedIn(Request.Headers["Authorization"]);
            if (user != null)
            {
                Context.Items["user"] = user;
                return;
            }
            Response.StatusCode = 401;
            Response.AddHeader("WWW-Authenticate", "Basic realm=\"Opt-in service\"");
            CompleteRequest();
        }

        /// <summary>
        /// The user that a Basic authorization header names, when the password is theirs.
        /// </summary>
        private static string SignedIn(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return null;
            string pair;
            try
            {
                pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return null;
            }
            int colon = pair.IndexOf(':');
            if (colon <= 0)
                return null;
            string name = pair.Substring(0, colon);
            using (RegistryKey users = Registry.LocalMachine.OpenSubKey(UsersKey))
                if (users != null)
                    foreach (string user in users.GetValueNames())
                        if (string.Equals(user, name, StringComparison.OrdinalIgnoreCase))
                            return pair.Substring(colon + 1) == users.GetValue(user) as string ? user : null;
            return null;
        }
    }
}
