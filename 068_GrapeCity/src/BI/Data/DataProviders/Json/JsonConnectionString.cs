/*
 * Parses a connection string of key=value pairs separated by ';' into public fields for a data
 * source and a schema source, and builds such a string back from those fields. FromString reads
 * each key up to '=', lowercases it and matches it against resource strings to pick the field to
 * fill. Most values are read as plain text up to the next ';'. Three fields go through ReadData
 * instead, which keeps a bracketed JSON value whole even when it contains ';'. An unrecognized key
 * stops parsing with an exception, and ToString writes back only the fields that are set.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Core.DataProviders.Json;

#nullable enable
namespace GrapeCity.BI.Data.DataProviders.Json
{
    /// <summary>
    /// The JSON data provider connection string implementation.
    /// </summary>
    public class JsonConnectionString
    {
        #region Constants

        private const string JsonDocKey = "jsondoc";
        private const string JsonDataKey = "jsondata";
        private const string SchemaDocKey = "schemadoc";
        private const string SchemaDataKey = "schemadata";
        private const string MethodKey = "method";
        private const string BodyKey = "body";
        private const string HeadersKey = "headers";
        private const string SchemaMethodKey = "schemamethod";
        private const string SchemaBodyKey = "schemabody";
        private const string SchemaHeadersKey = "schemaheaders";

        #endregion
        #region Variables

        public string? Uri;

        public string? Data;

        /// <summary>
        /// GET POST PUT etc
        /// </summary>
        public string? Method;

        /// <summary>
        /// HTTP request body
        /// </summary>
        public string? Body;

        /// <summary>
        /// HTTP request header
        /// </summary>
        public string? Headers;

        public string? SchemaUri;

        public string? SchemaData;

        /// <summary>
        /// GET POST PUT etc
        /// </summary>
        public string? SchemaMethod;

        /// <summary>
        /// HTTP request body
        /// </summary>
        public string? SchemaBody;

        /// <summary>
        /// HTTP request header
        /// </summary>
        public string? SchemaHeaders;

        #endregion
        /// <summary>
        /// Only leading and trailing double quotes are trimmed from values, so a value written as
        /// "abc" is stored as abc.
        /// </summary>
        private static readonly char[] QuoteChars = new char[1] { '"' };
        private static readonly char[] WhiteSpaceChars = new char[4] { ' ', '\n', '\r', '\t' };

        /// <summary>
        /// Constructs <see cref="JsonConnectionString"/> from string.
        /// </summary>
        /// <param name="str">Connection string.</param>
        public static JsonConnectionString FromString(string? str)
        {
            // A null or empty input yields an instance whose fields are all null rather than an
            // error.
            var result = new JsonConnectionString();
            if (string.IsNullOrEmpty(str))
                return result;
            using var strReader = new StringReader(str!);
            while (strReader.Peek() >= 0)
            {
                // The key is read up to '='. The next Read discards that single '=' character, so
                // the value starts right after it.
                string key = TextFieldTokenizer.ReadToChar(strReader, '=', false).TrimEnd(WhiteSpaceChars);
                strReader.Read();
                // Keys are matched only in lowered form. The original key is kept for the error
                // message if nothing matches.
                string lowerKey = key.ToLower();
                // SchemaData, Data and Headers are read through ReadData so JSON containing ';'
                // survives. Every other field stops at the first ';'. A key that matches no branch
                // throws InvalidKeyException with the key as written.
                if (lowerKey == ResourceStrings.GetString(36839))
                    result.Uri = TextFieldTokenizer.ReadToChar(strReader, ';', false).TrimEnd(WhiteSpaceChars).Trim(QuoteChars);
                else if (lowerKey == ResourceStrings.GetString(36767))
                    result.SchemaUri = TextFieldTokenizer.ReadToChar(strReader, ';', false).TrimEnd(WhiteSpaceChars).Trim(QuoteChars);
                else if (lowerKey == ResourceStrings.GetString(36745))
                    result.SchemaData = ReadData(strReader).Trim(QuoteChars);
                else if (lowerKey == ResourceStrings.GetString(36738))
                    result.Data = ReadData(strReader).Trim(QuoteChars);
                else if (lowerKey == ResourceStrings.GetString(36797))
                    result.Method = TextFieldTokenizer.ReadToChar(strReader, ';', false).TrimEnd(WhiteSpaceChars).Trim(QuoteChars);
                else if (lowerKey == ResourceStrings.GetString(36786))
                    result.Body = TextFieldTokenizer.ReadToChar(strReader, ';', false).TrimEnd(WhiteSpaceChars).Trim(QuoteChars);
                else if (lowerKey == ResourceStrings.GetString(36777))
                    result.Headers = ReadData(strReader).Trim(QuoteChars);
                else if (lowerKey == ResourceStrings.GetString(36769))
                    result.SchemaMethod = TextFieldTokenizer.ReadToChar(strReader, ';', false).TrimEnd(WhiteSpaceChars).Trim(QuoteChars);
                else if (lowerKey == ResourceStrings.GetString(36700))
                    result.SchemaBody = TextFieldTokenizer.ReadToChar(strReader, ';', false).TrimEnd(WhiteSpaceChars).Trim(QuoteChars);
                else if (lowerKey == ResourceStrings.GetString(36681))
                    result.SchemaHeaders = TextFieldTokenizer.ReadToChar(strReader, ';', false).TrimEnd(WhiteSpaceChars).Trim(QuoteChars);
                else
                    throw JsonDataProviderException.InvalidKeyException(key);

                // Skips past the next ';' so the following key starts cleanly. After ReadData this
                // also discards anything left after the closing bracket. For "[1;2]"; ReadData
                // returns "[1;2] and this call drops the trailing quote and the ';'.
                TextFieldTokenizer.ReadToChar(strReader, ';', true);
            }

            return result;
        }

        /// <summary>
        /// Reads data section of connection string.
        /// </summary>
        /// <param name="reader">The string reader.</param>
        private static string ReadData(StringReader reader)
        {
            // A value that does not start with '[' or '{' is read up to ';'. Otherwise characters
            // are copied until the opening bracket's nesting depth returns to zero. Brackets
            // inside single- or double-quoted strings are ignored, and a backslash is copied
            // together with the character after it.
            StringBuilder stringBuilder = new StringBuilder();
            TextFieldTokenizer.SkipWhiteSpaces(reader);
            // An opening double quote is kept in the output; the caller trims it afterwards. At
            // end of input Peek returns -1, which casts to 65535 and so never matches.
            if ((ushort)reader.Peek() == '"')
                stringBuilder.Append((char)reader.Read());

            char first = (char)reader.Peek();
            if (first != '[' && first != '{')
            {
                // An empty value returns just the opening quote if one was read, otherwise an
                // empty string.
                if (first == ';')
                    return stringBuilder.ToString();
                stringBuilder.Append(TextFieldTokenizer.ReadToChar(reader, ';', false));
                return stringBuilder.ToString();
            }

            reader.Read();
            stringBuilder.Append(first);
            // Only the kind of the first bracket is counted. For {"a":"}"} the '}' inside quotes
            // is skipped and depth reaches 0 at the last '}'.
            int depth = 1;
            char closing = first == '{' ? '}' : ']';
            // '\0' means the reader is outside any quoted string.
            char quote = '\0';
            while (reader.Peek() >= 0 && depth > 0)
            {
                char current = (char)reader.Read();
                // Escapes are copied as a pair, so \" does not toggle the quoted state. A
                // backslash at end of input ends the scan.
                if (current == '\\')
                {
                    stringBuilder.Append(current);
                    int next = reader.Read();
                    if (next < 0)
                        break;
                    stringBuilder.Append((char)next);
                    continue;
                }

                // Brackets count only outside quotes. Inside a string, only the same quote
                // character closes it, so a ' inside "..." stays literal.
                if (quote == '\0')
                {
                    if (current == closing)
                        --depth;
                    else if (current == first)
                        ++depth;

                    if (current == '\'' || current == '"')
                        quote = current;
                }
                else if (current == quote)
                    quote = '\0';
                // The closing bracket is appended before the loop test sees depth 0, so the
                // returned text includes it.
                stringBuilder.Append(current);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds a connection string.
        /// </summary>
        public override string ToString()
        {
            // Each set field becomes its resource-string prefix plus the value, in this order:
            // method, headers, body, Uri, Data, then the schema fields. Uri and Data are written
            // whenever they are non-null, even if empty. The other fields are written only when
            // non-empty.
            return string.Join(ResourceStrings.GetString(36679),
                new string?[10]
                {
                    string.IsNullOrEmpty(Method) ? null : ResourceStrings.GetString(36729) + Method,
                    string.IsNullOrEmpty(Headers) ? null : ResourceStrings.GetString(36721) + Headers,
                    string.IsNullOrEmpty(Body) ? null : ResourceStrings.GetString(36712) + Body,
                    Uri == null ? null : ResourceStrings.GetString(36718) + Uri,
                    Data == null ? null : ResourceStrings.GetString(36633) + Data,
                    string.IsNullOrEmpty(SchemaMethod) ? null : ResourceStrings.GetString(36627) + SchemaMethod,
                    string.IsNullOrEmpty(SchemaHeaders) ? null : ResourceStrings.GetString(36609) + SchemaHeaders,
                    string.IsNullOrEmpty(SchemaBody) ? null : ResourceStrings.GetString(36670) + SchemaBody,
                    string.IsNullOrEmpty(SchemaUri) ? null : ResourceStrings.GetString(36650) + SchemaUri,
                    string.IsNullOrEmpty(SchemaData) ? null : ResourceStrings.GetString(36647) + SchemaData
                }.Where(f => f != null).ToArray());
        }
    }
}
