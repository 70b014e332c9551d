/*
 * Turns a template cell string, marked by a leading "%%" that IsTemplate checks for, into public
 * fields describing how the cell is filled: the bound data source and column, a parameter value, a
 * custom tag expression or an empty tag bound to a whole source, plus options such as level, sort,
 * direction, merge, page break, outline and master-child links. The record constructor strips the
 * marker, ParseTag resolves the text before the first comma against the context's data sources and
 * parameters, and ParseOptions then applies the comma-separated options. Names that resolve to
 * neither a column nor a data source are tried as parameters, and otherwise ReadTagNode parses
 * them into a TagNode tree that BuildTag turns into ColumnTag, ParameterTag or TemplateTag
 * objects. ParseOptions must run after ParseTag because the masterchild option reads and changes
 * the DataSource that ParseTag chose.
 */
using System;
using System.Collections;
using System.IO;
using System.Globalization;

using GrapeCity.SharpCells.Implementation.Biff.Templates;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// Template string
    /// </summary>
    using GrapeCity.SharpCells.Implementation.Biff;
    internal class TemplateTagItem : ContentBase
    {
        /// <summary>
        /// Set only when the tag text matched no column, data source or parameter and was parsed as
        /// a custom expression.
        /// </summary>
        public TemplateTag CustomTag;
        public GrapeCity.SharpCells.Implementation.Biff.Templates.Direction Direction = GrapeCity.SharpCells.Implementation.Biff.Templates.Direction.Unspecified;
        public object ParameterValue;
        public bool IsSheetName = false;
        public bool IsFirst = false, IsLast = false;
        public bool IsSorted = false;
        public bool AutoFit = false;
        public bool SortAscending = false;
        public bool IsParameter = false;
        /// <summary>
        /// Taken from the number before the semicolon in a "sort(n;dir)" option.
        /// </summary>
        public int SortLevel;
        public bool EmptyTag;
        public bool UserTag;
        public bool NoRepeat = false;
        public bool Merged = false;
        public bool PageBreak = false;
        public bool IsOutlined = false;
        /// <summary>
        /// Holds -1 when the name is not a column of the bound source; the bracketed form supplies
        /// the index directly from a single digit.
        /// </summary>
        public int ColumnNameIndex;
        /// <summary>
        /// Keeps the unresolved name, which is used first for the parameter lookup and then as the
        /// input to custom-tag parsing.
        /// </summary>
        public string RawString = string.Empty;
        public int ImageHeight = 1, ImageWidth = 1;
        public DataSource DataSource;
        /// <summary>
        /// Keys and values are column indexes: DefineRelatedColumns stores an index against itself,
        /// while masterchild maps a parent column index to a child column index; Hashtable.Add
        /// throws on a duplicate key.
        /// </summary>
        public Hashtable relatedColumns = new Hashtable();
        public bool IsMasterChild = false;
        /// <summary>
        /// Index of the parent data source named in the masterchild option, resolved through
        /// GetDataSourceIndex.
        /// </summary>
        public int MasterDataSourceIndex = 0;

        /// <summary>
        /// The record's text is parsed first, then its row, column and format are copied into the
        /// inherited fields.
        /// </summary>
        public TemplateTagItem(TemplateRecord record, ExportContext context)
            : base()
        {
            ParseTemplate(record.s, context);
            dgv = record.Row;
            dgw = record.Column;
            Xf = record.Xf;
        }

        /// <summary>
        /// Used for sheet names: the two-character marker is stripped and only ParseTag runs, so
        /// options are not applied and Level is forced to 0; the name must be at least two
        /// characters long or Substring throws.
        /// </summary>
        private TemplateTagItem(string s, ExportContext parameters)
            : base()
        {
            IsSheetName = true;
            ParseTag(s.Substring(2, s.Length - 2), parameters);
            Level = 0;
        }

        public static TemplateTagItem GetSheetTemplateString(SheetModel ws)
        {
            // The sheet's djp value serves as the export context for parsing its name.
            return new TemplateTagItem(ws.Name, ws.djp);
        }

        /// <summary>
        /// Adds every column whose level is non-negative and lower than this item's Level, for
        /// example levels {0, 2, -1, 1} with Level 2 add columns 0 and 3; the Contains check keeps
        /// repeated calls from throwing on keys already present.
        /// </summary>
        public void DefineRelatedColumns(int[] ColumnLevels)
        {
            for (int i = 0; i < ColumnLevels.Length; i++)
            {
                if (ColumnLevels[i] < this.Level &&
                    ColumnLevels[i] >= 0 &&
                    !this.relatedColumns.Contains(i))
                {
                    this.relatedColumns.Add(i, i);
                }
            }
        }

        private void ParseTemplate(string s, ExportContext parameters)
        {
            TemplateDataSource dataSource = parameters.DataSource;
            // Removes the "%%" marker, so "%%orders.amount,level(1)" becomes
            // "orders.amount,level(1)".
            s = s.Substring(2, s.Length - 2);
            string[] @params = null;
            if (s.IndexOf(',') != -1)
            {
                // The substring starts at the comma itself, so Split yields a leading empty entry,
                // which matches no option and is ignored, followed by entries such as "level(1)".
                @params = s.Substring(s.IndexOf(',')).Split(',');
            }
            else
            {
                @params = new string[0];
            }
            // ParseTag must come first so that DataSource is set before the masterchild option
            // uses it.
            ParseTag(s, parameters);
            ParseOptions(@params, dataSource);
        }

        private void ParseTag(string s, ExportContext parameters)
        {
            TemplateDataSource dataSource = parameters.DataSource;
            int paramSeparatorIndex = s.IndexOf(',');
            int tagOpenIndex = s.IndexOf('(');
            // An opening parenthesis before the first comma marks a function-style tag with
            // options, which is handled as a user tag.
            if (tagOpenIndex != -1 && paramSeparatorIndex != -1 && tagOpenIndex < paramSeparatorIndex)
            {
                UserTag = true;
            }
            if (paramSeparatorIndex >= 0)
            {
                s = s.Substring(0, paramSeparatorIndex);
            }
            else if (s.Length == 0)
            {
                s = string.Empty;
            }
            // A dot separates "source.column"; a name without a dot is looked up in the default
            // source.
            string[] strs = s.Split('.');
            if (strs.Length > 1)
            {
                // Only the single character after '[' is converted, so a bracketed source index
                // must be one digit.
                if (strs[0].IndexOf('[') != -1)
                {
                    DataSource = (DataSource)(object)dataSource.caq(Convert.ToInt32(strs[0].Substring(strs[0].IndexOf('[') + 1, 1), CultureInfo.InvariantCulture));
                }
                else
                {
                    // Named sources are looked up by their lowercase name, using the invariant
                    // culture.
                    DataSource = (DataSource)dataSource[strs[0].ToLower(CultureInfo.InvariantCulture)];
                }
                if (strs[1].IndexOf('[') != -1)
                {
                    ColumnNameIndex = Convert.ToInt32(strs[1].Substring(strs[1].IndexOf('[') + 1, 1), CultureInfo.InvariantCulture);
                }
                else if (DataSource != null)
                {
                    ColumnNameIndex = DataSource.GetColumnIndex(strs[1]);
                }
                else
                {
                    // If the source name is unknown, only the second segment is kept as RawString
                    // and the tag goes on to parameter or custom-tag handling.
                    ColumnNameIndex = -1;
                    RawString = strs[1];
                    UserTag = true;
                }
            }
            else if (strs.Length > 0)
            {
                // Single-segment names bind to the default source, and an empty name leaves an
                // empty tag bound to it.
                DataSource = (DataSource)dataSource[DataTable.Default];
                if (strs[0].Length > 0)
                {
                    if (strs[0].IndexOf('[') == -1)
                    {
                        if (DataSource != null)
                        {
                            ColumnNameIndex = DataSource.GetColumnIndex(strs[0]);
                        }
                        else
                        {
                            ColumnNameIndex = -1;
                        }
                        if (ColumnNameIndex == -1)
                        {
                            // A name that is not a column is tried as a data source name before it
                            // is treated as a user tag.
                            if (!TryBindDataSource(strs[0], parameters))
                            {
                                RawString = strs[0];
                                UserTag = true;
                            }
                        }

                    }
                    else
                    {
                        ColumnNameIndex = Convert.ToInt32(strs[0].Substring(strs[0].IndexOf('[') + 1, 1), CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    EmptyTag = true;
                }
            }
            // User tags are first matched against parameters, ignoring case; a match turns the
            // item into a parameter item, and only a failed match leads to custom-tag parsing.
            if (UserTag)
            {
                object val = null;
                if (TryGetParameter(RawString, dataSource, out val))
                {
                    UserTag = false;
                    IsParameter = true;
                    ParameterValue = val;
                }
                else
                {
                    ParseCustomTag(RawString, parameters);
                }
            }
        }

        /// <summary>
        /// On success the item binds to the whole named source as an empty tag with no column;
        /// ColumnNameIndex is reset to -1 in either case.
        /// </summary>
        private bool TryBindDataSource(string s, ExportContext parameters)
        {
            ColumnNameIndex = -1;
            if (parameters.DataSource.ContainsName(s))
            {
                DataSource = (DataSource)parameters.DataSource[s];
                EmptyTag = true;
                return true;
            }
            return false;
        }

        private void ParseCustomTag(string s, ExportContext parameters)
        {
            // Given "sum(price; qty)", the reader yields a node named "sum" with child nodes
            // "price" and "qty".
            StringReader reader = new StringReader(s);
            TagNode tag = ReadTagNode(reader);
            CustomTag =  BuildTag(parameters, tag);
        }

        /// <summary>
        /// Recursive: each child node is built the same way and appended to the parent tag's
        /// Parameters in source order.
        /// </summary>
        private TemplateTag BuildTag(ExportContext parameters, TagNode tag)
        {
            TemplateTag expression = CreateTag(parameters, tag.name);
            foreach (TagNode parameter in tag.Parameters)
            {
                expression.Parameters.Add(BuildTag(parameters, parameter));
            }
            return expression;
        }

        /// <summary>
        /// Each call overwrites this item's DataSource and ColumnNameIndex, so after BuildTag they
        /// reflect the last name that was resolved.
        /// </summary>
        private TemplateTag CreateTag(ExportContext parameters, string name)
        {
            string[] fullInfo = name.Split('.');
            if (fullInfo.Length > 1)
            {
                // Dotted names take their source by bracketed index or by name and set the fields
                // only, then fall through to a generic TemplateTag that carries the full name.
                DataSource = (DataSource)(object)parameters.DataSource.caq(GetDataSourceIndex(fullInfo[0], parameters.DataSource));
                ColumnNameIndex = DataSource.GetColumnIndex(fullInfo[1]);
            }
            else
            {
                DataSource = (DataSource) parameters.DataSource[DataTable.Default];

                // An undotted name becomes a ColumnTag when it is a column of the default source,
                // otherwise a ParameterTag when it matches a parameter, and otherwise a generic
                // TemplateTag.
                ColumnNameIndex = DataSource != null ? DataSource.GetColumnIndex(fullInfo[0]) : -1;
                if (ColumnNameIndex != -1)
                {
                    return new ColumnTag(parameters, DataSource, ColumnNameIndex);
                }
                object value = null;
                if (TryGetParameter(fullInfo[0], parameters.DataSource, out value))
                {
                    return new ParameterTag(parameters, value);
                }
            }
            return new TemplateTag(parameters, name);
        }

        /// <summary>
        /// Characters are appended to the name until '(', ';', ')' or the end of input; inside
        /// parentheses each argument is read by a recursive call, and semicolons and spaces between
        /// arguments are skipped.
        /// </summary>
        private TagNode ReadTagNode(StringReader reader)
        {
            TagNode tag = new TagNode();

            int currentChar;
            while (true)
            {
                currentChar = reader.Peek();
                if (currentChar == '(')
                {
                    reader.Read();
                    while ((currentChar = reader.Peek()) != ')' && currentChar != -1)
                    {
                        if (currentChar == ';' || currentChar == ' ')
                        {
                            reader.Read();
                            continue;
                        }
                        tag.Parameters.Add(ReadTagNode(reader));
                    }
                    // The closing ')' is consumed here so the caller's loop can read further
                    // arguments.
                    if (currentChar == ')')
                    {
                        reader.Read();
                    }
                    break;
                }
                // Percent signs and spaces are dropped wherever they appear, so "% sum" reads as
                // "sum".
                if (currentChar == '%' || currentChar == ' ')
                {
                    reader.Read();
                    continue;
                }
                // The terminator is left unconsumed so that the enclosing argument loop sees the
                // ';' or ')'.
                if (currentChar == ';' || currentChar == ')' || currentChar == -1)
                {
                    break;
                }
                tag.name += ((char)currentChar);
                reader.Read();
            }

            return tag;
        }

        private bool TryGetParameter(string s, TemplateDataSource dataSources, out object value)
        {
            // Keys are compared case-insensitively, but the value is read back with the lowercased
            // name as key, so it is found only when keys are stored in lowercase or the table
            // ignores case.
            foreach (DictionaryEntry dataSource in dataSources.Parameters)
            {
                if (dataSource.Key.ToString().ToLower(CultureInfo.InvariantCulture) == s.ToLower(CultureInfo.InvariantCulture))
                {
                    value = dataSources.Parameters[s.ToLower(CultureInfo.InvariantCulture)];
                    return true;
                }
            }
            value = null;
            return false;
        }

        /// <summary>
        /// Options are matched by substring in a fixed order, and the first match wins for each
        /// entry. For example "level(3)" sets Level from the single character at position 6, and
        /// "sort(2;desc)" gives SortLevel 2 and SortAscending false, since only an exact "asc" sets
        /// it to true.
        /// </summary>
        private void ParseOptions(string[] p, TemplateDataSource dataSource)
        {
            foreach (string parameter in p)
            {
                string number;
                if (parameter.Length > 5 && parameter.Substring(0, 5) == "level")
                {
                    number = parameter.Substring(6, 1);

                    Level = Convert.ToInt16(number, CultureInfo.InvariantCulture);
                }
                else if (parameter.IndexOf("norepeat") >= 0)
                {
                    NoRepeat = true;
                }
                else if (parameter.IndexOf("sort") >= 0)
                {
                    IsSorted = true;
                    SortLevel = Convert.ToInt32(parameter.Substring(parameter.IndexOf("(") + 1,
                                                                    parameter.IndexOf(";") - parameter.IndexOf("(") - 1), CultureInfo.InvariantCulture);
                    SortAscending = parameter.Substring(parameter.IndexOf(";") + 1,
                                                        parameter.IndexOf(")") - parameter.IndexOf(";") - 1) == "asc";
                }
                else if (parameter.IndexOf("first") != -1)
                {
                    IsFirst = true;
                }
                else if (parameter.IndexOf("last") != -1)
                {
                    IsLast = true;
                }
                else if (parameter.IndexOf("horizontal") != -1)
                {
                    Direction = Direction.Horizontal;
                }
                else if (parameter.IndexOf("vertical") != -1)
                {
                    Direction = Direction.Vertical;
                }
                else if (parameter.IndexOf("autofit") != -1)
                {
                    AutoFit = true;
                }
                else if (parameter.IndexOf("merged") != -1)
                {
                    Merged = true;
                }
                else if (parameter.IndexOf("pagebreak") != -1)
                {
                    PageBreak = true;
                }
                else if (parameter.IndexOf("outline") != -1)
                {
                    IsOutlined = true;
                }
                else if (parameter.IndexOf("masterchild") >= 0)
                {
                    // For "masterchild(orders;id|region;oid|reg)" the parent is "orders", and
                    // parent columns id and region pair in order with child columns oid and reg.
                    IsMasterChild = true;
                    string[] metaData = parameter.Substring(parameter.IndexOf("(") + 1,
                                                                    parameter.IndexOf(")") - parameter.IndexOf("(") - 1).Split(';');
                    MasterDataSourceIndex = GetDataSourceIndex(metaData[0], dataSource);
                    string[] parentColumn = metaData[1].Split("|".ToCharArray());
                    string[] childColumn = metaData[2].Split("|".ToCharArray());
                    DataTable parent =  dataSource.caq(MasterDataSourceIndex);
                    // Registers this source as a dependent of the parent and records the parent
                    // index on this source before the column pairs are checked.
                    parent.DependentSources.Add(DataSource.Index);

                    DataSource.ParentIndex = MasterDataSourceIndex;

                    if (parentColumn.Length != childColumn.Length)
                    {
                        throw new NotSupportedException(string.Format(ErrorMessages.GetString("InvalidTemplate"), dgv, dgw, "Number of parent column and child columns in masterdetail option must be the same"));
                    }
                    for (int i = 0; i < parentColumn.Length; i++)
                    {
                        // Each child column index is also appended to SortInfo, so child rows are
                        // ordered by the linking columns in the order they are listed.
                        relatedColumns.Add(parent.GetColumnIndex(parentColumn[i]), DataSource.GetColumnIndex(childColumn[i]));
                        DataSource.SortInfo.Add(DataSource.GetColumnIndex(childColumn[i]));
                    }
                    DataSource.RelatedColumns = relatedColumns;
                }
            }
        }

        /// <summary>
        /// The bracketed form parses the trimmed text between '[' and ']', so unlike ParseTag it
        /// accepts more than one digit; any other text is resolved by name.
        /// </summary>
        private int GetDataSourceIndex(string dataSourceName, TemplateDataSource dataSource)
        {
            if (dataSourceName.IndexOf('[') != -1)
            {
                return Convert.ToInt32(dataSourceName.Substring(dataSourceName.IndexOf('[') + 1, dataSourceName.IndexOf(']') - dataSourceName.IndexOf('[') - 1).Trim(), CultureInfo.InvariantCulture);
            }
            return dataSource.GetDataSourceIndex(dataSourceName);
        }


        /// <summary>
        /// Strings shorter than two characters are never templates; the check is an exact,
        /// case-sensitive "%%" prefix.
        /// </summary>
        public static bool IsTemplate(string s)
        {
            if (s.Length < 2)
            {
                return false;
            }
            if (s.Substring(0, 2) == "%%")
            {
                return true;
            }
            return false;
        }

        #region Nested Tag class

        /// <summary>
        /// The name stays null until the first character is appended, and Parameters holds child
        /// TagNode objects in the order they were read.
        /// </summary>
        private class TagNode
        {
            public string name;
            public ArrayList Parameters = new ArrayList();

            public TagNode()
            {
            }
        }

        #endregion
    }
}
