/*
 * Writes a property name and then its value, so callers emit a complete pair in one call.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  internal static class JsonWriterExtensions
  {
    public static void WriteProperty<T>(this JsonWriter writer, string name, T value)
    {
      writer.WritePropertyName(name);
      writer.WriteValue(value);
    }
  }
}
