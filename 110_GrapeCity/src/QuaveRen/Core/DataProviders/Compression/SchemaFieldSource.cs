/*
 * Builds the field list for a parsed JSON schema. The constructor walks every root element and
 * turns each non-object node reached through object properties into a FieldDescriptor with a dense
 * index. When none is found, it falls back to a single "$" or "$[]" field. FieldsByIndex and
 * IndexByName expose the two maps, which FieldRegistry copies. GetFieldType resolves a path's type
 * by searching the first root.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.BI.Data.DataProviders.Json;
using GrapeCity.BI.Data.DataProviders.Json.Schema;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
    internal sealed class SchemaFieldSource : IFieldSource
    {
        private readonly IList<JsonSchemaElement> m_readSchema;
        private IDictionary<int, FieldDescriptor> m_fieldPaths;
        private IDictionary<string, int> m_fieldNamesMapping;

        public SchemaFieldSource(IList<JsonSchemaElement> targetElements)
        {
            m_readSchema = targetElements;
            m_fieldPaths = new Dictionary<int, FieldDescriptor>();
            m_fieldNamesMapping = new Dictionary<string, int>();

            if (m_readSchema != null && m_readSchema.Count > 0)
            {
                foreach (var types in m_readSchema)
                {
                    FillFieldPaths(types, root: true);
                }

                // This happens when no field was collected: the root is an array or a primitive,
                // or an object with no non-object properties below it. Only the first root's type
                // decides the fallback field, whose source path is "$".
                if (m_fieldPaths.Count == 0)
                {
                    JTokenType actualType = JsonValueConverter.ToTokenType(m_readSchema[0].Type);
                    FieldDescriptor emptyField;
                    if (actualType == JTokenType.Array)
                    {
                        emptyField = new FieldDescriptor("$[]", actualType, "$");
                        emptyField.ItemTokenType = JsonValueConverter.ToTokenType(m_readSchema[0].Items.Type);
                        m_fieldPaths[0] = emptyField;
                        m_fieldNamesMapping[emptyField.Name] = 0;
                    }
                    else //only primitive types
                    {
                        emptyField = new FieldDescriptor("$", actualType, "$");
                        m_fieldPaths[0] = emptyField;
                        m_fieldNamesMapping[emptyField.Name] = 0;
                    }
                }
            }
        }

        /// <inheritdoc />
        public IDictionary<int, FieldDescriptor> FieldsByIndex
        {
            get => m_fieldPaths;
            private set => m_fieldPaths = value;
        }

        /// <inheritdoc />
        public IDictionary<string, int> IndexByName
        {
            get => m_fieldNamesMapping;
            private set => m_fieldNamesMapping = value;
        }

        /// <inheritdoc />
        public JTokenType GetFieldType(string fieldPath)
        {
            // With more than one root, every path reports String.
            if (m_readSchema.Count > 1)
            {
                //XmlDataProvider interoperability requires taking the first node into account
                return JTokenType.String;
            }

            var matchedNodes = m_readSchema[0].FindElements(fieldPath);
            var node = matchedNodes?.FirstOrDefault();

            // Paths that match nothing in the first root also report String.
            return node == null ? JTokenType.String : JsonValueConverter.ToTokenType(node.Type);
        }

        /// <summary>
        /// Root elements are never added themselves, and objects are only descended into. Fields
        /// are therefore the non-object nodes below object properties; for an array, its items'
        /// type is recorded but its items are not walked.
        /// </summary>
        private void FillFieldPaths(JsonSchemaElement targetElement, bool root = false)
        {
            if (targetElement.Type != JsonSchemaElementType.Object && !root)
            {
                var description = new FieldDescriptor(targetElement.Name, JsonValueConverter.ToTokenType(targetElement.Type), targetElement.Name);
                if (description.TokenType == JTokenType.Array)
                {
                    description.ItemTokenType = JsonValueConverter.ToTokenType(targetElement.Items.Type);
                }

                // When a name appears more than once, the first occurrence wins.
                if (!m_fieldNamesMapping.ContainsKey(targetElement.Name))
                {
                    m_fieldPaths[m_fieldNamesMapping.Count] = description;
                    // Count is read before this assignment adds the name, so both maps use the
                    // same key; the first field is stored as 0 in each.
                    m_fieldNamesMapping[targetElement.Name] = m_fieldNamesMapping.Count;
                }

            }
            if (targetElement.Type == JsonSchemaElementType.Object)
            {
                foreach (var property in targetElement.Properties)
                {
                    FillFieldPaths(property.Value);
                }
            }
        }
    }
}
