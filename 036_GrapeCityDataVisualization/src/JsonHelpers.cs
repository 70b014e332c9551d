/*
 * Typed access to System.Text.Json elements: kind predicates, checked getters and callback
 * enumerators. The getters and enumerators check the element's kind first and throw RuntimeError
 * with _invalidType on a mismatch instead of letting JsonElement raise InvalidOperationException.
 * The nullable overloads map a missing element to false or null and otherwise defer to the
 * non-nullable versions.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using Date = GrapeCity.DataVisualization.TypeScript.Date;

class JsonHelpers
{
    public static bool IsBoolean(JsonElement element)
    {
        return element.ValueKind is JsonValueKind.True or JsonValueKind.False;
    }

    public static bool IsNumber(JsonElement element)
    {
        return element.ValueKind == JsonValueKind.Number;
    }

    public static bool IsString(JsonElement element)
    {
        return element.ValueKind == JsonValueKind.String;
    }

    public static bool IsDate(JsonElement element)
    {
        return false;
    }

    public static bool IsObject(JsonElement element)
    {
        return element.ValueKind == JsonValueKind.Object;
    }

    public static bool IsList(JsonElement element)
    {
        return element.ValueKind == JsonValueKind.Array;
    }

    /// <summary>
    /// Both an absent element and a JSON null count as null.
    /// </summary>
    public static bool IsNull(JsonElement? element)
    {
        return element == null || element.Value.ValueKind == JsonValueKind.Null;
    }

    /// <summary>
    /// Returns false as soon as one member is seen, true for {} and false for anything that is not
    /// an object.
    /// </summary>
    public static bool IsEmptyObject(JsonElement element)
    {
        if (IsObject(element))
        {
            foreach (var e in element.EnumerateObject())
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public static double GetNumber(JsonElement element)
    {
        if (!IsNumber(element))
        {
            throw new RuntimeError(ErrorCode._invalidType);
        }
        return element.GetDouble();
    }

    /// <summary>
    /// The kind check only ensures a number; GetInt32 still throws FormatException for values such
    /// as 2.5 or 3000000000 that do not fit an Int32.
    /// </summary>
    public static int GetInt32(JsonElement element)
    {
        if (!IsNumber(element))
        {
            throw new RuntimeError(ErrorCode._invalidType);
        }
        return element.GetInt32();
    }

    public static string? GetString(JsonElement element)
    {
        if (!IsString(element))
        {
            throw new RuntimeError(ErrorCode._invalidType);
        }
        return element.GetString();
    }

    public static bool GetBoolean(JsonElement element)
    {
        if (!IsBoolean(element))
        {
            throw new RuntimeError(ErrorCode._invalidType);
        }
        return element.GetBoolean();
    }

    public static Date GetDate(JsonElement element)
    {
        return default(Date);
    }

    public static List<JsonElement> GetList(JsonElement element)
    {
        if (!IsList(element))
        {
            throw new RuntimeError(ErrorCode._invalidType);
        }
        // The list is sized to the array length up front and filled in array order.
        var result = new List<JsonElement>(element.GetArrayLength());
        foreach (var it in element.EnumerateArray())
        {
            result.push(it);
        }
        return result;
    }

    /// <summary>
    /// A missing name and a non-object element both throw _invalidType, so call HasProperty first
    /// when the member is optional.
    /// </summary>
    public static JsonElement GetProperty(JsonElement element, string name)
    {
        if (!HasProperty(element, name))
        {
            throw new RuntimeError(ErrorCode._invalidType);
        }
        return element.GetProperty(name);
    }

    /// <summary>
    /// A null element gives null, but a present element without the name still throws.
    /// </summary>
    public static JsonElement? GetProperty(JsonElement? element, string name)
    {
        if (element != null) return GetProperty(element.Value, name);
        return null;
    }

    public static bool HasProperty(JsonElement element, string name)
    {
        if (!IsObject(element))
        {
            return false;
        }
        return element.TryGetProperty(name, out _);
    }

    public static bool HasProperty(JsonElement? element, string name)
    {
        if (element == null)
        {
            return false;
        }
        return HasProperty(element.Value, name);
    }

    public static void EnumerateList(JsonElement element, EnumerateArrayCallback<JsonElement> callback)
    {
        // A null callback is reported with the same _invalidType code as a wrong element kind.
        if (!IsList(element) || callback == null)
        {
            throw new RuntimeError(ErrorCode._invalidType);
        }
        // The callback receives each item with its zero-based index.
        var i = 0;
        foreach (var it in element.EnumerateArray())
        {
            callback(it, i++);
        }
    }

    public static void EnumerateObject(JsonElement element, EnumerateObjectCallback<JsonElement> callback)
    {
        if (!IsObject(element) || callback == null)
        {
            throw new RuntimeError(ErrorCode._invalidType);
        }
        // The callback gets the member value first and its name second; duplicate names are each
        // passed, in order.
        foreach (var it in element.EnumerateObject())
        {
            callback(it.Value, it.Name);
        }
    }
}
