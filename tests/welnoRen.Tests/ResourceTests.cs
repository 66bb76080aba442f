using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using welnoRen.Resources;
using Xunit;

namespace welnoRen.Tests
{
    /// <summary>
    /// Reads the sources of the three parts for every resource key they look up, and checks that
    /// res.resx answers each one.
    /// </summary>
    public class ResourceTests
    {
        [Fact]
        public void EveryReadKeyHasAValue()
        {
            var keys = ResourceKeys.Read();
            Assert.True(keys.Count > 500, "only " + keys.Count + " keys found: the scan is broken");
            var missing = keys.Keys.Where(k => string.IsNullOrEmpty(Resource.GetString(k)));
            Assert.Equal("", string.Join(", ", missing));
        }

        [Fact]
        public void EveryFormattedKeyTakesTheArgumentsItsCallersPass()
        {
            var failing = new List<string>();
            foreach (var key in ResourceKeys.Read())
                foreach (int count in key.Value.Distinct())
                {
                    try { Resource.Format(key.Key, new object[count]); }
                    catch (FormatException) { failing.Add(key.Key + "/" + count); }
                }
            Assert.Equal("", string.Join(", ", failing));
        }
    }

    /// <summary>
    /// Every key that the code reads, with the argument counts of the calls that format it.
    /// </summary>
    public static class ResourceKeys
    {
        static readonly string[] Parts = { "001_welnoRenResources", "002_welnoRenModel", "003_welnoRenUIWeb" };
        // Comments go; string and char literals stay (group 1).
        static readonly Regex Comment = new Regex(@"(@""(?:[^""]|"""")*""|""(?:[^""\\\n]|\\.)*""|'(?:[^'\\\n]|\\.)*')|//[^\n]*|/\*[\s\S]*?\*/");
        static readonly Regex Call = new Regex(@"\b(?:Resource|RES|Resources)\.(GetString|GetHtmlAttributeString|Format)\s*\(");
        static readonly Regex FormatCall = new Regex(@"\b[Ss]tring\.Format\s*\(|\.AppendFormat\s*\(");
        // A literal key, not an indexer's argument (ViewState["Resource"]).
        static readonly Regex Key = new Regex(@"(?<!\[\s*)@?""(\w+)""");
        // Calls that carry a key to GetString: the pattern up to "(" and how its arguments hold the key.
        static readonly Regex ResourceException = new Regex(@"\b(?:Resource|ColumnBinding)Exception\s*\("); // (key, format args...)
        static readonly Regex Encoder = new Regex(@"\bnew HtmlEncoder\s*\(");              // (key) read at PreRender
        static readonly Regex TabItem = new Regex(@"\bGetTabItem\s*\(");                   // (page, tab, key)
        static readonly Regex Statistic = new Regex(@"\bnew (?:Statistic|RecurrenceStatistic|StatisticBounceDictionary)\s*\("); // key arguments
        // Conditions and record actions pass their sentence key to the base constructor, and format
        // it with as many values as that constructor takes: (key, element) -> relation and values;
        // (name, key, element) -> name, relation and values; (key) -> the list kind.
        static readonly Regex BaseSentence = new Regex(@":\s*base\s*\(");
        // Members that hold a key: the Resource property of the web controls, properties named
        // *Resource that return one, and the well-known folder names shown through GetString.
        static readonly Regex Assigned = new Regex(@"(?:\bResource\s*=(?!=)|\w*Resource\s*\{\s*get\s*\{\s*return\b|\w+FolderName\s*=)([^;]+);");

        static Dictionary<string, string> _files;
        static Dictionary<string, List<int>> _keys;

