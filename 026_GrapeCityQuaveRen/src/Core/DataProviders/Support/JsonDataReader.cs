/*
 * Exposes JSON content as forward-only rows through the data-reader interface: each token matched
 * by a result selector becomes one row, and each field reads a value from that row token by a
 * select path. JsonDataReader either receives ready tokens and a schema, or builds its columns
 * from a JSON schema document and then loads and selects the data lazily on the first Read or
 * HasRows call. JsonFieldSchema maps column indexes and names to JsonField entries that hold a
 * name, a token type and a select path, and it grows when an unknown name is requested.
 * JsonTokenExtensions converts token types and token values into the CLR types and values that the
 * reader reports.
 */
namespace GrapeCity.QuaveRen.Core.DataProviders.Support {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using BI.Data.DataProviders.Json.Schema;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using BI.Data.DataProviders.DataProviders;

    internal sealed class JsonDataReader : TextDbDataReader {
        private readonly JsonFieldSchema schema;
        /// <summary>
        /// Null until tokens are loaded; its Current token is the row that GetValue reads from.
        /// </summary>
        private IEnumerator<JToken> tokenEnumerator;
        private readonly JsonSource dataSource;
        /// <summary>
        /// Set once loading has finished, so LoadTokens does its work at most once per reader.
        /// </summary>
        private bool isLoaded;
        private readonly Func<string, Stream> streamGetter;
        private readonly JsonDbCommand command;
        private readonly string resultSelector;
        private readonly JsonFieldSource fieldSource;
        private readonly CommandBehavior commandBehavior;
        private bool hasRows;

        /// <summary>
        /// The first source is read only as a schema document. Data is read later from the second
        /// source, or from the command's locator when that source is empty. Only the schema
        /// elements picked by resultSelector are kept, with their paths reset, to form the column
        /// index.
        /// </summary>
        internal JsonDataReader(JsonSource uriObject, JsonSource schemaUriObject, string resultSelector, Func<string, Stream> streamGetter, JsonDbCommand locator, CommandBehavior commandBehavior) {
            this.resultSelector = resultSelector;
            dataSource = schemaUriObject;
            this.streamGetter = streamGetter;
            command = locator;
            JsonSchemaElement schemaElement = null;
            if(uriObject != null)
                using(var schemaReader = JsonSourceReader.CreateReader(uriObject, streamGetter))
                    schemaElement = SchemaElementBuilder.FromJObject(Newtonsoft.Json.Linq.JObject.Load(schemaReader));
            this.commandBehavior = commandBehavior;
            // With no schema element, loading runs at once in the constructor instead of being
            // deferred to the first Read.
            if(schemaElement == null) {
                LoadTokens();
            } else {
                fieldSource = new SchemaColumnIndex(JsonSchemaElementExtensions.ResetPaths(JsonSchemaElementExtensions.SelectElements(schemaElement, resultSelector)));
                schema = new JsonFieldSchema(fieldSource);
            }
        }

        internal JsonDataReader(IEnumerable<JToken> tokens, JsonFieldSchema schema) {
            if(tokens == null) throw new ArgumentNullException(ResourceStrings.ajjr(6310));
            // Deep-clones into an array so the reader owns a snapshot: later edits to the caller's
            // tokens do not show up in rows, and the sequence is enumerated only once rather than
            // again by Any and by GetEnumerator.
            tokens = tokens.Select(t => t.DeepClone()).ToArray();
            hasRows = tokens.Any();
            this.schema = schema;
            tokenEnumerator = tokens.GetEnumerator();
            isLoaded = true;
        }

        /// <summary>
        /// A source counts as empty when it is null, or when it has no Uri and null or empty
        /// Content; any source with a Uri is not empty, whatever its content.
        /// </summary>
        internal static bool IsSourceEmpty(JsonSource uriObject) {
            if(uriObject == null) return true;
            if(uriObject.Uri == null) return string.IsNullOrEmpty(uriObject.Content);
            return false;
        }

