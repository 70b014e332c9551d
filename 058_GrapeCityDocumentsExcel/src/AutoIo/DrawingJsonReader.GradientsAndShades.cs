/*
 * Reads gradient stops, gradient stop lists, linear and path shade settings, relative rectangles,
 * blip fills, blips and a few effect and extension objects from a Json.NET token stream into
 * drawing model objects. Each Read method here follows the same entry steps: it accepts a reader
 * that has not started yet, sends non-object values to the UnknownValueHandler and returns null,
 * records the depth of StartObject, steps inside and hands over to a Load method. The Load method
 * walks property tokens until it meets EndObject. Known keys fill fixed members, either as text,
 * through shared helpers such as ReadPercentageValue, or by recursing into another Read method.
 * The nested readers and the outer loop therefore share one reader position, and the depth check
 * after each Load call confirms that the reader came back to the matching EndObject.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using GrapeCity.Documents.Excel.AutoIo;
    using GrapeCity.Documents.Excel.AutoIo.Drawing;
    using Newtonsoft.Json;
    using System;
    internal partial class DrawingJsonReader
    {

        /// <summary>
        /// Loads one gradient stop from the current object, where the reader is already on the
        /// first property or on EndObject. Each JSON key maps to a fixed member of the DataPoint.
        /// An explicit null clears that member, and the nested readers fill it otherwise.
        /// </summary>
        /// <summary>a:gs, one gradient stop: its position and colour, read by LoadGradientStopColor.</summary>
        internal static DataPoint ReadGradientStop(JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has not produced any token yet reports None, and one Read moves it to
            // the first token, so a freshly created reader can be passed in. The result of that
            // Read is not checked. An empty stream stays at None and falls into the StartObject
            // test below.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // Any value other than an object goes to the handler with the start-object marker and
            // yields null rather than an empty DataPoint. This includes an explicit JSON null, a
            // number and an array.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtGradientStop", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            DataPoint result = new DataPoint();
            // The depth is taken on the StartObject token. Json.NET gives an EndObject the same
            // depth as its StartObject. For a stop that is the value of a top-level key,
            // StartObject and EndObject are both at depth 1, while the stop's own properties sit
            // at depth 2.
            int depth = reader.Depth;
            // Stepping past StartObject puts the reader on the first PropertyName, or directly on
            // EndObject for {}, which is the position the Load loop expects. A stream that ends
            // right after the opening brace is reported as truncated.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            LoadGradientStopColor(reader, result, handler);
            // The loop returns on the first EndObject it sees. If a nested reader or the skip
            // handler stopped one token early, that EndObject belongs to an inner object and has a
            // different depth. The mismatch is raised here instead of letting the rest of the
            // document be read into the wrong object.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Fills the DataPoint in place and does no depth check of its own, relying on
        /// ReadGradientStop for that. Keys may come in any order and may repeat, and the last
        /// occurrence wins. For example, {"srgbClr":{...},"srgbClr":null} leaves Shadow null. Each
        /// colour key fills a separate member, so a stop that carries several colour forms keeps
        /// all of them.
        /// </summary>
        private static void LoadGradientStopColor(JsonReader reader, DataPoint target, UnknownValueHandler handler)
        {
            // A do-while examines the current token before reading, because the caller has already
            // stepped onto the first token inside the object; a plain while loop would skip the
            // first property. When the stream ends, Read returns false and the method returns
            // without throwing, leaving the caller's depth check to notice.
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // For a PropertyName token, reader.Value holds the key text. The string
                        // switch is case-sensitive, so "Pos" or "SRGBCLR" fall to the default
                        // branch and are skipped.
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "pos":
                                // Each key first moves to its value. A false Read means the input
                                // stopped right after the key, as in {"pos": at the end of the
                                // stream.
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // Null is handled here rather than in the nested reader, which
                                // would otherwise treat the null token as a non-object and pass it
                                // to SkipUnknownValue. The break leaves only the inner switch; the
                                // outer break then lets the token loop continue.
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Fill = null;
                                    break;
                                }
                                // ReadPercentageValue is entered on the value token. It must leave
                                // the reader on that value's last token, so that the loop's next
                                // Read lands on the following key or on EndObject.
                                target.Fill = ReadPercentageValue(reader, handler);
                                break;
                            case "scrgbClr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Border = null;
                                    break;
                                }
                                // Nested colour readers such as ReadScRgbColor are entered on
                                // their StartObject and return on its matching EndObject; the
                                // while condition then steps past it. A value that is not an
                                // object is dealt with inside those readers.
                                target.Border = ReadScRgbColor(reader, handler);
                                break;
                            case "srgbClr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Shadow = null;
                                    break;
                                }
                                target.Shadow = ReadSrgbColor(reader, handler);
                                break;
                            // The remaining colour keys repeat the same read, null check and
                            // nested call, each into its own member. Setting one of them never
                            // clears the others.
                            case "hslClr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Glow = null;
                                    break;
                                }
                                target.Glow = ReadHslColor(reader, handler);
                                break;
                            case "sysClr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Reflection = null;
                                    break;
                                }
                                target.Reflection = ReadSystemColor(reader, handler);
                                break;
                            case "schemeClr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Bevel = null;
                                    break;
                                }
                                target.Bevel = ReadSchemeColor(reader, handler);
                                break;
                            case "prstClr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.ThreeD = null;
                                    break;
                                }
                                target.ThreeD = ReadPresetColor(reader, handler);
                                break;
                            default:
                                // Any key not listed above, including a misspelt one, is passed
                                // with its type tag to SkipUnknownProperty while the reader is
                                // still on the PropertyName. The loop needs that call to consume
                                // the whole value. A value token left current would reach the
                                // default case on the next pass and throw.
                                handler.SkipUnknownProperty("SjsCtGradientStop", propertyName, reader);
                                break;
                        }
                        break;
                    // EndObject ends the stop. The reader is left on it so that ReadGradientStop
                    // can compare its depth with the saved one.
                    case JsonToken.EndObject:
                        return;
                    // Any other token in property position means the stream no longer lines up
                    // with the object structure, so parsing stops with an exception. Examples are
                    // a stray scalar left by a skip or a StartArray.
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Uses the same entry steps as ReadGradientStop to produce an OptionValue whose Text holds
        /// the cellRange string. A non-object value is skipped through the handler and yields null.
        /// </summary>
        private static OptionValue ReadExtCameraTool(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtExtCameraTool", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            OptionValue result = new OptionValue();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            LoadExtCameraTool(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Recognises a single key, cellRange, and skips every other key through the handler. An
        /// object such as {"cellRange":"A1:B2","x":1} keeps only the converted range text.
        /// </summary>
        private static void LoadExtCameraTool(JsonReader reader, OptionValue target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "cellRange")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Text = null;
                            }
                            else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                            {
                                handler.SkipUnknownValue("SjsCtExtCameraTool", propertyName, reader);
                            }
                            else
                            {
                                // Scalar tokens of any kind become text through Convert.ToString,
                                // so the JSON number 12 becomes "12" and true becomes "True". The
                                // text then passes through the shared ValueConverter instance
                                // parameterised with XmlEntityEscaper before it is stored.
                                target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtExtCameraTool", propertyName, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Mirrors ReadExtCameraTool for an OptionDetail. It uses the handler tag
        /// SjsCtExtCompatExt, and spid is the only recognised key.
        /// </summary>
        private static OptionDetail ReadExtCompatExt(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtExtCompatExt", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            OptionDetail result = new OptionDetail();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            LoadExtCompatExt(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        private static void LoadExtCompatExt(JsonReader reader, OptionDetail target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // spid is read like cellRange. A null clears Text, an object or array is
                        // skipped without changing Text, and any other scalar becomes converted
                        // text.
                        if (propertyName == "spid")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Text = null;
                            }
                            else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                            {
                                handler.SkipUnknownValue("SjsCtExtCompatExt", propertyName, reader);
                            }
                            else
                            {
                                target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtExtCompatExt", propertyName, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Builds a ContentBlock from a linear shade object. A non-object value returns null after
        /// the handler skips it, while {} returns a ContentBlock with nothing assigned.
        /// </summary>
        internal static ContentBlock ReadLinearShadeProperties(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtLinearShadeProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ContentBlock result = new ContentBlock();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            LoadLinearShadeProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Walks a linear shade object whose recognised keys are ang and scaled. Either may be
        /// absent, repeated or null, and the last occurrence decides the stored value.
        /// </summary>
        private static void LoadLinearShadeProperties(JsonReader reader, ContentBlock target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // ang goes through ReadIntegerValue into Color. Unlike the text keys,
                            // there is no object or array check here, so a value of the wrong
                            // shape is left to ReadIntegerValue.
                            case "ang":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Color = null;
                                }
                                else
                                {
                                    target.Color = ReadIntegerValue(reader, handler);
                                }
                                break;
                            // scaled is stored as text, not as a boolean. A JSON true becomes
                            // "True" through Convert.ToString and then passes through the
                            // XmlEntityEscaper converter.
                            case "scaled":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Text = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtLinearShadeProperties", propertyName, reader);
                                }
                                else
                                {
                                    target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtLinearShadeProperties", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Builds an ImageData from a path shade object, with the path text in Source and the
        /// fillToRect rectangle in Options.
        /// </summary>
        internal static ImageData ReadPathShadeProperties(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPathShadeProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ImageData result = new ImageData();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            LoadPathShadeProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        private static void LoadPathShadeProperties(JsonReader reader, ImageData target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // This case uses early breaks instead of else branches. Each break
                            // leaves only the inner switch, so control still reaches the outer
                            // break and the next Read.
                            case "path":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Source = null;
                                    break;
                                }
                                // An object or array for path is skipped and Source keeps its
                                // current value. A later scalar path key in the same object would
                                // still set it.
                                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtPathShadeProperties", propertyName, reader);
                                    break;
                                }
                                target.Source = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            case "fillToRect":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Options = null;
                                }
                                else
                                {
                                    // fillToRect is parsed by ReadRelativeRect, the same reader
                                    // used for fillRect and srcRect. All three therefore produce a
                                    // FormatOptions carrying the same four edge members.
                                    target.Options = ReadRelativeRect(reader, handler);
                                }
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtPathShadeProperties", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Wraps the gs entry of a gradient stop list in a ValueCollection2. Whatever
        /// ReadGradientStops consumes must end before this object's EndObject, or the depth check
        /// below throws.
        /// </summary>
        internal static ValueCollection2 ReadGradientStopList(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtGradientStopList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ValueCollection2 result = new ValueCollection2();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            LoadGradientStopList(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Walks the list object itself. The stops are not read here one by one: the whole gs value
        /// is handed to ReadGradientStops in a single call.
        /// </summary>
        private static void LoadGradientStopList(JsonReader reader, ValueCollection2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // gs is the only recognised key, and its value is passed as is to
                        // ReadGradientStops. An explicit null sets Items to null. A repeated gs
                        // replaces the earlier Items instead of adding to it.
                        if (propertyName == "gs")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Items = null;
                            }
                            else
                            {
                                target.Items = ReadGradientStops(reader, handler);
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtGradientStopList", propertyName, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Returns a new DecorationMarker for any object value. The presence of a grayscale entry
        /// is therefore kept even though nothing inside the object is stored.
        /// </summary>
        internal static DecorationMarker ReadGrayscaleEffect(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtGrayscaleEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            DecorationMarker result = new DecorationMarker();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            LoadGrayscaleEffect(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// No key is recognised here; each property goes to SkipUnknownProperty. The loop only
        /// walks to the matching EndObject so that the caller's depth check passes. An empty {}
        /// returns at once on EndObject.
        /// </summary>
        private static void LoadGrayscaleEffect(JsonReader reader, DecorationMarker target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        handler.SkipUnknownProperty("SjsCtGrayscaleEffect", propertyName, reader);
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Builds an EmphasisInfo from a luminance object whose bright and contrast values are read
        /// as percentages.
        /// </summary>
        internal static EmphasisInfo ReadLuminanceEffect(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtLuminanceEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            EmphasisInfo result = new EmphasisInfo();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            LoadLuminanceEffect(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        private static void LoadLuminanceEffect(JsonReader reader, EmphasisInfo target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // bright fills Bold and contrast fills Italic, each through
                            // ReadPercentageValue. A key that is absent leaves its member as the
                            // new EmphasisInfo had it.
                            case "bright":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Bold = null;
                                }
                                else
                                {
                                    target.Bold = ReadPercentageValue(reader, handler);
                                }
                                break;
                            case "contrast":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Italic = null;
                                }
                                else
                                {
                                    target.Italic = ReadPercentageValue(reader, handler);
                                }
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtLuminanceEffect", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Builds a LayoutOptions whose Options holds the fillRect rectangle.
        /// LoadBlipFillProperties reaches this reader through the stretch key.
        /// </summary>
        private static LayoutOptions ReadStretchInfoProperties(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtStretchInfoProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            LayoutOptions result = new LayoutOptions();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            LoadStretchInfoProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        private static void LoadStretchInfoProperties(JsonReader reader, LayoutOptions target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // fillRect is the single recognised key, and an explicit null clears
                        // Options. Any other value goes to ReadRelativeRect, which returns null
                        // for non-objects, so "fillRect":5 is skipped there and Options ends up
                        // null.
                        if (propertyName == "fillRect")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Options = null;
                            }
                            else
                            {
                                target.Options = ReadRelativeRect(reader, handler);
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtStretchInfoProperties", propertyName, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Shared rectangle reader used by the path shade, stretch and blip fill loaders. Each call
        /// creates a separate FormatOptions, so two rectangle keys never share one instance.
        /// </summary>
        internal static FormatOptions ReadRelativeRect(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtRelativeRect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            FormatOptions result = new FormatOptions();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            LoadRelativeRect(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Expects the reader on the first property of the rectangle or on its EndObject, as
        /// ReadRelativeRect leaves it, and returns on that EndObject.
        /// </summary>
        private static void LoadRelativeRect(JsonReader reader, FormatOptions target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // The keys l, t, r and b fill Body, Outline, Effects and Background
                        // respectively, each through ReadPercentageValue. Keys may come in any
                        // order. A rectangle with only l and r leaves Outline and Background
                        // untouched.
                        switch (propertyName)
                        {
                            case "l":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Body = null;
                                }
                                else
                                {
                                    target.Body = ReadPercentageValue(reader, handler);
                                }
                                break;
                            case "t":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Outline = null;
                                }
                                else
                                {
                                    target.Outline = ReadPercentageValue(reader, handler);
                                }
                                break;
                            case "r":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Effects = null;
                                }
                                else
                                {
                                    target.Effects = ReadPercentageValue(reader, handler);
                                }
                                break;
                            case "b":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Background = null;
                                }
                                else
                                {
                                    target.Background = ReadPercentageValue(reader, handler);
                                }
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtRelativeRect", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// As with the grayscale effect, nothing in a group fill object is stored. A non-object is
        /// skipped and yields null, and an object yields an empty PlaceholderMarker after all its
        /// properties are skipped.
        /// </summary>
        private static PlaceholderMarker ReadGroupFillProperties(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtGroupFillProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            PlaceholderMarker result = new PlaceholderMarker();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            LoadGroupFillProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Each property is skipped through the handler under the SjsCtGroupFillProperties tag. The
        /// loop only advances to the closing EndObject.
        /// </summary>
        private static void LoadGroupFillProperties(JsonReader reader, PlaceholderMarker target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        handler.SkipUnknownProperty("SjsCtGroupFillProperties", propertyName, reader);
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Builds a ShapeRun from a blip fill object, combining scalar keys with nested readers.
        /// Among them are ReadBlip for the image itself and ChartJsonReader.ReadTileInfoProperties,
        /// which belongs to another reader class but takes the same reader and handler.
        /// </summary>
        private static ShapeRun ReadBlipFillProperties(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtBlipFillProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ShapeRun result = new ShapeRun();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            LoadBlipFillProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// The six recognised keys fill six different members of the ShapeRun, so they do not
        /// interfere with one another. Repeating a key replaces the earlier value.
        /// </summary>
        private static void LoadBlipFillProperties(JsonReader reader, ShapeRun target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // dpi is read through ReadIntegerValue into Color, the same helper and
                            // member name that ang uses for a ContentBlock.
                            case "dpi":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Color = null;
                                }
                                else
                                {
                                    target.Color = ReadIntegerValue(reader, handler);
                                }
                                break;
                            // rotWithShape is kept as text: a JSON false arrives as "False" and a
                            // JSON string "1" stays "1", both after passing through the converter.
                            case "rotWithShape":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Text = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtBlipFillProperties", propertyName, reader);
                                }
                                else
                                {
                                    target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // The blip value is handed to ReadBlip, which returns a FontSettings
                            // that is stored in Style.
                            case "blip":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Style = null;
                                }
                                else
                                {
                                    target.Style = ReadBlip(reader, handler);
                                }
                                break;
                            case "srcRect":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Options = null;
                                }
                                else
                                {
                                    target.Options = ReadRelativeRect(reader, handler);
                                }
                                break;
                            // tile and stretch fill different members, Shape and Layout, so an
                            // object carrying both keeps both.
                            case "tile":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Shape = null;
                                }
                                else
                                {
                                    target.Shape = ChartJsonReader.ReadTileInfoProperties(reader, handler);
                                }
                                break;
                            case "stretch":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Layout = null;
                                }
                                else
                                {
                                    target.Layout = ReadStretchInfoProperties(reader, handler);
                                }
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtBlipFillProperties", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Entry point for a blip object. It performs the start-object, truncation and depth checks
        /// and leaves the walk over properties to LoadBlip.
        /// </summary>
        private static FontSettings ReadBlip(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtBlip", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            FontSettings result = new FontSettings();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            LoadBlip(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Unlike the other Load methods this one is internal, so it can also fill an existing
        /// FontSettings. Callers must first move the reader past StartObject and check the depth
        /// afterwards, as ReadBlip does. Called while the reader is still on StartObject, it
        /// throws, because that token is neither a property nor EndObject.
        /// </summary>
        internal static void LoadBlip(JsonReader reader, FontSettings target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // r_ is read with ReadInt32List into Sizes. The key is matched exactly
                            // as written, including the trailing underscore.
                            case "r_":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Sizes = null;
                                }
                                else
                                {
                                    target.Sizes = ReadInt32List(reader, handler);
                                }
                                break;
                            // r:embed and cstate are scalar keys stored as converted text in
                            // FamilyName and StyleName. The colon is part of the key string and
                            // must match exactly.
                            case "r:embed":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.FamilyName = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtBlip", propertyName, reader);
                                }
                                else
                                {
                                    target.FamilyName = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            case "cstate":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.StyleName = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtBlip", propertyName, reader);
                                }
                                else
                                {
                                    target.StyleName = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // The effect keys biLevel, duotone, grayscl and lum each go to their
                            // own reader and fill separate members, so a blip can carry several
                            // effects at once. For an object value, grayscl yields a non-null
                            // DecorationMarker even though that object's content is discarded.
                            case "biLevel":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Size = null;
                                }
                                else
                                {
                                    target.Size = ReadBiLevelEffect(reader, handler);
                                }
                                break;
                            case "duotone":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Spacing = null;
                                }
                                else
                                {
                                    target.Spacing = ReadDuotoneChoice(reader, handler);
                                }
                                break;
                            case "grayscl":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Decoration = null;
                                }
                                else
                                {
                                    target.Decoration = ReadGrayscaleEffect(reader, handler);
                                }
                                break;
                            case "lum":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Emphasis = null;
                                }
                                else
                                {
                                    target.Emphasis = ReadLuminanceEffect(reader, handler);
                                }
                                break;
                            // extLst is handed to ReadOfficeArtExtensionList and stored in Theme.
                            // An explicit null clears Theme, as with the other keys.
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Theme = null;
                                }
                                else
                                {
                                    target.Theme = ReadOfficeArtExtensionList(reader, handler);
                                }
                                break;
                            default:
                                // Unrecognised blip keys are skipped under the SjsCtBlip tag. The
                                // same tag is used above for object or array values of r:embed and
                                // cstate, but there it is passed together with the key name.
                                handler.SkipUnknownProperty("SjsCtBlip", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

    }
}
