/*
 * Stores values at nested key paths in a tree of string-keyed dictionaries, so later reads can
 * tell which paths were explicitly assigned. set walks the path, creates missing intermediate
 * dictionaries and writes the last key, and get walks the same path and wraps the value it finds.
 * A null return from get means the path was never recorded, while a wrapped null means a null was
 * stored.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class AssignedRecorder : IAssignedRecorder
    {
        private readonly Dictionary<string, object> data;
        public AssignedRecorder()
        {
            this.data = new Dictionary<string, object>();
        }
        /// <summary>
        /// Walks every key but the last and stops when a step yields null or a non-object; only the
        /// last key is tested for presence. Example: with data {a:{b:1}}, path ["a","b"] returns a
        /// result holding 1, while ["a","c"] or an empty path returns null.
        /// </summary>
        public PropertyValueResult get(System.Collections.Generic.List<string> path)
        {
            object current = data;
            for (int i = 0; i < path.Count; i++)
            {
                // if last
                if (i == path.Count - 1)
                {
                    if (_NativeExtension.hasProperty(current, path.get(i), false))
                    {
                        return new PropertyValueResult(_NativeExtension.getPropertyValue(current, path.get(i)));
                    }
                    break;
                }
                current = _NativeExtension.getPropertyValue(current, path.get(i));
                // current does not exist, break
                if (current == null)
                {
                    break;
                }
                // current is not an object, break.
                if (Functions.TypeOf(current) != "object")
                {
                    break;
                }
            }
            return null;
        }
        /// <summary>
        /// Example: on an empty recorder, set(["a","b"], 1) adds a new dictionary under "a" and
        /// then stores 1 under "b" in it; a later set on the same path overwrites that value.
        /// </summary>
        public void set(System.Collections.Generic.List<string> path, object value)
        {
            if (path.Count == 0)
            {
                return;
            }
            object current = this.data;
            for (int i = 0; i < path.Count - 1; i++)
            {
                var prop = _NativeExtension.getPropertyValue(current, path.get(i));
                if (prop == null)
                {
                    // if not exist, add one.
                    var newObject = new Dictionary<string, object>();
                    _NativeExtension.setPropertyValue(current, path.get(i), newObject);
                    prop = newObject;
                }
                else
                {
                    if (Functions.TypeOf(current) != "object")
                    {
                        return;
                    }
                }
                current = prop;
            }
            _NativeExtension.setPropertyValue(current, path.get(path.Count - 1), value);
        }
    }
}