        public static string Root
        {
            get
            {
                // CodeBase, not Location: the runner may load a shadow copy from elsewhere.
                var dir = Path.GetDirectoryName(new Uri(typeof(ResourceKeys).Assembly.CodeBase).LocalPath);
                while (!File.Exists(Path.Combine(dir, "welnoRen.sln")))
                    dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        public static Dictionary<string, List<int>> Read()
        {
            if (_keys != null) return _keys;
            _files = Parts.SelectMany(p => Directory.GetFiles(Path.Combine(Root, p), "*.cs", SearchOption.AllDirectories))
                .ToDictionary(f => f, f => Comment.Replace(File.ReadAllText(f), m => m.Groups[1].Value));
            var keys = new Dictionary<string, List<int>>();
            foreach (var file in _files)
            {
                string s = file.Value;
                void Add(string expr, int count)
                {
                    foreach (string k in KeysIn(expr, file.Key))
                    {
                        if (!keys.TryGetValue(k, out var counts)) keys[k] = counts = new List<int>();
                        if (count >= 0) counts.Add(count);
                    }
                }
                foreach (Match m in Call.Matches(s))
                {
                    var a = Args(s, m);
                    Add(a[0], m.Groups[1].Value == "Format" ? Count(a) : -1);
                }
                foreach (Match m in FormatCall.Matches(s))
                {
                    var a = Args(s, m);
                    string format = a[0];
                    if (Regex.IsMatch(format, @"^\w+$"))
                    {
                        // string format = Resource.GetString(...); ... string.Format(format, ...)
                        foreach (Match set in new Regex(@"\b" + format + @"\s*=\s*(?:Resource|RES|Resources)\.GetString\s*\(").Matches(s))
                            Add(Args(s, set)[0], Count(a));
                    }
                    foreach (Match c in Call.Matches(format))
                        Add(Args(format, c)[0], Count(a));
                }
                foreach (Match m in ResourceException.Matches(s))
                {
                    var a = Args(s, m);
                    if (Regex.IsMatch(a[0], @"^@?""\w+""$")) Add(a[0], Count(a));
                }
                foreach (Match m in Encoder.Matches(s))
                {
                    var a = Args(s, m);
                    if (a.Count == 1) Add(a[0], -1);
                }
                foreach (Match m in TabItem.Matches(s))
                {
                    var a = Args(s, m);
                    if (a.Count == 3) Add(a[2], -1);
                }
                foreach (Match m in Statistic.Matches(s))
                    foreach (string a in Args(s, m).Where(a => a.StartsWith("\"")))
                        Add(a, -1);
                foreach (Match m in BaseSentence.Matches(s))
                {
                    var a = Args(s, m);
                    foreach (string k in a.Where(k => Regex.IsMatch(k, @"^""(\w+Fmt|Err\w+)""$")))
                        Add(k, k.EndsWith("Fmt\"") ? a.Count : -1);
                }
                foreach (Match m in Assigned.Matches(s))
                    Add(m.Groups[1].Value, -1);
            }
            return _keys = keys;
        }

        /// <summary>
        /// The keys an expression can give: its literals, the literal an identifier is set to, or a
        /// prefix followed by each value that the code appends to it.
        /// </summary>
        static IEnumerable<string> KeysIn(string expr, string file)
        {
            expr = expr.Trim();
            if (expr == "bool.TrueString") return new[] { bool.TrueString };
            if (expr == "bool.FalseString") return new[] { bool.FalseString };
            if (Regex.IsMatch(expr, @"^[\w.]+$")) return Resolve(expr, file);
            var prefix = Regex.Match(expr, @"^""(\w+)""\s*\+");
            if (prefix.Success) return Suffixes(prefix.Groups[1].Value).Select(v => prefix.Groups[1].Value + v);
            // ColumnDictionary reads a binding's default column name as type + "Field".
            var suffix = Regex.Match(expr, @"^\w+\s*\+\s*""Field""$");
            if (suffix.Success) return EnumMembers("BindingType").Select(v => v + "Field");
            return Key.Matches(expr).Cast<Match>().Select(m => m.Groups[1].Value);
        }

        /// <summary>
        /// Literals an identifier is set to, in its own file, else in the file of the class that
        /// qualifies it, else in the files of the base classes.
        /// </summary>
        static IEnumerable<string> Resolve(string name, string file)
        {
            string[] parts = name.Split('.');
            string id = parts[parts.Length - 1];
            var where = new List<string>();
            if (parts.Length > 1 && parts[parts.Length - 2] != "this") where.AddRange(Declaring(parts[parts.Length - 2]));
            else where.Add(file);
            foreach (Match b in Regex.Matches(_files[file], @"\bclass\s+\w+\s*:\s*(\w+)"))
                where.AddRange(Declaring(b.Groups[1].Value));
            var set = new Regex(@"\b" + id + @"\s*=(?!=)\s*([^;]+);");
            foreach (string f in where)
            {
                var found = set.Matches(_files[f]).Cast<Match>().SelectMany(m => Key.Matches(m.Groups[1].Value).Cast<Match>()).Select(m => m.Groups[1].Value).ToList();
                if (found.Count > 0) return found;
            }
            return new string[0];
        }

        static IEnumerable<string> Declaring(string type)
        {
            var decl = new Regex(@"\b(?:class|struct)\s+" + type + @"\b");
            return _files.Where(f => decl.IsMatch(f.Value)).Select(f => f.Key);
        }

        static IEnumerable<string> Suffixes(string prefix)
        {
            switch (prefix)
            {
                case "Relation": return EnumMembers("RelationType");
                case "MessageStatus": return EnumMembers("MessageStatus");
                case "DynamicValue": return EnumMembers("DynamicValueType");
                case "Priority": return EnumMembers("PriorityType");
                case "ErrHttpPostedField": return EnumMembers("HttpPostedFieldExceptionReason");
                // The data source wizard names the groups and parameters of ConnectionStringBuilderFile.
                case "DatasourceWzdGroup": return ConnectionStrings().SelectNodes("//group/@name").Cast<XmlNode>().Select(n => n.Value);
                case "DatasourceWzdParam": return ConnectionStrings().SelectNodes("//parameter/@name").Cast<XmlNode>().Select(n => n.Value);
                // The server offers the system's specific cultures, each named by its LCID.
                case "Locale": return System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures).Select(c => c.LCID.ToString());
            }
            throw new InvalidOperationException("no values known for the key prefix " + prefix);
        }

        static IEnumerable<string> EnumMembers(string name)
        {
            var decl = new Regex(@"\benum\s+" + name + @"\s*\{([^}]*)\}");
            return _files.Values.Select(s => decl.Match(s)).First(m => m.Success).Groups[1].Value
                .Split(',').Select(v => v.Split('=')[0].Trim()).Where(v => v.Length > 0);
        }

        static XmlDocument ConnectionStrings()
        {
            var resx = new XmlDocument();
            resx.Load(Path.Combine(Root, "003_welnoRenUIWeb/src/Controls/Resources/Controls.resx"));
            var doc = new XmlDocument();
            doc.LoadXml(resx.SelectSingleNode("/root/data[@name='ConnectionStringBuilderFile']/value").InnerText);
            return doc;
        }

        /// <summary>The number of values passed after the first argument; an object[] counts its items.</summary>
        static int Count(List<string> args)
        {
            var empty = args.Count == 2 ? Regex.Match(args[1], @"^new\s*object\s*\[\s*(\d+)\s*\]$") : Match.Empty;
            if (empty.Success) return int.Parse(empty.Groups[1].Value);
            if (args.Count == 2 && Regex.IsMatch(args[1], @"^new\s*(object)?\s*\[\s*\]\s*\{"))
                return Args(args[1], Regex.Match(args[1], @"\{")).Count;
            return args.Count - 1;
        }

        /// <summary>The top-level arguments of the call whose opening bracket ends the match.</summary>
        static List<string> Args(string s, Match open)
        {
            var args = new List<string>();
            int depth = 0, start = open.Index + open.Length;
            for (int i = start; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"' || c == '\'')
                {
                    bool verbatim = c == '"' && i > 0 && s[i - 1] == '@';
                    for (i++; i < s.Length; i++)
                    {
                        if (!verbatim && s[i] == '\\') i++;
                        else if (s[i] == c)
                        {
                            if (verbatim && i + 1 < s.Length && s[i + 1] == '"') i++;
                            else break;
                        }
                    }
                }
                else if (c == '(' || c == '[' || c == '{') depth++;
                else if ((c == ',' && depth == 0) || ((c == ')' || c == ']' || c == '}') && depth-- == 0))
                {
                    args.Add(s.Substring(start, i - start).Trim());
                    if (c != ',') break;
                    start = i + 1;
                }
            }
            return args;
        }
    }
}
