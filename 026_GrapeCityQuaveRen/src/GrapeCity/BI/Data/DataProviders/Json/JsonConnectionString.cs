/*
 * Parses and builds connection strings for the JSON provider. These are key=value pairs separated
 * by ';', whose keys name the data and schema documents, their inline JSON, and the method, body
 * and headers values for each. FromString reads each key up to '=', lower-cases it, compares it
 * with key texts from ResourceStrings and fills the matching public field; any other key throws.
 * Values for inline data, schema data and headers go through ReadJsonValue so that a bracketed
 * JSON value may itself contain ';', while all other values end at the first ';'. ToString writes
 * the set fields back out in a fixed order.
 */
namespace GrapeCity.BI.Data.DataProviders.Json {
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Provides a simple way to create and mananage the contents of json connection strings 
    /// </summary>
    public class JsonConnectionString {
        private const string uri = "jsondoc";
        private const string data = "jsondata";
        private const string schemaUri = "schemadoc";
        private const string schemaData = "schemadata";
        private const string method = "method";
        private const string body = "body";
        private const string headers = "headers";
        private const string schemaMethod = "schemamethod";
        private const string schemaBody = "schemabody";
        private const string schemaHeaders = "schemaheaders";

        /// <summary>
        /// Each field stays null when its key is absent from the parsed string.
        /// </summary>
        public string Uri;
        public string Data;
        public string Method;
        public string Body;
        public string Headers;
        public string SchemaUri;
        public string SchemaData;
        public string SchemaMethod;
        public string SchemaBody;
        public string SchemaHeaders;

