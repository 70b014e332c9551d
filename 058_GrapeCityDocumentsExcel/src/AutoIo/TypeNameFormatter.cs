/*
 * Turns reflection Types into type names for emitted source code. One recursive formatter serves
 * both C# entry points. ToCSharpName gives C# syntax such as "Int32[]", "Int32?" and
 * "List<Int32>", while ToFlatName gives identifier forms such as "Int32Array" and "ListOfInt32". A
 * second recursive formatter serves Java: it maps six primitives to boxed Java names and can drop
 * generic arguments. GetDefaultValueExpression and GetJsonReadMethod build on these for Gson-based
 * code.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// Static helpers only, with no state.
    /// </summary>
    internal class TypeNameFormatter
    {
        public static string ToCSharpName(Type type)
        {
            return FormatCSharpName(type, true);
        } // End Function ' ToCSharpName

        public static string ToFlatName(Type type)
        {
            return FormatCSharpName(type, false);
        } // End Function ' ToFlatName

        /// <summary>
        /// Checks element types first, then generics, then nesting. A nested generic type therefore
        /// takes the generic branch, and List&lt;int&gt;[] becomes "List&lt;Int32&gt;[]".
        /// </summary>
        private static string FormatCSharpName(Type sourceType, bool useCSharpSyntax)
        {
            // Arrays, by-ref and pointer types recurse on their element type. For int[][] the C#
            // form is "Int32[][]" and the flat form is "Int32ArrayArray".
            if (sourceType.HasElementType)
            {
                var type = sourceType.GetElementType();
                if (sourceType.IsArray)
                {
                    if (useCSharpSyntax)
                    {
                        return FormatCSharpName(type, useCSharpSyntax) + "[]";
                    }
                    else
                    {
                        return FormatCSharpName(type, useCSharpSyntax) + "Array";
                    } // End If
                } // End If
                if (sourceType.IsByRef)
                {
                    if (useCSharpSyntax)
                    {
                        return "ref " + FormatCSharpName(type, useCSharpSyntax);
                    }
                    else
                    {
                        return "ByRef" + FormatCSharpName(type, useCSharpSyntax);
                    } // End If
                } // End If
                if (sourceType.IsPointer)
                {
                    if (useCSharpSyntax)
                    {
                        return FormatCSharpName(type, useCSharpSyntax) + "*";
                    }
                    else
                    {
                        return FormatCSharpName(type, useCSharpSyntax) + "Ptr";
                    } // End If
                } // End If
                return sourceType.Name;
            } // End If

            if (sourceType.IsGenericType)
            {
                // Nullable<T> is unwrapped to T, with "?" added only in C# syntax, so int? gives
                // "Int32?" or "Int32".
                if (sourceType.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    string nullable = useCSharpSyntax ? "?" : string.Empty;
                    return FormatCSharpName(sourceType.GenericTypeArguments[0], useCSharpSyntax) + nullable;
                } // End If
                var genericTypes = sourceType.GetGenericArguments();
                // Type.Name for a generic type carries a backtick and the arity, as in
                // "Dictionary`2"; cutting at the last backtick leaves "Dictionary".
                var typeName = sourceType.Name.Substring(0, sourceType.Name.LastIndexOf('`'));
                if (useCSharpSyntax)
                {
                    // Dictionary<string,int> gives "Dictionary<String,Int32>", with no space after
                    // the comma.
                    return typeName + "<" + string.Join(",", genericTypes.Select(t => FormatCSharpName(t, useCSharpSyntax))) + ">";
                }
                else
                {
                    // The flat form joins arguments with And, giving "DictionaryOfStringAndInt32".
                    return typeName + "Of" +
                        string.Join("And", genericTypes.Select(t => FormatCSharpName(t, useCSharpSyntax)));
                } // End If
            } // End If

            // The flat form keeps only the inner name. C# syntax takes FullName after its last dot
            // and turns the '+' nesting separator into '.', so Ns.Outer+Inner becomes
            // "Outer.Inner".
            if (sourceType.IsNested)
            {
                if (!useCSharpSyntax)
                {
                    return sourceType.Name;
                } // End If
                var fullName = sourceType.FullName;
                var lastDot = fullName.LastIndexOf('.');
                if (lastDot >= 0)
                {
                    fullName = fullName.Substring(lastDot + 1);
                } // End If
                return fullName.Replace('+', '.');
            } // End If

            // Every other type uses its simple CLR name, so int is "Int32" and string is "String",
            // not the C# keywords.
            return sourceType.Name;
        } // End Function ' FormatCSharpName

        /// <summary>
        /// Builds a Java call that fetches the mapping's default instance. It takes the mapping's
        /// name under GetJavaRawTypeName and calls getDefault with a class literal for each generic
        /// argument of SourceType. A generic source type with arguments string and int passes
        /// "String.class,Integer.class"; a non-generic one passes nothing.
        /// </summary>
        public static string GetDefaultValueExpression(TypeMapping mapping)
        {
            var type = mapping.SourceType;
            string typeArgs = null;
            if (type.IsGenericType)
            {
                typeArgs = string.Join(",", type.GenericTypeArguments.Select(t => GetJavaTypeName(t) + ".class"));
            }
            else
            {
                typeArgs = string.Empty;
            } // End If
            return mapping.GetTypeName(GetJavaRawTypeName) + ".getDefault(" + typeArgs + ")";
        } // End Function ' GetDefaultValueExpression

        /// <summary>
        /// Picks the Gson JsonReader method for a type, treating T and T? alike. Any type other
        /// than int, bool, string, double or long throws NotSupportedException.
        /// </summary>
        public static string GetJsonReadMethod(Type type)
        {
            if (type == typeof(int) ||
                type == typeof(int?))
            {
                return "nextInt";
            } // End If
            if (type == typeof(bool) ||
                type == typeof(bool?))
            {
                return "nextBoolean";
            } // End If
            if (type == typeof(string))
            {
                return "nextString";
            } // End If
            if (type == typeof(double) ||
                type == typeof(double?))
            {
                return "nextDouble";
            } // End If
            if (type == typeof(long) ||
                type == typeof(long?))
            {
                return "nextLong";
            } // End If
            throw new NotSupportedException("The type " + type.Name + " is not supported by Gson.");
        } // End Function ' GetJsonReadMethod

        /// <summary>
        /// Java name with full type arguments. Array elements also take boxed names, so int[] gives
        /// "Integer[]".
        /// </summary>
        public static string GetJavaTypeName(Type type)
        {
            return FormatJavaName(type, true, false);
        } // End Function ' GetJavaTypeName

        /// <summary>
        /// Same as GetJavaTypeName but without generic arguments, so List&lt;int&gt; gives "List",
        /// as needed before .getDefault in GetDefaultValueExpression.
        /// </summary>
        public static string GetJavaRawTypeName(Type type)
        {
            return FormatJavaName(type, true, true);
        } // End Function ' GetJavaRawTypeName

        /// <summary>
        /// Follows FormatCSharpName but with Java rules. By-ref and pointer types throw
        /// ArgumentException. Nullable&lt;T&gt; becomes T's boxed name and throws when T has none,
        /// as with decimal?. Passing useAngleBracketArgs as false switches to the Array/Of/And flat
        /// forms.
        /// </summary>
        private static string FormatJavaName(Type sourceType, bool useAngleBracketArgs, bool omitTypeArguments)
        {
            if (sourceType.HasElementType)
            {
                var type = sourceType.GetElementType();
                if (sourceType.IsArray)
                {
                    if (useAngleBracketArgs)
                    {
                        return FormatJavaName(type, useAngleBracketArgs, omitTypeArguments) + "[]";
                    }
                    else
                    {
                        return FormatJavaName(type, useAngleBracketArgs, omitTypeArguments) + "Array";
                    } // End If
                } // End If
                if (sourceType.IsByRef)
                {
                    throw new ArgumentException("ByRef is not supported in Java.");
                } // End If
                if (sourceType.IsPointer)
                {
                    throw new ArgumentException("Pointer is not supported in Java.");
                } // End If
                return sourceType.Name;
            } // End If

            if (sourceType.IsGenericType)
            {
                if (sourceType.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    var nonNullableType = sourceType.GenericTypeArguments[0];
                    return ToJavaBoxedName(nonNullableType) ?? throw new ArgumentException(
                        nonNullableType.Name + " is not supported in Java.");
                } // End If
                var genericTypes = sourceType.GetGenericArguments();
                var typeName = sourceType.Name.Substring(0, sourceType.Name.LastIndexOf('`'));
                // omitTypeArguments takes precedence over the bracket setting.
                if (omitTypeArguments)
                {
                    return typeName;
                }
                else if (useAngleBracketArgs)
                {
                    // The argument list follows the type name, so List<int> yields
                    // "List<Integer>".
                    return typeName + "<" + string.Join(",", genericTypes.Select(t => FormatJavaName(t, useAngleBracketArgs, omitTypeArguments))) + ">";
                }
                else
                {
                    return typeName + "Of" +
                        string.Join("And", genericTypes.Select(t => FormatJavaName(t, useAngleBracketArgs, omitTypeArguments)));
                } // End If
            } // End If

            // Nested types get the same Outer.Inner treatment as in FormatCSharpName.
            if (sourceType.IsNested)
            {
                if (!useAngleBracketArgs)
                {
                    return sourceType.Name;
                } // End If
                var fullName = sourceType.FullName;
                var lastDot = fullName.LastIndexOf('.');
                if (lastDot >= 0)
                {
                    fullName = fullName.Substring(lastDot + 1);
                } // End If
                return fullName.Replace('+', '.');
            } // End If

            // Primitives known to ToJavaBoxedName take the boxed name. Other types keep their CLR
            // simple name, so string becomes "String" and DateTime stays "DateTime".
            return ToJavaBoxedName(sourceType) ?? sourceType.Name;
        } // End Function ' FormatJavaName

        /// <summary>
        /// Maps six CLR primitives to java.lang boxed class names. It returns null for any other
        /// type, including byte, char and decimal.
        /// </summary>
        private static string ToJavaBoxedName(Type type)
        {
            if (type == typeof(short))
            {
                return "Short";
            } // End If
            if (type == typeof(int))
            {
                return "Integer";
            } // End If
            if (type == typeof(long))
            {
                return "Long";
            } // End If
            if (type == typeof(float))
            {
                return "Float";
            } // End If
            if (type == typeof(double))
            {
                return "Double";
            } // End If
            if (type == typeof(bool))
            {
                return "Boolean";
            } // End If
            return null;
        } // End Function
    } // End Class
} // End Namespace
