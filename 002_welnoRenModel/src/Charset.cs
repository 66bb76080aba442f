/*
 * Describes one character set read from an XML element: its name, comma-separated aliases, code
 * page numbers, a displayable flag and descriptions keyed by language. All values are set once in
 * the constructor and then only read through properties. Description picks the text for the
 * current thread's culture, falling back to English.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using System.Collections.Specialized;

namespace welnoRen.Model
{
    /// <summary>
    /// Manages Charset support.
    /// </summary>
    [Serializable]
    public sealed class Charset
    {        
        private readonly string _name;
        private readonly StringCollection _aliases;
        private readonly int _codePage;
        private readonly int _familyCodePage;
        private readonly bool _displayable;
        private readonly Dictionary<string, string> _description;
        private const string NameElement = "name";
        private const string AliasesElement = "aliases";
        private const string CodePageElement = "codePage";
        private const string FamilyCodePageElement = "familyCodePage";
        private const string DisplayableElement = "displayable";
        private const string DescriptionElement = "description";

        internal Charset(XmlNode node)
        {
            // A node that is not an element leaves every field at its default: null name, aliases
            // and descriptions, zero code pages, not displayable.
            XmlElement el = node as XmlElement;
            if (el == null)
                return;

            // The name, aliases, codePage, familyCodePage, description and displayable children
            // are all expected to be present, since InnerText or ChildNodes is read on each lookup
            // result.
            _name = el.SelectSingleNode(NameElement).InnerText;
            _aliases = GetStringCollection(el.SelectSingleNode(AliasesElement).InnerText);

            int codePage;
            // Text that does not parse as an integer leaves the code page at zero; for example,
            // "abc" gives 0.
            if (Int32.TryParse(el.SelectSingleNode(CodePageElement).InnerText, out codePage))
                _codePage = codePage;

            int familyCodePage;
            if (Int32.TryParse(el.SelectSingleNode(FamilyCodePageElement).InnerText, out familyCodePage))
                _familyCodePage = familyCodePage;

            XmlNode descNode = node.SelectSingleNode(DescriptionElement);
            // Keys are the child element names, such as en or fr; two children with the same name
            // make Add throw.
            _description = new Dictionary<string, string>(descNode.ChildNodes.Count);
            foreach (XmlNode child in descNode.ChildNodes)
            {
                _description.Add(child.Name, child.InnerText);
            }
            // The comparison ignores case, so "YES" or "Yes" counts as displayable and any other
            // text gives false.
            _displayable = String.Compare(node.SelectSingleNode(DisplayableElement).InnerText, "yes", true) == 0;
        }

        /// <summary>
        /// Gets the name of this charset.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Gets the aliases of this charset.
        /// </summary>
        public StringCollection Aliases
        {
            get
            {
                return _aliases;
            }
        }

        /// <summary>
        /// Gets the code page of this charset.
        /// </summary>
        public int CodePage
        {
            get
            {
                return _codePage;
            }
        }

        /// <summary>
        /// Gets the family code page of this charset.
        /// </summary>
        public int FamilyCodePage
        {
            get
            {
                return _familyCodePage;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this charset is displayable.
        /// </summary>
        public bool Displayable
        {
            get
            {
                return _displayable;
            }
        }

        /// <summary>
        /// Gets the description of this charset.
        /// </summary>
        public string Description
        {
            get
            {
                // Uses the current culture, not the UI culture; fr-FR yields "fr", and a language
                // with no description entry falls back to "en".
                string twoLetterIsoLang = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.ToLower();
                if (!_description.ContainsKey(twoLetterIsoLang))
                    twoLetterIsoLang = "en";
                // With description "D" and name "N", the result is "D : N".
                return String.Format("{0} : {1}", _description[twoLetterIsoLang], this.Name);
            }
        }

        /// <summary>
        /// Gets the name of this charset.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.Name;
        }

        private static StringCollection GetStringCollection(string textToJoin)
        {
            StringCollection ret = new StringCollection();
            // Null text becomes a single empty alias; splitting keeps spaces, so "a, b" yields "a"
            // and " b".
            string[] splitted = (textToJoin ?? String.Empty).Split(',');
            foreach (string i in splitted)
                ret.Add(i);
            return ret;
        }
    }
}