        /// <summary>
        /// Parses a string an returns a JsonconnectionString object
        /// </summary>
        /// <param name="str">String in the OleDb format.</param>
        public static JsonConnectionString FromString(string str) {
            var res = new JsonConnectionString();
            // A null or empty input yields an instance with every field null.
            if(string.IsNullOrEmpty(str)) return res;
            var space = new[] { ' ', '\n', '\r', '\t' };
            var quotes = new[] { '\"' };
            using(var reader = new System.IO.StringReader(str)) {
                while(reader.Peek() >= 0) {
                    var key = QuaveRen.Core.DataProviders.Support.StringReaderExtensions.ReadUntilChar(reader, '=', false)
                        .TrimEnd(space); // do not Trim(space) - data could contain leading or trailing spaces
                    // Consumes the '=' that ReadUntilChar stopped at, so the value is read from
                    // the first character after it.
                    reader.Read();
                    // The key is lower-cased before it is compared with each key text, so the
                    // comparison ignores the case used in the input.
                    var lowerCaseKey = key.ToLower();
                    switch(lowerCaseKey) {
                        case var value when value == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6466):
                            // Plain values end at the next ';', then lose their trailing
                            // whitespace and surrounding double quotes; leading spaces are kept.
                            res.Uri = QuaveRen.Core.DataProviders.Support.StringReaderExtensions.ReadUntilChar(reader, ';', false).TrimEnd(space).Trim(quotes);
                            break;
                        case var value when value == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6474):
                            res.SchemaUri = QuaveRen.Core.DataProviders.Support.StringReaderExtensions.ReadUntilChar(reader, ';', false).TrimEnd(space).Trim(quotes);
                            break;
                        case var value when value == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6484):
                            // Inline JSON may contain ';' inside brackets, so it is read by
                            // ReadJsonValue rather than up to the first ';'.
                            res.SchemaData = ReadJsonValue(reader).Trim(quotes);
                            break;
                        case var value when value == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6497):
                            res.Data = ReadJsonValue(reader).Trim(quotes);
                            break;
                        case var value when value == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6504):
                            res.Method = QuaveRen.Core.DataProviders.Support.StringReaderExtensions.ReadUntilChar(reader, ';', false).TrimEnd(space).Trim(quotes);
                            break;
                        case var value when value == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6513):
                            res.Body = QuaveRen.Core.DataProviders.Support.StringReaderExtensions.ReadUntilChar(reader, ';', false).TrimEnd(space).Trim(quotes);
                            break;
                        case var value when value == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6516):
                            res.Headers = ReadJsonValue(reader).Trim(quotes);
                            break;
                        case var value when value == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6524):
                            res.SchemaMethod = QuaveRen.Core.DataProviders.Support.StringReaderExtensions.ReadUntilChar(reader, ';', false).TrimEnd(space).Trim(quotes);
                            break;
                        case var value when value == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6411):
                            res.SchemaBody = QuaveRen.Core.DataProviders.Support.StringReaderExtensions.ReadUntilChar(reader, ';', false).TrimEnd(space).Trim(quotes);
                            break;
                        case var value when value == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6420):
                            res.SchemaHeaders = QuaveRen.Core.DataProviders.Support.StringReaderExtensions.ReadUntilChar(reader, ';', false).TrimEnd(space).Trim(quotes);
                            break;
                        default:
                            // Any unrecognised key stops parsing; the exception carries the key as
                            // typed, before lower-casing.
                            throw JsonDataProviderException.CreateInvalidKeyException(key);
                    }
                    // Skips whatever is left of the pair up to its ';', such as a closing quote
                    // that ReadJsonValue leaves unread, so the next pass of the loop starts at the
                    // next key.
                    QuaveRen.Core.DataProviders.Support.StringReaderExtensions.ReadUntilChar(reader, ';', true);
                }
            }
            return res;
        }

        /// <summary>
        /// Reads one value that starts after '='. Leading whitespace is skipped and an opening
        /// double quote is kept. A value that begins with '[' or '{' is then copied up to its
        /// matching close bracket, and anything else is copied up to the next ';'.
        /// </summary>
        private static string ReadJsonValue(System.IO.StringReader b) {
            var result = new StringBuilder();
            var whiteSpaces = QuaveRen.Core.DataProviders.Support.StringReaderExtensions.SkipWhitespace(b);
            while(true) {
                // Peek returns -1 at the end of input, which the ushort cast turns into 0xFFFF, so
                // it never equals the quote.
                var ws = (ushort) b.Peek();
                const int quote = 0x22; // "
                if(ws == quote) {
                    result.Append((char) b.Read());
                }
                // inspect next chars
                var c = (char) b.Peek();
                switch(c) {
                    case '[':
                    case '{':
                        break;
                    // An empty value, or only a quote before ';', returns what has been collected
                    // so far.
                    case ';':
                        return result.ToString();
                    default:
                        result.Append(QuaveRen.Core.DataProviders.Support.StringReaderExtensions.ReadUntilChar(b, ';', false));
                        // Leaves the ';' after a plain value for the caller's following skip.
                        return result.ToString();
                }

                // Consumes the opening bracket that was only peeked, and counting starts at depth
                // 1.
                b.Read();
                result.Append(c);
                var depth = 1; // { } or [ ] depth
                var closeChar = c == '{' ? '}' : ']';
                var quote1 = '\0';

                // Only the opening bracket kind and its pair change depth, so inside an object the
                // characters ']' and '[' are ignored. For example, for [[1],[2]] depth goes 1, 2,
                // 1, 2, 1, 0, and the scan stops after the last ']', leaving anything beyond it
                // for the caller.
                while(b.Peek() >= 0) {
                    var cur = (char) b.Read();
                    // A backslash and the character after it are copied unchanged, so an escaped
                    // quote does not end a string and an escaped bracket is not counted.
                    if(cur == '\\') { // mean spec char like quote
                        result.Append(cur);
                        var next = b.Read();
                        if(next < 0) break;
                        result.Append((char) next);
                        continue;
                    }

                    // Brackets count only outside quoted text. A string is opened by either quote
                    // kind and closed only by the same kind, so {"a":"x;}"} keeps its inner ';'
                    // and '}'.
                    if(quote1 == 0) {
                        // outside quotes
                        if(cur == closeChar) {
                            --depth;
                        }
                        else
                        if(cur == c) {
                            ++depth;
                        }

                        if(cur == '\'' || cur == '"') quote1 = cur;
                    }
                    else if(cur == quote1) {
                        quote1 = '\0';
                    }
                    result.Append(cur);
                    // The closing bracket is appended before this check, so the result includes
                    // it.
                    if(depth <= 0) break;
                }

                break;
            }

            return result.ToString();
        }

        /// <summary>
        /// Builds a connection string from valid arguments
        /// </summary>
        /// <returns>A <code>String</code></returns>
        public override string ToString() {
            // Parts for empty fields become null and are dropped before joining, so no empty pairs
            // appear. Uri and Data are dropped only when null, so an empty string in either still
            // writes its key. Values are written as stored, with no quotes added.
            return string.Join(GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6434), new[] { string.IsNullOrEmpty(Method) ? null : GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6436) + Method,
                string.IsNullOrEmpty(Headers) ? null : GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6444) + Headers,
                string.IsNullOrEmpty(Body) ? null : GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6455) + Body,
                Uri == null ? null : GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6461) + Uri,
                this.Data == null ? null : GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6340) + this.Data,
                string.IsNullOrEmpty(SchemaMethod) ? null : GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6350) + SchemaMethod,
                string.IsNullOrEmpty(SchemaHeaders) ? null : GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6364) + SchemaHeaders,
                string.IsNullOrEmpty(SchemaBody) ? null : GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6381) + SchemaBody,
                string.IsNullOrEmpty(SchemaUri) ? null : GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6393) + SchemaUri,
                string.IsNullOrEmpty(SchemaData) ? null : GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6274) + SchemaData}.Where(x => x != null).ToArray());
        }
    }
}