        // loads the selected tokens once, on first use
        private void LoadTokens() {
            if(isLoaded) return;
            JsonReader reader = null;
            switch(commandBehavior) {
                // Taken for SingleRow only when a field source exists; the rows come from the text
                // returned by ResourceStrings.ajjr(6318), not from the data source, and a JSON
                // parse error is wrapped in a DataException.
                case CommandBehavior.SingleRow when fieldSource != null:
                    try {
                        var token = JToken.Parse(ResourceStrings.ajjr(6318));
                        var rows = token.SelectTokens(resultSelector).ToList();
                        hasRows = rows.Count > 0;
                        tokenEnumerator = rows.GetEnumerator();
                        break;
                    } catch(JsonException ex) {
                        throw new DataException(ResourceStrings.ajjr(6323), ex);
                    }
                default:
                    if(fieldSource == null) throw new Exception(ResourceStrings.ajjr(6215));
                    // With an empty configured source, the data comes from the command's
                    // LocateDataSource delegate, which must exist and return a non-null value.
                    // Only a non-empty string is accepted, so an empty string or a value of any
                    // other type ends in a NotSupportedException that names its type.
                    if(IsSourceEmpty(dataSource)) {
                        var locateDataSource = command.LocateDataSource;
                        if(locateDataSource == null) throw new InvalidOperationException(ResourceStrings.ajjr(6254));
                        var data = locateDataSource();
                        if(data == null) throw new InvalidOperationException(ResourceStrings.ajjr(7115));
                        if(data is string text && !string.IsNullOrEmpty(text))
                            reader = new JsonTextReader(new StringReader(text));
                        if(reader == null)
                            throw new NotSupportedException(ResourceStrings.ajjr(7060) + data.GetType().Name + ResourceStrings.ajjr(7076));
                    }
                    else reader = JsonSourceReader.CreateReader(dataSource, streamGetter);
                    JToken j;
                    // The using disposes the reader, and with it the underlying stream or text
                    // reader, once the whole document is loaded.
                    using(reader) j = JToken.Load(reader);
                    // Each selected token is cloned, so rows are detached from the parsed
                    // document; for example, the selector $.items[*] over {"items":[{},{}]} gives
                    // two rows and sets hasRows.
                    var selected = j.SelectTokens(resultSelector).Select(t => t.DeepClone()).ToList();
                    hasRows = selected.Count > 0;
                    tokenEnumerator = selected.GetEnumerator();
                    break;
            }
            isLoaded = true;
        }

        /// <summary>
        /// Nothing is released here; the readers opened for loading are disposed inside LoadTokens.
        /// </summary>
        public override void Close() { }

        /// <summary>
        /// Loads on the first call, then advances one token per call and returns false after the
        /// last token.
        /// </summary>
        public override bool Read() {
            LoadTokens();
            return tokenEnumerator.MoveNext();
        }

        public override Type GetFieldType(int fieldIndex) => schema.GetField(fieldIndex).TokenType.ToClrType();

        public override string GetName(int fieldIndex) => schema.GetField(fieldIndex).ColumnName;

        /// <summary>
        /// A name that is not in the schema is added as a new field whose select path is the name
        /// itself, so this method never returns -1. For example, "price" on a three-field schema
        /// returns 3, and later reads select "price" from each row.
        /// </summary>
        public override int GetOrdinal(string fieldName) {
            if(fieldName == null) throw new ArgumentNullException(ResourceStrings.ajjr(6994));
            var index = schema.FindIndex(fieldName);
            if(index < 0) return schema.AddField(fieldName, fieldName);
            return index;
        }

        public override int FieldCount => schema.FieldCount;

        /// <summary>
        /// Forces loading, so the answer reflects the selected tokens even before the first Read.
        /// </summary>
        public override bool HasRows {
            get {
                LoadTokens();
                return hasRows;
            }
        }

        /// <summary>
        /// Applies the field's select path to the current row token. A value comes back only when
        /// the path matches exactly one token; zero or several matches, a null row and a JSON null
        /// all give DBNull.
        /// </summary>
        public override object GetValue(int fieldIndex) {
            var token = tokenEnumerator.Current;
            if(token == null) return DBNull.Value;
            var tokenStruct = schema.GetField(fieldIndex);
            var tokens = tokenEnumerator.Current.SelectTokens(tokenStruct.SelectPath);
            if(tokens != null && tokens.Count() == 1) {
                var val = tokens.First().ToClrValue();
                if(val == null) val = DBNull.Value;
                return val;
            }
            return DBNull.Value;
        }
    }

    internal static class JsonTokenExtensions {
        /// <summary>
        /// Integers map to long and floats to double so any JSON number fits. Every other token
        /// type, including arrays and objects, reports string, which matches the text that
        /// ToClrValue returns for them.
        /// </summary>
        public static Type ToClrType(this JTokenType type) {
            switch(type) {
                case JTokenType.Boolean: return typeof(bool);
                case JTokenType.Integer: return typeof(long);
                case JTokenType.Float: return typeof(double);
                case JTokenType.Date: return typeof(DateTime);
                case JTokenType.TimeSpan: return typeof(TimeSpan);
                default: return typeof(string);
            }
        }

