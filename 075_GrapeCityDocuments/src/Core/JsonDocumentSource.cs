/*
 * Wraps System.Text.Json data as a ValueSourceBase that resolves dotted paths. TryLoad turns many
 * input forms into either a CLR scalar or a JsonElement/JsonDocument that the constructor accepts:
 * elements, documents, byte or char memory, readers, streams, JSON text or a file path. GetValue
 * and GetCount then walk root, choosing array items from the indices list. Dispose releases a
 * wrapped JsonDocument, and root cannot be read after that.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Text.Json;

namespace GrapeCity.Documents.Core
{
  internal class JsonDocumentSource : ValueSourceBase, IDisposable
  {
    /// <summary>
    /// Non-null only when the source was constructed from a JsonDocument rather than a JsonElement.
    /// </summary>
    private JsonDocument document;
    private readonly JsonElement root;

    /// <summary>
    /// Only a JsonElement or a JsonDocument is accepted; anything else, null included, throws
    /// ArgumentException.
    /// </summary>
    public JsonDocumentSource(object data)
    {
      this.Value = data;
      if (data is JsonElement)
      {
        JsonElement element = (JsonElement) data;
        this.root = element;
      }
      else
      {
        JsonDocument jsonDocument = data as JsonDocument;
        if (jsonDocument != null)
        {
          this.document = jsonDocument;
          this.root = jsonDocument.RootElement;
        }
        else
          throw new ArgumentException(ErrorMessages.Format("data"));
      }
    }

    /// <summary>
    /// Returns true only when result is a JSON object or array ready for the constructor. It
    /// returns false when the input was scalar, with result set to its CLR value. It also returns
    /// false when nothing parsed; result is then left as data, because a failing Parse call never
    /// assigns it.
    /// </summary>
    public static bool TryLoad(object data, out object result)
    {
      result = data;
      if (data is JsonElement)
      {
        JsonElement jsonElement = (JsonElement) data;
        if (JsonDocumentSource.IsScalarKind(jsonElement))
        {
          result = JsonDocumentSource.ToClrValue(jsonElement);
          return false;
        }
        return true;
      }
      JsonDocument jsonDocument = data as JsonDocument;
      if (jsonDocument != null)
      {
        bool scalar = JsonDocumentSource.IsScalarKind(jsonDocument.RootElement);
        // A caller's JsonDocument is answered with its RootElement, so a source built from the
        // result never disposes that document.
        result = scalar ? JsonDocumentSource.ToClrValue(jsonDocument.RootElement) : (object) jsonDocument.RootElement;
        return !scalar;
      }
      if (data is ReadOnlyMemory<byte>)
      {
        ReadOnlyMemory<byte> readOnlyMemory = (ReadOnlyMemory<byte>) data;
        try
        {
          result = JsonDocument.Parse(readOnlyMemory, new JsonDocumentOptions());
          return JsonDocumentSource.UnwrapDocument(result as JsonDocument, out result);
        }
        catch
        {
          return false;
        }
      }
      if (data is ReadOnlyMemory<char>)
      {
        ReadOnlyMemory<char> readOnlyMemory = (ReadOnlyMemory<char>) data;
        try
        {
          result = JsonDocument.Parse(readOnlyMemory, new JsonDocumentOptions());
          return JsonDocumentSource.UnwrapDocument(result as JsonDocument, out result);
        }
        catch
        {
          return false;
        }
      }
      if (data is ReadOnlySequence<byte>)
      {
        ReadOnlySequence<byte> readOnlySequence = (ReadOnlySequence<byte>) data;
        try
        {
          result = JsonDocument.Parse(readOnlySequence, new JsonDocumentOptions());
          return JsonDocumentSource.UnwrapDocument(result as JsonDocument, out result);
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
          string json = streamReader.ReadToEnd();
          result = JsonDocument.Parse(json, new JsonDocumentOptions());
          return JsonDocumentSource.UnwrapDocument(result as JsonDocument, out result);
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
          // The reader detects the encoding from the stream, and disposing it at the end of this
          // block also closes the caller's stream.
          using (System.IO.StreamReader reader = new System.IO.StreamReader(stream, true))
          {
            string json = reader.ReadToEnd();
            result = JsonDocument.Parse(json, new JsonDocumentOptions());
            return JsonDocumentSource.UnwrapDocument(result as JsonDocument, out result);
          }
        }
        catch
        {
          return false;
        }
      }
      // A string is tried as JSON text first and is read as a file path only when that parse
      // fails.
      string s = data as string;
      if (s != null)
      {
        try
        {
          result = JsonDocument.Parse(s, new JsonDocumentOptions());
          return JsonDocumentSource.UnwrapDocument(result as JsonDocument, out result);
        }
        catch
        {
        }
        try
        {
          // A leading copy of the bytes in bom is sliced off before the raw bytes reach the
          // reader.
          ReadOnlySpan<byte> bom = new byte[3]
          {
            (byte) 239,
            (byte) 187,
            (byte) 191
          };
          ReadOnlySpan<byte> span = System.IO.File.ReadAllBytes(s);
          if (span.StartsWith(bom))
            span = span.Slice(bom.Length);
          Utf8JsonReader reader = new Utf8JsonReader(span, new JsonReaderOptions());
          result = JsonDocument.ParseValue(ref reader);
          return JsonDocumentSource.UnwrapDocument(result as JsonDocument, out result);
        }
        catch
        {
        }
      }
      return false;
    }

    /// <summary>
    /// Object and Array stay JsonElement. Every number becomes double, so a JSON 3 yields 3.0, and
    /// Undefined maps to null just like Null.
    /// </summary>
    public static object ToClrValue(JsonElement element)
    {
      switch (element.ValueKind)
      {
        case JsonValueKind.Undefined:
        case JsonValueKind.Null:
          return null;
        case JsonValueKind.True:
          return true;
        case JsonValueKind.False:
          return false;
        case JsonValueKind.Number:
          return element.GetDouble();
        case JsonValueKind.String:
          return element.GetString();
        default:
          return element;
      }
    }

    /// <summary>
    /// The first segment stands for root and is never looked up; each later segment is a property
    /// name. prefix tracks the dotted path to the current element, and an array is narrowed to the
    /// item stored in indices under that prefix. For d.items.name, with indices mapping d.items to
    /// 2, the walk reads root.items, then item 2, then its name. A one-segment path returns root
    /// itself.
    /// </summary>
    public override object GetValue(string path, List<(string, int)> indices)
    {
      string[] parts = path.Split('.');
      if (parts.Length == 0)
        throw new KeyNotFoundException(ErrorMessages.Format(string.Format(LocalizedMessages.Label057, path)));
      JsonElement jsonElement = this.root;
      string prefix = string.Empty;
      for (int index = 1; index < parts.Length; ++index)
      {
        prefix += parts[index - 1];
        // A scalar reached before the path ends reports only the prefix walked so far, not the
        // whole path.
        if (jsonElement.ValueKind != JsonValueKind.Array && jsonElement.ValueKind != JsonValueKind.Object)
          throw new KeyNotFoundException(ErrorMessages.Format(string.Format(LocalizedMessages.Label057, prefix)));
        bool inArray = false;
        if (jsonElement.ValueKind == JsonValueKind.Array)
        {
          if (!this.TryGetArrayItem(jsonElement, prefix, indices, Comparer, out jsonElement))
            throw new KeyNotFoundException(ErrorMessages.Format(string.Format(LocalizedMessages.Label057, path)));
          inArray = true;
        }
        // An array item that is not an object may only end the path, and only when the last
        // segment equals ValueName; any other segment after it throws.
        if (jsonElement.ValueKind == JsonValueKind.Object)
        {
          if (!jsonElement.TryGetProperty(parts[index], out jsonElement))
            throw new KeyNotFoundException(ErrorMessages.Format(string.Format(LocalizedMessages.Label057, path)));
        }
        else if (inArray && (index != parts.Length - 1 || parts[index] != ValueSourceBase.ValueName))
          throw new KeyNotFoundException(ErrorMessages.Format(string.Format(LocalizedMessages.Label057, path)));
        prefix += ".";
      }
      return JsonDocumentSource.ToClrValue(jsonElement);
    }

    /// <summary>
    /// Arrays survive ToClrValue as JsonElement, so only they produce a count; every other result
    /// gives null.
    /// </summary>
    public override int? GetCount(string path, List<(string, int)> indices)
    {
      object obj = this.GetValue(path, indices);
      if (obj is JsonElement)
      {
        JsonElement jsonElement = (JsonElement) obj;
        if (jsonElement.ValueKind == JsonValueKind.Array)
          return new int?(jsonElement.GetArrayLength());
      }
      return new int?();
    }

    public void Dispose()
    {
      if (this.document == null)
        return;
      this.document.Dispose();
    }

    /// <summary>
    /// BinarySearch needs indices sorted by comparer. Because the key carries 0 as its second part,
    /// a match relies on comparer treating entries with the same path as equal. A position outside
    /// the array throws from the indexer instead of returning false.
    /// </summary>
    private bool TryGetArrayItem(
      JsonElement array,
      string path,
      List<(string, int)> indices,
      IComparer<(string, int)> comparer,
      out JsonElement item)
    {
      item = new JsonElement();
      (string, int) key = (path, 0);
      int index = indices.BinarySearch(key, comparer);
      if (index < 0)
        return false;
      int position = indices[index].Item2;
      item = array[position];
      return true;
    }

    private static bool IsScalarKind(JsonElement element)
    {
      switch (element.ValueKind)
      {
        case JsonValueKind.Undefined:
        case JsonValueKind.String:
        case JsonValueKind.Number:
        case JsonValueKind.True:
        case JsonValueKind.False:
        case JsonValueKind.Null:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// A scalar root comes back as its CLR value with false; otherwise the whole JsonDocument is
    /// returned with true.
    /// </summary>
    private static bool UnwrapDocument(object document, out object result)
    {
      bool scalar = JsonDocumentSource.IsScalarKind((document as JsonDocument).RootElement);
      result = scalar ? JsonDocumentSource.ToClrValue((document as JsonDocument).RootElement) : document;
      return !scalar;
    }
  }
}
