/*
 * Builds JSON text in memory, as the JsonStreamWriter2 that JsonWriterFactory.CreateString
 * returns, and ToString hands back everything written so far. The token methods follow the same
 * call order and comma rules as the stream writer. WritePropertyName, StartObject and StartArray
 * put a comma first when NeedsSeparator says so, and most writes record their token kind in
 * writeState. Doubles are formatted explicitly with InvariantFormats.e, and string array elements
 * pass through StyleWriter.EscapeJsonString. RemoveRange lets a caller cut text back out of the
 * buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel
{
    // 不依赖Newtonsoft.Json的JsonWriter实现
    internal class StringJsonWriter : JsonStreamWriter2
    {
        static readonly ILogger _LOG = LogHelper.GetLogger<StringJsonWriter>();

        /// <summary>
        /// Holds all text written. Only RemoveRange takes text out of it, and ToString reads it
        /// without clearing it.
        /// </summary>
        readonly StringBuilder _builder;

        public StringJsonWriter()
        {
            _builder = new StringBuilder();
            writeState = JsonWriteToken.None;
        }

        /// <summary>
        /// Uses the same two-pass escaping as the stream writer: only a quote, backslash, CR, LF or
        /// tab triggers the escaped copy, and null becomes the bare literal null.
        /// </summary>
        public override void WriteString(string name)
        {
            if (name == null)
            {
                _builder.Append("null");
                return;
            }

            bool shouldEscape = false;
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];

                if (c == '"' || c == '\\' || c == '\r' || c == '\n' || c == '\t')
                {
                    shouldEscape = true;
                    break;
                }
            }

            if (shouldEscape)
            {
                var chars = new List<char>();
                for (int i = 0; i < name.Length; i++)
                {
                    var c = name[i];
                    if (c == '"' || c == '\\')
                    {
                        chars.Add('\\');
                        chars.Add(c);
                    }
                    else if (c == '\r')
                    {
                        chars.Add('\\');
                        chars.Add('r');
                    }
                    else if (c == '\n')
                    {
                        chars.Add('\\');
                        chars.Add('n');
                    }
                    else if (c == '\t')
                    {
                        chars.Add('\\');
                        chars.Add('t');
                    }
                    else
                    {
                        chars.Add(c);
                    }
                }
                name = new string(chars.ToArray());
            }
            // Other control characters below U+0020, except LF, are removed rather than escaped.
            // For example, a, U+0007, b becomes "ab".
            name = Regex.Replace(name, @"[\u0000-\u0009]|[\u000B-\u001F]", string.Empty, RegexOptions.CultureInvariant);
            name = "\"" + name + "\"";
            _builder.Append(name);
        }

        public override void WritePropertyName(string v)
        {
            CheckCanWriteStart();

            if (NeedsSeparator())
            {
                _builder.Append(",");
            }

            WriteString(v);

            _builder.Append(":");

            writeState = JsonWriteToken.StartWriteProperty;
        }

        public override void EndProperty()
        {
            // Appends nothing, so only writeState changes.
            _builder.Append("");

            writeState = JsonWriteToken.EndWriteProperty;
        }

        public override void WriteValue(int v)
        {
            _builder.Append(v);

            writeState = JsonWriteToken.EndWriteProperty;
        }

        /// <summary>
        /// The double is formatted through AppendFormat with InvariantFormats.e as the format
        /// provider, rather than through StringBuilder.Append(double), which would use the current
        /// culture.
        /// </summary>
        public override void WriteValue(double v)
        {
            _builder.AppendFormat(InvariantFormats.e, "{0}", v);

            writeState = JsonWriteToken.EndWriteProperty;
        }

        public override void WriteValue(bool v)
        {
            if (v == true)
            {
                _builder.Append("true");
            }
            else
            {
                _builder.Append("false");
            }

            writeState = JsonWriteToken.EndWriteProperty;
        }

        public override void WriteValue(object v)
        {
            _builder.Append(v);

            writeState = JsonWriteToken.EndWriteProperty;
        }

        /// <summary>
        /// Writes raw text and leaves writeState unchanged, unlike WriteValue(object).
        /// </summary>
        public override void WriteRawValue(object v)
        {
            _builder.Append(v);
        }

        /// <summary>
        /// Deletes length characters starting at index pos from the text built so far, and leaves
        /// writeState as it was. An out-of-range pos or length makes StringBuilder.Remove throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveRange(int pos, int length)
        {
            _builder.Remove(pos, length);
        }

        public override void StartObject()
        {
            CheckCanWriteValue();

            if (NeedsSeparator())
            {
                _builder.Append(",");
            }

            _builder.Append("{");

            writeState = JsonWriteToken.StartWriteObject;
        }

        public override void EndObject()
        {
            _builder.Append("}");

            writeState = JsonWriteToken.EndWriteObject;
        }

        public override void StartArray()
        {
            CheckCanWriteEnd();

            if (NeedsSeparator())
            {
                _builder.Append(",");
            }

            _builder.Append("[");

            writeState = JsonWriteToken.StartWriteArray;
        }

        public override void EndArray()
        {
            _builder.Append("]");

            writeState = JsonWriteToken.EndWriteArray;
        }

        /// <summary>
        /// A null array writes nothing, and an empty array writes []. Commas go after all but the
        /// last element: with two elements, 0 &lt; 1 adds one comma and 1 &lt; 1 does not, which
        /// gives [x,y]. Elements are added with StringBuilder.Append(object), so they are not
        /// quoted.
        /// </summary>
        public override void WriteArray(object[] v)
        {
            if (v == null)
                return;

            StartArray();
            var i = 0;
            foreach (var s in v)
            {
                _builder.Append(s);
                if (i++ < v.Length - 1)
                {
                    _builder.Append(",");
                }
            }
            EndArray();
        }

        public override void WriteArray(string[] v)
        {
            if (v == null)
                return;

            StartArray();
            var i = 0;
            foreach (var s in v)
            {
                // Each element is escaped by StyleWriter.EscapeJsonString and then wrapped in
                // quotes.
                _builder.Append("\"" + StyleWriter.EscapeJsonString(s) + "\"");
                if (i++ < v.Length - 1)
                {
                    _builder.Append(",");
                }
            }
            EndArray();
        }

        public override void WriteArray(int[] v)
        {
            if (v == null)
                return;

            StartArray();
            var i = 0;
            foreach (var s in v)
            {
                _builder.Append(s);
                if (i++ < v.Length - 1)
                {
                    _builder.Append(",");
                }
            }
            EndArray();
        }

        public override void WriteRawContent(string v)
        {
            _builder.Append(v);
        }

        public override void WriteByteArray(byte[] v)
        {
            for (var i = 0; i < v.Length; i++)
            {
                _builder.Append(v[i]);
            }
        }

        /// <summary>
        /// Appends the characters unchanged, with no quoting, no escaping and no writeState update.
        /// </summary>
        public override void WriteCharArray(char[] v)
        {
            _builder.Append(v);
        }

        /// <summary>
        /// Returns everything written so far. It can be called more than once, because the builder
        /// is not cleared.
        /// </summary>
        public override string ToString()
        {
            return _builder.ToString();
        }
    }
}
