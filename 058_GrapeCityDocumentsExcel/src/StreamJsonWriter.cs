/*
 * Writes JSON text straight to a stream, token by token, as the JsonStreamWriter2 that
 * JsonWriterFactory.Create returns. Callers open and close objects and arrays and write property
 * names and values in order. WritePropertyName, StartObject and StartArray put a comma first when
 * NeedsSeparator says so, and most writes record their token kind in writeState for later calls.
 * WriteString quotes and escapes strings, numbers go through the writer's own formatting, and the
 * raw methods emit text unchanged. Dispose flushes the writer, so the stream holds the full text
 * only after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel
{
    // 不依赖Newtonsoft.Json的JsonWriter实现
    internal class StreamJsonWriter : JsonStreamWriter2
    {
        static readonly ILogger _LOG = LogHelper.GetLogger<StreamJsonWriter>();

        /// <summary>
        /// All output passes through this one writer, which is created in the constructor and
        /// released only in Dispose.
        /// </summary>
        readonly StreamWriter _writer;

        public StreamJsonWriter(Stream stream)
        {
            writeState = JsonWriteToken.None;
            // The writer wraps the caller's stream with UTF-8 and a 4096 buffer size. Numbers that
            // Append writes as objects are formatted by this writer.
            _writer = new FormattedStreamWriter(InvariantFormats.e, stream, new System.Text.UTF8Encoding(false) /*no bom*/, 1024 * 4, true);
        }

        /// <summary>
        /// Writes a quoted JSON string, or the bare literal null for a null input. The first pass
        /// only looks for a quote, backslash, CR, LF or tab, so strings without any of them skip
        /// building an escaped copy.
        /// </summary>
        public override void WriteString(string name)
        {
            if (name == null)
            {
                Append("null");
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

            // Each special character becomes a backslash pair: a quote becomes \", a backslash
            // becomes \\ and CR becomes \r. All other characters are copied as they are.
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
            // Remaining control characters from U+0000 to U+001F, except LF, are dropped rather
            // than escaped. For the input a, tab, b, U+0001, the escape pass gives a\tb plus
            // U+0001, and this step drops the U+0001, so the output is "a\tb".
            name = Regex.Replace(name, @"[\u0000-\u0009]|[\u000B-\u001F]", string.Empty, RegexOptions.CultureInvariant);
            name = "\"" + name + "\"";
            Append(name);
        }

        /// <summary>
        /// Every write funnels through here. Passing the value as object lets
        /// TextWriter.Write(object) format numbers with the writer's format provider.
        /// </summary>
        void Append(object p)
        {
            _writer.Write(p);
        }

        /// <summary>
        /// Writes an optional leading comma, then the quoted name and a colon, and records
        /// StartWriteProperty in writeState.
        /// </summary>
        public override void WritePropertyName(string v)
        {
            CheckCanWriteStart();

            if (NeedsSeparator())
            {
                Append(",");
            }

            WriteString(v);

            Append(":");

            writeState = JsonWriteToken.StartWriteProperty;
        }

        /// <summary>
        /// Appending an empty string writes nothing, so the call only moves writeState to
        /// EndWriteProperty.
        /// </summary>
        public override void EndProperty()
        {
            Append("");

            writeState = JsonWriteToken.EndWriteProperty;
        }

        public override void WriteValue(string v)
        {
            WriteString(v);

            writeState = JsonWriteToken.EndWriteProperty;
        }

        public override void WriteValue(int v)
        {
            Append(v);

            writeState = JsonWriteToken.EndWriteProperty;
        }

        public override void WriteValue(double v)
        {
            Append(v);

            writeState = JsonWriteToken.EndWriteProperty;
        }

        public override void WriteValue(bool v)
        {
            if (v == true)
            {
                Append("true");
            }
            else
            {
                Append("false");
            }

            writeState = JsonWriteToken.EndWriteProperty;
        }

        public override void WriteValue(byte[] v)
        {
            WriteByteArray(v);

            writeState = JsonWriteToken.EndWriteProperty;
        }

        public override void WriteValue(object v)
        {
            Append(v);

            writeState = JsonWriteToken.EndWriteProperty;
        }

        /// <summary>
        /// Unlike WriteValue, this leaves writeState as it was.
        /// </summary>
        public override void WriteRawValue(object v)
        {
            Append(v);
        }

        public override void StartObject()
        {
            CheckCanWriteValue();

            if (NeedsSeparator())
            {
                Append(",");
            }

            Append("{");

            writeState = JsonWriteToken.StartWriteObject;
        }

        public override void EndObject()
        {
            Append("}");

            writeState = JsonWriteToken.EndWriteObject;
        }

        public override void StartArray()
        {
            CheckCanWriteEnd();

            if (NeedsSeparator())
            {
                Append(",");
            }

            Append("[");

            writeState = JsonWriteToken.StartWriteArray;
        }

        public override void EndArray()
        {
            Append("]");

            writeState = JsonWriteToken.EndWriteArray;
        }

        /// <summary>
        /// A null array writes nothing, not even null, and an empty array writes []. Elements are
        /// appended directly with a comma after all but the last. For three elements, i++ &lt; 2
        /// passes for 0 and 1 and fails for 2, which gives [a,b,c].
        /// </summary>
        public override void WriteArray(object[] v)
        {
            if (v == null)
                return;

            StartArray();
            var i = 0;
            foreach (var s in v)
            {
                Append(s);
                if (i++ < v.Length - 1)
                {
                    Append(",");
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
                Append("\"" + s + "\"");
                if (i++ < v.Length - 1)
                {
                    Append(",");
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
                Append(s);
                if (i++ < v.Length - 1)
                {
                    Append(",");
                }
            }
            EndArray();
        }

        public override void WriteRawContent(string v)
        {
            Append(v);
        }

        public override void WriteByteArray(byte[] v)
        {
            for (var i = 0; i < v.Length; i++)
            {
                Append(v[i]);
            }
        }

        /// <summary>
        /// Writes the characters unchanged, with no quoting and no change to writeState.
        /// </summary>
        public override void WriteCharArray(char[] v)
        {
            _writer.Write(v);
        }

        /// <summary>
        /// Flushes before disposing so that buffered text reaches the stream. The writer cannot be
        /// used after this.
        /// </summary>
        public override void Dispose()
        {
            _writer.Flush();
            _writer.Dispose();
        }
    }
}
