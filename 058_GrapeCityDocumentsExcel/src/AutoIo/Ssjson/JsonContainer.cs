/*
 * Holds a read-only list of JsonElement2 items plus one separate Header element. Both are null
 * until set, and nothing ties Header to any entry of Elements.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Ssjson
{
    internal class JsonContainer
    {
        private IReadOnlyList<JsonElement2> _elements;
        private JsonElement2 _header;

        public IReadOnlyList<JsonElement2> Elements
        {
            get => _elements;
            set => _elements = value;
        }

        public JsonElement2 Header
        {
            get => _header;
            set => _header = value;
        }

        public JsonContainer()
        {
        }
    }
}
