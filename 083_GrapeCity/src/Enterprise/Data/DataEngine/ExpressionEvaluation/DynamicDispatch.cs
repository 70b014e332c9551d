/*
 * Resolves a member by name at run time against a target object or a static type and calls it with
 * loosely typed arguments. Both public entry points feed InvokeImpl, which gets a TypeDef for the
 * type listing its public methods, readable properties, indexers and constructors. GetWeight
 * scores each overload and the best one is called through a compiled delegate from DynamicMethods,
 * after InvokeMethod fills optional defaults and packs params arrays. When no overload accepts the
 * arguments, a lone parameterless getter is called and the arguments are redirected to its
 * result's indexer. A name with no methods falls back to a public field when no arguments are
 * given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
	internal static class DynamicDispatch
	{
		private static readonly object[] EmptyArgs = new object[0];
		/// <summary>
		/// Turns a method or constructor into a (target, args) delegate; constructors go to
		/// CompileConstructor, whose delegate ignores the target.
		/// </summary>
		private static readonly Func<MethodBase, Func<object, object[], object>> CompileMethod =
			((Func<MethodBase, Func<object, object[], object>>)(method =>
				(method as ConstructorInfo) == null
				? DynamicMethods.CompileMethod(method.DeclaringType, (MethodInfo)method)
				: DynamicMethods.CompileConstructor(method.DeclaringType, (ConstructorInfo)method))).Memoize(true);
		private static readonly Func<Type, TypeDef> GetTypeDef =
			((Func<Type, TypeDef>)(type => new TypeDef(type))).Memoize(true);

		/// <summary>
		/// Per-argument scores that GetWeight adds up; higher is closer. For an int argument, an
		/// int parameter scores 5, object 4 (assignable), double 3 (implicit table), short 2 (other
		/// numeric) and string 1 (primitive to string).
		/// </summary>
		private const int NoMatch = 0;
		private const int ConvertibleMatch = 1;
		private const int ExplicitConvertibleMatch = 2;
		private const int ImplicitConvertibleMatch = 3;
		private const int AssignableMatch = 4;
		private const int ExactMatch = 5;

		public static object Invoke(string methodName, object target, object[] args)
		{
			if (target == null) throw new ArgumentNullException("target");
			// A null name becomes the empty string, which TypeDef maps to the type's indexers, so
			// Invoke(null, obj, args) indexes obj.
			return InvokeImpl(target.GetType(), methodName ?? string.Empty, target, args ?? EmptyArgs);
		}

		public static object InvokeStatic(string methodName, Type type, object[] args)
		{
			if (type == null) throw new ArgumentNullException("type");
			// A null target makes ResolveMethod keep only static methods and constructors, which
			// are listed under ".ctor".
			return InvokeImpl(type, methodName, target: null, args: args ?? EmptyArgs);
		}

		private static object InvokeImpl(Type type, string methodName, object target, object[] args)
		{
			var typedef = GetTypeDef(type);
			var methods = typedef.GetMethods(methodName);
			var method = default(MethodBase);
			if (methods == null || methods.Count == 0)
			{
				// With no method list for this name, zero arguments read a public field of that
				// name; in every other case the result is null rather than an exception.
				if (args.Length == 0) { var getter = typedef.GetField(methodName); if (getter != null) return getter(target); }
				return null;
			}
			else
			{
				method = ResolveMethod(methods, args, isStatic: target == null);
				if (method == null)
				{
					// Example: calling "Items" with ("a") where Items is a parameterless getter.
					// No overload takes one argument, so the getter runs and ("a") is dispatched
					// to the unnamed indexer entry of the returned object.
					if (methods.Count == 1 && IsPropertyGetter(methods[0]))
					{
						var result = InvokeMethod(methods[0], target, EmptyArgs);
						if (result == null) return null;
						return InvokeImpl(result.GetType(), methodName: string.Empty, target: result, args: args);
					}
					return null;
				}
			}
			return InvokeMethod(method, target, args);
		}

		private static bool IsPropertyGetter(MethodBase method)
		{
			return method.IsSpecialName && method.GetParameters().Length == 0;
		}

		private static object InvokeMethod(MethodBase method, object target, object[] args)
		{
			var invoker = CompileMethod(method);
			var parameters = method.GetParameters();
			var paramCount = parameters.Length;
			var paramArray = paramCount > 0 && HasParams(parameters[paramCount - 1]);
			// Compiled delegates read args by position, so missing trailing optional parameters
			// get their declared defaults. Filling stops at the first required parameter and
			// leaves the params slot to the packing below.
			if (args.Length < paramCount)
			{
				var defaults = new object[paramCount - args.Length];
				var defaultsCount = 0;
				for (var i = args.Length; i < (paramArray ? paramCount - 1 : paramCount); i++)
				{
					var param = parameters[i];
					if (!param.IsOptional) { break; }
					defaults[defaultsCount++] = param.DefaultValue;
				}
				Array.Resize(ref defaults, defaultsCount);
				args = args.Concat(defaults).ToArray();
			}
			// Example: f(int a, params string[] rest) called with (1, "x", "y") has its tail
			// converted to string and packed into a string[2], giving [1, string[]]; called with
			// (1) alone it gets an empty string[0].
			if (paramArray)
			{
				var paramType = parameters[paramCount - 1].ParameterType.GetElementType();
				var paramVals = args.Skip(paramCount - 1).Select(v => DynamicConvert.ToType(v, paramType)).ToArray();
				var varargs = Array.CreateInstance(paramType, paramVals.Length);
				Array.Copy(paramVals, varargs, paramVals.Length);
				args = args.Take(paramCount - 1).Concat(new[] { varargs }).ToArray();
			}
			return invoker(target, args);
		}

		private static MethodBase ResolveMethod(IEnumerable<MethodBase> methods, object[] args, bool isStatic)
		{
			MethodBase bestMatch = null;
			var highest = 0;
			// A perfect score is 5 per argument. A non-params overload reaching it wins at once,
			// while a params overload reaching it is kept and scanning goes on, so a later
			// non-params perfect match still wins. Below that, only a strictly higher score
			// replaces the current best.
			var highestAvailable = ExactMatch * args.Length;
			foreach (var method in methods)
			{
				// Static dispatch accepts only static methods and constructors, and instance
				// dispatch only instance methods.
				if (isStatic != (method.IsStatic || method is ConstructorInfo)) continue;
				var weight = GetWeight(method, args);
				if (weight == NoMatch) continue;
				if (weight == highestAvailable)
				{
					if (!HasParams(method)) return method;
					bestMatch = method;
					highest = weight;
					continue;
				}
				if (weight <= highest) continue;
				bestMatch = method;
				highest = weight;
			}
			return bestMatch;
		}

		private static int GetWeight(MethodBase method, object[] args)
		{
			var parameters = method.GetParameters();
			var parCount = parameters.Length;
			var hasAnyOptionals = parCount > 0 && HasOptionalParams(parameters);
			// With fewer arguments than parameters, a candidate survives only if at least one
			// parameter is optional or the last is a params array; the loop below checks each missing one.
			if (args.Length < parCount && !hasAnyOptionals && !HasParams(parameters[parCount - 1])) return NoMatch;
			if (parCount == 0)
			{
				if (args.Length == 0) return ExactMatch;
				return NoMatch;
			}
			var hasParams = parCount > 0 && HasParams(parameters[parCount - 1]);
			if (args.Length != parCount && !hasParams && !hasAnyOptionals) return NoMatch;
			var paramType = hasParams ? parameters[parCount - 1].ParameterType.GetElementType() : parameters[parCount - 1].ParameterType;
			var matchValue = 0;
			int i;
			for (i = 0; i < args.Length; i++)
			{
				// Arguments at or past the last parameter all score against its type, which is the
				// element type when it is a params array.
				var type = i >= parCount - 1 ? paramType : parameters[i].ParameterType;
				var arg = args[i];
				var argType = arg != null ? arg.GetType() : null;
				var match = MatchTypes(type, argType);
				if (match == NoMatch) return NoMatch;
				matchValue += match;
			}
			// Each missing parameter that is optional, or the empty params slot, adds ExactMatch.
			// So f(int a, int b = 0) called with one int scores 10, above the 5 that a
			// one-argument perfect match reaches.
			if ((hasAnyOptionals || hasParams) && i < parCount)
				for (; i < parCount; i++)
					if (parameters[i].IsOptional || (hasParams && i == parCount - 1)) matchValue += ExactMatch;
					else return NoMatch;
			return matchValue;
		}

		private static int MatchTypes(Type paramType, Type argType)
		{
			// ref and out parameters are compared by their element type.
			if (paramType.IsByRef) paramType = paramType.GetElementType();
			if (paramType == argType) return ExactMatch;
			// A null argument has no type: it fits any reference-type parameter as AssignableMatch
			// and no value-type parameter.
			if (argType == null) return paramType.GetTypeInfo().IsValueType ? NoMatch : AssignableMatch;
			if (paramType.GetTypeInfo().IsAssignableFrom(argType)) return AssignableMatch;
			return MatchConvertibleTypes(argType, paramType);
		}

		private static bool HasParams(MethodBase m)
		{
			var pars = m.GetParameters();
			if (pars.Length == 0) return false;
			return HasParams(pars[pars.Length - 1]);
		}

		private static bool HasParams(ParameterInfo p)
		{
			return p.IsDefined(typeof(ParamArrayAttribute), inherit: true);
		}

		private static bool HasOptionalParams(ParameterInfo[] parameters)
		{
			for (var i = parameters.Length - 1; i >= 0; i--) if (parameters[i].IsOptional) return true;
			return false;
		}

		/// <summary>
		/// Keyed by target numeric type, each set lists the source types that widen into it; e.g.
		/// an int argument for a long parameter scores ImplicitConvertibleMatch.
		/// </summary>
		private static readonly Dictionary<Type, HashSet<Type>> ImplicitConvertions = new[]
		{
			C(typeof(short), typeof(sbyte), typeof(byte)),
			C(typeof(ushort), typeof(byte), typeof(char)),
			C(typeof(int), typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(char)),
			C(typeof(uint), typeof(byte), typeof(ushort), typeof(char)),
			C(typeof(long), typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(char)),
			C(typeof(ulong), typeof(byte), typeof(ushort), typeof(uint), typeof(char)),
			C(typeof(float), typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(char)),
			C(typeof(double), typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(char), typeof(float)),
			C(typeof(decimal), typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(char)),

		}.ToDictionary(t => t.Key, t => t.Value);

		private static KeyValuePair<Type, HashSet<Type>> C(Type to, params Type[] from)
		{
			return new KeyValuePair<Type, HashSet<Type>>(to, new HashSet<Type>(from));
		}

		private static int MatchConvertibleTypes(Type from, Type to)
		{
			if (ImplicitConvertions.TryGetValue(to, out var source) && source.Contains(from))
				return ImplicitConvertibleMatch;

			// Type.GetTypeCode reports an enum by its underlying type, so an enum argument for an
			// int parameter lands here with ExplicitConvertibleMatch.
			if (IsNumeric(from) && IsNumeric(to)) // all the implicit ones are matched above
				return ExplicitConvertibleMatch;

			if (to == typeof(string))
			{
				if (from.GetTypeInfo().IsEnum) return ConvertibleMatch;
				if (from == typeof(char[])) return ConvertibleMatch;
				if (IsPrimitive(from)) return ConvertibleMatch;
				if (!HasCastOp(from, to)) return NoMatch;
				return ConvertibleMatch;
			}
			else if (from == typeof(string))
			{
				if (to == typeof(char[])) return ConvertibleMatch;
				// A string can feed char[], any IsPrimitive type or its Nullable form, and Guid.
				if (IsPrimitive(Nullable.GetUnderlyingType(to) ?? to) || to == typeof(Guid)) return ConvertibleMatch;
				if (!HasCastOp(from, to)) return NoMatch;
				return ConvertibleMatch;
			}

			if (!HasCastOp(from, to)) return NoMatch;

			return ConvertibleMatch;
		}

		private static bool HasCastOp(Type from, Type to)
		{
			// Only the source type's public static op_Implicit and op_Explicit methods are
			// searched, matched on return type.
			var members = from.GetTypeInfo().GetMethods(BindingFlags.Static | BindingFlags.Public);
			var hasCast = members.Any(m => m.ReturnType == to &&
				(m.Name == "op_Implicit" || m.Name == "op_Explicit"));

			return hasCast;
		}

		/// <summary>
		/// Unlike IsNumeric, also counts Boolean, DateTime and String.
		/// </summary>
		internal static bool IsPrimitive(Type type)
		{
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean:
				case TypeCode.Char:
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
				case TypeCode.DateTime:
				case TypeCode.String:
					return true;
			}
			return false;
		}

		private static bool IsNumeric(Type type)
		{
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Char:
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Per-type lookup tables built lazily on first use and keyed case-insensitively, so
		/// "tostring" and "ToString" resolve alike.
		/// </summary>
		private class TypeDef
		{
			private readonly Lazy<IDictionary<string, IList<MethodBase>>> _methods;
			private readonly Lazy<IDictionary<string, Func<object, object>>> _fields;
			private static readonly MethodInfo[] EmptyMethods = new MethodInfo[0];

			public TypeDef(Type type)
			{
				Type = type;
				_methods = Lazy.New(GetAllMethods, true);
				_fields = Lazy.New(GetAllFields, true);
			}

			public Type Type { get; private set; }

			private IDictionary<string, IList<MethodBase>> GetAllMethods()
			{
				var methodList = new Dictionary<string, IList<MethodBase>>(StringComparer.OrdinalIgnoreCase);
				foreach (var m in Type.GetMethods())
				{
					if (!methodList.TryGetValue(m.Name, out var overloads))
					{
						overloads = new List<MethodBase>();
						methodList.Add(m.Name, overloads);
					}
					overloads.Add(m);
				}
				var propertyIndexers = new List<MethodBase>();
				foreach (var prop in Type.GetProperties().Where(p => p.CanRead))
				{
					var m = prop.GetGetMethod();
					// Indexed properties can't be read by name alone, so their getters are
					// collected separately.
					if (prop.GetIndexParameters().Length != 0)
					{
						propertyIndexers.Add(m);
						continue;
					}
					// A property whose name is already taken by a method or another property is skipped.
					if (!methodList.ContainsKey(prop.Name)) methodList.Add(prop.Name, new MethodBase[] { m });
				}
				if (propertyIndexers.Count > 0)
				{
					methodList.Add(string.Empty, propertyIndexers); // unnamed methods (used to call prop indexers)
					if (!methodList.ContainsKey("Item")) methodList.Add("Item", propertyIndexers); // same as above
					if (!methodList.ContainsKey("Properties")) methodList.Add("Properties", propertyIndexers); // VB style indexers
				}
				if (Type != typeof(void))
				{
					// Public instance constructors go under ".ctor", which only static dispatch
					// accepts.
					var ctors = Type.GetConstructors(BindingFlags.Public | BindingFlags.Instance).Cast<MethodBase>().ToArray();
					if (ctors.Length > 0) methodList.Add(".ctor", ctors);
				}
				return methodList;
			}

			private IDictionary<string, Func<object, object>> GetAllFields()
			{
				var fieldList = new Dictionary<string, Func<object, object>>(StringComparer.OrdinalIgnoreCase);
				// Each public field gets a compiled getter; for static fields the target passed to
				// it is not used.
				foreach (var field in Type.GetFields())
					fieldList.Add(field.Name, DynamicMethods.CompileGetter(Type, field));
				return fieldList;
			}

			public IList<MethodBase> GetMethods(string name)
			{
				if (!_methods.Value.TryGetValue(name, out var result))
				{
					// A name with no entry is retried with a get_ prefix, matching accessor
					// methods that Type.GetMethods put in the table under their own names. A name
					// with no entry under either form gives an empty list.
					return _methods.Value.TryGetValue("get_" + name, out result) ? result : EmptyMethods;
				}
				return result;
			}

			public Func<object, object> GetField(string name)
			{
				Func<object, object> result;
				return _fields.Value.TryGetValue(name, out result) ? result : null;
			}
		}
	}
}
