/*
 * Rewrites telephone numbers through an ordered list of pattern rules that are loaded from and
 * saved to an XML project document. Dialing owns the list, and its Transform hands the number to
 * each DialingTransformation in turn, returning the first non-null rewrite. In each rule's source
 * pattern, '#' captures a digit, '?' matches a digit without capturing it, and a final '*'
 * captures the remaining digits. The result pattern replays those captures in order. Before use, a
 * rule checks itself in TestValidity by running a generated sample number through its own rewrite,
 * and it caches a success until Source or Result changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using welnoRen.Resources;

namespace welnoRen.Model
{
    #region Dialing

    /// <summary>
    /// The order of the rules, whether loaded or added, decides which rule wins when several would
    /// match the same number.
    /// </summary>
    [Serializable]
    public class Dialing : ICloneable
    {
        /// <summary>
        /// Holds DialingTransformation items only; Save, Transform and Clone each cast every
        /// element to that type.
        /// </summary>
        private ArrayList _oTransformations;

        internal Dialing()
        {
            _oTransformations = new ArrayList();
        }

        #region Public Properties

        public ArrayList Transformations
        {
            // Returns the live list rather than a copy, so callers add or remove rules directly;
            // Clone relies on this to fill its new instance.
            get { return _oTransformations; }
        }

        #endregion

        #region XML Load & Save

        internal static readonly string DialingElement = "Dialing";
        internal static readonly string TransformationsElement = "Transformations";

        /// <summary>
        /// Accepts only an element named Dialing, compared case-insensitively, and appends to the
        /// existing list rather than replacing it. A Transformation child lacking either attribute
        /// is skipped, yet the method still returns true.
        /// </summary>
        internal bool Load(System.Xml.XmlNode node)
        {
            XmlElement element = node as XmlElement;
            if (element == null)
                return false;

            if (String.Compare(element.Name, DialingElement, true) != 0)
                return false;

            // The path is relative to this element, so only Transformation elements nested inside
            // a Transformations child are read.
            string selector = TransformationsElement + "/" + DialingTransformation.TransformationElement;
            foreach (XmlNode child in element.SelectNodes(selector))
            {
                DialingTransformation transformation = new DialingTransformation();
                if (transformation.Load(child))
                    _oTransformations.Add(transformation);
            }

            return true;
        }

        internal void Save(XmlElement parent)
        {
            XmlHelper h = new XmlHelper(parent);
            // Removing any earlier Dialing element first means that an empty rule list leaves no
            // Dialing element at all under parent.
            h.Delete(DialingElement);

            if (_oTransformations.Count == 0)
                return;

            XmlElement root = h.GetNode(DialingElement + "/" + TransformationsElement, true) as XmlElement;

            foreach (DialingTransformation transformation in _oTransformations)
                transformation.Save(root);
        }

        #endregion


        #region Manipulation methods

        /// <summary>
        /// Performs the phone number localisation.
        /// </summary>
        /// <param name="stringToTransform">Telephone number to transform.</param>
        /// <returns>Transformed phone number, or null if it couldn't be handled.</returns>
        public string Transform(string stringToTransform)
        {
            // Rules are tried in list order. A rule whose patterns fail TestValidity throws from
            // its own Transform, which ends the search with that exception instead of trying later
            // rules.
            string phone = stringToTransform;

            // A null or empty number returns null without consulting any rule.
            if (phone != null && phone.Length > 0)
            {
                foreach (DialingTransformation e in Transformations)
                {
                    string outPhone = e.Transform(phone);
                    if (outPhone != null)
                        return outPhone;
                }
            }
            return null;
        }

        public object Clone()
        {
            // Each rule is rebuilt through its own Clone, so the copy shares no rule objects with
            // this list, and every copied rule starts unvalidated.
            Dialing cloned = new Dialing();
            foreach (DialingTransformation dt in Transformations)
                cloned.Transformations.Add(dt.Clone());
            return cloned;
        }

        #endregion
    }


    #endregion

    #region DialingTransformation

    /// <summary>
    /// A single rewrite rule. _valid caches a successful TestValidity, and both setters clear it so
    /// that edited patterns are checked again.
    /// </summary>
    [Serializable]
    public class DialingTransformation : ICloneable
    {
        private string _source;
        private string _result;
        private bool _valid;

        internal DialingTransformation()
        {
            _valid = false;
        }

        /// <summary>
        /// Stores both patterns as given; unlike the Source setter, this constructor and Load do
        /// not strip separators from the source.
        /// </summary>
        public DialingTransformation(string source, string result)
        {
            _source = source;
            _result = result;
            _valid = false;
        }

        #region XML Load & Save

        internal static readonly string TransformationElement = "Transformation";
        internal static readonly string SourceAttribute = "source";
        internal static readonly string ResultAttribute = "result";

        internal bool Load(System.Xml.XmlNode node)
        {
            XmlElement element = node as XmlElement;
            if (element == null)
                return false;

            if (String.Compare(element.Name, TransformationElement, true) != 0)
                return false;

            XmlHelper h = new XmlHelper(element);
            _source = h.GetAttributeValue(null, SourceAttribute, null);
            _result = h.GetAttributeValue(null, ResultAttribute, null);

            // Returning false when either attribute is missing tells Dialing.Load to drop this
            // rule.
            return (_source != null && _result != null) ? true : false;
        }

        internal void Save(XmlElement parent)
        {
            // The element is created by parent's own document so that it can be appended there.
            XmlElement element = parent.OwnerDocument.CreateElement(TransformationElement);
            element.SetAttribute(SourceAttribute, this.Source);
            element.SetAttribute(ResultAttribute, this.Result);
            parent.AppendChild(element);
        }

        #endregion

        #region Manipulation methods

        public object Clone()
        {
            return new DialingTransformation(_source, _result);
        }

        #endregion

        #region Public Properties

        public string Source
        {
            set
            {
                // Separators are stripped, so "01 23-4#" is stored as "01234#". Result keeps its
                // separators, and they then appear verbatim in rewritten numbers.
                _source = CleanString(value);
                _valid = false;
            }
            get { return _source; }
        }

        public string Result
        {
            set
            {
                _result = value;
                _valid = false;
            }
            get { return _result; }
        }


        /// <summary>
        /// Check if the reference has a valid format.
        /// </summary>
        /// <param name="number">phone number.</param>
        /// <returns>true (valid format) or false (invalid format).</returns>
        public static bool IsValidPhoneNumber(string number)
        {
            number = CleanPhoneNumber(number);
            // After cleaning, accepts either an optional '+' followed by digits, or a '+' with
            // digits, one parenthesised digit group and optional trailing digits. For example,
            // "+33(1)23" passes, while "(1)23" and an empty string fail.
            Regex s2 = new Regex(@"^(?:\+?\d+|(?:\+\d+\(\d+\)\d*))$");
            return s2.Match(number).Success;
        }


        /// <summary>
        /// Clean up phone number.
        /// Remove all the char that are not [0..9()+]
        /// </summary>
        /// <param name="number">The phone number.</param>
        /// <returns>The cleaned phone number.</returns>
        public static string CleanPhoneNumber(string number)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in number)
            {
                // Only digits, parentheses and '+' survive, so "+33 (0)1-23" becomes "+33(0)123".
                if ("0123456789()+".IndexOf(c) != -1)
                    sb.Append(c);
            }

            return sb.ToString();
        }

        #endregion

        #region methods

        /// <summary>
        /// Test the validity of source and result pattern and test the validity of the transformation 
        /// with pattern 123#### => PP1234
        /// </summary>
        public void TestValidity()
        {
            // A rule that is already validated skips the work; the flag is set only at the very
            // end, after every check below has passed.
            if (_valid)
                return;

            bool starFound = false;
            bool starResultFound = false;

            // Check the validity of source pattern
            if (String.IsNullOrEmpty(_source))
                throw Common.ResourceException("ErrTransRuleSourcePattern");

            // Each '?' or '#' in the source becomes a sample digit that counts up from '0' and
            // wraps after '9'. This builds a concrete number the rule should accept; for source
            // "0##*" the sample is "001".
            char testValue = '0'; // a temporary char used to create number pattern
            StringBuilder builderSource = new StringBuilder(_source.Length);	// used to create sourcePattern
            foreach (char c in _source)
            {
                // '*' must be the last source character, because any character after it throws.
                if (starFound)
                    throw Common.ResourceException("ErrTransRuleSourcePattern");

                if ("0123456789#?+()*".IndexOf(c) == -1)
                    throw Common.ResourceException("ErrTransRuleSourcePattern");

                if (c == '*')
                {
                    starFound = true;
                    continue;
                }
                if (c == '?' || c == '#')
                {
                    builderSource.Append(testValue);
                    if ((++testValue) > '9')
                        testValue = '0';
                    continue;
                }

                builderSource.Append(c);
            }

            // Check the validity of result pattern , and test the validity of the transformation
            if (String.IsNullOrEmpty(_result))
                throw Common.ResourceException("ErrTransRuleResultNumber");

            StringBuilder builderResult = new StringBuilder(_result.Length);
            char testResultValue = '0';	// a temporary char used to create number pattern
            foreach (char c in _result)
            {
                if (starResultFound)
                    throw Common.ResourceException("ErrTransRuleResultNumber");

                // '#' is handled before the allowed-character check, so it never trips that check;
                // '?' is not allowed in a result.
                if (c == '#')
                {
                    builderResult.Append(testResultValue);
                    if ((++testResultValue) == '9')
                        testResultValue = '0';
                    continue;
                }

                // Separators are allowed here and copied into the sample; IsValidPhoneNumber
                // strips them before matching.
                if ("0123456789+-/. ()*".IndexOf(c) == -1)
                    throw Common.ResourceException("ErrTransRuleResultNumber");

                // '*' is left out of the sample and, as in the source, must be the last character.
                if (c == '*')
                {
                    starResultFound = true;
                }
                else
                {
                    builderResult.Append(c);
                }
            }

            // A star on only one side is rejected; the two resource strings are passed in opposite
            // order depending on which side has the star.
            if (starFound && !starResultFound)
            {
                throw Common.ResourceException("ErrTransRuleMissingAsterisk", Resource.GetString("TransformationSource"), Resource.GetString("TransformationResult"));
            }
            if (!starFound && starResultFound)
            {
                throw Common.ResourceException("ErrTransRuleMissingAsterisk", Resource.GetString("TransformationResult"), Resource.GetString("TransformationSource"));
            }


            // specific rule.
            if (new Regex(@"^\*$|(?:\)\*|\+\*)$").Match(_result).Success)
            {
                // When the result is just "*" or ends in ")*" or "+*", dropping the star would
                // leave a sample such as "+" with no trailing digit, which the phone regex
                // rejects. One more sample digit is therefore appended to both samples to
                // represent what the star captures.
                builderSource.Append(testValue);
                builderResult.Append(testResultValue);
            }
            if (!IsValidPhoneNumber(builderResult.ToString()))
                throw Common.ResourceException("ErrTransRuleResultNumber");

            // Equal '#' counts let TransformValid consume exactly one captured digit per '#' in
            // the result. '?' positions are matched but never captured, so they need no
            // counterpart.
            if (GetCountOfChar(_source, '#') != GetCountOfChar(_result, '#'))
                throw Common.ResourceException("ErrTransRuleCountofSharp");



            // Test the validity of the transformation
            string testSource = builderSource.ToString();
            // Runs the sample through the rule itself: source "0##*" with result "+33##*" turns
            // the sample "001" into "+3301", which must be a valid number. A null outcome, meaning
            // the sample was not matched, is not treated as an error.
            string resultTest = TransformValid(testSource);
            if (resultTest != null)
            {
                if (!IsValidPhoneNumber(resultTest))
                    throw Common.ResourceException("ErrTransRuleTest", testSource, resultTest);
            }

            _valid = true;
        }

        /// <summary>
        /// Validates the first time, or after a setter changed a pattern, and throws on a bad rule
        /// instead of returning null.
        /// </summary>
        public string Transform(string number)
        {
            TestValidity();
            return TransformValid(number);
        }


        /// <summary>
        /// Walks the cleaned number and the source pattern side by side, collecting captures into
        /// stock in order, then builds the output by replaying stock into the result pattern. It
        /// returns null as soon as the number does not fit the pattern.
        /// </summary>
        private string TransformValid(string number)
        {
            ArrayList stock = new ArrayList();
            string numberToTransform = CleanPhoneNumber(number);
            string source = _source;
            string result = _result;

            // For a result ending in ")*" or "+*", the final characters of both patterns (a '*' in
            // each once TestValidity has passed) become "#*", so at least one digit must follow.
            // With source "00*" and result "+*", "0033123" becomes "+33123", while "00" alone
            // returns null.
            if ((new Regex(@"(?:\)\*|\+\*)$").Match(_result)).Success)
            {
                source = source.Substring(0, source.Length - 1) + "#*";
                result = result.Substring(0, result.Length - 1) + "#*";
            }


            // Begin transformation

            for (int xyz = 0; xyz <= numberToTransform.Length; xyz++)
            {
                // past their end, 'source' and 'numberToTransform' yield '\0'
                char s = (xyz < source.Length) ? source[xyz] : '\0';
                // The loop runs one step past the number's end, where n is '\0'. A source with
                // characters left then fails against '\0', and a source shorter than the number
                // fails when '\0' in s meets a real digit, so only whole-number matches succeed.
                char n = (xyz < numberToTransform.Length) ? numberToTransform[xyz] : '\0';

                if ((s == '#') || (s == '?'))
                {
                    // '#' means 'digit'
                    if ((n < '0') || (n > '9'))
                        return null;

                    // '?' only requires a digit and adds nothing to stock.
                    if (s == '#')
                        stock.Add(n);
                }
                else if (s == '*')
                {
                    // '*' means 'any remaining digits'

                    string remaining = numberToTransform.Substring(xyz);

                    // The star takes everything left, which may be empty but must be digits only;
                    // the loop stops here because '*' is the last pattern character.
                    if (!new Regex(@"^\d*$").Match(remaining).Success)
                        return null;

                    stock.Add(remaining);
                    break;
                }
                else
                {
                    // we still have equality between both processed strings
                    if (s != n)
                        return null;
                }
            }

            // stock holds the '#' digits as chars, followed by the star's text as a string, so the
            // casts line up with '#' and '*' in the result. For example, source "0##*", result
            // "+33##*" and number "01 23 45" give stock '1', '2', "345" and output "+3312345".
            int iVal = 0;
            StringBuilder builderResult = new StringBuilder();
            foreach (char c in result)
            {
                if (c == '#')
                    builderResult.Append((char)stock[iVal++]);
                else if (c == '*')
                    builderResult.Append((string)stock[iVal++]);
                else
                    builderResult.Append(c);
            }

            return builderResult.ToString();
        }

        /// <summary>
        /// Returns the count of chars in the specified collection.
        /// </summary>
        /// <param name="chars">The char collection to check.</param>
        /// <param name="ch">The char to count.</param>
        /// <returns>The count of chars in source.</returns>
        private static int GetCountOfChar(IEnumerable<char> chars, char ch)
        {
            int count = 0;
            foreach (char c in chars)
            {
                if (c == ch)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Cleans the specified source.
        /// </summary>
        /// <param name="source">The source string.</param>
        /// <returns>The cleaned string</returns>
        public static string CleanString(string source)
        {
            // Removes tabs, spaces, '-', '.' and '/' and keeps every other character, letters
            // included; the Source setter passes its values through here.
            StringBuilder builder = new StringBuilder();
            foreach (char c in source)
            {
                switch (c)
                {
                    case '\t':
                    case ' ':
                    case '-':
                    case '.':
                    case '/':
                        break;

                    default:
                        builder.Append(c);
                        break;
                }
            }

            return builder.ToString();
        }
        #endregion
    }
    #endregion
}
