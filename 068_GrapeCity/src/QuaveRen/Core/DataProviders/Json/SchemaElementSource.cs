/*
 * Turns one or more schema trees into a flat column list for a data provider. The constructor
 * walks each tree and numbers leaf and array elements in first-seen order into Nodes and
 * NameToIndex. GetColumnType later looks up a column's type by path in the first tree.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.BI.Data.DataProviders.Json;
using GrapeCity.BI.Data.DataProviders.Json.Schema;
namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
    internal sealed class SchemaElementSource : IDataProviderSchema
    {
        private readonly IList<JsonSchemaElement> schema;
        private IDictionary<int, ColumnInfo> nodes;
        private IDictionary<string, int> nameToIndex;
        public SchemaElementSource(IList<JsonSchemaElement> schema)
        {
            this.schema = schema;
            this.Nodes = new Dictionary<int, ColumnInfo>();
            this.NameToIndex = new Dictionary<string, int>();
            // A null or empty schema leaves both maps empty.
            if (this.schema != null && this.schema.Count > 0)
            {
                foreach (var inputSchemaElement in this.schema)
                {
                    // Each top-level element is passed as a record, so it never becomes a column
                    // itself; only its properties or items do.
                    this.AddColumns(inputSchemaElement, true);
                }

                // If the walk found no columns, for example when the only schema is a scalar, one
                // fallback column at index 0 is made from the type of the first schema element.
                if (this.Nodes.Count == 0)
                {
                    this.Nodes[0] = new ColumnInfo(ResourceStrings.rid(37829), JsonTypeExtensions.ToJTokenType(this.schema[0].Type), ResourceStrings.rid(37882));
                    this.NameToIndex[ResourceStrings.rid(37829)] = 0;
                }
            }
        }

        public IDictionary<int, ColumnInfo> Nodes { get => nodes; private set => nodes = value; }
        public IDictionary<string, int> NameToIndex { get => nameToIndex; private set => nameToIndex = value; }
        public JTokenType GetColumnType(string name)
        {
            int dataColumnsCount = this.schema.Count;
            // With more than one schema tree the type is not resolved, and every name reports
            // String.
            if (dataColumnsCount > 1)
            {
                return JTokenType.String;
            }

            var schemaElement = JsonSchemaElementExtensions.SelectPath(this.schema[0], name)?.FirstOrDefault();
            if (schemaElement == null)
            {
                // A name with no matching path in the first tree also reports String.
                return JTokenType.String;
            }

            return JsonTypeExtensions.ToJTokenType(schemaElement.Type);
        }

        private void AddColumns(JsonSchemaElement inputSchemaElement, bool isRecordElement = false)
        {
            // Object elements never become columns and are only descended into, while an array
            // becomes a column and its item schema is then walked too.
            if (inputSchemaElement.Type != JsonSchemaElementType.Object)
            {
                if (!isRecordElement)
                {
                    var dataColumn = new ColumnInfo(inputSchemaElement.Name, JsonTypeExtensions.ToJTokenType(inputSchemaElement.Type), inputSchemaElement.Name);
                    if (!this.NameToIndex.ContainsKey(inputSchemaElement.Name))
                    {
                        // Both lines read NameToIndex.Count before the name is inserted, so the
                        // node key and the stored index agree; for properties a (integer) and b
                        // (an object holding c), a gets 0 and c gets 1. A name already present
                        // keeps its first column.
                        this.Nodes[this.NameToIndex.Count] = dataColumn;
                        this.NameToIndex[inputSchemaElement.Name] = this.NameToIndex.Count;
                    }
                }
            }
            if (inputSchemaElement.Type == JsonSchemaElementType.Array)
            {
                AddColumns(inputSchemaElement.Items);
            }
            else if (inputSchemaElement.Type == JsonSchemaElementType.Object)
            {
                foreach (var childElement in inputSchemaElement.Properties)
                {
                    AddColumns(childElement.Value);
                }
            }
        }
    }
}
