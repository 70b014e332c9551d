using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

/// <summary>
/// The public constructor that takes the given leading arguments, the rest optional.
/// </summary>
internal static class ReflectionExtensions
{
    public static System.Reflection.ConstructorInfo ConvertToConstructor(this System.Type type, object[] args)
    {
        System.Reflection.ConstructorInfo best = null;
        foreach (var ctor in type.GetConstructors())
        {
            var ps = ctor.GetParameters();
            if (ps.Length < args.Length)
            {
                continue;
            }
            bool fits = true;
            for (int i = 0; i < ps.Length && fits; i++)
            {
                if (i < args.Length)
                {
                    fits = args[i] == null ? !ps[i].ParameterType.IsValueType || System.Nullable.GetUnderlyingType(ps[i].ParameterType) != null : _canCast(args[i].GetType(), ps[i].ParameterType);
                }
                else
                {
                    fits = ps[i].HasDefaultValue;
                }
            }
            if (fits && (best == null || ps.Length < best.GetParameters().Length))
            {
                best = ctor;
            }
        }
        if (best == null)
        {
            throw new AssertError(ErrorCode.TypeNotFound, type.Name);
        }
        return best;
    }

    private static bool _canCast(System.Type from, System.Type to)
    {
        System.Type target = System.Nullable.GetUnderlyingType(to) ?? to;
        if (target.IsAssignableFrom(from))
        {
            return true;
        }
        if (target.IsEnum)
        {
            return from.IsEnum || from == typeof(int);
        }
        return (target == typeof(double) || target == typeof(int) || target == typeof(float) || target == typeof(long)) && (from == typeof(int) || from == typeof(double) || from == typeof(float) || from == typeof(long));
    }

    /// <summary>
    /// Converts a value to the given type: numbers between numeric types and enums, enums between
    /// enum types by value.
    /// </summary>
    public static object Cast(object value, System.Type type)
    {
        if (value == null)
        {
            return null;
        }
        System.Type target = System.Nullable.GetUnderlyingType(type) ?? type;
        if (target.IsInstanceOfType(value))
        {
            return value;
        }
        if (target.IsEnum)
        {
            return System.Enum.ToObject(target, System.Convert.ToInt32(value));
        }
        if (value is System.IConvertible && typeof(System.IConvertible).IsAssignableFrom(target))
        {
            return System.Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
        }
        if (value is System.Collections.IEnumerable items && target.IsGenericType && target.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
        {
            // A list of other items becomes a list of the member's item type, each item cast.
            System.Type itemType = target.GetGenericArguments()[0];
            var list = (System.Collections.IList)System.Activator.CreateInstance(target);
            foreach (object item in items)
            {
                list.Add(Cast(item, itemType));
            }
            return list;
        }
        return value;
    }

    public static bool IsEnumType(System.Type type) => (System.Nullable.GetUnderlyingType(type) ?? type).IsEnum;

    public static System.Type GetEnumType(System.Type type) => System.Nullable.GetUnderlyingType(type) ?? type;
}
