using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class UnknownValueHandler
    {
        /// <summary>The same skip for the part readers over JsonReaderBase (WorksheetControlJsonReader):
        /// from the name past the whole value, ending on its last token as JsonReader.Skip does.</summary>
        public void SkipUnknownProperty(string typeName, string propertyName, JsonReaderBase reader)
        {
            if (reader.GetTokenType() == JsonToken.PropertyName)
                reader.Read();
            JsonToken token = reader.GetTokenType();
            if (token == JsonToken.StartObject || token == JsonToken.StartArray || token == JsonToken.StartConstructor)
            {
                int depth = reader.GetDepth();
                while (reader.Read() && depth < reader.GetDepth())
                {
                }
            }
        }
    }
}
