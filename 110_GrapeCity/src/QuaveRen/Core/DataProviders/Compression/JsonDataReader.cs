/*
 * Reads rows out of JSON text as an ADO.NET data reader: each row is one element matched by a JSON
 * path, and each column value is selected from that row by the field's own path. The first
 * constructor either reads a schema up front and builds the columns from it, or, with no schema,
 * loads and parses the data at once and generates a schema from the data itself. Otherwise loading
 * waits for the first Read or HasRows. Data comes from the command's cached or located object
 * first, then from the RemoteSource. Array fields of objects open child readers over the current
 * row; these share the parent's schema and are built already initialized.
 */
namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.IO;
    using System.Linq;
    using System.Text.Json;

    using BI.Data.DataProviders.DataProviders;
    using BI.Data.DataProviders.Json;
    using BI.Data.DataProviders.Json.JsonPath;
    using BI.Data.DataProviders.Json.Schema;

    internal sealed class JsonDataReader : TextDbDataReader
    {
        /// <summary>
        /// Column list; it can be null when a child reader is given none, which is why FieldCount
        /// guards against null.
        /// </summary>
        private FieldRegistry fields;

        /// <summary>
        /// Cursor over the matched row elements; Current is the row that GetValue and
        /// GetDbDataReader read from, so it is meaningful only after Read has returned true.
        /// </summary>
        private IEnumerator<JsonElement> rows;

        private readonly RemoteSource dataSource;

        /// <summary>
        /// Set once rows are selected, so EnsureInitialized never loads or parses the data twice.
        /// </summary>
        private bool initialized;

        private readonly Func<string, Stream> resourceLocator;

        private readonly ObjectDbCommand command;

        private readonly string jsonPath;

        private readonly CommandBehavior behavior;

        /// <summary>
        /// Read from the schema source, generated from the data, or handed down by a parent reader;
        /// child readers look up their columns in it by path.
        /// </summary>
        private JsonSchemaElement schema;

        /// <summary>
        /// Taken from the full count of matched rows, not from the enumerator position, so it stays
        /// the same while rows are read.
        /// </summary>
        private bool hasRows;

        internal JsonDataReader(RemoteSource schemaSource, RemoteSource dataSource, string path, Func<string, Stream> resourceLocator, ObjectDbCommand command, CommandBehavior behavior)
        {
            jsonPath = path;
            this.dataSource = dataSource;
            this.resourceLocator = resourceLocator;
            this.command = command;
            // The schema source is opened with the command timeout and disposed as soon as the
            // schema has been read.
            if (schemaSource != null)
                using (var schemaReader = OpenReader(schemaSource, resourceLocator, this.command.CommandTimeout))
                    schema = JsonSchemaFactory.ReadSchema(schemaReader);
            this.behavior = behavior;
            // Without a schema the columns can only come from the data, so loading and parsing run
            // here, and data or path errors surface from the constructor.
            if (schema == null)
            {
                EnsureInitialized();
                return;
            }

            // Columns are built from clones of the schema elements found at this reader's path.
            var source = new SchemaFieldSource(SchemaElementExtensions.CloneAll(SchemaElementExtensions.FindElements(schema, jsonPath)));
            fields = new FieldRegistry(source);
        }

        /// <summary>
        /// Builds a nested reader over elements already in memory; it is marked initialized, so it
        /// never loads data or validates its path.
        /// </summary>
        internal JsonDataReader(
            IEnumerable<JsonElement> elements,
            FieldRegistry fields,
            string path,
            JsonSchemaElement schema,
            CommandBehavior behavior)
        {
            if (elements == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(23261));
            }
            this.schema = schema;
            jsonPath = path;
            this.fields = fields;
            // Materialized so HasRows is known up front; an empty JSON array gives Count 0,
            // HasRows false, and a first Read that returns false.
            var list = elements.ToList();
            hasRows = list.Count > 0;
            rows = list.GetEnumerator();
            initialized = true;
            this.behavior = behavior;
        }

        /// <summary>
        /// Runs its body once, from Read, HasRows or the schema-less constructor, in this order:
        /// check the path, load the text, select rows, and generate columns only if no schema has
        /// supplied them.
        /// </summary>
        private void EnsureInitialized()
        {
            if (initialized)
            {
                return;
            }
            ValidatePath(jsonPath);
            string json = LoadJson();
            rows = SelectRows(json);
            if (fields == null)
            {
                GenerateFields(json);
            }
            initialized = true;
        }

        private IEnumerator<JsonElement> SelectRows(string json)
        {
            JsonElement root;
            try
            {
                // Trailing commas are accepted, and the root is cloned so it stays valid apart
                // from its JsonDocument. Parse errors are wrapped as InvalidJson, while path
                // errors below are wrapped as InvalidJsonPath, so callers can tell them apart by
                // ErrorCode.
                root = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }).RootElement.Clone();
            }
            catch (JsonException ex)
            {
                throw JsonDataProviderException.InvalidJsonException(ex);
            }
            try
            {
                // The rows are selected at once, so HasRows is known before the first Read.
                var list = root.SelectTokens(jsonPath, false).ToList();
                hasRows = list.Count > 0;
                return list.GetEnumerator();
            }
            catch (JsonException ex)
            {
                throw JsonDataProviderException.InvalidJsonPathException(ex);
            }
        }

        /// <summary>
        /// Infers a schema from the data text, parses it into a schema tree and keeps it, so child
        /// readers opened later can find their columns in it too.
        /// </summary>
        private void GenerateFields(string json)
        {
            schema = JsonSchemaFactory.ParseSchema(JsonSchemaGenerator.GenerateSchema(json, Formatting.Indented));
            var source = new SchemaFieldSource(SchemaElementExtensions.CloneAll(SchemaElementExtensions.FindElements(schema, jsonPath)));
            fields = new FieldRegistry(source);
        }

        /// <summary>
        /// Picks the input by what the source holds: a URI starting with the http scheme names is
        /// fetched with the timeout, any other URI is passed as its original string to the locator,
        /// and a source with no URI has its Name read as literal JSON. A missing locator or a null
        /// stream raises the matching provider exception.
        /// </summary>
        private TextReader OpenReader(RemoteSource source, Func<string, Stream> locator, int timeout = 0)
        {
            if (source.Uri != null)
            {
                Stream stream;
                if (IsHttpUri(source.Uri))
                {
                    stream = HttpFetcher.FetchStream(source, timeout);
                }
                else if (locator != null)
                {
                    stream = locator(source.Uri.OriginalString);
                }
                else
                {
                    throw JsonDataProviderException.ResourceLocatorNotSpecified;
                }
                if (stream == null)
                {
                    throw JsonDataProviderException.JsonSourceNotFound;
                }
                return new StreamReader(stream);
            }
            return new StringReader(source.Name);
        }

        private bool IsHttpUri(Uri uri)
        {
            // Compares raw string prefixes, so the test is case-sensitive, and any string that
            // begins with http, https included, already passes the first check.
            return uri.OriginalString.StartsWith(Uri.UriSchemeHttp) || uri.OriginalString.StartsWith(Uri.UriSchemeHttps);
        }

        private string LoadJson()
        {
            // The command's cached data wins. Otherwise the locator, or the command's null
            // locator, is called and its result is stored on the command, so later readers for the
            // same command reuse it.
            Func<object> locator = command.LocateDataSource ?? command.NullDataLocator;
            if (command.cachedData != null || (command.cachedData = locator()) != null)
            {
                var json = command.cachedData as string;                
                // A cached object that is not a non-empty string is rejected with
                // NotSupportedException, and the message names its type.
                if (string.IsNullOrEmpty(json))
                {
                    throw new NotSupportedException(ResourceStrings.GetString(23301) + command.cachedData.GetType().Name + ResourceStrings.GetString(23317));
                }
                return json;
            }
            // && binds tighter than ||, so this fails when there is no source at all, or when the
            // source has neither a URI nor a Name.
            if (dataSource == null || dataSource.Uri == null && string.IsNullOrEmpty(dataSource.Name))
            {
                throw JsonDataProviderException.NoDataSourceLocated;
            }

            string text;
            using (var reader = OpenReader(dataSource, resourceLocator, command.CommandTimeout))
                text = reader.ReadToEnd();
            // An empty download or resource is reported as not found, not as invalid JSON.
            if (string.IsNullOrEmpty(text))
            {
                throw JsonDataProviderException.JsonSourceNotFound;
            }
            return text;
        }

        /// <summary>
        /// Acts only under SingleRow behavior. It checks the path by evaluating it against fixed
        /// JSON text from the resources, so a bad path fails before any data is loaded.
        /// </summary>
        private void ValidatePath(string path)
        {
            if (behavior != CommandBehavior.SingleRow)
            {
                return;
            }
            JsonElement root;
            try
            {
                root = JsonDocument.Parse(ResourceStrings.GetString(23367)).RootElement.Clone();
            }
            catch (JsonException ex)
            {
                throw JsonDataProviderException.InvalidJsonException(ex);
            }
            try
            {
                root.SelectTokens(path, false).GetEnumerator();
            }
            catch (JsonException ex)
            {
                throw JsonDataProviderException.InvalidJsonPathException(ex);
            }
        }

        /// <summary>
        /// Only array fields whose items are objects or arrays can open a nested reader; any other
        /// field raises DataException. The child path joins this reader's path with the field name,
        /// using a shorter form when the name equals one resource string, and the child's columns
        /// come from the shared schema at that path.
        /// </summary>
        protected override DbDataReader GetDbDataReader(int ordinal)
        {
            FieldDescriptor field = fields.GetField(ordinal);
            if (field.TokenType != JTokenType.Array ||
                field.ItemTokenType != JTokenType.Object && field.ItemTokenType != JTokenType.Array)
            {
                throw new DataException(ResourceStrings.GetString(23364));
            }
            string childPath = field.Name == ResourceStrings.GetString(23470)
                ? string.Concat(jsonPath, ResourceStrings.GetString(23472))
                : string.Concat(jsonPath, ResourceStrings.GetString(23474), field.Name, ResourceStrings.GetString(23470));

            var childFields = new FieldRegistry(new SchemaFieldSource(SchemaElementExtensions.CloneAll(SchemaElementExtensions.FindElements(schema, childPath))));
            IEnumerable<JsonElement> tokens = Enumerable.Empty<JsonElement>();

            // Under SingleRow behavior no tokens are selected, so the child reader is always
            // empty.
            if (behavior != CommandBehavior.SingleRow)
            {
                tokens = rows.Current.SelectTokens(field.Source, false);
            }

            JsonElement[] found = tokens.ToArray();
            // Exactly one match is needed. No match or several matches give an empty child reader,
            // and a single match that is not an array is an error.
            if (found.Length == 1)
            {
                JsonElement element = found[0];
                if (element.ValueKind != JsonValueKind.Array)
                {
                    throw new DataException(ResourceStrings.GetString(23483));
                }
                return new JsonDataReader(element.EnumerateArray(), childFields, childPath, schema, behavior);
            }
            return new JsonDataReader(Enumerable.Empty<JsonElement>(), childFields, childPath, schema, behavior);
        }

        public override void Close()
        {
        }

        /// <summary>
        /// The first call triggers loading; each call moves to the next matched element.
        /// </summary>
        public override bool Read()
        {
            EnsureInitialized();
            return rows.MoveNext();
        }

        public override Type GetFieldType(int ordinal)
        {
            return GetClrType(fields.GetField(ordinal));
        }

        /// <summary>
        /// Scalars map through ToClrType, and arrays of scalars become arrays of that type; for
        /// example, Integer items give long[]. Arrays of objects or arrays are exposed as a nested
        /// IDataReader.
        /// </summary>
        private Type GetClrType(FieldDescriptor field)
        {
            if (field.TokenType != JTokenType.Array)
            {
                return field.TokenType.ToClrType();
            }
            if (field.ItemTokenType != JTokenType.Object)
            {
                if (field.ItemTokenType != JTokenType.Array)
                {
                    return field.ItemTokenType.ToClrType().MakeArrayType();
                }
            }
            return typeof(IDataReader);
        }

        public override string GetName(int ordinal)
        {
            return fields.GetField(ordinal).Name;
        }

        /// <summary>
        /// An unknown name is not an error. It is registered as a new field whose source path is
        /// the name itself, and the new index is returned, so FieldCount can grow during reading.
        /// </summary>
        public override int GetOrdinal(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(23441));
            }
            int index = fields.GetFieldIndex(name);
            if (index < 0)
            {
                return fields.AddField(name, name);
            }
            return index;
        }

        public override int FieldCount => fields?.FieldCount ?? 0;

        public override bool HasRows
        {
            get
            {
                EnsureInitialized();
                return hasRows;
            }
        }

        /// <summary>
        /// Evaluates the field's source path against the current row on every call. Exactly one
        /// match is converted with ToValue; no match, several matches or a null result all give
        /// DBNull. For example, row {"a":5} with source a returns the int 5, because ToValue tries
        /// Int32 first.
        /// </summary>
        public override object GetValue(int ordinal)
        {
            FieldDescriptor field = fields.GetField(ordinal);
            IEnumerable<JsonElement> results = rows.Current.SelectTokens(field.Source, false);
            JsonElement[] resultToken = results as JsonElement[] ?? results.ToArray();
            return resultToken.Count() == 1 ? resultToken.First().ToValue(field.TokenType, field.ItemTokenType) ?? DBNull.Value : DBNull.Value;
        }

        /// <summary>
        /// Fills at most FieldCount slots and leaves the rest of the array unchanged; a null array
        /// returns 0.
        /// </summary>
        public override int GetValues(object[] values)
        {
            if (values == null)
            {
                return 0;
            }
            for (int index = 0; index < values.Length; index++)
            {
                if (index >= FieldCount)
                {
                    break;
                }
                values[index] = GetValue(index);
            }
            return values.Length;
        }
    }
}
