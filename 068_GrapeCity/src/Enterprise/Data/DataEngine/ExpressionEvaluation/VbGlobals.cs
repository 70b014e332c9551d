/*
 * Single shared table of Visual Basic style globals for expression evaluation. The constructor
 * collects named constants and aggregate function names into one case-insensitive map. It then
 * registers the public static methods and properties of the listed library types as callable
 * functions. GetProperty checks constants first and then static properties; Invoke and
 * IsFunctionDefined look only at functions, and unknown names give null or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Enterprise.Data.VisualBasicReplacement;
using Constants = Microsoft.VisualBasic.Constants;
using Strings = Microsoft.VisualBasic.Strings;
using Conversion = Microsoft.VisualBasic.Conversion;
using DateAndTime = Microsoft.VisualBasic.DateAndTime;
using Information = Microsoft.VisualBasic.Information;
using Interaction = Microsoft.VisualBasic.Interaction;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    internal class VbGlobals
    {
        public static readonly VbGlobals Instance = new VbGlobals();

        private readonly IDictionary<string, object> _vars;
        private readonly IDictionary<string, Func<object>> _properties = new Dictionary<string, Func<object>>(StringComparer.OrdinalIgnoreCase);
        private readonly IDictionary<string, Func<object[], object>> _funcs = new Dictionary<string, Func<object[], object>>(StringComparer.OrdinalIgnoreCase);

        private VbGlobals()
        {
            // ToDictionary throws if a name repeats across these sets, ignoring case; each
            // aggregate name maps to its entry from AggregateFunctions.All.
            _vars = Concat(
                GetConstFields(typeof(Constants)),
                GetConstFields(typeof(System.Math)),
                AggregateFunctions.All.Select(f => new KeyValuePair<string, object>(AggregateFunctions.Name(f), f))
                ).ToDictionary(p => p.Key, p => p.Value, StringComparer.OrdinalIgnoreCase);

            // Order matters: the first type to register a name keeps it, so a name in Strings
            // shadows the same name in any type loaded later, such as Convert.
            LoadFuncs(typeof(Strings));
            LoadFuncs(typeof(Conversion));
            LoadFuncs(typeof(DateAndTime));
            LoadFuncs(typeof(Information));
            LoadFuncs(typeof(Interaction));
            LoadFuncs(typeof(VBMath));
            LoadFuncs(typeof(System.Math));
            LoadFuncs(typeof(Convert));
        }

        private static IEnumerable<KeyValuePair<string, object>> GetConstFields(Type type)
        {
            // IsLiteral keeps only const fields, whose values are read once here.
            return type.GetTypeInfo().GetFields(BindingFlags.Static | BindingFlags.Public)
                .Where(f => f.IsLiteral)
                .Select(f => new KeyValuePair<string, object>(f.Name, f.GetValue(null)));
        }

        public object GetProperty(string name)
        {
            object value;
            if(_vars.TryGetValue(name, out value))
                return value;
            Func<object> getter;
            if(!_properties.TryGetValue(name, out getter))
                return null;
            return getter();
        }

        public bool IsFunctionDefined(string name)
        {
            return _funcs.ContainsKey(name);
        }

        public object Invoke(string name, object[] args)
        {
            Func<object[], object> fn;
            if(!_funcs.TryGetValue(name, out fn))
                return null;
            return fn(args);
        }

        private void LoadFuncs(Type type)
        {
            // Overloads are grouped by name, and the registered delegate leaves the choice of
            // overload to DynamicDispatch at call time.
            foreach(var mg in from m in type.GetTypeInfo().GetMethods(BindingFlags.Static | BindingFlags.Public) group m by m.Name)
            {
                var name = mg.Key;
                if(!_funcs.ContainsKey(name))
                    _funcs.Add(name, args => DynamicDispatch.InvokeStatic(name, type, args));
            }
            foreach(var p in type.GetTypeInfo().GetProperties(BindingFlags.Static | BindingFlags.Public))
            {
                var name = p.Name;
                // A property is skipped if a method or an earlier property already took its name,
                // so _properties gains only names that are new to _funcs.
                if(!_funcs.ContainsKey(name))
                {
                    var fn = DynamicMethods.CompileGetter(type, p);
                    // When called as a function, a property answers only with zero arguments and
                    // otherwise returns null; the compiled getter is called with null as its
                    // static target.
                    _funcs.Add(name, args => args.Length == 0 ? fn(null) : null);
                    _properties.Add(name, () => fn(null));
                }
            }
        }

        private static IEnumerable<T> Concat<T>(params IEnumerable<T>[] sets)
        {
            // Null sets are skipped instead of failing.
            return from s in sets where s != null from e in s select e;
        }
    }
}
