// Stand-in for the maker's ActivePlus library (ActivePlus.Security.WindowsImpersonation). A Windows logon cannot happen
// here, so the sign-in checks the name and password against the users listed in the settings: registry key
// HKLM\Software\Active+\welnoRen\Users, one string value per user, named after the user and holding the password.
// Any other name or password is refused the way a failed logon is, with a Win32Exception.
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Principal;
using Microsoft.Win32;

namespace ActivePlus.Security
{
    public class WindowsImpersonation : IDisposable
    {
        const string UsersKey = @"Software\Active+\welnoRen\Users";
        const int ErrorLogonFailure = 1326;

        public WindowsImpersonation(string name, string password) : this(name, password, null) { }

        public WindowsImpersonation(string name, string password, string domain)
        {
            Name = name;
            Password = password;
            Domain = string.IsNullOrEmpty(domain) ? Environment.MachineName : domain;
        }

        public string Name { get; private set; }
        public string Domain { get; private set; }
        public string Password { get; private set; }

        // Null until Impersonate succeeds.
        public WindowsIdentity Identity { get; private set; }

        // Checks the user against the settings and, when accepted, makes the identity of the signed-in user.
        public void Impersonate()
        {
            if (!IsListedUser(Name, Password)) throw new Win32Exception(ErrorLogonFailure);
            Identity = new SignedInIdentity(Domain + "\\" + Name);
        }

        public void Dispose()
        {
        }

        static bool IsListedUser(string name, string password)
        {
            if (string.IsNullOrEmpty(name) || password == null) return false;
            using (RegistryKey users = Registry.LocalMachine.OpenSubKey(UsersKey))
            {
                if (users == null) return false;
                foreach (string user in users.GetValueNames())
                    if (string.Equals(user, name, StringComparison.OrdinalIgnoreCase))
                        return password == users.GetValue(user) as string;
            }
            return false;
        }

        // A Windows identity can only be made for an existing account (under Mono, a Unix one), so the identity of the
        // process account is taken and reports the signed-in user's name.
        // Passed into another application domain (the host's, which cannot load this assembly), it goes as the identity
        // of the process account.
        [Serializable]
        class SignedInIdentity : WindowsIdentity, ISerializable
        {
            readonly string _name;

            public SignedInIdentity(string name)
                : base(WindowsIdentity.GetCurrent().Token, "Basic", WindowsAccountType.Normal, true)
            {
                _name = name;
            }

            public override string Name { get { return _name; } }

            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                ((ISerializable) GetCurrent()).GetObjectData(info, context);
                info.SetType(typeof(WindowsIdentity));
            }
        }
    }
}
