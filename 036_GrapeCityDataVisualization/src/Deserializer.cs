/*
 * Fills an existing object from a JSON object by reflection, one member at a time. Deserialize
 * matches each JSON member to a writable property of the same name; a property carrying a
 * _JsonDeserializerConverterAttribute gets a converter built by Factory whose _fromJson method
 * produces the value, while other properties are converted by GetValue from the JSON kind and the
 * property type. Reflection wraps converter failures in TargetInvocationException, so they are
 * unwrapped before being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Reflection;
using GrapeCity.DataVisualization.Chart;

internal class Deserializer
{
    public static A Deserialize<A>(A? source, JsonElement? element, GrapeCity.DataVisualization.Chart._JsonDeserializerSettings? settings = null) where A : notnull
    {
        // A null source, a missing element or any JSON kind other than an object leaves the source
        // untouched and returns it as is.
        if (source is null || element == null || element.Value.ValueKind != JsonValueKind.Object)
        {
            return source!;
        }

        if (settings is null)
        {
            settings = new GrapeCity.DataVisualization.Chart._JsonDeserializerSettings(null);
        }

        // Members are applied in document order, so when a name appears twice the later value is
        // the one left on the property.
        foreach (var p in element.Value.EnumerateObject())
        {
            try
            {
                // Lookup by name alone matches public properties case-sensitively; unknown or
                // read-only names are skipped.
                var property = source.GetType().GetProperty(p.Name);
                if (property == null || property.CanWrite == false)
                {
                    continue;
                }
                var obj = Factory<object>(property);
                if (obj != null)
                {
                    var method = obj.GetType().GetMethod("_fromJson");
                    var result = method!.Invoke(obj, new object?[] { p.Value, settings });
                    result = ReflectionExtensions.Cast(result, property.PropertyType);
                    property.SetValue(source, result);
                }
                else
                {
                    property.SetValue(source, GetValue(p.Value, property.PropertyType));
                }
            }
            catch (Exception ex)
            {
                // Nested TargetInvocationExceptions are peeled down to the innermost cause so
                // callers see the error the converter raised.
                if (ex is TargetInvocationException tex)
                {
                    ex = GetExceptionFromTarget(tex);
                }
                throw ex;
            }
        }
        return source;
    }

    static Exception GetExceptionFromTarget(TargetInvocationException e)
    {
        if (e.InnerException is TargetInvocationException tie)
        {
            return GetExceptionFromTarget(tie);
        }
        return e.InnerException!;
    }

    public static A? Factory<A>(MemberInfo member) where A : notnull
    {
        // Without the attribute this returns default, which makes Deserialize fall back to
        // GetValue.
        var converter = member.GetCustomAttribute<GrapeCity.DataVisualization.Chart._JsonDeserializerConverterAttribute>();
        if (converter != null)
        {
            var ctor = converter.ConverterType.ConvertToConstructor(converter.ConverterArguments);
            var ps = ctor.GetParameters();
            var args = new List<object?>(converter.ConverterArguments);
            for (var i = 0; i < args.Count; i++)
            {
                args[i] = ReflectionExtensions.Cast(args[i], ps[i].ParameterType);
            }
            // Parameters beyond the supplied arguments take their declared defaults: for a
            // constructor (int a, bool b = true) and arguments [3], the call becomes (3, true).
            if (args.Count < ps.Length)
            {
                for (var i = args.Count; i < ps.Length; i++)
                {
                    args.Add(ps[i].DefaultValue);
                }
            }
            return (A)ctor.Invoke(args.ToArray());
        }
        return default;
    }

    static object? GetValue(JsonElement element, Type type)
    {
        // JSON has no literal for non-finite numbers, so the strings NaN, Infinity and -Infinity
        // are accepted for a double property; any other string aimed at a double falls through to
        // the error at the end.
        if (element.ValueKind == JsonValueKind.String)
        {
            if (type == typeof(double))
            {
                var s = element.GetString();
                switch (s)
                {
                    case "NaN":
                        return double.NaN;
                    case "Infinity":
                        return double.PositiveInfinity;
                    case "-Infinity":
                        return double.NegativeInfinity;
                }
            }
        }
        if (element.ValueKind == JsonValueKind.Number)
        {
            if (type == typeof(double) || type == typeof(double?) || type == typeof(object))
            {
                return element.GetDouble();
            }
            // Enum properties read a number as Int32; a string is instead parsed by member name
            // further down.
            if (type == typeof(int) || type == typeof(int?) || ReflectionExtensions.IsEnumType(type))
            {
                return element.GetInt32();
            }
            if (type == typeof(long) || type == typeof(long?))
            {
                return element.GetInt64();
            }
            if (type == typeof(float) || type == typeof(float?))
            {
                return element.GetSingle();
            }
            if (type == typeof(decimal) || type == typeof(decimal?))
            {
                return element.GetDecimal();
            }
        }
        if (element.ValueKind == JsonValueKind.String)
        {
            if (ReflectionExtensions.IsEnumType(type))
            {
                return Enum.Parse(ReflectionExtensions.GetEnumType(type), element.GetString()!);
            }
            if (type == typeof(string) || type == typeof(object))
            {
                return element.GetString();
            }
        }
        if (element.ValueKind == JsonValueKind.True || element.ValueKind == JsonValueKind.False)
        {
            if (type == typeof(bool) || type == typeof(object))
            {
                return element.GetBoolean();
            }
        }
        // JSON null becomes null whatever the target type.
        if (element.ValueKind == JsonValueKind.Null)
        {
            return null;
        }
        // An object property accepts any remaining kind, such as an array or nested object, as the
        // raw JsonElement; every other mismatch, like a number for a bool property, throws
        // AssertError with _invalidType.
        if (type == typeof(object)) return (object)element;
        throw new GrapeCity.DataVisualization.Chart.AssertError(ErrorCode._invalidType);
    }
}
