/*
 * Reads a JSON Schema style document into a JsonSchemaElement tree. ReadKeywords picks out one
 * node's keywords, whose names are resource strings, into Type, Properties, Items, Definitions and
 * Reference. ParseElement recurses through them and names each element by a path built with
 * CombinePath. Definitions are gathered into a name-to-element map passed down the recursion, and
 * a reference is answered from that map through RebaseElement under the referring element's name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using GrapeCity.BI.Data.DataProviders.Json.Schema;

namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
    internal static class SchemaParser
    {
        public static JsonSchemaElement ReadSchema(TextReader reader)
        {
            return ParseSchema(reader.ReadToEnd());
        }

        public static JsonSchemaElement ParseSchema(string json)
        {
            using var document = JsonDocument.Parse(json, new JsonDocumentOptions
            {
                AllowTrailingCommas = true,
            });

            var rootElement = document.RootElement;

            // The root is cloned so it stays readable after the document is disposed at the end of
            // this method.
            return ReadRootElement(rootElement.Clone());
        }

        public static JsonSchemaElement ReadRootElement(JsonElement rootElement)
        {
            return ParseElement(rootElement);
        }

        /// <summary>
        /// currentName is the path of the element being parsed, and reference holds the definitions
        /// visible from enclosing scopes; the root starts with an empty name and no definitions.
        /// </summary>
        private static JsonSchemaElement ParseElement(JsonElement element, string currentName = "", Dictionary<string, JsonSchemaElement> reference = null)
        {
            SchemaKeywords extendedSchema = ReadKeywords(element);

            // A reference replaces the whole node, so any other keywords beside it are ignored.
            if (!string.IsNullOrEmpty(extendedSchema.Reference))
            {
                return ResolveReference(extendedSchema.Reference, currentName, reference);
            }

            Dictionary<string, JsonSchemaElement> currentReference = null;
            // Only object and array nodes open a definition scope, and definitions placed on a
            // scalar node are ignored. The inherited map is copied rather than extended, so
            // definitions made here are not visible to sibling or parent scopes.
            if (extendedSchema.Type == JsonSchemaElementType.Object || extendedSchema.Type == JsonSchemaElementType.Array)
            {
                currentReference = new Dictionary<string, JsonSchemaElement>();
                if (reference != null)
                {
                    currentReference.AddRange(reference);
                }

                if (extendedSchema.Definitions.ValueKind == JsonValueKind.Object)
                {
                    foreach (var childElement in extendedSchema.Definitions.EnumerateObject())
                    {
                        // Each definition is parsed with an empty name and the map being filled.
                        // It can therefore use inherited definitions and those listed before it,
                        // but a later one is not present yet and referring to it throws.
                        currentReference[childElement.Name] = ParseElement(childElement.Value, string.Empty, currentReference);
                    }
                }
            }

            if (extendedSchema.Type == JsonSchemaElementType.Object)
            {
                var properties = new Dictionary<string, JsonSchemaElement>();
                if (extendedSchema.Properties.ValueKind == JsonValueKind.Object)
                {
                    foreach (var property in extendedSchema.Properties.EnumerateObject())
                    {
                        // Each property's path extends the current one through CombinePath, and
                        // all properties share this node's definition scope.
                        properties[property.Name] = ParseElement(property.Value, CombinePath(currentName, property.Name), currentReference);
                    }
                }

                return new JsonSchemaElement(currentName, properties);
            }
            else if (extendedSchema.Type == JsonSchemaElementType.Array)
            {
                // The item schema is named after the array plus a resource suffix; if the items
                // keyword is absent, Items is an undefined element and ReadKeywords returns
                // default keywords for it.
                return new JsonSchemaElement(currentName, ParseElement(extendedSchema.Items, currentName + ResourceStrings.rid(37884), currentReference));
            }
            else
            {
                return new JsonSchemaElement(currentName, extendedSchema.Type);
            }
        }

        private static SchemaKeywords ReadKeywords(JsonElement element)
        {
            var extendedElement = new SchemaKeywords();
            // A missing element arrives as Undefined, and a JSON null is treated the same way,
            // both giving default keywords; any other non-object value makes EnumerateObject throw
            // InvalidOperationException.
            if (element.ValueKind == JsonValueKind.Undefined || element.ValueKind == JsonValueKind.Null)
            {
                return extendedElement;
            }

            foreach (var property in element.EnumerateObject())
            {
                string propertyName = property.Name;
                if (propertyName == ResourceStrings.rid(37872))
                {
                    // The type name is matched case-insensitively against the enum, and an unknown
                    // name throws; GetString throws if the value is not a string. A repeated
                    // keyword overwrites the earlier one.
                    extendedElement.Type = (JsonSchemaElementType)Enum.Parse(typeof(JsonSchemaElementType), property.Value.GetString(), true);
                }
                else if (propertyName == ResourceStrings.rid(37879))
                {
                    extendedElement.Properties = property.Value.Clone();
                }
                else if (propertyName == ResourceStrings.rid(37856))
                {
                    extendedElement.Items = property.Value.Clone();
                }
                else if (propertyName == ResourceStrings.rid(37862))
                {
                    extendedElement.Definitions = property.Value.Clone();
                }
                else if (propertyName == ResourceStrings.rid(37778))
                {
                    extendedElement.Reference = property.Value.GetString();
                }
            }

            return extendedElement;
        }

        private static JsonSchemaElement ResolveReference(string reference, string currentName, Dictionary<string, JsonSchemaElement> refs)
        {
            reference = reference.Trim();
            string prefix = ResourceStrings.rid(37769);
            // The trimmed reference must begin with the resource prefix, and the remainder is the
            // definition key; an unknown prefix or key throws.
            if (!reference.StartsWith(prefix))
            {
                throw new Exception(ResourceStrings.rid(37766) + reference + ResourceStrings.rid(37721));
            }

            var refKey = reference.Substring(prefix.Length);
            if (refs.ContainsKey(refKey))
            {
                // Definitions were parsed under an empty name, so the stored element is rebased
                // from that empty base onto the name of the element that refers to it.
                return JsonSchemaElementExtensions.RebaseElement(refs[refKey], string.Empty, currentName);
            }

            throw new Exception(ResourceStrings.rid(37766) + reference);
        }

        private static string CombinePath(string prefix, string name)
        {
            // Names made only of letters and digits, including the empty name because All is true
            // for an empty sequence, use the first format, which adds the separator only when the
            // prefix is non-empty. Any other name is appended after the prefix in a second format,
            // with one resource string in it replaced first.
            return name.All(char.IsLetterOrDigit)
                ? string.Format(ResourceStrings.rid(37736), prefix, prefix.Length > 0 ? ResourceStrings.rid(37730) : "", name)
                : prefix + string.Format(ResourceStrings.rid(37732), name.Replace(ResourceStrings.rid(37660), ResourceStrings.rid(37662)));
        }

        /// <summary>
        /// Fields left unset keep their defaults: the JsonElement fields stay Undefined, which is
        /// why callers test ValueKind before enumerating them, and Reference stays null.
        /// </summary>
        private struct SchemaKeywords
        {
            public JsonSchemaElementType Type;
            public JsonElement Properties;
            public JsonElement Items;
            public JsonElement Definitions;
            public string Reference;
        }
    }
}