        /// <summary>
        /// Number maps to Float and Integer to Integer, so ToClrType later yields double and long;
        /// any other element type falls back to String.
        /// </summary>
        public static JTokenType ToTokenType(this JsonSchemaElementType type) {
            switch(type) {
                case JsonSchemaElementType.Null: return JTokenType.Null;
                case JsonSchemaElementType.Array: return JTokenType.Array;
                case JsonSchemaElementType.Object: return JTokenType.Object;
                case JsonSchemaElementType.Number: return JTokenType.Float;
                case JsonSchemaElementType.Integer: return JTokenType.Integer;
                case JsonSchemaElementType.Boolean: return JTokenType.Boolean;
                default: return JTokenType.String;
            }
        }

        /// <summary>
        /// Null and Undefined tokens convert to null through ToObject&lt;string&gt;, and GetValue
        /// then turns that null into DBNull.
        /// </summary>
        public static object ToClrValue(this JToken token) {
            if(token == null) return null;
            switch(token.Type) {
                case JTokenType.Array:
                case JTokenType.Object:
                    // Arrays and objects are returned as their JSON text.
                    return token.ToString();
                case JTokenType.Boolean: return token.ToObject<bool>();
                case JTokenType.Integer: return token.ToObject<long>();
                case JTokenType.Float: return token.ToObject<double>();
                case JTokenType.Date: return token.ToObject<DateTime>();
                case JTokenType.TimeSpan: return token.ToObject<TimeSpan>();
                case JTokenType.Undefined:
                case JTokenType.Null:
                case JTokenType.String:
                default:
                    return token.ToObject<string>();
            }
        }

        /// <summary>
        /// Removes the path of the nearest enclosing object or array from the token's full path,
        /// skipping JProperty parents. For example, the value at a.b has parent property b and
        /// container a, so the result is ".b"; an item at a[0] gives "[0]"; with no container, the
        /// full path is returned.
        /// </summary>
        public static string GetRelativePath(this JToken token) {
            var fullPath = token.Path;
            var lastParent = token.Parent;
            while(lastParent != null && !(lastParent is JObject || lastParent is JArray)) {
                lastParent = lastParent.Parent;
            }
            var paretnPathLen = lastParent?.Path.Length ?? 0;
            return fullPath.Substring(paretnPathLen);
        }
    }

    /// <summary>
    /// Immutable once constructed, because every setter is private.
    /// </summary>
    internal struct JsonField {
        private string columnName;
        public string ColumnName {
            get => columnName;
            private set => columnName = value;
        }
        private JTokenType tokenType;
        public JTokenType TokenType {
            get => tokenType;
            private set => tokenType = value;
        }
        private string selectPath;
        public string SelectPath {
            get => selectPath;
            private set => selectPath = value;
        }
        public JsonField(string fieldName, JTokenType fieldType, string selectToken) : this() { ColumnName = fieldName; TokenType = fieldType; SelectPath = selectToken; }
    }

    /// <summary>
    /// Copies the field source's columns at construction, so fields added later live only in this
    /// schema and leave the source unchanged.
    /// </summary>
    internal sealed class JsonFieldSchema {
        public const string DefaultFieldName = "Field1";
        /// <summary>
        /// The count comes from this schema's own dictionary, so fields added through AddField are
        /// included in it.
        /// </summary>
        public int FieldCount => fields.Count;
        private readonly JsonFieldSource fieldSource;
        private readonly IDictionary<int, JsonField> fields = new Dictionary<int, JsonField>();
        private readonly IDictionary<string, int> fieldIndexes = new Dictionary<string, int>();
        public JsonFieldSchema(JsonFieldSource jsonSchema) {
            fieldSource = jsonSchema;
            fields.AddRange(jsonSchema.ColumnsByIndex);
            fieldIndexes.AddRange(jsonSchema.ColumnIndexByName);
        }

        public JsonField GetField(int fieldIndex) {
            if(!fields.ContainsKey(fieldIndex))
                throw new ArgumentOutOfRangeException(ResourceStrings.ajjr(7004), ResourceStrings.ajjr(7017));
            return fields[fieldIndex];
        }

        public int FindIndex(string fieldName) => !fieldIndexes.ContainsKey(fieldName) ? -1 : fieldIndexes[fieldName];

        /// <summary>
        /// The new field takes the current count as its index and gets its type from the field
        /// source for the selector; a name that already exists in fieldIndexes is repointed to the
        /// new index.
        /// </summary>
        public int AddField(string fieldName, string selector) {
            var fieldType = fieldSource.GetFieldType(selector);
            var index = fields.Count;
            fields[index] = new JsonField(fieldName, fieldType, selector);
            fieldIndexes[fieldName] = index;
            return index;
        }
    }
}
