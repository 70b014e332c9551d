/*
 * Exposes a delimited or fixed-width text file as a forward-only data reader. Work starts lazily:
 * the first member that needs columns opens the stream through the supplied provider or a plain
 * file open, skips leading lines and works out the columns from configured columns, a header row
 * or a probe of the first data row. Each Read parses one row and converts each field to its
 * column's type with the configured culture, falling back to DBNull on failure. The parser is
 * closed once input runs out and released on Dispose.
 */
using GrapeCity.QuaveRen.Core.DataProviders.Support;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace GrapeCity.BI.Data.DataProviders.Csv
{
    public class CsvDataReader : BI.Data.DataProviders.DataProviders.TextDbDataReader
    {
        private ColumnDescriptor2[] columns;
        /// <summary>
        /// Converted values of the current row; null until the first successful read.
        /// </summary>
        private object[] values;
        private bool isFinished;
        private TextParser parser;
        /// <summary>
        /// Maps column names to positions for GetOrdinal; rebuilt whenever the columns are worked
        /// out.
        /// </summary>
        private readonly Dictionary<string, int> columnIndexes = new Dictionary<string, int>();
        private readonly CsvConnectionString settings;
        private readonly CultureInfo culture;
        private readonly Func<string, Stream> streamProvider;
        private readonly bool hasRows;
        private bool isClosed;

        public CsvDataReader(string connectionString, Func<string, Stream> getStream = null)
        {
            streamProvider = getStream ?? OpenFile;
            settings = new CsvConnectionString(connectionString);
            culture = settings.Locale ?? CultureInfo.InvariantCulture;
        }

        private static Stream OpenFile(string path)
        {
            FileInfo file = new FileInfo(path);
            // Opens read-only while still letting other processes read or write the file.
            return file.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        private void EnsureInitialized()
        {
            // A non-null parser marks the reader as initialized, so Close, which keeps the parser,
            // does not cause a reopen.
            if (parser != null)
                return;
            isFinished = false;
            parser = CreateParser(settings);
            parser.SkipRows();
            InitializeColumns(settings);
        }

        private TextParser CreateParser(CsvConnectionString connection)
        {
            Encoding encoding = connection.Encoding ?? Encoding.UTF8;
            StreamReader reader = new StreamReader(streamProvider(connection.Path), encoding);
            // Null separators and qualifier are replaced by parser defaults; if any configured
            // column has a non-zero width, the parser switches to fixed-width mode with only those
            // widths.
            ParserOptions options = new ParserOptions
            {
                ColumnSeparators = connection.ColumnsSeparator != null ? new[] { connection.ColumnsSeparator } : null,
                DataStartLine = connection.DataStartLine,
                ColumnWidths = connection.Columns.Select(column => column.Width).Where(width => width != 0).ToArray(),
                RowSeparators = connection.RowsSeparator != null ? new[] { connection.RowsSeparator } : null,
                TextQualifier = connection.TextQualifier,
                JoinColumnsSeparators = connection.JoinColumnsSeparators,
                JoinRowsSeparators = connection.JoinRowsSeparators
            };
            return new TextParser(reader, options);
        }

        private void InitializeColumns(CsvConnectionString connection)
        {
            // Headers are read after the skipped leading lines, so DataStartLine counts lines
            // before the header.
            string[] fields = connection.HasHeaders && !parser.EndOfStream ? parser.ReadFields() : new string[0];
            if (connection.Columns != null && connection.Columns.Count > 0)
            {
                columns = CreateColumns(connection, fields);
            }
            else if (fields.Length != 0)
            {
                string[] names = UniqueNames.MakeUniqueNames(fields, null);
                columns = names.Select(name =>
                {
                    var column = CsvConnectionString.Column.FromString(name);
                    return new ColumnDescriptor2(column.Name, ColumnTypeExtensions.ToSystemType(column.Type));
                }).ToArray();
            }
            else
            {
                // A second parser reads the first data row from a fresh stream, so the main parser
                // stays on that row; columns are named from a fixed prefix plus a 1-based index
                // and typed as string, e.g. three fields give names ending in 1, 2 and 3.
                using (TextParser probe = CreateParser(connection))
                {
                    probe.SkipRows();
                    string[] firstRow = probe.ReadFields();
                    columns = firstRow.Select((value, index) => new ColumnDescriptor2(ResourceStrings.ajjr(3265) + (index + 1).ToString(), typeof(string))).ToArray();
                }
            }
            columnIndexes.Clear();
            for (int i = 0; i < columns.Length; i++)
            {
                // Dictionary.Add throws if two columns share a name.
                columnIndexes.Add(columns[i].Name, i);
            }
        }

        private ColumnDescriptor2[] CreateColumns(CsvConnectionString connection, string[] fields)
        {
            string[] configuredNames = connection.Columns.Select(column => column.Name).ToArray();
            string[] names = UniqueNames.MakeUniqueNames(fields, configuredNames);
            List<ColumnDescriptor2> result = new List<ColumnDescriptor2>();
            // One descriptor per configured column, typed from its configuration and named from
            // the entry at the same position in names.
            for (int i = 0; i < connection.Columns.Count; i++)
            {
                string name = names[i];
                Type type = ColumnTypeExtensions.ToSystemType(connection.Columns[i].Type);
                result.Add(new ColumnDescriptor2(name, type));
            }
            return result.ToArray();
        }

        internal bool ReadRow()
        {
            EnsureInitialized();
            // Reaching the end closes the parser and sets isFinished, so later calls return false
            // without touching the stream.
            if (isFinished || parser.EndOfStream)
            {
                isFinished = true;
                parser.Close();
                return false;
            }
            string[] fields = parser.ReadFields();
            if (fields.Length == 0)
                return false;
            // A fresh array per row; fields beyond the column count are ignored and missing ones
            // stay null, e.g. three columns and two fields leave values[2] null.
            values = new object[columns.Length];
            for (int i = 0; i < Math.Min(columns.Length, fields.Length); i++)
            {
                values[i] = ConvertValue(GetFieldType(i), fields[i]);
            }
            return true;
        }

        /// <summary>
        /// Two marker strings become an empty string, empty text or a third marker becomes DBNull,
        /// strings pass through, and other types go through Convert.ChangeType with the reader's
        /// culture; any failure yields DBNull instead of an exception.
        /// </summary>
        private object ConvertValue(Type type, string text)
        {
            try
            {
                if (text == ResourceStrings.ajjr(3374) || text == ResourceStrings.ajjr(3379))
                    return string.Empty;
                if (text == "" || text == ResourceStrings.ajjr(3381))
                    return DBNull.Value;
                if (type == typeof(string))
                    return text;
                return Convert.ChangeType(text, type, culture);
            }
            catch (Exception)
            {
                return DBNull.Value;
            }
        }

        public string FilePath
        {
            get { return settings.Path; }
        }

        public int FindIndexColumn(string name)
        {
            EnsureInitialized();
            for (int i = 0; i < FieldCount; i++)
            {
                if (columns[i].Name == name)
                    return i;
            }
            return -1;
        }

        public override int GetValues(object[] values)
        {
            if (values == null)
                return 0;
            // Copies only as many values as both the array and the column list hold.
            for (int i = 0; i < (values.Length < Enumerable.Count(columns) ? values.Length : Enumerable.Count(columns)); i++)
            {
                values[i] = GetValue(i);
            }
            return values.Length;
        }

        public override bool Read()
        {
            return ReadRow();
        }

        public override void Close()
        {
            parser?.Close();
            isClosed = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                parser?.Dispose();
            // With the parser dropped, any later member that calls EnsureInitialized opens the
            // stream again.
            parser = null;
            isClosed = true;
        }

        public override bool IsClosed => isClosed;

        public override int FieldCount
        {
            get
            {
                EnsureInitialized();
                if (columns == null)
                    columns = new ColumnDescriptor2[0];
                return columns.Length;
            }
        }

        public override bool HasRows
        {
            get
            {
                EnsureInitialized();
                // True once a row has been read or while unread input remains.
                return hasRows || values != null || (!isFinished && !parser.EndOfStream);
            }
        }

        public override Type GetFieldType(int i)
        {
            EnsureInitialized();
            // An index past the end gives null instead of throwing; a negative index still fails
            // on the array.
            if (i > columns.Length - 1)
                return null;
            return columns[i].Type;
        }

        public override string GetName(int i)
        {
            EnsureInitialized();
            if (i > columns.Length - 1)
                return string.Empty;
            return columns[i].Name;
        }

        public override int GetOrdinal(string name)
        {
            EnsureInitialized();
            int index;
            if (columnIndexes.TryGetValue(name, out index))
                return index;
            throw new IndexOutOfRangeException(ResourceStrings.ajjr(3386));
        }

        public override object GetValue(int i)
        {
            EnsureInitialized();
            // Before the first Read, or for an index past the end, this returns null.
            if (i > columns.Length - 1 || values == null)
                return null;
            return values[i];
        }

        internal bool IsExhausted
        {
            get
            {
                // Does not initialize the reader, so before any read it reports false.
                if (isFinished)
                    return true;
                if (parser != null)
                    return parser.EndOfStream;
                return false;
            }
        }
    }
}
