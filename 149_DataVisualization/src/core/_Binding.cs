/*
 * Reads and writes one named member of an object given by a path string. Dictionaries, including
 * ExpandoObject, are accessed by key, and other objects go through ReflectionExtends.
 */
using System.Collections.Generic;
using System.Dynamic;

namespace DataVisualization.core {
    class _Binding {
        public _Binding(string path) {
            this.__path = path;
        }
        private string __path;
        /// <summary>
        /// Serves as both getter and setter; passing null reads the path without changing it.
        /// </summary>
        public string _path(string value = null) {
            if (value != null) {
                this.__path = value;
            }
            return this.__path;
        }
        public object getValue(object obj) {
            // ExpandoObject implements IDictionary<string, object>, so both cases use the key
            // lookup. A missing key gives null instead of throwing.
            if (obj is ExpandoObject || obj is IDictionary<string, object>) {
                IDictionary<string, object> pp = obj as IDictionary<string, object>;
                if (pp.ContainsKey(this.__path)) {
                    return pp[this.__path];
                } else {
                    return null;
                }
            } else if (obj != null && !string.IsNullOrEmpty(this.__path)) {
                return ReflectionExtends.GetProperty(obj, this.__path);
            }
            // With a null object or an empty path the input itself is returned, so an empty path
            // binds to the whole item.
            return obj;
        }
        public void setValue(object obj, object value) {
            // For dictionary targets the indexer adds the key or overwrites it. A null
            // non-dictionary object is left alone.
            if (obj is ExpandoObject || obj is IDictionary<string, object>) {
                (obj as IDictionary<string, object>)[this.__path] = value;
            } else if (obj != null) {
                ReflectionExtends.SetProperty(obj, this.__path, value);
            }
        }
    }
}
