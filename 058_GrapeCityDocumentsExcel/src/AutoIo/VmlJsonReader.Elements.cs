using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// The VML element objects that the list readers of VmlJsonReader.Lists read one element with, and
    /// the shape type element's members, as VmlDrawingJsonWriter writes them (WriteXml for
    /// ShapeEntry, ShapeDefinition and ShapeOptions).
    /// </summary>
    internal partial class VmlJsonReader
    {
        /// <summary>One list element: { "eqn", "style", "c_" (child items), "n_" }.</summary>
        private static GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeEntry ReadShapeExtension(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeEntry>(reader, handler, "SjsJsonAnonymousType204", (r, o, name) =>
            {
                switch (name)
                {
                    case "eqn": o.Hue = JsonObjectReader.ReadString(r); return true;
                    case "style": o.Saturation = JsonObjectReader.ReadString(r); return true;
                    case "c_": o.Shapes = ReadFormulaList(r, handler); return true;
                    case "n_": o.Label = JsonObjectReader.ReadString(r); return true;
                }
                return false;
            });
        }

        /// <summary>
        /// One list element whose members ReadShapeProperties fills ("data", "gradientshapeok", ...).
        /// Null, after the handler skips it, when the value is not an object.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition ReadGroup(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType207", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var o = new GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadShapeProperties(reader, o, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return o;
        }

        /// <summary>
        /// The members of a shape type element (VmlDrawingJsonWriter.WriteXml(ShapeOptions)): "v:ext",
        /// "coordsize", "o:spt", "path", "type", "style", "fillcolor", "filled", "strokecolor",
        /// "strokeweight", "stroked", "o:insetmode", "o:spid", "id", "n_" as text and "c_" (the child
        /// elements). Starts on the first property name, ends on the EndObject.
        /// </summary>
        private static void PopulateShape(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeOptions o, UnknownValueHandler handler)
        {
            JsonObjectReader.PopulateObject(reader, handler, "SjsJsonAnonymousType6", o, (r, target, name) =>
            {
                if (name == "c_")
                {
                    target.ShapeDefinitions = ReadOptionList(r, handler);
                    return true;
                }
                if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
                    return false;
                string text = JsonObjectReader.ReadString(r);
                switch (name)
                {
                    case "v:ext": target.FillColor = text; return true;
                    case "coordsize": target.LineWeight = text; return true;
                    case "o:spt": target.LineColor = text; return true;
                    case "path": target.LineStyle = text; return true;
                    case "type": target.Title = text; return true;
                    case "style": target.Subtitle = text; return true;
                    case "fillcolor": target.Author = text; return true;
                    case "filled": target.Comments = text; return true;
                    case "strokecolor": target.Keywords = text; return true;
                    case "strokeweight": target.Category = text; return true;
                    case "stroked": target.Company = text; return true;
                    case "o:insetmode": target.Manager = text; return true;
                    case "o:spid": target.Created = text; return true;
                    case "id": target.Alias = text; return true;
                    case "n_": target.Description = text; return true;
                }
                return false;
            });
        }
    }
}
