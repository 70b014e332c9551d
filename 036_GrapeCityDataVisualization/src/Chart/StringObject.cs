/*
 * Converts between StringObject records, each holding a type and a value string, and a template
 * text form. _toTemplateString wraps one record in an @{...} marker. _parse scans text for such
 * markers and returns an ordered list: the text between markers becomes records of type "string",
 * and each marker becomes a record built by __toStringObject.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class StringObject : IStringObject
    {
        string __type;
        public string type
        {
            get
            {
                return this.__type;
            }
            set
            {
                this.__type = value;
            }
        }
        string __value;
        public string value
        {
            get
            {
                return this.__value;
            }
            set
            {
                this.__value = value;
            }
        }
        public StringObject(string type, string value)
        {
            this.type = type;
            this.value = value;
        }
        private static string __makeKeyValue(string key, string value)
        {
            return "\"" + key + "\"" + ":" + value + "\"";
        }
        /// <summary>
        /// Builds the inner text of a marker from the record's type pair and value pair, joined by
        /// a comma; _toTemplateString adds the outer @{ and }.
        /// </summary>
        private static string __toString(IStringObject obj)
        {
            return "\"" + StringObject.__makeKeyValue("type", obj.type) + "," + StringObject.__makeKeyValue("value", obj.value) + "}\"";
        }
        private static IStringObject __toStringObject(string str)
        {
            var regResult1 = new RegExp("\"(.*)\":\"(.*)\"}", "");
            var regResult2 = StringExtension.match(str, regResult1);
            var regResult6 = new RegExp("\"(.*)\":\"(.*)\"}", "");
            var match = StringExtension.match(str, regResult6);
            // A failed match leaves the field null instead of throwing, so a record is returned
            // for any input.
            var regResult3 = regResult2 == null;
            var type = regResult3 ? null : ArrayExtension.get(regResult2, 1);
            var regResult7 = match == null;
            var value = regResult7 ? null : ArrayExtension.get(match, 1);
            return (new StringObject(type, value)) as IStringObject;
        }
        public static string _toTemplateString(IStringObject obj)
        {
            // A null record gives an empty string, so callers can append the result without a
            // check.
            var regResult = obj != null;
            return regResult ? ("@{" + StringObject.__toString(obj) + "}") : ("");
        }
        public static List<IStringObject> _parse(string str)
        {
            var reg = new RegExp("@\\{(\"(\\w)*\":\"(\\w)*\"(,)?)+\\}", "gi");
            var array = new List<IStringObject>();
            // End of the previous match; the text from here up to the next match is plain text.
            double lastIndex = 0;
            for (RegExpArray result; (result = reg.exec(str)) != null;)
            {
                var index = result.index;
                // Only a non-empty gap is kept, so two markers side by side give no empty record;
                // "a@{...}b" gives the "a" text, the marker, then "b".
                if (index > lastIndex)
                {
                    ArrayExtension.push(array, new IStringObject[] { new StringObject("string", StringExtension.substr(str, lastIndex, index)) });
                }
                ArrayExtension.push(array, new IStringObject[] { StringObject.__toStringObject(ArrayExtension.get(result, 1)) });
                lastIndex = index + ArrayExtension.get(result, 0).Length;
            }
            // Keeps the text after the last marker; an empty input makes no record and returns an
            // empty list.
            if (lastIndex < str.Length)
            {
                ArrayExtension.push(array, new IStringObject[] { new StringObject("string", StringExtension.substr(str, lastIndex, str.Length)) });
            }
            return array;
        }
    }
}
