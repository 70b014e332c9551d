using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;

namespace GrapeCity.Enterprise.Data.Expressions.Evaluation
{
	/// <summary>
	/// Lets report expressions reach .NET types by name: namespaces and types are dynamic objects,
	/// so System.Math.Round(x) reads "System", then "Math", then calls Round; New names a type by
	/// its full name. Custom code modules reach the types of the assemblies they reference.
	/// </summary>
	internal static class FrameworkInvoke
	{
		/// <summary>The type of the given full name (also tried under "System."), or null.</summary>
		public static Type ResolveType(string name) => ResolveType(name, AppDomain.CurrentDomain.GetAssemblies());

		/// <summary>A namespace or type whose name starts an expression, such as System or Math.</summary>
		public static bool TryGetValue(string name, out object value)
		{
			value = Lookup(null, name, AppDomain.CurrentDomain.GetAssemblies());
			return value != null;
		}

		/// <summary>The names of the given assemblies' public types, as one dynamic object.</summary>
		public static IDynamicObject LoadModule(IEnumerable<Assembly> assemblies)
		{
			return new NamespaceObject(null, (assemblies ?? Enumerable.Empty<Assembly>()).ToArray());
		}

		private static Type ResolveType(string name, Assembly[] assemblies)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			foreach (var fullName in new[] { name, "System." + name })
			{
				var type = Type.GetType(fullName, false, true);
				if (type != null)
					return type;
				foreach (var assembly in assemblies)
				{
					type = assembly.GetType(fullName, false, true);
					if (type != null && type.IsPublic)
						return type;
				}
			}
			return null;
		}

		private static object Lookup(string ns, string name, Assembly[] assemblies)
		{
			var fullName = ns == null ? name : ns + "." + name;
			var type = ResolveType(fullName, assemblies);
			if (type != null && (ns != null || type.Namespace == "System"))
				return new TypeObject(type);
			bool isNamespace = assemblies.SelectMany(SafeTypes).Any(t => t.Namespace != null
				&& (string.Equals(t.Namespace, fullName, StringComparison.OrdinalIgnoreCase)
					|| t.Namespace.StartsWith(fullName + ".", StringComparison.OrdinalIgnoreCase)));
			return isNamespace ? new NamespaceObject(fullName, assemblies) : null;
		}

		private static IEnumerable<Type> SafeTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetExportedTypes();
			}
			catch (Exception)
			{
				return Enumerable.Empty<Type>();
			}
		}

		private sealed class NamespaceObject : IDynamicObject
		{
			private readonly string _name;
			private readonly Assembly[] _assemblies;

			public NamespaceObject(string name, Assembly[] assemblies)
			{
				_name = name;
				_assemblies = assemblies;
			}

			public object GetValue(string name) => Lookup(_name, name, _assemblies);

			public object Invoke(string name, object[] args)
			{
				// In a module, a function name is looked up among the static methods of its types.
				foreach (var type in _assemblies.SelectMany(SafeTypes).Where(t => _name == null || t.Namespace == _name))
				{
					if (type.GetMethods(BindingFlags.Public | BindingFlags.Static).Any(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)))
						return DynamicDispatch.InvokeStatic(name, type, args ?? new object[0]);
				}
				return null;
			}
		}

		private sealed class TypeObject : IDynamicObject
		{
			private readonly Type _type;

			public TypeObject(Type type)
			{
				_type = type;
			}

			public object GetValue(string name)
			{
				var nested = _type.GetNestedType(name, BindingFlags.Public | BindingFlags.IgnoreCase);
				if (nested != null)
					return new TypeObject(nested);
				var property = _type.GetProperty(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
				if (property != null)
					return property.GetValue(null, null);
				var field = _type.GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
				return field?.GetValue(null);
			}

			public object Invoke(string name, object[] args) => DynamicDispatch.InvokeStatic(name, _type, args ?? new object[0]);
		}
	}
}
