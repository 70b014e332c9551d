using System.Linq;
using System.Collections.Generic;
using GrapeCity.BI.Data.DataProviders.Json.Schema;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
    /// <summary>
    /// Copies schema trees and finds the schema nodes named by a path.
    /// </summary>
    internal static class SchemaElementExtensions
    {
        /// <summary>
        /// Returns a copy of the <paramref name="self"/> <see cref="JsonSchemaElement"/> object considered as a root.
        /// </summary>
        /// <param name="self"><see cref="JsonSchemaElement"/> object to be considered as a root.</param>
        /// <returns>Copy of the value of the <paramref name="self"/> content without a name.</returns>
        public static JsonSchemaElement Clone(this JsonSchemaElement self)
        {
            if (self == null)
            {
                return null;
            }

            // Removing the node's own name leaves the root nameless and strips that prefix from
            // every descendant name.
            return CloneWithPrefix(self, self.Name, "");
        }

        /// <summary>
        /// Return a copy of <paramref name="self"/> after removing a root element name from its subelements' names.
        /// </summary>
        /// <param name="self">List of <see cref="JsonSchemaElement"/> objects to be considered as a root array.</param>
        /// <returns>Copy of the <paramref name="self"/> content with root item renamed.</returns>
        public static IList<JsonSchemaElement> CloneAll(this IList<JsonSchemaElement> self)
        {
            if (self == null || self.Count < 0)
            {
                return null;
            }

            // Each element is cloned on its own, so every root is stripped of its own name.
            return self.Select(s => Clone(s)).ToList();
        }

        /// <summary>
        /// Return a copy of <paramref name="self"/> after adding prefix to the first level element names.
        /// </summary>
        /// <param name="self"><see cref="JsonSchemaElement"/> object to add prefix to.</param>
        /// <param name="removePrefix">Prefix to be removed from first level element names.</param>
        /// <param name="addPrefix">Prefix to be added to root element name.</param>
        /// <returns>Copy of the <paramref name="self"/> content with prefixed first level elements.</returns>
        public static JsonSchemaElement CloneWithPrefix(this JsonSchemaElement self, string removePrefix, string addPrefix)
        {
            string name = self.Name;

            if (!string.IsNullOrEmpty(removePrefix))
            {
                name = DispatchElementNameByPrefix(name, removePrefix);
            }

            if (!string.IsNullOrEmpty(addPrefix))
            {
                name = Prefix(name, addPrefix);
            }

            // The same prefix rules apply to every node in the tree; the property keys are left
            // unchanged.
            return new JsonSchemaElement(name, 
                self.Type, 
                self.Properties != null
                    ? ClonePropertiesWithPrefix(self.Properties, removePrefix, addPrefix) : null,
                self.Items != null
                    ? CloneWithPrefix(self.Items, removePrefix, addPrefix) : null);
        }

        private static IDictionary<string, JsonSchemaElement> ClonePropertiesWithPrefix(this IEnumerable<KeyValuePair<string, JsonSchemaElement>> self, string removePrefix,
            string addPrefix)
        {
            Dictionary<string, JsonSchemaElement> prefixedElements = new Dictionary<string, JsonSchemaElement>();
            foreach (var property in self)
            {
                prefixedElements[property.Key] = CloneWithPrefix(property.Value, removePrefix, addPrefix);
            }

            return prefixedElements;
        }

        /// <summary>
        /// Gathers every non-container element stored under the key removePrefix, searching down
        /// through all objects and array items.
        /// </summary>
        private static IList<JsonSchemaElement> ExtractFieldsOnRow(JsonSchemaElement fieldsContainer,
                string removePrefix)
        {
            List<JsonSchemaElement> fields = new List<JsonSchemaElement>();
            if (fieldsContainer == null || fieldsContainer.Properties == null) { return fields; }

            foreach (KeyValuePair<string, JsonSchemaElement> property in fieldsContainer.Properties)
            {

                // Other keys are only searched deeper; an element with the matching key is
                // collected only if it is not an object or array.
                if (property.Key != removePrefix)
                {
                    JsonSchemaElement elementEnd = null;
                    switch (property.Value.Type)
                    {
                        case JsonSchemaElementType.Object:
                            elementEnd = property.Value;
                            break;
                        case JsonSchemaElementType.Array:
                            elementEnd = property.Value.Items;
                            break;
                    }
                    IList<JsonSchemaElement> subTypes = ExtractFieldsOnRow(elementEnd, removePrefix);
                    fields.AddRange(subTypes);
                }
                else if (property.Value.Type != JsonSchemaElementType.Object &&
                    property.Value.Type != JsonSchemaElementType.Array)
                    fields.Add(property.Value);
            }
            return fields;
        }

        public static IList<JsonSchemaElement> FindElements(this JsonSchemaElement self, string removePrefix)
        {
            if (self == null)
            {
                return null;
            }

            // Splits the path with the "$" root dropped, so expectedPath[0] is the first name
            // after the root.
            string[] expectedPath = PathParser.SplitPath(removePrefix, true);

            // remove root if needed
            if(removePrefix.StartsWith("$"))
            {
                // A rooted path matches by the second segment name anywhere in the tree, not by a
                // walk from the root, e.g. "$.a.b" finds every "b".
                return ExtractFieldsOnRow(self, expectedPath.Length > 1 ? expectedPath[1] : expectedPath[0]);
            }

            string[] actualPath = PathParser.SplitPath(self.Name, true);
            // The element's own name must be a prefix of the path, so it cannot be longer.
            if (actualPath.Length > expectedPath.Length)
                return null;

            // check the prefixes
            for (int i = 0; i < actualPath.Length; ++i)
                if ((expectedPath[i].StartsWith("[") && actualPath[i].StartsWith("[")) == false)
                {
                    // Two index segments at the same place always match, so "[0]" matches "[3]".
                    if (!string.Equals(expectedPath[i], actualPath[i]))
                        return null;
                }

            // return the element refered with the prefix
            JsonSchemaElement currentElement = self;
            foreach (string subelement in expectedPath.Where((string path, int i) => i >= actualPath.Length))
            {
                // Walks the rest of the path: an index step enters array items and a name step
                // enters an object property.
                if (currentElement.Type == JsonSchemaElementType.Array && subelement.StartsWith("["))
                    currentElement = currentElement.Items;
                else if (currentElement.Type == JsonSchemaElementType.Object &&
                         currentElement.Properties.ContainsKey(subelement))
                    currentElement = currentElement.Properties[subelement];
                else
                    return null;
            }
            
            // A walk returns at most one element; null means the path leaves the schema.
            return new List<JsonSchemaElement> { currentElement };
        }

        private static string DispatchElementNameByPrefix(string name, string prefix)
        {
            // Expects name to start with prefix; the prefix length is cut off whatever the
            // characters are.
            var extract = name.Substring(prefix.Length);

            if (extract.StartsWith("[\"") && !extract.Equals("[\""))
                extract = extract.Substring(3);

            if (extract.StartsWith("."))
                return extract.Substring(1);

            return extract;
        }

        private static string Prefix(string name, string prefix)
        {
            // No dot is put before an empty name or an index, e.g. "a" + "[0]" gives "a[0]" and
            // "a" + "b" gives "a.b".
            string dot = string.IsNullOrEmpty(name) || name.StartsWith("[") ? string.Empty : ".";
            return prefix + dot + name;
        }
    }
}
