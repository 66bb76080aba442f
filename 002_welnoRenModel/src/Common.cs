/*
 * Holds shared helpers for the model. They convert between absolute paths and the %ProjectDir%
 * token, build OLE DB connection strings for file data sources, and look up accounts and mailings
 * from ids of the form "account\mailing". Other helpers produce unique file and clone names and
 * build exceptions from resource strings. All methods are static, and the lazily built list of
 * string relations is the only state kept. The path helpers read the mailing's ProjectDirectory,
 * so they expect it to be set.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using ActivePlus.Text;
using welnoRen.Resources;
using welnoRen.Model.Exceptions;
using Microsoft.Win32;

namespace welnoRen.Model
{
    public static class Common
    {
        private static Relation[] _stringRelations;
        /// <summary>
        /// Built on first access and reused; it holds the ten relations offered for text values.
        /// </summary>
        internal static Relation[] StringRelations
        {
            get
            {
                if (_stringRelations == null)
                {
                    _stringRelations = new[] {
					new Relation(RelationType.Is),
					new Relation(RelationType.IsNot),
					new Relation(RelationType.BeginsWith),
					new Relation(RelationType.EndsWith),
					new Relation(RelationType.Contains),
					new Relation(RelationType.DoesNotContain),
					new Relation(RelationType.Matches),
					new Relation(RelationType.DoesNotMatch),
                    new Relation(RelationType.IsEmpty),
                    new Relation(RelationType.IsNotEmpty) };
                }

                return _stringRelations;
            }
        }

        public static bool ContainsRecordField(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;

            // Looks for a "{name}" placeholder with non-blank text inside. Each '{' is paired with
            // the next '}' only if no other '{' comes first, so in "{a{b}" the outer brace is
            // skipped and "{b}" counts. "Hi {Name}" returns true, while "{ }", "{}" and "Name}"
            // return false.
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '{')
                {
                    int startDelimiter = value.IndexOf('}', i + 1);
                    int substitutionSequence = value.IndexOf('{', i + 1);

                    if (startDelimiter != -1 &&
                        (substitutionSequence == -1 || substitutionSequence > startDelimiter))
                    {
                        if (value.Substring(i + 1, startDelimiter - i - 1).Trim().Length > 0)
                            return true;
                    }
                }
            }

            return false;
        }

        public static string GetClonedName(string baseName, IEnumerable list)
        {
            int counter = 1;
            // Braces in the base name are doubled so string.Format treats them as text. For the
            // base "List", the candidates are "List #1", "List #2" and so on, until one matches no
            // item's ToString, ignoring case.
            string clonedNameFormat = baseName.Replace("{", "{{").Replace("}", "}}") + " #{0}";
            string clonedName;
            bool found;

            do
            {
                found = false;
                clonedName = string.Format(clonedNameFormat, counter++);

                foreach (object item in list)
                {
                    if (string.Compare(item.ToString(), clonedName, true) == 0)
                    {
                        found = true;
                        break;
                    }
                }
            } while (found);

            return clonedName.Replace("{{", "{").Replace("}}", "}");
        }

        public static string GetFullPath(Mailing mlg, string relativeName)
        {
            if (string.IsNullOrEmpty(relativeName))
                return relativeName;
            // UNC paths that start with "\\" are returned unchanged.
            if (relativeName.StartsWith(@"\\"))
                return relativeName;

            char[] trimChars = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            // Leading and trailing separators are trimmed before the token test, so
            // "\%ProjectDir%\a.csv" also counts as token-based. A relative name such as
            // "data\a.csv" is joined to the project directory.
            string fileName = relativeName.Trim(trimChars);
            if (fileName.IndexOf("%ProjectDir%", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return ActivePlus.Text.StringUtility.ReplaceInsensitive(relativeName, "%ProjectDir%", mlg.ProjectDirectory);
            }
            // A full path of this system stays one: on Unix the trim above takes away its root.
            if (!Path.IsPathRooted(fileName) && !Path.IsPathRooted(relativeName))
                return Path.Combine(mlg.ProjectDirectory, fileName);
            // Rooted paths are returned as given.
            return relativeName;
        }

        public static string GetRelativePath(Mailing mlg, string fullName)
        {
            return Common.GetRelativePath(mlg, fullName, false);
        }

        private static string GetRelativePath(Mailing mlg, string fullName, bool projectDirPrefixed)
        {
            if (string.IsNullOrEmpty(fullName))
                return string.Empty;

            // Both sides are lower-cased for matching, but the result is cut from the original
            // fullName, so its case is kept.
            string prjDir = mlg.ProjectDirectory.ToLower();
            string destDir = fullName.ToLower();
            string ret = null;

            // The project directory itself, or the bare token, maps to "%ProjectDir%".
            if (string.Compare(prjDir, destDir, true) == 0 || destDir == "%ProjectDir%".ToLower())
                return "%ProjectDir%";

            // The prefix must be followed by a separator, so "C:\Proj2\a" does not match a project
            // at "C:\Proj".
            if (destDir.IndexOf(prjDir) == 0 && destDir.Length > prjDir.Length &&
                (destDir[prjDir.Length] == Path.DirectorySeparatorChar || destDir[prjDir.Length] == Path.AltDirectorySeparatorChar))
            {
                // With the project at "C:\Proj", the path "C:\Proj\data\a.csv" yields
                // "data\a.csv"; the + 1 skips the separator.
                ret = fullName.Substring(prjDir.Length + 1);
            }
            else if (destDir.IndexOf("%ProjectDir%".ToLower()) == 0)
            {
                // A path that already starts with the token, such as "%ProjectDir%\a.csv", loses
                // the token and its separator, giving "a.csv".
                ret = fullName.Substring("%ProjectDir%".Length + 1);
            }

            if (projectDirPrefixed)
            {
                return ret != null ? Path.Combine("%ProjectDir%", ret) : Path.Combine("%ProjectDir%", fullName);
            }
            
            // Paths outside the project come back unchanged.
            return ret ?? fullName;
        }

        /// <summary>
        /// Strips root from the front of dest, ignoring case, then trims separators: "C:\a" and
        /// "C:\a\b.txt" give "b.txt". Null arguments act as empty strings. dest is returned
        /// unchanged when it is shorter than root or does not start with it.
        /// </summary>
        internal static string GetRelativePath(string root, string dest)
        {
            if (root == null)
                root = string.Empty;
            if (dest == null)
                dest = string.Empty;
            if (root.Length > dest.Length)
                return dest;
            if (!dest.ToLower().StartsWith(root.ToLower()))
                return dest;
            return dest.Substring(root.Length).Trim(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        internal static string AddBackSlash(string path)
        {
            if (path == null)
                return null;
            // The system's separator: a backslash on Windows; elsewhere a backslash would be part of
            // the file name.
            if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                path += Path.DirectorySeparatorChar;
            return path;
        }

        internal static void CheckCriticalDirectory(string directory)
        {
            // A null or empty directory throws, and so does a directory that does not exist.
            if (string.IsNullOrEmpty(directory))
                throw ResourceException("ErrCriticalDirectoryNotFound");
            if (!new DirectoryInfo(directory).Exists)
                throw ResourceException(string.Format(Resource.GetString("ErrCriticalDirectoryNotFoundFmt"), directory));
        }

        /// <summary>
        /// Returns the exception rather than throwing it, so callers write "throw
        /// Common.ResourceException(...)". The args fill the placeholders in the resource text.
        /// </summary>
        public static Exception ResourceException(string resourceId, params object[] args)
        {
            return new ApplicationException(string.Format(Resource.GetString(resourceId), args));
        }

        public static string GetUniqueFileName(string directory, string name, string extension)
        {
            int counter = 1;
            FileInfo file;
            string fileName;
            do
            {
                // The first candidate has no number, then 2, 3 and so on: "report.txt",
                // "report2.txt", "report3.txt". Only the file name is returned, not the full path,
                // and it is known to be free only at the moment of the check.
                fileName = name + (counter == 1 ? string.Empty : counter.ToString()) + extension;
                file = new FileInfo(Path.Combine(directory, fileName));
                counter++;
            } while (file.Exists);

            return fileName;
        }

        /// <summary>
        /// Replaces the %ProjectDir% token with the actual project folder path.
        /// </summary>
        /// <param name="connectionString">The connection string having he %ProjectDir% token.</param>
        /// <param name="mlg">The parent <see cref="Mailing"/>.</param>
        /// <returns>The connection string having the actual project folder path instead of %ProjectDir% token.</returns>
        public static string GetFullConnectionString(string connectionString, Mailing mlg)
        {
            return ActivePlus.Text.StringUtility.ReplaceInsensitive(connectionString, "%ProjectDir%", mlg.ProjectDirectory);
        }

        /// <summary>
        /// Replaces the actual project folder path with the %ProjectDir% token.
        /// </summary>
        /// <param name="connectionString">The connection string having the project folder path.</param>
        /// <param name="mlg">The parent <see cref="Mailing"/>.</param>
        /// <returns>The connection string having the %ProjectDir% token instead of actual project folder path.</returns>
        public static string GetRelativeConnectionString(string connectionString, Mailing mlg)
        {
            return ActivePlus.Text.StringUtility.ReplaceInsensitive(connectionString, mlg.ProjectDirectory, "%ProjectDir%");
        }
        /// <summary>
        /// Gets a connection string associated with the supplied <paramref name="file"/>
        /// and having its user id and password undefined.
        /// </summary>
        /// <param name="file">The path to the file being used as a data source by the connection.</param>
        /// <returns>The connection string which has the specified <paramref name="file"/> as a data source.</returns>
        /// <seealso cref="Common.GetFileConnectionString(string, string, string)"/>
        public static string GetFileConnectionString(string file)
        {
            return Common.GetFileConnectionString(file, null, null);
        }

        /// <summary>
        /// Gets a connection string associated with the supplied <paramref name="file"/>.
        /// </summary>
        /// <param name="file">The path to the file being used as a data source by the connection.</param>
        /// <param name="userId">The user id to be included in the connection string.</param>
        /// <param name="password">The password to be included in the connection string.</param>
        /// <returns>The connection string which has the specified <paramref name="file"/> as a data source, 
        /// containing the user id and password provided.</returns>
        public static string GetFileConnectionString(string file, string userId, string password)
        {
            string connectionString;

            // In a 32-bit process (4-byte pointers), text files, .mdb files and, without ACE, .xls
            // files use Jet 4.0. A 64-bit process uses the ACE provider for these as well.
            string aceProdiver = GetAceProviderName();
            string jetProver = IntPtr.Size == 4 ? "Microsoft.Jet.OLEDB.4.0" : aceProdiver;
            // Lower-cased so that ".CSV" matches the ".csv" case.
            string extension = Path.GetExtension(file).ToLower();

            switch (extension)
            {
                case ".txt":
                case ".csv":
                    // For text files the data source is the containing folder, not the file.
                    string path = Path.GetDirectoryName(file);
                    connectionString = string.Format("Provider={0};Data Source={1};Extended Properties=\"Text;\";", jetProver, path);
                    break;
                case ".mdb":
                    connectionString = string.Format("Provider={0};Data Source={1};Mode=Share Deny None;", jetProver, file);
                    break;
                case ".accdb":
                    connectionString = string.Format("Provider={0};Data Source={1};Mode=Share Deny None;", aceProdiver, file);
                    break;
                case ".xls":
                    // Excel 8.0 files use ACE when either ACE version is registered, and Jet
                    // otherwise.
                    if (!IsAceProdiverInstalled())
                        connectionString = string.Format("Provider={0};Data Source={1};Extended Properties=\"Excel 8.0;\";", jetProver, file);
                    else
                        connectionString = string.Format("Provider={0};Data Source={1};Extended Properties=\"Excel 8.0\";", aceProdiver, file);
                    break;
                case ".xlsx":
                    connectionString = string.Format("Provider={0};Data Source={1};Extended Properties=\"Excel 12.0 Xml;HDR=YES\";", 
                        aceProdiver, file);
                    break;
                case ".xlsb":
                    connectionString = string.Format("Provider={0};Data Source={1};Extended Properties=\"Excel 12.0;HDR=YES\";", 
                        aceProdiver, file);
                    break;
                 case ".xslm":
                    connectionString = string.Format("Provider={0};Data Source={1};Extended Properties=\"Excel 12.0 Macro;HDR=YES\";", 
                        aceProdiver, file);
                    break;
                case ".edb":
                    // .edb files use a provider named welnoRenConnector with its own extended
                    // properties.
                    connectionString = string.Format("Provider={0};Data Source={1};"+
                                     "Extended Properties=\"Import Engine=ACT;\";", "welnoRenConnector", file);
                    break;
                default:
                    // Any other extension, or a file with no extension, throws.
                    throw new ArgumentException("Unsupported file type");
            }

            // Credentials holding separators or quotes are quoted, so a ';' in a value does not
            // split the key.
            if (!string.IsNullOrEmpty(userId))
                connectionString += string.Format(" User ID={0};", QuoteConnectionStringValue(userId));
            if (!string.IsNullOrEmpty(password))
                connectionString += string.Format(" Password={0};", QuoteConnectionStringValue(password));

            return connectionString;
        }

        public static string QuoteConnectionStringValue(string value)
        {
            if (value == null)
                return value;
            // A value is left bare when it has no ';', double or single quotes, and no leading or
            // trailing spaces. Otherwise it is wrapped in double quotes with inner double quotes
            // doubled: a;b becomes "a;b", and say "hi" becomes "say ""hi""".
            if (value.IndexOfAny(new char[] { ';', '"', '\'' }) < 0 && value.Trim().Length == value.Length)
                return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        public static Account GetAccount(Server server, string id)
        {
            if (server == null)
                throw new ArgumentNullException("server");
            
            if (string.IsNullOrEmpty(id))
                return null;
            
            // Ids have the form "account\mailing"; only the part before the first backslash names
            // the account.
            string accountName = GetAccountName(id);
            AccountDictionary accounts = server.AccountFactory.Accounts;
            
            // An unknown account gives null rather than an exception.
            if (!accounts.ContainsKey(accountName))
                return null;
            
            return accounts[accountName];
        }

        private static string GetAccountName(string id)
        {
            if (id == null)
                return null;
            if (id.Length == 0)
                return string.Empty;
            if (id.IndexOf('\\') == -1)
                return id;
            // For "Sales\Weekly" this returns "Sales"; an id with no backslash is used whole as
            // the account name.
            return id.Split('\\')[0];
        }

        private static string GetAceProviderName()
        {
            string aceProdiver = "Microsoft.ACE.OLEDB.12.0";

            // Prefers ACE 15.0 when its class key is registered. Otherwise the 12.0 name is
            // returned, even if 12.0 is not registered either.
            if (Registry.ClassesRoot.OpenSubKey("Microsoft.ACE.OLEDB.15.0") != null)
                aceProdiver = "Microsoft.ACE.OLEDB.15.0";

            return aceProdiver;
        }

        private static bool IsAceProdiverInstalled()
        {
            return (Registry.ClassesRoot.OpenSubKey("Microsoft.ACE.OLEDB.12.0") != null ||
                    Registry.ClassesRoot.OpenSubKey("Microsoft.ACE.OLEDB.15.0") != null);
        }

        public static Mailing GetMailing(Server server, string id)
        {
            if (server == null)
                throw new ArgumentNullException("server");
            
            // The same id supplies both names, so an id with no backslash uses its whole text as
            // both the account name and the mailing name.
            Account account = GetAccount(server, id);
            
            if (account == null)
                return null;
            
            string mailingName = GetMailingName(id);
            MailingDictionary mailings = account.MailingFactory.Mailings;
            
            if (!mailings.ContainsKey(mailingName))
                return null;
            
            return mailings[mailingName];
        }

        internal static string GetMailingName(string id)
        {
            if (id == null)
                return null;
            if (id.Length == 0)
                return string.Empty;
            int pos = id.IndexOf('\\');
            // Everything after the first backslash is the mailing name: "Sales\News\Weekly" gives
            // "News\Weekly".
            if (pos != -1)
                return id.Substring(pos + 1);
            return id;
        }

        public static string GetNormalizedFolderName(string folderName)
        {
            if (string.IsNullOrEmpty(folderName))
                return folderName;

            //normalize forward slashes to backslashes.
            if (folderName.IndexOf('/') != -1)
                folderName = folderName.Replace('/', '\\');

            // Names with separators are rebuilt from their trimmed, non-empty segments, each
            // followed by a backslash: "/a//b /" becomes "a\b\". A name with no separator is
            // returned untrimmed.
            if (folderName.IndexOf('\\') != -1)
            {
                //remove any redundant slash characters
                string[] segments = folderName.Split('\\');
                StringBuilder sb = new StringBuilder(folderName.Length);
                foreach (string segment in segments)
                {
                    string trimmedSegment = segment.Trim();
                    if (trimmedSegment.Length > 0)
                    {
                        sb.Append(trimmedSegment);
                        sb.Append('\\');
                    }
                }
                folderName = sb.ToString();
            }

            return folderName;
        }

        public static string GetMailingId(Account account, string mailingName)
        {
            // Builds the "account\mailing" form that GetAccount and GetMailing split apart.
            return string.Format("{0}{1}{2}", account.Name, '\\', mailingName);
        }
    }
}
