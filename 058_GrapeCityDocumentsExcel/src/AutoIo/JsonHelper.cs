/*
 * Bridges Newtonsoft.Json and the library's own writer and reader. A caller-supplied callback
 * serializes the value to a string, which is written raw. On reading, the JSON text is handed to a
 * callback, and empty or failing input reads as null.
 */
using System;
using System.IO;

namespace GrapeCity.Documents.Excel.AutoIo
{
  internal static class JsonHelper
  {
    public static void WriteJson<T>(XmlWriterBase writer, T value, Action<Newtonsoft.Json.JsonWriter, T> write)
    {
      using (StringWriter stringWriter = new StringWriter())
      {
        // The JSON writer is disposed before ToString, so its buffered output has reached the
        // StringWriter.
        using (Newtonsoft.Json.JsonTextWriter jsonTextWriter = new Newtonsoft.Json.JsonTextWriter(stringWriter))
          write(jsonTextWriter, value);
        writer.WriteRawValue2(stringWriter.ToString());
      }
    }

    public static T ReadJson<T>(JsonReaderBase reader, Func<Newtonsoft.Json.JsonReader, UnknownValueHandler, T> read) where T : class
    {
      string json = JsonModelHelper.ReadJsonText(reader);
      if (string.IsNullOrEmpty(json))
        return default (T);
      using (StringReader stringReader = new StringReader(json))
      {
        using (Newtonsoft.Json.JsonTextReader jsonTextReader = new Newtonsoft.Json.JsonTextReader(stringReader))
        {
          try
          {
            // Any exception from the callback, including one from malformed JSON, makes the method
            // return null instead of propagating.
            return read(jsonTextReader, new UnknownValueHandler());
          }
          catch (Exception)
          {
            return default (T);
          }
        }
      }
    }
  }
}
