using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Collections;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    /// <summary>
    /// Lists are stored as plain JSON arrays. Read returns them as the library's read-only list,
    /// the type the factory matches.
    /// </summary>
    internal class ReadOnlyListConverter<T0> : JsonConverter<IEnumerable<T0>>
    {
        public override IEnumerable<T0> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return JsonSerializer.Deserialize<T0[]>(ref reader, options).ToReadOnlyList();
        }

        public override void Write(Utf8JsonWriter writer, IEnumerable<T0> value, JsonSerializerOptions options)
        {
            var array = value.ToArray();
            // Serializing through the runtime array type keeps T0 element handling instead of
            // falling back to object.
            JsonSerializer.Serialize(writer, array, array.GetType(), options);
        }
    }
}
