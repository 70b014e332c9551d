using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleJsonReader2
    {
        /// <summary>
        /// Reads the worksheet styles part (CT_Worksheet): {"lossless": {"defaultStyle": ...}}, the
        /// shape StyleJsonWriter.WriteWorksheetStyleSet writes. A value that is not an object is
        /// skipped and gives null; unknown keys go to the handler.
        /// </summary>
        public static WorksheetStyles.StyleSheetHolder ReadWorksheet(JsonReader reader, UnknownValueHandler handler)
        {
            var result = new WorksheetStyles.StyleSheetHolder();
            return ReadObject(reader, handler, "SjsWorksheet", result, name =>
            {
                if (name != "lossless")
                    return false;
                result.Styles = reader.TokenType == JsonToken.Null ? null : ReadStyleSet(reader, handler);
                return true;
            });
        }

        private static WorksheetStyles.StyleSet ReadStyleSet(JsonReader reader, UnknownValueHandler handler)
        {
            var result = new WorksheetStyles.StyleSet();
            return ReadObject(reader, handler, "SjsCtLossless", result, name =>
            {
                if (name != "defaultStyle")
                    return false;
                result.Format = reader.TokenType == JsonToken.Null ? null : ReadDefaultStyleOrBoolean(reader, handler);
                return true;
            });
        }

        /// <summary>
        /// The object loop of the two readers above: readMember is called on each member's value
        /// and returns false for a key it does not know. The reader ends on the object's EndObject.
        /// </summary>
        private static T ReadObject<T>(JsonReader reader, UnknownValueHandler handler, string typeName, T result, System.Func<string, bool> readMember) where T : class
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue(typeName, UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            int depth = reader.Depth;
            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                string name = (string)reader.Value;
                if (!reader.Read())
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (!readMember(name))
                    handler.SkipUnknownProperty(typeName, name, reader);
            }
            if (reader.TokenType != JsonToken.EndObject || reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
    }
}
