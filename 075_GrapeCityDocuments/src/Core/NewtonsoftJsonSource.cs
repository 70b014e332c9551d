/*
 * Provides two more ValueSourceBase kinds. NewtonsoftJsonSource mirrors the System.Text.Json
 * source for Json.NET: TryLoad turns tokens, readers, streams, JSON text or a file path into a
 * JToken or a scalar. Its GetValue walks dotted paths through root, picking array items from
 * indices. ObjectSource wraps one value of a simple type and answers every path with that value
 * and a count of 1. Its simple-type test is cached per type across all instances.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Core
{
  internal class NewtonsoftJsonSource : ValueSourceBase
  {
    private readonly JToken root;

    public NewtonsoftJsonSource(JToken token)
    {
      this.root = token;
      this.Value = token;
    }

    /// <summary>
    /// Returns true only for a token that is not a JValue, which is returned unchanged. A JValue
    /// yields its underlying value and false. A failed read returns false with result left as data.
    /// </summary>
    public static bool TryLoad(object data, out object result)
    {
      result = data;
      JValue jvalue = data as JValue;
      if (jvalue != null)
      {
        result = jvalue.Value;
        return false;
      }
      if (data is JToken)
        return true;
      JsonReader jsonReader = data as JsonReader;
      if (jsonReader != null)
      {
        try
        {
          result = JToken.ReadFrom(jsonReader);
          return NewtonsoftJsonSource.UnwrapToken(result as JToken, out result);
        }
        catch
        {
          return false;
        }
      }
      System.IO.StreamReader streamReader = data as System.IO.StreamReader;
      if (streamReader != null)
      {
        try
        {
          // Under Json.NET's default CloseInput setting, disposing the JsonTextReader also closes
          // the caller's StreamReader.
          using (JsonTextReader jsonTextReader = new JsonTextReader(streamReader))
          {
            result = JToken.ReadFrom(jsonTextReader);
            return NewtonsoftJsonSource.UnwrapToken(result as JToken, out result);
          }
        }
        catch
        {
          return false;
        }
      }
      System.IO.Stream stream = data as System.IO.Stream;
      if (stream != null)
      {
        try
        {
          using (System.IO.StreamReader s = new System.IO.StreamReader(stream, true))
          {
            using (JsonTextReader jsonTextReader = new JsonTextReader(s))
            {
              result = JToken.ReadFrom(jsonTextReader);
              return NewtonsoftJsonSource.UnwrapToken(result as JToken, out result);
            }
          }
        }
        catch
        {
          return false;
        }
      }
      // The string is tried as JSON text first; if that fails, the same string is opened as a file
      // path, with the encoding detected from the file's byte-order mark.
      string str = data as string;
      if (str != null)
      {
        try
        {
          result = JToken.Parse(str);
          return NewtonsoftJsonSource.UnwrapToken(result as JToken, out result);
        }
        catch
        {
        }
        try
        {
          using (System.IO.StreamReader s = new System.IO.StreamReader(str, true))
          {
            using (JsonTextReader jsonTextReader = new JsonTextReader(s))
            {
              result = JToken.ReadFrom(jsonTextReader);
              return NewtonsoftJsonSource.UnwrapToken(result as JToken, out result);
            }
          }
        }
        catch
        {
        }
      }
      return false;
    }

    /// <summary>
    /// Numbers keep whatever type the JValue holds instead of becoming double; arrays and objects
    /// stay as JToken.
    /// </summary>
    public static object ToClrValue(JToken token) => token is JValue jvalue ? jvalue.Value : (object) token;

    /// <summary>
    /// This is the same walk as the System.Text.Json source. The first segment stands for root, and
    /// an array is narrowed by the indices entry for the prefix walked so far.
    /// </summary>
    public override object GetValue(string path, List<(string, int)> indices)
    {
      string[] parts = path.Split('.');
      if (parts.Length == 0)
        throw new KeyNotFoundException(ErrorMessages.Format(string.Format(LocalizedMessages.Label057, path)));
      JToken token = this.root;
      string prefix = string.Empty;
      for (int index = 1; index < parts.Length; ++index)
      {
        prefix += parts[index - 1];
        if (token.Type != JTokenType.Array && token.Type != JTokenType.Object)
          throw new KeyNotFoundException(ErrorMessages.Format(string.Format(LocalizedMessages.Label057, prefix)));
        bool inArray = false;
        if (token.Type == JTokenType.Array)
        {
          if (!this.TryGetArrayItem(token, prefix, indices, Comparer, out token))
            throw new KeyNotFoundException(ErrorMessages.Format(string.Format(LocalizedMessages.Label057, path)));
          inArray = true;
        }
        if (token.Type == JTokenType.Object)
        {
          // A missing property comes back from the JToken indexer as null, which is turned into
          // KeyNotFoundException.
          token = token[parts[index]];
          if (token == null)
            throw new KeyNotFoundException(ErrorMessages.Format(string.Format(LocalizedMessages.Label057, path)));
        }
        else if (inArray && (index != parts.Length - 1 || parts[index] != ValueSourceBase.ValueName))
          throw new KeyNotFoundException(ErrorMessages.Format(string.Format(LocalizedMessages.Label057, path)));
        prefix += ".";
      }
      return NewtonsoftJsonSource.ToClrValue(token);
    }

    public override int? GetCount(string path, List<(string, int)> indices)
    {
      // Only a JArray result is counted; any other value, scalar or object, gives null.
      JArray jarray = this.GetValue(path, indices) as JArray;
      return jarray != null ? new int?(jarray.Count) : new int?();
    }

    /// <summary>
    /// Relies on indices being sorted by comparer, and on comparer matching entries by path alone,
    /// since the key's second part is 0.
    /// </summary>
    private bool TryGetArrayItem(
      JToken array,
      string path,
      List<(string, int)> indices,
      IComparer<(string, int)> comparer,
      out JToken item)
    {
      item = null;
      (string, int) key = (path, 0);
      int index = indices.BinarySearch(key, comparer);
      if (index < 0)
        return false;
      int position = indices[index].Item2;
      item = array[position];
      return true;
    }

    private static bool UnwrapToken(JToken token, out object result)
    {
      bool isValue = token is JValue;
      result = isValue ? (token as JValue).Value : (object) token;
      return !isValue;
    }
  }

  internal class ObjectSource : ValueSourceBase
  {
    /// <summary>
    /// Shared by all instances and threads, so each type's verdict is computed once.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, bool> simpleTypeCache = new ConcurrentDictionary<Type, bool>();
    private readonly object data;

    /// <summary>
    /// Null and values of non-simple types throw InvalidCastException, so data always holds a
    /// simple value.
    /// </summary>
    public ObjectSource(object value)
    {
      if (!ObjectSource.IsSimpleType(value?.GetType()))
        throw new InvalidCastException(ErrorMessages.Format(""));
      this.data = value;
      this.Value = value;
    }

    /// <summary>
    /// Leaves result equal to value and only reports whether ObjectSource can wrap it; null gives
    /// false.
    /// </summary>
    public static bool TryWrap(object value, out object result)
    {
      result = value;
      return ObjectSource.IsSimpleType(value?.GetType());
    }

    public object GetValue()
    {
      return this.data;
    }

    public override object GetValue(string path, List<(string, int)> indices)
    {
      return this.GetValue();
    }

    public override int? GetCount(string path, List<(string, int)> indices)
    {
      return new int?(1);
    }

    /// <summary>
    /// Primitives, enums, string, decimal, DateTime, DateTimeOffset, TimeSpan and Guid count as
    /// simple. A nullable type counts when its underlying type does, through the recursive call;
    /// for other types that call hits the null guard and stops. So int? is simple and object is
    /// not.
    /// </summary>
    public static bool IsSimpleType(Type type)
    {
      if (type == null)
        return false;
      return simpleTypeCache.GetOrAdd(type, t => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)
        || t == typeof(DateTime) || t == typeof(DateTimeOffset) || t == typeof(TimeSpan) || t == typeof(Guid)
        || ObjectSource.IsSimpleType(Nullable.GetUnderlyingType(t)));
    }
  }
}
