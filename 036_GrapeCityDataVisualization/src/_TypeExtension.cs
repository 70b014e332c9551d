/*
 * Reflection helpers that choose a constructor for an argument list, detect enum and nullable enum
 * types, and convert a value to a target type. Conversion covers lists copied element by element
 * into a new instance, int to enum, enum to int, int to double and double to int. Any other value
 * is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

internal class _TypeExtension
{
    public static ConstructorInfo _findConstructor(Type type, object[] args)
    {
        var constructors = type.GetConstructors();
        // Requires at least one public constructor. The first one is returned when there is only
        // one or when none matches.
        var result = constructors[0];
        if (constructors.Length <= 1)
        {
            return result;
        }

        for (var index = 0; index < constructors.Length; index++)
        {
            var constructor = constructors[index];
            var parameters = constructor.GetParameters();
            if (parameters.Length != args.Length)
            {
                continue;
            }

            var matched = true;
            for (var parameterIndex = 0; parameterIndex < parameters.Length; parameterIndex++)
            {
                // A null argument matches any parameter. A non-null argument must equal the
                // parameter's Type, so args are compared as Type objects.
                if (args[parameterIndex] != null)
                {
                    if (!parameters[parameterIndex].ParameterType.Equals(args[parameterIndex]))
                    {
                        matched = false;
                        break;
                    }
                }
            }

            if (!matched)
            {
                continue;
            }

            // The first constructor in GetConstructors order with a matching count and types is
            // chosen.
            result = constructor;
            return result;
        }

        return result;
    }

    public static bool _isEnum(Type type)
    {
        return _nonnullableType(type) != null;
    }

    /// <summary>
    /// Returns the type itself for an enum and the underlying enum for a nullable enum. Otherwise
    /// it returns null, which _isEnum reads as false.
    /// </summary>
    public static Type _nonnullableType(Type type)
    {
        if (type.IsEnum) return type;
        var underlyingType = Nullable.GetUnderlyingType(type);
        if (underlyingType != null)
        {
            if (underlyingType.IsEnum)
            {
                return underlyingType;
            }
        }

        return null;
    }

    public static object _convertValue(object value, Type type)
    {
        if (value == null) return null;
        // When the value already has exactly the target type, it is returned as is.
        if (type != value.GetType())
        {
            var list = value as System.Collections.IList;
            if (list != null)
            {
                // The target type must have a parameterless constructor. Each element is passed to
                // the method whose name _Internal.g returns.
                var result = Activator.CreateInstance(type);
                var addMethod = type.GetMethod(_Internal.g("-14501620"));
                for (var index = 0; index < list.Count; index++)
                {
                    addMethod.Invoke(result, new object[] { list[index] });
                }

                return result;
            }

            if (_isEnum(type))
            {
                // Only a boxed int becomes an enum, using the non-nullable enum type; for example,
                // 2 becomes the member whose value is 2.
                if (value is int)
                {
                    var intValue = (int)(value);
                    return Enum.ToObject(_nonnullableType(type), intValue);
                }
            }

            if (_isEnum(value.GetType()))
            {
                if (type == typeof(int) || type == typeof(int?))
                {
                    return Convert.ToInt32(value);
                }
            }

            if (type == typeof(double) || type == typeof(double?))
            {
                if (value is int)
                {
                    var intValue = (int)(value);
                    return (double)intValue;
                }
            }

            if (type == typeof(int) || type == typeof(int?))
            {
                if (value is double)
                {
                    var doubleValue = (double)value;
                    // Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5
                    // gives 2 and 3.5 gives 4.
                    return Convert.ToInt32(doubleValue);
                }
            }
        }

        return value;
    }
}
