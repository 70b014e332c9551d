/*
 * Picks the JsonStreamWriter2 implementation: Create writes JSON text into a given stream, and
 * CreateString collects it in memory.
 */
using System.IO;

namespace GrapeCity.Documents.Excel
{
    internal class JsonWriterFactory
    {
        public static JsonStreamWriter2 Create(Stream stream)
        {
            return new StreamJsonWriter(stream);
        }

        public static JsonStreamWriter2 CreateString()
        {
            return new StringJsonWriter();
        }
    }
}
