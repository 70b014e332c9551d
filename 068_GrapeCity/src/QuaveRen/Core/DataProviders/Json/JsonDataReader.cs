/*
 * Reads rows from JSON: a JSON path selects elements, each selected element is one row, and each
 * column's own path is applied to the current row to get a field value. Columns come from a
 * ColumnMap, built from a parsed schema narrowed to the path or passed in directly. Source text is
 * parsed only once, guarded by the loaded flag. With a schema, loading waits for the first Read or
 * HasRows call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.Json;
using GrapeCity.BI.Data.DataProviders.DataProviders;
using GrapeCity.BI.Data.DataProviders.Json;
using GrapeCity.BI.Data.DataProviders.Json.JsonPath;
using GrapeCity.BI.Data.DataProviders.Json.Schema;

#nullable enable
namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
    internal sealed class JsonDataReader : TextDbDataReader
    {
        private readonly ColumnMap? columnMap;
        /// <summary>
        /// Enumerator over the selected rows; its Current element is what GetValue reads from.
        /// </summary>
        private IEnumerator<JsonElement>? rows;
        private readonly JsonDataSource? dataSource;
        private bool loaded;
        private readonly Func<string?, Stream>? openStream;
        private readonly DataSourceLocator? locator;
        private readonly string? jsonPath;
        private readonly IDataProviderSchema? schema;
        private readonly CommandBehavior commandBehavior;
        /// <summary>
        /// Set when the rows are loaded.
        /// </summary>
        private bool hasRows;

        internal JsonDataReader(
            JsonDataSource? schemaSource,
            JsonDataSource? dataSource,
            string? jsonPath,
            Func<string?, Stream> openStream,
            DataSourceLocator dataSourceLocator,
            CommandBehavior commandBehavior)
        {
            this.jsonPath = jsonPath;
            this.dataSource = dataSource;
            this.openStream = openStream;
            this.locator = dataSourceLocator;
            JsonSchemaElement? jsonSchema = null;
            // The schema source is read and parsed before any data. The part of the schema under
            // jsonPath is copied and becomes the source of column definitions.
            if (schemaSource != null)
                using (var schemaReader = JsonSourceReader.OpenReader(schemaSource, openStream))
                    jsonSchema = SchemaParser.Parse(schemaReader);
            this.commandBehavior = commandBehavior;
            if (jsonSchema != null)
            {
                this.schema = new SchemaElementSource(
                    JsonSchemaElementExtensions.CopyAll(JsonSchemaElementExtensions.SelectPath(jsonSchema, this.jsonPath)));
                this.columnMap = new ColumnMap(this.schema);
                return;
            }

            this.EnsureData();
        }

        /// <summary>
        /// Materializes the rows into a list so HasRows is known up front. Marks the data as
        /// loaded, so EnsureData never opens a source for this reader.
        /// </summary>
        internal JsonDataReader(IEnumerable<JsonElement> data, ColumnMap columnMap)
        {
            if (data == null)
                throw new ArgumentNullException(ResourceStrings.GetString(36603));
            this.columnMap = columnMap;
            var list = data.ToList();
            this.hasRows = list.Count > 0;
            this.rows = list.GetEnumerator();
            this.loaded = true;
        }

        /// <summary>
        /// Returns true when there is no source, or when the source has neither a Uri nor non-empty
        /// inline text. In that case data comes from the locator callback.
        /// </summary>
        internal static bool UsesLocator(JsonDataSource? source)
        {
            if (source == null)
                return true;
            if (source.Uri != null)
                return false;
            return string.IsNullOrEmpty(source.InlineText);
        }

        private void EnsureData()
        {
            if (this.loaded)
                return;
            TextReader? reader = null;

            // For SchemaOnly requests, a built-in JSON text from resources is parsed instead of
            // opening the data source.
            if (this.commandBehavior == CommandBehavior.SchemaOnly && this.schema != null)
            {
                try
                {
                    string text = ResourceStrings.GetString(36595);
                    JsonElement root = JsonDocument.Parse(text, default(JsonDocumentOptions)).RootElement;
                    // Clone yields elements that remain usable independently of the JsonDocument
                    // that parsed them.
                    var selected = JsonExtensions.SelectTokens(root.Clone(), this.jsonPath, false).ToList();
                    this.hasRows = selected.Count > 0;
                    this.rows = selected.GetEnumerator();
                }
                catch (JsonException e)
                {
                    throw new DataException(ResourceStrings.GetString(36596), e);
                }

                this.loaded = true;
                return;
            }

            if (this.schema == null)
                throw new Exception(ResourceStrings.GetString(36504));
            if (UsesLocator(this.dataSource))
            {
                // The locator must return a non-empty string. Null throws
                // InvalidOperationException. Any other type, or an empty string, throws
                // NotSupportedException naming the returned type.
                Func<object> func = this.locator!.LocateDataSource;
                if (func == null)
                    throw new InvalidOperationException(ResourceStrings.GetString(36531));
                var local = func();
                if (local == null)
                    throw new InvalidOperationException(ResourceStrings.GetString(36380));
                var string1 = local as string;
                if (!string.IsNullOrEmpty(string1))
                    reader = new StringReader(string1);
                if (reader == null)
                    throw new NotSupportedException(ResourceStrings.GetString(36297) + local.GetType().Name + ResourceStrings.GetString(36345));
            }
            else
                reader = JsonSourceReader.OpenReader(this.dataSource!, this.openStream!);

            string json;
            using (reader)
                json = reader.ReadToEnd();
            // Trailing commas are accepted, so [1,2,] parses as two items.
            var jsonData = JsonDocument.Parse(json, new JsonDocumentOptions()
                {AllowTrailingCommas = true}).RootElement;
            var found = JsonExtensions.SelectTokens(jsonData.Clone(), this.jsonPath, false).ToList();
            this.hasRows = found.Count > 0;
            this.rows = found.GetEnumerator();

            this.loaded = true;
        }

        public override void Close()
        {
        }

        public override bool Read()
        {
            this.EnsureData();
            return this.rows!.MoveNext();
        }

        public override Type GetFieldType(int fieldIndex)
        {
            return this.columnMap!.GetColumn(fieldIndex).ColumnType.ToClrType();
        }

        public override string? GetName(int fieldIndex)
        {
            return this.columnMap!.GetColumn(fieldIndex).ColumnName;
        }

        public override int GetOrdinal(string? fieldName)
        {
            if (fieldName == null)
                throw new ArgumentNullException(ResourceStrings.GetString(36247));
            // An unknown name is added as a new column whose path equals the name. With three
            // columns, GetOrdinal("x") returns 3 and FieldCount becomes 4.
            int columnIndex = this.columnMap!.FindIndex(fieldName);
            if (columnIndex < 0)
                return this.columnMap.AddColumn(fieldName, fieldName);
            return columnIndex;
        }

        public override int FieldCount
        {
            get { return this.columnMap!.FieldCount; }
        }

        public override bool HasRows
        {
            get
            {
                this.EnsureData();
                return this.hasRows;
            }
        }

        public override object GetValue(int fieldIndex)
        {
            ColumnInfo column = this.columnMap!.GetColumn(fieldIndex);
            // Exactly one match yields its native value, with a JSON null mapped to DBNull. No
            // match, or several matches such as a path hitting two array items, also gives DBNull.
            var tokens = JsonExtensions.SelectTokens(this.rows!.Current, column.ColumnPath, false);
            var matches = tokens as JsonElement[] ?? tokens.ToArray();
            if (matches.Count() == 1)
                return matches.First().ToNativeValue() ?? DBNull.Value;
            return DBNull.Value;
        }
    }
}
