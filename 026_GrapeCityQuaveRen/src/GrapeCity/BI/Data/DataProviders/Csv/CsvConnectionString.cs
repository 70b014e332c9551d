/*
 * Holds the settings of a CSV data source and converts them to and from a connection string of
 * Key=value pairs separated by ';'. The string constructor splits the text into pairs, unescapes
 * each value and hands it to SetProperty, which parses it into the matching public field. ToString
 * walks the fields in a fixed order and writes back only those that differ from their defaults.
 * Values are escaped with an entity-style map so that ';' and '&' inside a value survive the round
 * trip. The Columns value is a comma-separated list whose items are parsed and written by the
 * nested Column class, which has its own backslash escaping.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace GrapeCity.BI.Data.DataProviders.Csv
{
    public class CsvConnectionString
    {
        /// <summary>
        /// Fields not named in the connection string keep their initial values.
        /// </summary>
        public CsvConnectionString(string connectionString)
        {
            InitFromString(connectionString);
        }

        public CsvConnectionString() { }

        /// <summary>
        /// Path to data source file.
        /// </summary>
        public string Path;

        /// <summary>
        /// Character encoding of the file.
        /// </summary>
        public Encoding Encoding = Encoding.UTF8;

        /// <summary>
        /// Index of line for the data start.
        /// </summary>
        [CLSCompliant(false)]
        public uint DataStartLine;

        /// <summary>
        /// Columns of data which is located in CSV.
        /// </summary>
        public IList<Column> Columns = new List<Column>();

        /// <summary>
        /// Separator of columns in CSV.
        /// </summary>
        public string ColumnsSeparator;

        /// <summary>
        /// Separator of rows in CSV.
        /// </summary>
        public string RowsSeparator;

        /// <summary>
        /// CultureInfo of the CSV data.
        /// </summary>
        public CultureInfo Locale;

        /// <summary>
        /// Boolean whether adjacent rows separators are joined.
        /// </summary>
        public bool JoinRowsSeparators;

        /// <summary>
        /// Boolean whether adjacent columns separators are joined.
        /// </summary>
        public bool JoinColumnsSeparators;

        /// <summary>
        /// Symbol surrounding string values in CSV.
        /// </summary>
        public string TextQualifier;

        /// <summary>
        /// Boolean which sets whether CSV contain headers.
        /// </summary>
        public bool HasHeaders;

        /// <summary>
        /// Pairs of raw character and escaped form, used by Escape and Unescape; the '&amp;' entry
        /// must stay first because Unescape restores it last, so text such as &amp;amp;lt; comes
        /// back as &amp;lt; rather than &lt;.
        /// </summary>
        private static readonly string[][] _escapeMap =
        {
            new[] {"&", "&amp;"},
            new[] {"<", "&lt;"},
            new[] {">", "&gt;"},
            new[] {"\"", "&quot;"},
            // A ';' in a value (the Semicolon column separator) is written as a character
            // reference, so it doesn't end the pair.
            new[] {";", "&#59;"}
        };
        private static readonly Regex _escapeChars = new Regex(@"[&<>""]", RegexOptions.Compiled);
        // A pair ends at a ';' that doesn't close an escaped character (&amp;, &#59;, ...).
        private static readonly Regex _pairs = new Regex(@"(?:&#?\w+;|[^;])+", RegexOptions.Compiled);
        private static char[] _assignValueSeparators = new[] { '=' };

        #region ConnectionString init methods.
        /// <summary>
        /// A null or empty string returns at once and leaves the defaults. For example
        /// 'Path=data.csv;HasHeaders=True' yields the pairs 'Path=data.csv' and 'HasHeaders=True',
        /// which set Path and then HasHeaders.
        /// </summary>
        private void InitFromString(string cs)
        {
            if (string.IsNullOrEmpty(cs))
                return;

            // Each match is one pair; an escaped ';' (&#59;) stays inside its match because the
            // pattern consumes whole character references as well as single non-';' characters.
            var matches = _pairs.Matches(cs).OfType<Match>().Select(m => m.Captures[0].ToString()).ToArray();
            for (int i = 0; i < matches.Length; i++)
            {
                // The limit of 2 splits on the first '=' only, so 'ColumnsSeparator==' gives the
                // key ColumnsSeparator and the value '='.
                var parts = matches[i].Split(_assignValueSeparators, 2);

                // Pairs with no '=' at all are skipped without error.
                if (parts.Length != 2)
                    continue;

                // The key is used as written, so it must have the exact case of a PropertyNames
                // constant and no surrounding spaces.
                SetProperty(parts[0], Unescape(parts[1], _escapeMap));
            }             
        }        

        /// <summary>
        /// Keys are compared case-sensitively and an unknown key changes nothing. When a key
        /// repeats, the later pair wins because pairs are applied in order.
        /// </summary>
        private void SetProperty(string key, string value)
        {
            switch (key)
            {
                case PropertyNames.PathName:
                    Path = value;
                    break;
                case PropertyNames.EncodingName:
                    try
                    {
                        // An unknown encoding name throws; the empty catch keeps the encoding
                        // already set, UTF-8 unless an earlier pair changed it.
                        Encoding = Encoding.GetEncoding(value);
                    }
                    catch { }                    
                    break;
                case PropertyNames.DataStartLineName:
                    // TryParse writes 0 on failure, so a malformed or negative number resets
                    // DataStartLine rather than keeping its previous value.
                    uint.TryParse(value, out DataStartLine);
                    break;
                case PropertyNames.ColumnsName:
                    try
                    {
                        // Any exception while parsing the list leaves an empty column list rather
                        // than a partial one.
                        Columns = ParseColumns(value);
                    }
                    catch
                    {
                        Columns = new List<Column>();
                    }
                    break;
                case PropertyNames.ColumnsSeparatorName:
                    ColumnsSeparator = value;
                    break;
                case PropertyNames.RowsSeparatorName:
                    RowsSeparator = value;
                    break;
                case PropertyNames.LocaleName:
                    try
                    {
                        // An empty or unknown culture name throws here and the exception is
                        // swallowed, so Locale keeps its previous value, null by default.
                        Locale = ParseLocale(value);
                    }
                    catch { }
                    break;
                case PropertyNames.JoinRowsSeparatorsName:
                    // bool.TryParse accepts 'True' or 'False' in any case; anything else sets the
                    // field to false.
                    bool.TryParse(value, out JoinRowsSeparators);
                    break;
                case PropertyNames.JoinColumnsSeparatorsName:
                    bool.TryParse(value, out JoinColumnsSeparators);
                    break;
                case PropertyNames.TextQualifierName:
                    TextQualifier = value;
                    break;
                case PropertyNames.HasHeadersName:
                    bool.TryParse(value, out HasHeaders);
                    break;
            }
        }

        /// <summary>
        /// An empty name is rejected here; GetCultureInfo itself would accept it as the invariant
        /// culture.
        /// </summary>
        private CultureInfo ParseLocale(string value)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException("Invalid Locale");
            return CultureInfo.GetCultureInfo(value);
        }

        /// <summary>
        /// Splits the Columns value on unescaped commas, then builds one Column per piece. A
        /// backslash is dropped and the character after it is kept literally, so 'a\,b,c' gives the
        /// pieces 'a,b' and 'c'. An empty value still yields one piece, the empty string.
        /// </summary>
        private List<Column> ParseColumns(string value)
        {
            List<string> columns = new List<string>();
            var chars = value.GetEnumerator();
            string column = string.Empty;
            while (chars.MoveNext())
            {
                if (chars.Current == ',')
                {
                    columns.Add(column);
                    column = string.Empty;
                    continue;
                }
                // A trailing backslash with nothing after it ends the scan; the last piece is
                // still added below.
                if (chars.Current == '\\' && !chars.MoveNext()) break;
                column += chars.Current.ToString();
            }
            columns.Add(column);

            return columns.Select(Column.FromString).ToList();
        }
        #endregion

        /// <summary>
        /// Writes Key=value; pairs, leaving out each field equal to its default, then drops the
        /// final ';'. With only Path set to data.csv and HasHeaders true the result is
        /// 'Path=data.csv;HasHeaders=True'; with every field at its default it is empty.
        /// </summary>
        public override string ToString()
        {
            var result = new StringBuilder();

            AppendCSValue(result, PropertyNames.PathName, Path, null);
            AppendCSValue(result, PropertyNames.EncodingName, Encoding?.WebName, Encoding.UTF8.WebName);
            AppendCSValue(result, PropertyNames.DataStartLineName, DataStartLine.ToString(CultureInfo.InvariantCulture), "0");
            AppendCSValue(result, PropertyNames.LocaleName, Locale?.Name, null);
            AppendCSValue(result, PropertyNames.TextQualifierName, TextQualifier, null);   
            AppendCSValue(result, PropertyNames.ColumnsSeparatorName, ColumnsSeparator, null);
            AppendCSValue(result, PropertyNames.RowsSeparatorName, RowsSeparator, null);
            // Each Column backslash-escapes its own commas before the list is joined with ',', so
            // ParseColumns can split it again.
            AppendCSValue(result, PropertyNames.ColumnsName, Columns != null ? string.Join(",",Columns.Select(o => o.ToString()).ToArray()) : null, string.Empty);
            // bool.ToString gives 'True' or 'False', which SetProperty's TryParse reads back.
            AppendCSValue(result, PropertyNames.JoinRowsSeparatorsName, JoinRowsSeparators.ToString(), bool.FalseString);
            AppendCSValue(result, PropertyNames.JoinColumnsSeparatorsName, JoinColumnsSeparators.ToString(), bool.FalseString);
            AppendCSValue(result, PropertyNames.HasHeadersName, HasHeaders.ToString(), bool.FalseString);
            if (result.Length > 0)
                result.Remove(result.Length - 1, 1);

            return result.ToString();
        }

        /// <summary>
        /// The arguments are key, value and default in that order: a pair is written only when
        /// count differs from test, and only the value part is escaped.
        /// </summary>
        private void AppendCSValue(StringBuilder csNotation, string value, string count, string test)
        {
            if (count==test)return;
            csNotation.Append(value);
            csNotation.Append("=");
            csNotation.Append(Escape(count, _escapeMap));
            csNotation.Append(";");
        }

        /// <summary>
        /// Replaces each character that has an entry in map with its escaped form and leaves the
        /// others as they are, so 'a;b' becomes 'a&amp;#59;b'. With an empty map the string is
        /// returned unchanged.
        /// </summary>
        private static string Escape(string str, string[][] map)
        {
            if (map.Any())
            {
                var result = new StringBuilder();
                foreach (char character in str)
                {
                    var mapItem = map.FirstOrDefault(x => x[0] == character.ToString(CultureInfo.InvariantCulture));
                    result.Append(mapItem == null ? character.ToString(CultureInfo.InvariantCulture) : mapItem[1]);
                }
                return result.ToString();
            }
            return str;
        }

        /// <summary>
        /// Undoes Escape one map entry at a time: it splits on the first entry's escaped form,
        /// unescapes each piece with the remaining entries and joins the pieces with the raw
        /// character. For 'x&amp;amp;#59;' the split on &amp;amp; gives 'x' and '#59;', neither
        /// changes, and the join yields 'x&amp;#59;' rather than 'x;'.
        /// </summary>
        private static string Unescape(string str, string[][] map)
        {
            if (map.Any())
            {
                var parts = str.Split(new[] { map.First()[1] }, StringSplitOptions.None);
                for (int i = 0; i < parts.Length; i++)
                    parts[i] = Unescape(parts[i], map.Skip(1).ToArray());
                return string.Join(map.First()[0], parts);
            }
            return str;
        }

        /// <summary>
        /// String is the first member and therefore the default value, which Column.ToString leaves
        /// out of its output.
        /// </summary>
        public enum ColumnType
        {
            String,
            Boolean,
            DateTime,
            Integer,
            Float
        }

        /// <summary>
        /// One column definition written as Name(Type[Width]), for example 'Price(Float[10])'; a
        /// String type omits the parentheses, as in 'Code[5]'.
        /// </summary>
        public class Column
        {
            /// <summary>
            /// Captures an optional Name made of characters other than '(' and '[' unless they
            /// follow a backslash, an optional '(' with a Type word, and an optional [Width] of
            /// digits. A closing ')' is required only when a Type was captured.
            /// </summary>
            private const string ColumnParseRegexp =
                @"^(?<Name>(?(?<=\\).|[^\(\[])+)?(\(\s*(?<Type>[\w]*)\s*)?(\[\s*(?<Width>[\d]+)\s*\])?\s*(?(Type)\))";

            private static readonly Regex _nameRegex = new Regex(ColumnParseRegexp,
                                                              RegexOptions.IgnoreCase | RegexOptions.Compiled |
                                                              RegexOptions.ExplicitCapture |
                                                              RegexOptions.CultureInvariant);

            /// <summary>
            /// Backslash escapes for the characters that would otherwise end a name or split the
            /// column list.
            /// </summary>
            private static readonly string[][] _escapeMap =
            {
                new[] {",", "\\,"},
                new[] {"(", "\\("},
                new[] {"[", "\\["},
                new[] {")", "\\)"}
            };

            public string Name { get; set; }
            public ColumnType Type { get; set; }
            public int Width { get; set; }

            /// <summary>
            /// The loop body runs at most once because it ends in break. When the pattern doesn't
            /// match, the column keeps a null Name, String type and zero width.
            /// </summary>
            public static Column FromString(string str)
            {
                var column = new Column();

                var match = _nameRegex.Match(str);
                while (match.Success)
                {
                    column.Name = Unescape(match.Groups["Name"].Value, _escapeMap);
                    string type = match.Groups["Type"].Value;
                    if (!string.IsNullOrEmpty(type))
                    {
                        try
                        {
                            // Parsing ignores case, so '(float)' gives Float; an unrecognised name
                            // falls back to String.
                            column.Type = (ColumnType) Enum.Parse(typeof (ColumnType), type, true);
                        }
                        catch (ArgumentException)
                        {
                            column.Type = ColumnType.String;
                        }
                    }
                    string width = match.Groups["Width"].Value;
                    int wid = 0;
                    if (!string.IsNullOrEmpty(width))
                    {
                        // A width too large for int fails TryParse and leaves wid at 0, the same
                        // as no width.
                        int.TryParse(width, out wid);
                    }
                    column.Width = wid;
                    break;
                }
                return column;
            }

            /// <summary>
            /// Zero width and String type are both omitted, so a default column prints as its
            /// escaped name alone; Width 10 with type Integer gives 'Name(Integer[10])'.
            /// </summary>
            public override string ToString()
            {
                var width = Width == 0 ? string.Empty : string.Format("[{0}]", Width);
                var type = Type == ColumnType.String ? width : string.Format("({0}{1})", Type, width);

                return Escape(Name??string.Empty, _escapeMap)+type;
            }
        }        

        /// <summary>
        /// Keys read by SetProperty and written by ToString; both use the same constants, so a
        /// round trip keeps identical spelling.
        /// </summary>
        private static class PropertyNames
        {
            public const string PathName = "Path";
            public const string EncodingName = "Encoding";
            public const string DataStartLineName = "DataStartLine";
            public const string ColumnsName = "Columns";
            public const string ColumnsSeparatorName = "ColumnsSeparator";
            public const string RowsSeparatorName = "RowsSeparator";
            public const string LocaleName = "Locale";
            public const string JoinRowsSeparatorsName = "JoinRowsSeparators";
            public const string JoinColumnsSeparatorsName = "JoinColumnsSeparators";
            public const string TextQualifierName = "TextQualifier";
            public const string HasHeadersName = "HasHeaders";
        }
    }
}
