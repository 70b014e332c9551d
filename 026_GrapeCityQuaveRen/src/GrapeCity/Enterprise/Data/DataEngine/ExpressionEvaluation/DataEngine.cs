/*
 * Provides late-bound calls by name for expression evaluation. DynamicDispatch looks up methods,
 * properties, constructors and fields in per-type TypeDef tables and scores each candidate by how
 * well the runtime argument types fit its parameters. Scoring flows ResolveMethod → GetWeight →
 * MatchTypes → MatchConvertibleTypes. InvokeMethod then fills in optional defaults, packs params
 * arrays and calls a delegate that DynamicMethods compiled from an expression tree. When no member
 * or fitting overload is found, InvokeImpl returns null instead of throwing. Literal turns stored
 * text and typed expression info into values, and Fields/Field expose a record's entries so they
 * can be reached through the same name-based dispatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    using GrapeCity.Enterprise.Data.DataEngine.Extensions;

    #region DynamicDispatch.cs

    /// <summary>
    /// Match quality is a small integer from the Weight region. GetWeight sums these per argument,
    /// so totals are only compared between candidates for the same call.
    /// </summary>
    static class DynamicDispatch
    {
        /// <summary>
        /// Chose method with the best match for passed arguments
        /// </summary>
        /// <remarks>
        /// This approach is used improve compatibility with VB.
        /// 
        /// VBA supports late binding with variable types as parameters.
        /// Types can be expicitly converted to double (CDbl), single
        /// (CSng), integer (CInt), string (CStr), char (CChar), long
        /// (CLng), byte (CByte) and so forth. This conversions is not
        /// limited, e.g. it's possible to convert from string to int,
        /// long, etc. 
        /// But parameter matching is not so powerful. In general it's 
        /// not suitable to overload methods with int and long.
        /// Core VB library has various string functions and too many
        /// overloads in my mind. e.g. function Left has overloads for
        /// string, sbyte, byte, short, ushort, int, uint, long and ulong.
        /// All this gargabe is utilized here to find the best match.
        /// </remarks>

        static readonly object[] EmptyArgs = new object[0];
        /// <summary>
        /// Turns a method or constructor into a delegate of shape (target, args). Constructors go
        /// through CompileConstructor, which ignores the target, so InvokeMethod can call both
        /// shapes the same way.
        /// </summary>
        static readonly Func<MethodBase, Func<object, object[], object>> CompileMethod;
        static readonly Func<Type, TypeDef> GetTypeDef;

        static DynamicDispatch()
        {
            // Both delegates are wrapped by the Memoize extension before being stored.
            CompileMethod = 
                new Func<MethodBase, Func<object, object[], object>>(method => method is ConstructorInfo 
                    ? DynamicMethods.CompileConstructor(method.DeclaringType, (ConstructorInfo) method)
                    : DynamicMethods.CompileMethod(method.DeclaringType, (MethodInfo) method))
                .Memoize(true);

            GetTypeDef = new Func<Type, TypeDef>(type => new TypeDef(type)).Memoize(true);
        }

        /// <summary>
        /// Invoke method with late binding
        /// </summary>
        public static object Invoke(string methodName, object target, object[] args)
        {
            // The lookup type comes from target.GetType(), so a target is required. A null name
            // becomes the empty key, which TypeDef maps to the readable indexed properties.
            if (target == null)
                throw new ArgumentNullException("target");

            return InvokeImpl(target.GetType(), methodName ?? string.Empty, target, args ?? EmptyArgs);
        }

        /// <summary>
        /// Invoke static method with late binding
        /// </summary>
        public static object InvokeStatic(string methodName, Type type, object[] args)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            // A null target puts ResolveMethod in static mode, where only static methods and
            // constructors are accepted. The ".ctor" key therefore lets this method create
            // instances.
            return InvokeImpl(type, methodName, null, args ?? EmptyArgs);
        }

        private static object InvokeImpl(Type type, string methodName, object target, object[] args)
        {
            // Lookup ignores case. Besides methods, it finds getters by property name, indexers
            // under "", "Item" and "Properties", and public instance constructors under ".ctor".
            var typeDef = GetTypeDef(type);
            var methods = typeDef.GetMethods(methodName);
            
            if (methods == null || methods.Count == 0)
            {
                // nothing was found in type, check if it's a field

                if (args.Length == 0)
                {
                    var get = typeDef.GetField(methodName);
                    if (get != null)
                        return get(target);
                }

                // not method and not a field - make it a variant
                return null;
            }

            // target == null selects static mode, so instance methods are skipped when no target
            // exists.
            var method = ResolveMethod(methods, args, target == null);
            
            if (method == null)
            {
                // When no overload fits and the name resolved to a single parameterless getter,
                // the property is read and the call is retried on its value with the empty name.
                // For example, args ("Value") against a property of type Field: the getter is
                // rejected for having arguments, the Field is read, and its indexer returns its
                // Value.
                if (methods.Count == 1 && IsPropertyGetter(methods[0]))
                {
                    //no method was found? check the result of property
                    var property = InvokeMethod(methods[0], target, EmptyArgs);
                    if (property == null)
                    {
                        // Property returned nothing
                        // Use variant
                        return null;
                    }
                    // The retry runs against the value's own runtime type, so the same fallback
                    // can repeat if that type again offers only a plain getter.
                    return InvokeImpl(property.GetType(), string.Empty, property, args);
                }
                // several methods are not supported yet
                // make object a variant
                return null;
            }

            return InvokeMethod(method, target, args);
        }

        private static bool IsPropertyGetter(MethodBase method)
        {
            // A special-name method with no parameters is a simple getter such as get_Value;
            // indexer accessors take parameters and fail this test.
            return method.IsSpecialName && method.GetParameters().Length == 0;
        }

        private static object InvokeMethod(MethodBase method, object target, object[] args)
        {
            // The delegate reads args[i] for every parameter, so args must be padded to the full
            // parameter count before the call.
            var invoke = CompileMethod(method);
            var parameters = method.GetParameters();
            var paramCount = parameters.Length;
            var hasParams = paramCount > 0 && HasParams(parameters[paramCount - 1]);

            // Missing trailing arguments get their declared defaults. Padding stops at the params
            // parameter or at the first non-optional one; GetWeight has already rejected
            // candidates that leave a required slot empty. Example: F(int a, int b = 2, int c = 3)
            // called with (1) becomes (1, 2, 3).
            if (args.Length < paramCount)  //optional arguments?
            {
                var optional = new object[paramCount - args.Length];

                int i = 0, j = args.Length;

                for (; j < (hasParams ? paramCount - 1 : paramCount); j++)
                {
                    var parameter = parameters[j];
                    if (!parameter.IsOptional)
                        break;

                    optional[i++] = parameter.DefaultValue;
                }

                // The buffer was sized for every missing slot and is trimmed to the count actually
                // filled. Example: F(int a, params int[] r) with (1) fills none, so nothing is
                // appended and the params step supplies r.
                Array.Resize(ref optional, i);
                
                args = args.Concat(optional).ToArray();
            }
            
            // Every argument from the params position onward is converted to the element type.
            // These values are copied into an array created for that exact element type, which
            // replaces them as one final argument. Example: H(string s, params long[] n) with
            // ("a", 1, 2) becomes ("a", long[] {1, 2}); with ("a") alone, n is an empty long[].
            if (hasParams)
            {
                var parameter = parameters[paramCount - 1];
                var paramArrayType = parameter.ParameterType.GetElementType();
                var paramArray = args
                    .Skip(paramCount - 1)
                    .Select(v => DynamicConvert.ToType(v, paramArrayType))
                    .ToArray();
                
                // Array.CreateInstance gives an array whose runtime type is long[] for a long
                // element, not object[].
                var typedArray = Array.CreateInstance(paramArrayType, paramArray.Length);
                Array.Copy(paramArray, typedArray, paramArray.Length);
                
                args = args.Take(paramCount - 1).Concat(new[] { typedArray }).ToArray();
            }

            return invoke(target, args);
        }

        static MethodBase ResolveMethod(IEnumerable<MethodBase> methods, object[] args, bool isStatic)
        {
            MethodBase best = null;
            int bestWeight = 0;
            // maxWeight is the total when every argument matches exactly. With zero arguments it
            // is 0, which no candidate reaches because an empty parameter list scores ExactMatch.
            // Such calls are decided by the best-weight comparison below.
            var maxWeight = ExactMatch * args.Length;

            foreach (var method in methods)
            {
                // Static mode accepts static methods and constructors; instance mode accepts only
                // instance methods.
                if (isStatic != (method.IsStatic || method is ConstructorInfo))
                    continue;

                var weight = GetWeight(method, args);
                if (weight == NoMatch)
                    continue;

                // A perfect score without params returns at once. A perfect score with params is
                // only recorded, so a later non-params method with the same perfect score can
                // still win.
                if (weight == maxWeight)
                {
                    // exact match without params keyword? return it
                    
                    if (!HasParams(method))
                        return method;

                    // here's match with params keyword, set it as base and wait
                    // there may be another method without params keyword

                    best = method;
                    bestWeight = weight;
                    continue;
                }

                // Strict greater-than keeps the candidate met first in the list when two overloads
                // score the same.
                if (weight > bestWeight)
                {
                    best = method;
                    bestWeight = weight;
                }
            }

            return best;
        }

        /// <summary>
        /// Scores one candidate: each argument adds its MatchTypes score, and each missing optional
        /// or params slot adds ExactMatch. Example: M(int x, string s = "a") with (2) gives 5 + 5 =
        /// 10. With (2L) it gives 2 (long to int, both numeric) + 5 = 7. One argument of an
        /// unrelated type gives NoMatch overall.
        /// </summary>
        static int GetWeight(MethodBase method, object[] args)
        {
            var parameters = method.GetParameters();
            var paramCount = parameters.Length;

            var hasOptional = paramCount > 0 && HasOptionalParams(parameters);

            // parameters[paramCount - 1] is only read when paramCount > 0, since args.Length
            // cannot be negative.
            if (args.Length < paramCount)
            {
                //no option arguments? give up
                if (!hasOptional && !HasParams(parameters[paramCount - 1]))
                    return NoMatch;
            }

            if (paramCount == 0)
            {
                if (args.Length == 0)
                    return ExactMatch;

                return NoMatch;
            }

            var hasParams = paramCount > 0 && HasParams(parameters[paramCount - 1]);
            
            if (args.Length != paramCount)
            {
                if (!hasParams && !hasOptional)
                    return NoMatch;
            }

            // With params, the last position and all extra arguments are matched against the
            // array's element type, so params string[] accepts ("a", "b"). Without params, the
            // last parameter's own type is used.
            var paramArrayType = hasParams ? parameters[paramCount - 1].ParameterType.GetElementType() : parameters[paramCount - 1].ParameterType;
            var weight = 0;

            int i = 0;

            for (; i < args.Length; i++)
            {
                var paramType = i >= paramCount - 1 ? paramArrayType : parameters[i].ParameterType;
                var arg = args[i];
                var argType = arg != null ? arg.GetType() : null;

                var match = MatchTypes(paramType, argType);

                if (match == NoMatch)
                    return NoMatch;

                weight += match;
            }
            
            //arguments less than params

            if ((hasOptional || hasParams) && i < paramCount)
            {
                for (; i < paramCount; i++)
                {
                    if (parameters[i].IsOptional || hasParams && i == paramCount - 1)
                        weight += ExactMatch;
                    else
                        return NoMatch;
                }
            }

            return weight;
        }

        private static int MatchTypes(Type paramType, Type argType)
        {
            // ref and out parameters are matched by their element type.
            if (paramType.IsByRef)
                paramType = paramType.GetElementType();

            if (paramType == argType)
                return ExactMatch;

            // A null argument fits any reference type as assignable but never a value type. This
            // includes Nullable<T>, which is a struct.
            if (argType == null)
            {
                if (paramType.GetTypeInfo().IsValueType)
                    return NoMatch;

                return AssignableMatch;
            }

            if (paramType.GetTypeInfo().IsAssignableFrom(argType))
                return AssignableMatch;

            return MatchConvertibleTypes(argType, paramType);
        }

        private static bool HasParams(MethodBase m)
        {
            var p = m.GetParameters();
            return p.Length != 0 && HasParams(p[p.Length - 1]);
        }

        private static bool HasParams(ParameterInfo p)
        {
            // ParamArrayAttribute is how C# params and VB ParamArray parameters are marked.
            return p.IsDefined(typeof(ParamArrayAttribute), true);
        }

        private static bool HasOptionalParams(ParameterInfo[] parameters)
        {
            // True if any parameter, in any position, is optional.
            for (int i = parameters.Length - 1; i >= 0; i--)
            {
                if (parameters[i].IsOptional)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Holds one type's lookup tables. Methods and fields are built through Lazy.New on first
        /// use, not in the constructor.
        /// </summary>
        class TypeDef
        {
            readonly Lazy<IDictionary<string, IList<MethodBase>>> _methods;
            readonly Lazy<IDictionary<string, Func<object, object>>> _fields;
            static readonly MethodInfo[] EmptyMethods = new MethodInfo[0];

            public TypeDef(Type type)
            {
                Type = type;
                _methods = Lazy.New(GetAllMethods, true);
                _fields = Lazy.New(GetAllFields, true);
            }

            public Type Type { get; private set; }

            IDictionary<string, IList<MethodBase>> GetAllMethods()
            {
                // Case-insensitive keys let VB-style names in any case resolve.
                var map = new Dictionary<string, IList<MethodBase>>(StringComparer.OrdinalIgnoreCase);

                // Type.GetMethods() returns public methods, including inherited ones and accessors
                // such as get_Value. Overloads from the whole hierarchy therefore share one list
                // per name.
                foreach (var method in Type.GetMethods())
                {
                    IList<MethodBase> list;

                    if (!map.TryGetValue(method.Name, out list))
                    {
                        list = new List<MethodBase>();
                        map.Add(method.Name, list);
                    }

                    list.Add(method);
                }

                var properties = new List<MethodBase>();

                var properties0 = Type.GetProperties().Where(p => p.CanRead);
            
                foreach (var property in properties0)
                {
                    var getter = property.GetGetMethod();
                    
                    // Getters of indexed properties are not keyed by the property name; they are
                    // gathered for the shared keys added below.
                    if (property.GetIndexParameters().Length != 0)
                    {
                        // if property accepts arguments it's either default property, indexer or simply has arguments
                        // we don't support any of them by name

                        properties.Add(getter);
                        continue;
                    }

                    // A property name is added only when no method already uses it, and its list
                    // holds just the getter.
                    if (!map.ContainsKey(property.Name))
                        map.Add(property.Name, new MethodBase[] { getter });
                }

                // The empty key serves the property fallback in InvokeImpl and calls made with a
                // null name. "Item" and "Properties" are aliases unless a method already owns
                // them; Field's indexer is exposed as "Properties" for this reason.
                if (properties.Count > 0)
                {
                    map.Add(string.Empty, properties);
                    if (!map.ContainsKey("Item")) map.Add("Item", properties);
                    if (!map.ContainsKey("Properties")) map.Add("Properties", properties);
                }

                if (Type != typeof(void))
                {
                    var ctors = Type.GetConstructors(BindingFlags.Instance | BindingFlags.Public).Cast<MethodBase>().ToArray();
                    if (ctors.Length > 0)
                    {
                        // Constructors land under ".ctor". ResolveMethod treats them as static, so
                        // only InvokeStatic reaches them.
                        map.Add(".ctor", ctors);
                    }
                }
                
                return map;
            }

            IDictionary<string, Func<object, object>> GetAllFields()
            {
                var map = new Dictionary<string, Func<object, object>>(StringComparer.OrdinalIgnoreCase);

                foreach (var field in Type.GetFields())
                {
                    // A compiled getter is created for every public field when the table is first
                    // used.
                    map.Add(field.Name, DynamicMethods.CompileGetter(Type, field));
                }

                return map;
            }

            public IList<MethodBase> GetMethods(string name)
            {
                IList<MethodBase> methodBases;
                var _methodDictionary = _methods.Value;

                // If the name is not a key, the "get_" accessor name is tried. For example,
                // "value" also finds get_Value through the case-insensitive map.
                if (!_methodDictionary.TryGetValue(name, out methodBases))
                {
                    //check if it's a property getter
                    if (!_methodDictionary.TryGetValue("get_" + name, out methodBases))
                        return EmptyMethods;

                    return methodBases;
                }

                return methodBases;
            }

            public Func<object, object> GetField(string name)
            {
                Func<object, object> field;
                if (!_fields.Value.TryGetValue(name, out field))
                    return null;

                return field;
            }
        }
        #region Weight

        /// <summary>
        /// Larger is better. Values are summed across arguments, so changing them shifts which
        /// overloads win.
        /// </summary>
        const int NoMatch = 0;
        const int ConvertibleMatch = 1;
        const int ExplicitConvertibleMatch = 2;
        const int ImplicitConvertibleMatch = 3;
        const int AssignableMatch = 4;
        const int ExactMatch = 5;

        /// <summary>
        /// Maps a target type to the source types that widen into it, keyed by target. It mirrors
        /// C#'s implicit numeric conversions; there are no entries from float or double to decimal.
        /// </summary>
        static readonly Dictionary<Type, HashSet<Type>> ImplicitConvertions =
            new KeyValuePair<Type, HashSet<Type>>[] {
                C(typeof(short),    typeof(sbyte), typeof(byte)),
                C(typeof(ushort),   typeof(byte), typeof(char)),
                C(typeof(int),      typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(char)),
                C(typeof(uint),     typeof(byte), typeof(ushort), typeof(char)),
                C(typeof(long),     typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(char)),
                C(typeof(ulong),    typeof(byte), typeof(ushort), typeof(uint), typeof(char)),
                C(typeof(float),    typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(char)),
                C(typeof(double),   typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(char), typeof(float)),
                C(typeof(decimal),  typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(char))
            }.ToDictionary(t => t.Key, t => t.Value);

        /// <summary>
        /// Builds one table entry from a target type and its source types.
        /// </summary>
        static KeyValuePair<Type, HashSet<Type>> C(Type to, params Type[] from)
        {
            return new KeyValuePair<Type,HashSet<Type>>(to, new HashSet<Type>(from));
        }
        
        /// <summary>
        /// Ranks conversions that are neither identity nor assignment. Examples: byte→int gives
        /// ImplicitConvertibleMatch (3), double→int gives ExplicitConvertibleMatch (2), and an
        /// enum→string gives ConvertibleMatch (1).
        /// </summary>
        static int MatchConvertibleTypes(Type from, Type to)
        {
            HashSet<Type> fromTypes;
            if (ImplicitConvertions.TryGetValue(to, out fromTypes) && fromTypes.Contains(from))
                return ImplicitConvertibleMatch;

            // Type.GetTypeCode returns an enum's underlying code, so enums (and char) count as
            // numeric here.
            if (IsNumeric(from) && IsNumeric(to))
                return ExplicitConvertibleMatch;

            // special treatment for string, Strings.vb does more complex stuff

            if (to == typeof(string))
            {
                // Enums, char arrays and any IsPrimitive type convert to string; other sources
                // need a cast operator.
                if (from.GetTypeInfo().IsEnum || // 1~To~String~From~Enum
                    from == typeof(char[]) || // 1~To~String~From~Char()
                    IsPrimitive(from)) // 1~To~String~From~Object

                    return ConvertibleMatch;

                if (!HasCastOp(from, to))
                    return NoMatch;

                return ConvertibleMatch;
            }

            if (from == typeof(string))
            {
                // A string converts to char arrays, primitives (and their nullables) and Guid at
                // the lowest level; other targets need a cast operator.
                if (to == typeof(char[]) || IsPrimitive(Nullable.GetUnderlyingType(to) ?? to) || to == typeof(Guid)) // 1~To~Object~From~String
                    return ConvertibleMatch;

                if (!HasCastOp(from, to))
                    return NoMatch;

                return ConvertibleMatch;
            }

            if (!HasCastOp(from, to))
                return NoMatch;

            return ConvertibleMatch;
        }

        /// <summary>
        /// Only public static methods found on the source type are searched. A method counts when
        /// it is named op_Implicit or op_Explicit and returns the target; its parameter type is not
        /// checked.
        /// </summary>
        static bool HasCastOp(Type @from, Type to)
        {
            return @from.GetTypeInfo().GetMethods(BindingFlags.Static | BindingFlags.Public)
                .Any(m => m.ReturnType == to && (m.Name == "op_Implicit" || m.Name == "op_Explicit"));
        }

        /// <summary>
        /// Unlike Type.IsPrimitive, this includes Decimal, DateTime and String. Nullable types
        /// report TypeCode.Object and return false, so callers unwrap them first.
        /// </summary>
        internal static bool IsPrimitive(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Char:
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

                default:
                    return false;
            }
        }

        private static bool IsNumeric(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Char:
                case TypeCode.Byte:
                case TypeCode.SByte:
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

                default:
                    return false;
            }
        }
        #endregion
    }
    #endregion

    #region DynamicMethods.cs

    /// <summary>
    /// Builds expression trees over an object target and compiles them into delegates. Static
    /// members use a null instance and ignore the target.
    /// </summary>
    static class DynamicMethods
    {
        public static Func<object, object> CompileGetter(Type type, PropertyInfo property)
        {
            var target = Expression.Parameter(typeof(object), "target");

            // The target is cast to the declaring type, and the property value is boxed to object.
            var get = Expression.Lambda<Func<object, object>>(
                Expression.Convert(
                    Expression.Property(
                        property.GetGetMethod().IsStatic ? null : Expression.Convert(target, type),
                        property
                    ),
                    typeof(object)
                ),
                target
            );

            return get.Compile();
        }

        public static Func<object, object> CompileGetter(Type type, FieldInfo field)
        {
            var target = Expression.Parameter(typeof(object), "target");

            // Same shape as the property getter; this overload is what TypeDef uses for public
            // fields.
            var get = Expression.Lambda<Func<object, object>>(
                Expression.Convert(
                    Expression.Field(
                        field.IsStatic ? null : Expression.Convert(target, type),
                        field
                    ),
                    typeof(object)
                ),
                target
            );

            return get.Compile();
        }


        public static Func<object, object[], object> CompileMethod(Type type, MethodInfo method)
        {
            var target = Expression.Parameter(typeof(object), "target");
            var args = Expression.Parameter(typeof(object[]), "args");

            // Each args[i] is converted to its parameter type by DynamicConvert.MakeExpression. An
            // args array shorter than the parameter list makes ArrayIndex throw
            // IndexOutOfRangeException.
            var invoke = Expression.Call(
                method.IsStatic ? null : Expression.Convert(target, type),
                method,
                method.GetParameters().Select((p, i) =>
                    DynamicConvert.MakeExpression(Expression.ArrayIndex(args, Expression.Constant(i)), p.ParameterType)
                )
            );

            // A void call cannot be converted to object, so it is compiled as an Action and
            // wrapped to return null.
            if (method.ReturnType == typeof(void))
            {
                var action = Expression.Lambda<Action<object, object[]>>(invoke, target, args).Compile();
                return (o, a) => { action(o, a); return null; };
            }

            return Expression.Lambda<Func<object, object[], object>>(
                Expression.Convert(invoke, typeof(object)),
                target,
                args
            ).Compile();
        }

        public static Func<object, object[], object> CompileConstructor(Type type, ConstructorInfo method)
        {
            // The target parameter is unused; it exists so constructors share the (target, args)
            // delegate shape.
            var target = Expression.Parameter(typeof(object), "target");
            var args = Expression.Parameter(typeof(object[]), "args");

            var parameters = (method.GetParameters()).Select((p, i) =>
                DynamicConvert.MakeExpression(Expression.ArrayIndex(args, Expression.Constant(i)), p.ParameterType));

            var invoke = Expression.New(method, parameters);

            var ddd = Expression.Lambda<Func<object, object[], object>>(
                Expression.Convert(invoke, typeof(object)),
                target,
                args
            ).Compile();

            return ddd;
        }
    }
    #endregion

    #region PathItem.cs

    /// <summary>
    /// Pairs a region flag with an index array. The constructor stores the array reference it is
    /// given.
    /// </summary>
    struct PathItem
    {
        internal bool IsRegion;
        internal int[] Indexes;

        internal PathItem(bool isRegion, int[] indexes)
        {
            this.IsRegion = isRegion;
            this.Indexes = indexes;
        }
    }

    #endregion

    #region Literal.cs

    static class Literal
    {
        /// <summary>
        /// Only "true" and "false", in any case, become booleans. Example: "TRUE" gives true and
        /// "yes" stays "yes"; a null input gives null, since the static string.Equals returns false
        /// for null.
        /// </summary>
        internal static object Parse(string s)
        {
            // DataEngine does not store types, it stores strings
            // Parse logical literal and datetime here
            if (String.Equals(s, Boolean.FalseString, StringComparison.OrdinalIgnoreCase ))
                return false;

            if (String.Equals(s, Boolean.TrueString, StringComparison.OrdinalIgnoreCase))
                return true;
            
            return s;
        }

        internal static object Parse(ExpressionInfo expression)
        {
            // DateTime and Float are converted with the invariant culture; Integer and Boolean use
            // no format provider. Float yields a single, not a double.
            switch (expression.ResultType)
            {
                case ExpressionResultType.Integer: return System.Convert.ToInt32(expression.Expression);
                case ExpressionResultType.DateTime: return System.Convert.ToDateTime(expression.Expression, System.Globalization.CultureInfo.InvariantCulture);
                case ExpressionResultType.Float: return System.Convert.ToSingle(expression.Expression, System.Globalization.CultureInfo.InvariantCulture);
                case ExpressionResultType.Boolean: return System.Convert.ToBoolean(expression.Expression);
                default: return System.Convert.ToString(expression.Expression);
            }
        }
    }

    #endregion
}

#region Fields.cs - adds support for Fields!("foo").Value
namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    sealed class Fields
    {
        private readonly Record _fields;

        public Fields(Record fields)
        {
            // A null record is replaced by Record.Empty, so the indexer never works on null.
            _fields = fields ?? Record.Empty;
        }

        public Field this[string name]
        {
            get
            {
                Variant value;
                // A missing name gives null instead of throwing, and dispatch passes that null on
                // like any other result. A found entry is wrapped in a new Field holding its value
                // converted by ToObject.
                return _fields.TryGetValue(name, out value) ? new Field(name, value.ToObject()) : null;
            }
        }
    }

    public sealed class Field
    {
        public Field(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public object Value { get; set; }

        /// <summary>
        /// IndexerName changes the accessor to get_Properties. TypeDef lists it under "", "Item"
        /// and "Properties", so a late-bound call with a string argument reaches it.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Properties")]
        public object this[string property]
        {
            get
            {
                // Only "Name" and "Value", in any case, are known; any other property name returns
                // null.
                if (string.Equals(property, "Name", StringComparison.OrdinalIgnoreCase))
                    return this.Name;

                if (string.Equals(property, "Value", StringComparison.OrdinalIgnoreCase))
                    return this.Value;
                
                return null;
            }
        }
    }
}

#endregion
