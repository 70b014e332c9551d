/*
 * Flattens a JSON schema tree into numbered fields for a data provider and answers type queries
 * for field expressions. The constructor walks each root element once, filling FieldsInfo (index
 * to field) and FieldsIndexes (path to index) together so the two stay consistent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders.Json.Schema
{
    internal sealed class JsonSchemaFieldsCollector : IJsonFieldsCollector
    {
        private readonly IList<JsonSchemaElement> _elements;

        public JsonSchemaFieldsCollector(IList<JsonSchemaElement> elements)
        {
            _elements = elements;
            FieldsInfo = new Dictionary<int, JsonFieldInfo>();
            FieldsIndexes = new Dictionary<string, int>();
            if (_elements != null && _elements.Count > 0)
            {
                _elements.ForEach(elem => CollectFieldsRecurcively(elem, true));
                // If no field was found, for example when the root is a plain value or an empty
                // object, a single "Field1" at "$" with the first root's type is added.
                if (FieldsInfo.Count == 0)
                {
                    FieldsInfo[0] = new JsonFieldInfo("Field1", _elements[0].Type.ToJTokenType(), "$");
                    FieldsIndexes["Field1"] = 0;
                }
            }
        }

        public IDictionary<int, JsonFieldInfo> FieldsInfo { get; private set; }

        public IDictionary<string, int> FieldsIndexes { get; private set; }

        public JTokenType DetermineFieldType(string expression)
        {
            if (_elements.Count > 1)// if we have several root elements we cannot determine schema expressions
                return JTokenType.String;
            var elements = _elements[0].Select(expression);
            var schema = elements?.FirstOrDefault();
            if (schema == null)
                return JTokenType.String;
            return schema.Type.ToJTokenType();
        }

        // Collects the fields of dataItem recursively
        private void CollectFieldsRecurcively(JsonSchemaElement element, bool isRoot = false)
        {
            // Non-object elements below the root, arrays included, become fields named by their
            // path, indexed 0, 1, 2 in visit order; a path already seen, such as from a second
            // root, is skipped.
            if (element.Type != JsonSchemaElementType.Object && !isRoot)
            {
                var fieldInfo = new JsonFieldInfo(element.Path, element.Type.ToJTokenType(), element.Path);
                if (!FieldsIndexes.ContainsKey(element.Path))
                {
                    FieldsInfo[FieldsIndexes.Count] = fieldInfo;
                    // Count is read before the key is added, so the stored index equals the
                    // FieldsInfo key just used.
                    FieldsIndexes[element.Path] = FieldsIndexes.Count;
                }
            }
            if (element.Type == JsonSchemaElementType.Array)
            {
                // Arrays recurse only into their Items schema; objects are traversed but never
                // become fields themselves.
                CollectFieldsRecurcively(element.Items);
                return;
            }
            if (element.Type == JsonSchemaElementType.Object)
            {
                foreach (var property in element.Properties)
                    CollectFieldsRecurcively(property.Value);
            }
        }
    }
}
