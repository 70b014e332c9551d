using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// The two VML element objects that the list readers of VmlJsonReader.6 read one element with,
    /// as VmlDrawingJsonWriter writes them (WriteXml for ShapeEntry and for ShapeDefinition).
    /// </summary>
    internal partial class VmlJsonReader
    {
        /// <summary>One list element: { "eqn", "style", "c_" (child items), "n_" }.</summary>
        private static GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeEntry ReadShapeExtension(JsonReader a, UnknownValueHandler b)
        {
            return JsonObjectReader.ReadObject<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeEntry>(a, b, "SjsJsonAnonymousType204", (r, o, name) =>
            {
                switch (name)
                {
                    case "eqn": o.Hue = JsonObjectReader.ReadString(r); return true;
                    case "style": o.Saturation = JsonObjectReader.ReadString(r); return true;
                    case "c_": o.Shapes = ReadFormulaList(r, b); return true;
                    case "n_": o.Label = JsonObjectReader.ReadString(r); return true;
                }
                return false;
            });
        }

        /// <summary>
        /// One list element whose members ReadShapeProperties fills ("data", "gradientshapeok", ...).
        /// Null, after the handler skips it, when the value is not an object.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition ReadGroup(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }
            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsJsonAnonymousType207", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }
            var o = new GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition();
            int depth = a.Depth;
            if (!a.Read())
            {
                throw b.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadShapeProperties(a, o, b);
            if (a.Depth != depth)
            {
                throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return o;
        }
    }
}
