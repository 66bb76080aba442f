// Stand-in for the welnoRen mail engine: where it keeps its state. Everything lives under the
// publishing folder of the settings (HKLM\Software\Active+\welnoRen PubDir, else RootDir\pub):
// an account is a folder <account>, a mailing is a folder <account>@<name> holding Project\ (the
// files published to it), store.xml (message folders, message index, states, counters),
// messages\<id>.eml and log.txt; log.txt in the publishing folder is the engine's own log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Win32;

namespace welnoRenSrv
{
    internal static class Engine
    {
        internal const string SettingsKey = @"Software\Active+\welnoRen";

        /// <summary>
        /// Serialises every change to the files of the engine.
        /// </summary>
        internal static readonly object Lock = new object();

        private static readonly List<WeakReference> Mailers = new List<WeakReference>();

        private static readonly List<WeakReference> Mailings = new List<WeakReference>();

        internal static object Setting(string key, string name)
        {
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(key))
                return k == null ? null : k.GetValue(name);
        }

        /// <summary>
        /// A list setting: a multi-string value, or a string of names separated by ';'.
        /// </summary>
        internal static string[] Names(string key, string name)
        {
            object value = Setting(key, name);
            string[] names = value as string[] ?? (value as string ?? string.Empty).Split(';');
            return names.Select(n => n.Trim()).Where(n => n.Length > 0).ToArray();
        }

        internal static string PubDir
        {
            get
            {
                string pub = Setting(SettingsKey, "PubDir") as string;
                if (string.IsNullOrEmpty(pub))
                {
                    string root = Setting(SettingsKey, "RootDir") as string;
                    if (string.IsNullOrEmpty(root))
                        throw Error("The engine's RootDir is not set.");
                    pub = Path.Combine(Local(root), "pub");
                }
                return Local(pub);
            }
        }

        /// <summary>
        /// Callers write paths with Windows separators.
        /// </summary>
        internal static string Local(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// The entry of a folder with the given name, its case ignored, or the path it would have.
        /// </summary>
        internal static string Entry(string dir, string name)
        {
            if (Directory.Exists(dir))
                foreach (string entry in Directory.GetFileSystemEntries(dir))
                    if (string.Equals(Path.GetFileName(entry), name, StringComparison.OrdinalIgnoreCase))
                        return entry;
            return Path.Combine(dir, name);
        }

        internal static string AccountName(string id)
        {
            int i = id.IndexOf('\\');
            return i < 0 ? id : id.Substring(0, i);
        }

        internal static string MailingName(string id)
        {
            return id.Substring(id.IndexOf('\\') + 1);
        }

        internal static string MailingDir(string id)
        {
            return Entry(PubDir, AccountName(id) + "@" + MailingName(id));
        }

        internal static string ProjectDir(string mailingDir)
        {
            return Path.Combine(mailingDir, "Project");
        }

        /// <summary>
        /// A file of the project, its path given relative to the project folder (or starting with
        /// %ProjectDir%, or in full below the project folder) and matched without regard to case.
        /// </summary>
        internal static string ProjectFile(string mailingDir, string relativeName)
        {
            string path = ProjectDir(mailingDir);
            relativeName = Regex.Replace(relativeName, "^%ProjectDir%", string.Empty, RegexOptions.IgnoreCase);
            if (Local(relativeName).StartsWith(path + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                relativeName = Local(relativeName).Substring(path.Length);
            foreach (string part in Local(relativeName).Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries))
                path = Entry(path, part);
            return path;
        }

        /// <summary>
        /// The root element of the mailing's project file, empty when there is none yet.
        /// </summary>
        internal static XElement LoadMil(string id)
        {
            string file = Entry(ProjectDir(MailingDir(id)), MailingName(id) + ".mil");
            return File.Exists(file) ? XDocument.Load(file).Root : new XElement("xmil");
        }

        internal static void Log(string dir, string text)
        {
            File.AppendAllText(Path.Combine(dir, "log.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text + "\r\n");
        }

        internal static COMException Error(string message)
        {
            return new COMException(message, unchecked((int) 0x80004005));
        }

        internal static void Register(MilMailerClass mailer)
        {
            lock (Mailers)
                Mailers.Add(new WeakReference(mailer));
        }

        internal static void Register(MilMailerMailingClass mailing)
        {
            lock (Mailings)
                Mailings.Add(new WeakReference(mailing));
        }

        /// <summary>
        /// Tells every open mailing object, before the call that caused it returns, that the
        /// message store of a mailing folder changed.
        /// </summary>
        internal static void StoreChanged(string dir)
        {
            MilMailerMailingClass[] mailings;
            lock (Mailings)
            {
                Mailings.RemoveAll(w => !w.IsAlive);
                mailings = Mailings.Select(w => w.Target as MilMailerMailingClass).Where(m => m != null).ToArray();
            }
            foreach (MilMailerMailingClass mailing in mailings)
                mailing.StoreChanged(dir);
        }

        /// <summary>
        /// Tells every connected client, before the call that caused it returns, that something
        /// happened to a mailing (codes: 31 closed, 32 render status, 33 mailer status, 34 deleted,
        /// 37 created, 39 log changed).
        /// </summary>
        internal static void Raise(int status, string mailingId)
        {
            MilMailerClass[] mailers;
            lock (Mailers)
            {
                Mailers.RemoveAll(w => !w.IsAlive);
                mailers = Mailers.Select(w => w.Target as MilMailerClass).Where(m => m != null).ToArray();
            }
            foreach (MilMailerClass mailer in mailers)
                mailer.Raise(status, mailingId);
        }
    }
}
