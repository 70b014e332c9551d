/*
 * Models Word field codes so text can be inserted into a field and the full code rebuilt.
 * FieldBase parses a code string through a virtual ParseCode called from its constructor, storing
 * a FieldValue whose Result is a template with the editable value spliced in at a fixed position.
 * HyperlinkField overrides parsing so the quoted address becomes the editable part. FieldRecord
 * carries a field's raw properties, parameters, instructions, entries and results as dictionaries
 * with an id, plus a static set of known font flag keys. OnOffConverter turns an OpenXml on/off
 * value into a bool.
 */
using System;
using System.Collections.Generic;
using System.Net;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Splits a field code into a fixed template and an editable value that is inserted into the
    /// template at a given index.
    /// </summary>
    class FieldValue
    {
        private string code;
        private string value;
        private int position;
        private string result;

        /// <summary>
        /// code and position are assigned before Value because the Value setter reads both to build
        /// Result.
        /// </summary>
        public FieldValue (string code, string value, int position)
        {
            this.code = code;
            this.position = position;
            this.Value = value;
        }
        public string Value{
            get { return value; }
            // Every assignment rebuilds Result from the unchanged template. For example, template
            // "AB" with position 1 and value "x" gives "AxB".
            set { this.Result = code.Insert(position, value); this.value = value; }
        }
        public string Result
        {
            get { return result; }
            private set { result = value; }
        }
    }
    class FieldBase
    {
        private bool isHandled;
        private FieldValue field;
        public FieldBase (string code)
        {
            // ParseCode is virtual and runs here, before any derived constructor body. When it
            // returns false, Field may stay null.
            IsHandled = ParseCode(code);
        }
        protected virtual bool ParseCode(string code)
        {
            // The base case treats the whole code as the value with an empty template, so Result
            // equals the code.
            Field = new FieldValue("", code, 0);
            return true;
        }
        public bool IsHandled
        {
            get { return isHandled; }
            set { isHandled = value; }
        }
        public FieldValue Field
        {
            get { return field; }
            protected set { field = value; }
        }
        /// <summary>
        /// The index counts within Value, not within Result. The assignment goes through the
        /// setter, so Result is rebuilt.
        /// </summary>
        public virtual void InsertText(string text, int index)
        {
            this.Field.Value= this.Field.Value.Insert(index, text);
        }
    }
    class HyperlinkField : FieldBase 
    {
        private const string HyperlinkKeyword = "HYPERLINK";

        public HyperlinkField (string code) : base(code)
        {
        }
        /// <summary>
        /// Accepts only codes that begin with HYPERLINK after trimming and contain a quote.
        /// Otherwise Field stays null and IsHandled is false.
        /// </summary>
        protected override bool ParseCode(string code)
        {
            if (!code.Trim().StartsWith(HyperlinkKeyword))
            {
                return false;
            }
            int start = code.IndexOf('"');
            if (start < 0)
            {
                return false;
            }
            // With only one quote, end is taken as start + 1, so the removed length is zero and the
            // address is empty.
            int end = Math.Max(code.LastIndexOf('"'), start + 1);
            // The address between the first and last quote is cut out of the template and kept
            // decoded as the value. For example, HYPERLINK "a%20b" gives template HYPERLINK ""
            // with position 11 and value "a b", so Result is HYPERLINK "a b".
            string codeWithoutUrl = code.Remove(start + 1, end - start - 1);
            string url= System.Net.WebUtility.UrlDecode(code.Substring(start + 1, end - start - 1));
            Field= new FieldValue(codeWithoutUrl, url, start + 1);
            return true;
        }
        public override void InsertText(string text, int index)
        {
            // The current value is decoded again and the text is inserted at an index into that
            // decoded string. The result is passed through Uri, whose constructor throws
            // UriFormatException if the string is neither a valid absolute nor a valid relative
            // URI. The stored value is the Uri's string form.
            Field.Value=new Uri(WebUtility.UrlDecode(Field.Value).Insert(index, text), UriKind.RelativeOrAbsolute).ToString();
        }
    }
    class FieldPlaceholder 
    {
        public FieldPlaceholder ()
        {
        }
    }
    /// <summary>
    /// All data is set once in the constructor and the setters are private, though the collections
    /// themselves stay reachable through the getters.
    /// </summary>
    class FieldRecord
    {
        private ulong id;
        private List<Dictionary<string, object>> entries;
        private List<Dictionary<string, object>> instructions;
        private List<Dictionary<string, object>> parameters;
        private Dictionary<string, object> properties;
        private List<Dictionary<string, object>> results;

        public FieldRecord (Dictionary<string, object> properties, List<Dictionary<string, object>> parameters, List<Dictionary<string, object>> instructions,
            List<Dictionary<string, object>> entries, List<Dictionary<string, object>> results, ulong id)
        {
            Properties = properties;
            Entries = entries;
            Instructions = instructions;
            Parameters = parameters;
            Results = results;
            Id = id;
        }
        public ulong Id
        {
            get
            { return id; }
            private set
            { id = value; }
        }

        public List<Dictionary<string, object>> Entries
        {
            get
            {
                return entries;
            }
            private set
            {
                entries = value;
            }
        }
        public List<Dictionary<string, object>> Instructions
        {
            get
            {
                return instructions;
            }
            private set
            {
                instructions = value;
            }
        }
        public List<Dictionary<string, object>> Parameters
        {
            get
            {
                return parameters;
            }
            private set
            {
                parameters = value;
            }
        }
        public Dictionary<string, object> Properties
        {
            get
            {
                return properties;
            }
            private set
            {
                properties = value;
            }
        }
        public List<Dictionary<string, object>> Results
        {
            get
            {
                return results;
            }
            private set
            {
                results = value;
            }
        }
        internal static HashSet<string> KnownFontFlags ;
        /// <summary>
        /// Builds twelve keys, each FontBase.FontKey joined to a flag name by "#", once before
        /// FieldRecord is first used.
        /// </summary>
        static FieldRecord ()
        {
            string allCaps = string.Format ("{0}#{1}", FontBase.FontKey, "AllCaps");
            string bold = string.Format ("{0}#{1}", FontBase.FontKey, "Bold");
            string boldBi = string.Format ("{0}#{1}", FontBase.FontKey, "BoldBi");
            string emboss = string.Format ("{0}#{1}", FontBase.FontKey, "Emboss");
            string engrave = string.Format ("{0}#{1}", FontBase.FontKey, "Engrave");
            string hidden = string.Format ("{0}#{1}", FontBase.FontKey, "Hidden");
            string italic = string.Format ("{0}#{1}", FontBase.FontKey, "Italic");
            string italicBi = string.Format ("{0}#{1}", FontBase.FontKey, "ItalicBi");
            string outline = string.Format ("{0}#{1}", FontBase.FontKey, "Outline");
            string shadow = string.Format ("{0}#{1}", FontBase.FontKey, "Shadow");
            string smallCaps = string.Format ("{0}#{1}", FontBase.FontKey, "SmallCaps");
            string strikeThrough = string.Format ("{0}#{1}", FontBase.FontKey, "StrikeThrough");
            KnownFontFlags = new HashSet<string> ()
            {
                allCaps,bold,boldBi,
                emboss,engrave,hidden,
                italic,italicBi,outline,
                shadow,smallCaps,strikeThrough
            };
        }
    }
    static class OnOffConverter 
    {
        /// <summary>
        /// Matches the lowercased attribute text first, so both numeric and word spellings work.
        /// Any other text falls back to comparing the parsed enum value with On.
        /// </summary>
        public static bool ParseOnOff(DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyValues> value)
        {
            switch (value.InnerText.ToLower())
            {
                case "0":
                case "false":
                case "off":
                    return false;
                case "1":
                case "true":
                case "on":
                    return true;
                default:
                    return value.Value == DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyValues.On;
            }
        }
    }
}
