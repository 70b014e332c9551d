/*
 * Deep-copies schema element trees while rewriting the path-like names stored in each element, and
 * looks up elements in a tree by a json path. RebaseElement rebuilds an element and, recursively,
 * its properties and items, stripping one prefix from each Name and adding another; Copy and
 * CopyAll are built on it. SelectPath parses paths with JsonPathParser. It either walks the tree
 * step by step from the element's own name or, for paths with a given start, searches all
 * properties recursively for a matching key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.BI.Data.DataProviders.Json.Schema;

namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
    /// <summary>
    /// A helper class that provides some useful operations on <see cref="T:GrapeCity.BI.Data.DataProviders.Json.Schema.JsonSchemaElement"/> class.
    /// </summary>
    internal static class JsonSchemaElementExtensions
    {
        /// <summary>
        /// Returns a clone of the schema element.
        /// </summary>
        /// <returns>The clone.</returns>
        /// <param name="schemaElement">Schema element.</param>
        public static JsonSchemaElement Copy(this JsonSchemaElement schemaElement)
        {
            // A null element copies to null.
            if (schemaElement == null)
            {
                return null;
            }
            // Using the element's own name as the prefix to strip makes every Name in the copy
            // relative to this element; no new prefix is added.
            return RebaseElement(schemaElement, schemaElement.Name, "");
        }

        /// <summary>
        /// Returns a clone of the schema collection.
        /// </summary>
        /// <returns>The clone.</returns>
        /// <param name="list">List.</param>
        public static IList<JsonSchemaElement> CopyAll(this IList<JsonSchemaElement> list)
        {
            if (list == null || list.Count < 0)
            {
                return null;
            }
            // Each entry is copied independently, and null entries stay null.
            return list.Select(Copy).ToList();
        }

        /// <summary>
        /// Clones the current element one additional level up.
        /// </summary>
        /// <returns>The clone element one additional level up.</returns>
        /// <param name="element">Element.</param>
        /// <param name="curPath">Current path.</param>
        /// <param name="newPath">New path.</param>
        public static JsonSchemaElement RebaseElement(this JsonSchemaElement element, string curPath, string newPath)
        {
            // Every Name in the subtree is assumed to be at least as long as curPath, since
            // RemovePrefix cuts it by length.
            var key = element.Name;
            if (!string.IsNullOrEmpty(curPath))
            {
                key = RemovePrefix(key, curPath);
            }

            if (!string.IsNullOrEmpty(newPath))
            {
                key = AddPrefix(key, newPath);
            }

            // Dictionary keys are kept as they are; only the elements' Name values are rebased.
            return new JsonSchemaElement(key, element.Type, element.Properties != null ? CloneDict(element.Properties, curPath, newPath) : null, element.Items != null ? RebaseElement(element.Items, curPath, newPath) : null);
        }

        private static IDictionary<string, JsonSchemaElement>
            CloneDict(this IEnumerable<KeyValuePair<string, JsonSchemaElement>> dictionary, string curPath, string newPath)
        {
            // The copy uses the default string comparer, whatever comparer the source dictionary
            // had.
            var res = new Dictionary<string, JsonSchemaElement>();
            foreach (var pair in dictionary)
            {
                res[pair.Key] = pair.Value.RebaseElement(curPath, newPath);
            }

            return res;
        }

        /// <summary>
        /// Depth-first search for properties whose key equals path. A match is collected and not
        /// searched further; objects are searched through their own properties and arrays through
        /// their items, and other element types add nothing. Results follow dictionary enumeration
        /// order.
        /// </summary>
        private static IList<JsonSchemaElement> FindTillRelationalSign(JsonSchemaElement schema, string path)
        {
            var res = new List<JsonSchemaElement>();
            if (schema == null || schema.Properties == null)
            {
                return res;
            }

            // A schema without properties adds nothing.
            foreach (var element in schema.Properties)
            {
                if (element.Key != path)
                {
                    JsonSchemaElement relational = null;
                    switch (element.Value.Type)
                    {
                        case JsonSchemaElementType.Object:
                            relational = element.Value;
                            break;
                        case JsonSchemaElementType.Array:
                            relational = element.Value.Items;
                            break;
                    }

                    var childrenPaths = FindTillRelationalSign(relational, path);
                    res.AddRange(childrenPaths);
                }
                else
                {
                    res.Add(element.Value);
                }
            }

            return res;
        }

        /// <summary>
        /// Returns a one-element list with the element found at path, or a list from the recursive
        /// key search for paths starting with the rid(37845) text. Returns null when the path does
        /// not fit the tree, and a null schemaElement also gives null.
        /// </summary>
        public static IList<JsonSchemaElement>
            SelectPath(this JsonSchemaElement schemaElement,
                string path)
        {
            var tmpSchemaElement = schemaElement;
            while (tmpSchemaElement != null)
            {
                var tmp = JsonPathParser.ParsePath(path, true);
                if (path.StartsWith(ResourceStrings.rid(37845)))
                {
                    // With several segments the search uses the second one, otherwise the only
                    // one.
                    return FindTillRelationalSign(schemaElement, tmp.Length > 1 ? tmp[1] : tmp[0]);
                }

                // The element's own Name is the path it sits at, and it must be a prefix of the
                // requested path. An empty Name gives no segments, so the whole path is walked
                // from this element.
                var pathElements = JsonPathParser.ParsePath(schemaElement.Name, true);
                if (pathElements.Length > tmp.Length)
                {
                    return null;
                }

                for (var i = 0; i < pathElements.Length; i++)
                {
                    // Two segments that both start with the rid(37833) text match whatever follows
                    // it; other segments must be ordinally equal.
                    if (!(tmp[i].StartsWith(ResourceStrings.rid(37833)) && pathElements[i].StartsWith(ResourceStrings.rid(37833))))
                    {
                        if (!string.Equals(tmp[i], pathElements[i]))
                        {
                            return null;
                        }
                    }
                }

                var current = schemaElement;
                // Example: a Name of "a" against the path "a.b" (not starting with the rid(37845)
                // text) checks "a", then walks "b" through Properties. An index segment would
                // instead step into an array's Items.
                foreach (var curPart in tmp.Where((x, i) => i >= pathElements.Length))
                {
                    if (current.Type == JsonSchemaElementType.Array && curPart.StartsWith(ResourceStrings.rid(37833)))
                    {
                        current = current.Items;
                    }
                    else if (current.Type == JsonSchemaElementType.Object && current.Properties.ContainsKey(curPart))
                    {
                        current = current.Properties[curPart];
                    }
                    else
                    {
                        return null;
                    }
                }

                var list = new List<JsonSchemaElement>
                {
                    current
                };
                return list;
            }

            return null;
        }

        private static string RemovePrefix(string bigger, string smaller)
        {
            // Cuts the first smaller.Length characters without checking that they equal smaller.
            // It then drops three more when the rest starts with the rid(37835) text but is not
            // only that text, and finally drops one character when what remains starts with the
            // rid(37839) text.
            var tmp = bigger.Substring(smaller.Length);
            if (tmp.StartsWith(ResourceStrings.rid(37835)) && !tmp.Equals(ResourceStrings.rid(37835)))
            {
                tmp = tmp.Substring(3);
            }

            if (tmp.StartsWith(ResourceStrings.rid(37839)))
            {
                return tmp.Substring(1);
            }

            return tmp;
        }

        private static string AddPrefix(string path, string prefix)
        {
            // No separator is inserted for an empty path or for one already starting with the
            // rid(37825) text; otherwise the rid(37827) text joins prefix and path.
            var middle = string.IsNullOrEmpty(path) ? "" : path.StartsWith(ResourceStrings.rid(37825)) ? "" : ResourceStrings.rid(37827);
            return prefix + middle + path;
        }
    }
}
