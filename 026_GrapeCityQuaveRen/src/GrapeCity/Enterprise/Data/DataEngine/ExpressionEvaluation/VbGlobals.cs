/*
 * Builds one shared, case-insensitive lookup of names that expressions can use. Literal constants
 * and aggregate functions go into a variables table, while public static methods and properties of
 * several helper types become callable entries. GetProperty, IsFunctionDefined and Invoke only
 * read these tables after the constructor fills them. The load order in the constructor decides
 * which type wins when two types define the same name.
 */
using GrapeCity.Enterprise.Data.VisualBasicReplacement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
	/// <summary>
	/// This class provides a container of VB global variables %
	/// and VB runtime functions (System.String class, Microsoft.VisualBasic library functions, etc)
	/// <see cref="http://msdn.microsoft.com/en-US/library/6ha607cx.aspx"/>
	/// </summary>
	internal class VbGlobals
	{
		public static readonly VbGlobals Instance = new VbGlobals();

		private VbGlobals()
		{
			// Constants from Constants and Math share one table with the aggregate functions,
			// which are keyed by their names.
			_vars = Concat(
				GetConstFields(typeof(Constants)),
				GetConstFields(typeof(Math)),
				AggregateFunctions.All.Select(f =>
					new KeyValuePair<string, object>(AggregateFunctions.Name(f), f)))
					.ToDictionary(p => p.Key, p => p.Value, StringComparer.OrdinalIgnoreCase);

			// Later types never replace a name that is already loaded, so a name defined by both
			// Strings and Math resolves to Strings.
			LoadFuncs(typeof (Strings));
			LoadFuncs(typeof (Conversion));
			LoadFuncs(typeof (DateAndTime));
			LoadFuncs(typeof (Information));
			LoadFuncs(typeof (Interaction));
			LoadFuncs(typeof (VBMath));
			LoadFuncs(typeof (Math));
			LoadFuncs(typeof (Convert));
		}

		private static IEnumerable<KeyValuePair<string, object>> GetConstFields(Type type)
		{
			return Extensions.TypeExtensions.GetTypeInfo(type).GetFields(BindingFlags.Public | BindingFlags.Static)
				.Where(f => f.IsLiteral).Select(f => new KeyValuePair<string, object>(f.Name, f.GetValue(null)));
		}

		public object GetProperty(string name)
		{
			object v;
			// Variables are checked before property getters, and an unknown name returns null
			// rather than throwing.
			if(_vars.TryGetValue(name, out v))
				return v;
			Func<object> fn;
			if(!_properties.TryGetValue(name, out fn))
				return null;
			return fn();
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
			// All overloads of a name become one entry, which passes the name, type and runtime
			// arguments to DynamicDispatch.
			foreach(var grp in Extensions.TypeExtensions.GetTypeInfo(type).GetMethods(BindingFlags.Public | BindingFlags.Static).GroupBy(m => m.Name)
				)
			{
				string name = grp.Key;
				if(_funcs.ContainsKey(name))
					continue;
				_funcs.Add(name, args => DynamicDispatch.InvokeStatic(name, type, args));
			}

			// Methods are loaded first, so a property that shares a name with a method of the same
			// type is skipped.
			foreach(var prop in Extensions.TypeExtensions.GetTypeInfo(type).GetProperties(BindingFlags.Public | BindingFlags.Static))
			{
				var name = prop.Name;
				if(_funcs.ContainsKey(name))
					continue;
				var getter = DynamicMethods.CompileGetter(type, prop);
				// A static property can also be called like a function, but any argument makes the
				// call return null.
				_funcs.Add(name, args => args.Length > 0 ? null : getter.Invoke(null));
				_properties.Add(name, () => getter.Invoke(null));
			}
		}

		private static IEnumerable<T> Concat<T>(params IEnumerable<T>[] sets)
		{
			// Null sets are dropped instead of failing the flatten.
			return sets.Where(s => s != null).SelectMany(s => s, (s, e) => e);
		}

		private readonly IDictionary<string, object> _vars;
		private readonly IDictionary<string, Func<object>> _properties = new Dictionary<string, Func<object>>(StringComparer.OrdinalIgnoreCase);
		private readonly IDictionary<string, Func<object[], object>> _funcs = new Dictionary<string, Func<object[], object>>(StringComparer.OrdinalIgnoreCase);
	}
}
