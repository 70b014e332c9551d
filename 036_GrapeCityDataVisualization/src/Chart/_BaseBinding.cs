/*
 * Reads a value out of nested objects by walking a list of path segments, and writes a value at
 * the end of that walk. Subclasses decide how the path is split, how the final value becomes T,
 * and what an unreadable segment yields. The segments are split once at construction and shared by
 * reads and writes. Array segments are numeric indexes, optionally in brackets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseBinding<T> : IBinding<T>
    {
        protected List<string> _paths;

        protected abstract List<string> _splitPath(string path);
        protected abstract T _convert(object value);
        protected abstract object _getValueFromUnsupportedPath(object obj, string path);

        public _BaseBinding(string path)
        {
            // _splitPath runs inside the base constructor, before any subclass constructor body,
            // so it cannot depend on fields that the subclass sets there.
            _paths = this._splitPath(path);
        }

        protected virtual object _getValueFromPath(object obj, string path)
        {
            // Null and non-object values cannot be walked, so the subclass fallback decides the
            // result.
            if (obj == null) return this._getValueFromUnsupportedPath(obj, path);

            if (Functions.TypeOf(obj) != TypeName.@object) return this._getValueFromUnsupportedPath(obj, path);

            if (TypeScript.Array.isArray(obj))
            {
                if (path == _Constants.ROOT) { return _NativeExtension.getPropertyValue(obj, path); }
                // Brackets are stripped only from segments longer than three characters that start
                // with [ and end with ]: [12] becomes 12, while [1] is passed to parseInt
                // unchanged.
                if (path.Length > 3)
                {
                    if (path.charAt(0) == "[")
                    {
                        if (path.charAt(path.Length - 1) == "]") path = path.substring(1, path.Length - 1);
                    }
                }
                var i = Functions.parseInt(path);
                // A non-numeric segment goes to the fallback, but an index out of range returns
                // null directly.
                if (Functions.isNaN(i)) return this._getValueFromUnsupportedPath(obj, path);
                { var a = Extensions.asArray<object>(obj); if (0 <= i && i < a.Count) return a.get(i); else return null; }
            }

            if (_NativeExtension.hasProperty(obj, path, true)) return _NativeExtension.getPropertyValue(obj, path);
            return this._getValueFromUnsupportedPath(obj, path);
        }

        protected object _createUnknownPropertyObject(object obj, string path)
        {
            return null;
        }

        protected void _setUnknownPropertyValue(object obj, string path, T value)
        {
            _NativeExtension.setPropertyValue(obj, path, value);
        }

        /// <summary>
        /// Each segment's result is the input to the next, and only the final result is converted;
        /// with no segments the input object itself is converted.
        /// </summary>
        public T _getValue(object obj)
        {
            if (this._paths.Count > 0)
            {
                var n = this._paths.Count;
                for (var i = 0; i < n; i++)
                {
                    var j = this._paths[i];
                    obj = this._getValueFromPath(obj, j);
                }
            }

            return this._convert(obj);
        }

        public void _setValue(object obj, T value)
        {
            if (this._paths.Count > 0)
            {
                var n = this._paths.Count - 1;
                for (var i = 0; i < n; i++)
                {
                    var j = this._paths[i];
                    if (Functions.TypeOf(obj) != TypeName.@object)
                    {
                        obj = this._createUnknownPropertyObject(obj, j);
                        // _createUnknownPropertyObject always returns null, so an unreadable
                        // intermediate ends the write without setting anything.
                        if (obj == null) return;
                    }
                    else if (TypeScript.Array.isArray(obj))
                    {
                        if (j.Length > 3)
                        {
                            if (j.charAt(0) == "[")
                            {
                                if (j.charAt(j.Length - 1) == "]") j = j.substring(1, j.Length - 1);
                            }
                        }
                        var k = Functions.parseInt(j);
                        if (Functions.isNaN(k))
                        {
                            obj = this._createUnknownPropertyObject(obj, j);
                            if (obj == null) return;
                        }
                        else { var l = Extensions.asArray<object>(obj); obj = l.get(k); }
                    }
                    else if (_NativeExtension.hasProperty(obj, j, true))
                    {
                        obj = this._getValueFromPath(obj, j);
                    }
                    else
                    {
                        obj = this._createUnknownPropertyObject(obj, j);
                        if (obj == null) return;
                    }
                }
            }

            // Only an object can receive the property; any other final container means nothing is
            // written.
            if (Functions.TypeOf(obj) != TypeName.@object) return;

            var prop = this._paths.get(this._paths.Count - 1);
            if (_NativeExtension.hasProperty(obj, prop, true)) _NativeExtension.setPropertyValue(obj, prop, value);
            else this._setUnknownPropertyValue(obj, prop, value);
        }
    }
}
