/*
 * Provides the names that VB-style expressions can use without qualification: constants, aggregate
 * function names, static functions and static properties. A single instance, built once, fills
 * three case-insensitive tables. These are constants and aggregate names, getters for static
 * properties, and invokers for static methods and properties. GetProperty, IsFunctionDefined and
 * Invoke only read these tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.DataEngine.Utility;
using GrapeCity.Enterprise.Data.VisualBasicReplacement;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    internal class VbGlobals
    {
        /// <summary>
        /// Built once and shared; the tables are not changed after the constructor finishes.
        /// </summary>
        public static readonly VbGlobals Instance = new VbGlobals();

        readonly IDictionary<string, object> _vars;
        readonly IDictionary<string, Func<object>> _properties = new Dictionary<string, Func<object>>(StringComparer.OrdinalIgnoreCase);
        readonly IDictionary<string, Func<object[], object>> _funcs = new Dictionary<string, Func<object[], object>>(StringComparer.OrdinalIgnoreCase);

        VbGlobals()
        {
            // Holds the public const fields of Constants and Math, and each aggregate function
            // name mapped to its AggregateFunction value. ToDictionary throws if two of these
            // names differ only by case.
            var vars = Concat(GetConstFields(typeof(Constants)), GetConstFields(typeof(Math)), AggregateFunctions.All.Select(f => new KeyValuePair<string, object>(AggregateFunctions.Name(f), f)));
            _vars = vars.ToDictionary(p => p.Key, p => p.Value, StringComparer.OrdinalIgnoreCase);
            // Order matters: the first type to register a name keeps it, so Strings wins over
            // every type after it, and Convert is consulted last.
            LoadFuncs(typeof(Strings));
            LoadFuncs(typeof(Conversion));
            LoadFuncs(typeof(DateAndTime));
            LoadFuncs(typeof(Information));
            LoadFuncs(typeof(Interaction));
            LoadFuncs(typeof(VBMath));
            LoadFuncs(typeof(Math));
            LoadFuncs(typeof(Convert));
        }

        static IEnumerable<KeyValuePair<string, object>> GetConstFields(Type type)
        {
            // IsLiteral selects const fields only, so static readonly fields are left out.
            return type.GetTypeInfo().GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral)
                .Select(f => new KeyValuePair<string, object>(f.Name, f.GetValue(null)));
        }

        public object GetProperty(string name)
        {
            object o;
            // Constants and aggregate names take precedence over properties of the same name; an
            // unknown name yields null.
            if (_vars.TryGetValue(name, out o)) return o;
            Func<object> getter;
            if (!_properties.TryGetValue(name, out getter)) return null;
            return getter();
        }

        public bool IsFunctionDefined(string name)
        {
            return _funcs.ContainsKey(name);
        }

        public object Invoke(string name, object[] args)
        {
            Func<object[], object> func;
            // An unknown function yields null, the same as a function that returns null, so
            // callers use IsFunctionDefined to tell them apart.
            if (!_funcs.TryGetValue(name, out func)) return null;
            return func(args);
        }

        private void LoadFuncs(Type type)
        {
            // Overloads are grouped under one name, and the chosen type, name and arguments are
            // passed to DynamicDispatch.InvokeStatic at call time.
            foreach (var group in type.GetTypeInfo().GetMethods(BindingFlags.Public | BindingFlags.Static).GroupBy(m => m.Name))
            {
                var name = group.Key;
                if(!_funcs.ContainsKey(name))
                    _funcs.Add(name, args => DynamicDispatch.InvokeStatic(name, type, args));
            }
            foreach(var p in type.GetTypeInfo().GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                var name = p.Name;
                // A property whose name is already a function is skipped entirely, so the
                // _properties.Add below never sees a duplicate key.
                if (_funcs.ContainsKey(name)) continue;
                var fn = DynamicMethods.CompileGetter(type, p);
                // A property can also be called as a function with no arguments; any arguments
                // make the call yield null.
                _funcs.Add(name, args => args.Length == 0 ? fn(null) : null);
                _properties.Add(name, () => fn(null));
            }

        }

        static IEnumerable<T> Concat<T>(params IEnumerable<T>[] sets)
        {
            // Null sets are skipped, so a source with no entries can be passed as null.
            return sets.Where(s => s != null).SelectMany(s => s);
        }
    }
}
