/*
 * Turns a JSON token stream from Newtonsoft's JsonReader into an object tree of VML drawing parts,
 * one pair of static methods per JSON object kind. Each Read method checks that the reader is on a
 * StartObject, records the depth, steps inside, and hands off to its Fill or Populate method. That
 * method walks the property names until the matching EndObject, writes scalar values as strings
 * into the target's members, and calls another Read or list method for nested values. Every Read
 * method leaves the reader on the object's own EndObject, so the caller's next Read moves past it.
 * Property names that are not recognised, and values of unexpected shape, are passed to the
 * UnknownValueHandler, and structural errors become exceptions built by that handler.
 */
using GrapeCity.Documents.Excel.AutoIo.VmlDrawing;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class VmlJsonReader
    {
        /// <summary>
        /// Public entry point for a whole drawing. It accepts a reader that has not been read yet,
        /// or one already on the object's StartObject. It returns null when the current value is
        /// not an object, and a new VmlDrawingPart otherwise, with the reader left on that object's
        /// EndObject.
        /// </summary>
        public static GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart ReadVmlDrawing(JsonReader reader, UnknownValueHandler handler)
        {
            // A freshly created JsonReader reports None until its first Read, so one Read here
            // moves it onto the first token. That lets callers pass a new reader without priming
            // it.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // Any non-object value at this point, such as a string, number, array or null, goes to
            // the handler under the "SjsCtVmlDrawing" name with the start-object marker. No
            // partial object is built, and the caller receives null.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtVmlDrawing", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return (null);
            }
            GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart result = new GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart();
            // Depth is taken while the reader is still on StartObject. For a root object this is
            // 0, its properties sit at depth 1, and its EndObject is back at 0, so the check after
            // filling compares like with like.
            int startDepth = reader.Depth;
            // Moves from StartObject to the first property name, or straight to EndObject for
            // "{}". If there is no next token the input ended inside the object, so an exception
            // is thrown instead of returning a half-read part.
            if (!reader.Read())
            {
                throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
            }
            // The fill method expects the reader to already be on a property name or EndObject,
            // which is why the Read above must come first.
            VmlJsonReader.FillVmlDrawing(reader, result, handler);
            // If the fill loop stopped anywhere other than this object's own EndObject, the depth
            // differs, for example 1 instead of 0 when input ran out mid-object. The reader would
            // then be misplaced for the caller, so the method throws rather than returning.
            if (reader.Depth != startDepth)
            {
                throw (handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."));
            }
            // An empty object "{}" reaches here with every member left at its default, since the
            // fill loop returns on the first token.
            return result;
        }
        /// <summary>
        /// Reads the members of one drawing object into target until its EndObject. The reader must
        /// start on a property name or EndObject. Scalar values are written as strings, and the two
        /// nested values are delegated to other readers.
        /// </summary>
        private static void FillVmlDrawing(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart target, UnknownValueHandler handler)
        {
            // A do-while is used because the current token was already read by the caller. The
            // loop's Read then advances after each property has been handled, including past
            // nested objects, because the nested readers stop on their own EndObject.
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // On a PropertyName token, JsonReader.Value holds the name as a string, so
                        // the cast is exact here. The matching below is case-sensitive.
                        var propertyName = ((string)reader.Value);
                        switch (propertyName)
                        {
                            // "n_" fills Name. As with every member in this file, a later
                            // duplicate of the property overwrites an earlier one, except when the
                            // later value is skipped.
                            case "n_":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                // An explicit JSON null clears Name, replacing any value set by an
                                // earlier "n_".
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Name = null;
                                    break;
                                }
                                // Arrays and constructor calls cannot be flattened into one
                                // string, so they are given to the handler and Name keeps whatever
                                // it held before.
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartConstructor)
                                {
                                    handler.SkipUnknownValue("SjsCtVmlDrawing", propertyName, reader);
                                    break;
                                }
                                // Any other token is turned into text with Convert.ToString before
                                // going through the converter. An integer token 12 becomes "12",
                                // and a boolean true becomes "True".
                                target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            // "c_" fills Shapes. Unlike the scalar members there is no array check
                            // here, so any non-null value, array or not, is handed whole to
                            // ReadShapeElementList.
                            case "c_":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Shapes = null;
                                    break;
                                }
                                // The list reader is called while the reader is on the value's
                                // first token. The loop's Read then continues from wherever that
                                // reader stops.
                                target.Shapes = ReadShapeElementList(reader, handler);
                                break;
                            // "rels" fills Header from ReadRelationshipsDocument. Null clears it,
                            // and every other token goes to that reader unchecked.
                            case "rels":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Header = null;
                                }
                                else
                                {
                                    target.Header = ReadRelationshipsDocument(reader, handler);
                                }
                                break;
                            // Unrecognised names go to the handler while the reader is still on
                            // the property name. This lets the handler deal with the value that
                            // follows before the loop's next Read.
                            default:
                                handler.SkipUnknownProperty("", propertyName, reader);
                                break;
                        }
                        break;
                    // Reaching this object's EndObject ends the fill without reading further. The
                    // reader stays on it for the depth check in the caller.
                    case JsonToken.EndObject:
                        return;
                    // Inside an object only property names and EndObject are expected. Any other
                    // token, such as a JSON comment token, aborts loading with an exception.
                    default:
                        throw (handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."));
                }
            }
            while (reader.Read());
        }
        /// <summary>
        /// Reads a "SjsCtShapeLayout" object into a VmlPropertyGroup, following the same entry,
        /// depth and exit rules as ReadVmlDrawing. It returns null without building anything when
        /// the current value is not an object.
        /// </summary>
        private static VmlPropertyGroup ReadShapeLayout(JsonReader reader, UnknownValueHandler handler)
        {
            // Lets this reader also be called on an unprimed reader, though within this file it is
            // called only on a token already read.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtShapeLayout", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return (null);
            }
            // The group is created only after the StartObject check, so a skipped value never
            // yields an empty group.
            VmlPropertyGroup result = new VmlPropertyGroup();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
            }
            // On return from the fill, the reader should sit on this object's EndObject, at the
            // same depth as startDepth.
            FillShapeLayout(reader, result, handler);
            if (reader.Depth != startDepth)
            {
                throw (handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."));
            }
            return result;
        }
        /// <summary>
        /// Reads members of a shape layout object: "n_" and "v:ext" become the Name and Value
        /// strings, and "c_" becomes Properties through ReadIdMapList.
        /// </summary>
        private static void FillShapeLayout(JsonReader reader, VmlPropertyGroup target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = ((string)reader.Value);
                        switch (propertyName)
                        {
                            case "n_":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Name = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartConstructor)
                                {
                                    handler.SkipUnknownValue("SjsCtShapeLayout", propertyName, reader);
                                    break;
                                }
                                target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            // "v:ext" is matched as a literal name including the colon, so a
                            // property spelled "ext" or "v:Ext" falls through to the default
                            // branch.
                            case "v:ext":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                // A JSON null clears Value rather than leaving the earlier one in
                                // place.
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Value = null;
                                    break;
                                }
                                // An array or constructor for "v:ext" is skipped under the
                                // "SjsCtShapeLayout" name, and Value stays as it was.
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartConstructor)
                                {
                                    handler.SkipUnknownValue("SjsCtShapeLayout", propertyName, reader);
                                    break;
                                }
                                // Number and boolean tokens are accepted and stored as their
                                // string form, for example 2 becomes "2".
                                target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            // "c_" delegates to ReadIdMapList for any non-null value. Null clears
                            // Properties.
                            case "c_":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Properties = null;
                                }
                                else
                                {
                                    target.Properties = ReadIdMapList(reader, handler);
                                }
                                break;
                            // Unknown names reported from this object use the same empty first
                            // argument as the other fill methods in this file.
                            default:
                                handler.SkipUnknownProperty("", propertyName, reader);
                                break;
                        }
                        break;
                    // Returns with the reader on EndObject, which ReadShapeLayout then checks
                    // against startDepth.
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw (handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."));
                }
            }
            while (reader.Read());
        }
        /// <summary>
        /// Reads a "SjsCtIdMap" object into a VmlProperty, or returns null after skipping a
        /// non-object value. On success the reader is left on the object's EndObject.
        /// </summary>
        private static VmlProperty ReadIdMap(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtIdMap", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return (null);
            }
            // A new VmlProperty is built per call, so members missing from the JSON stay at the
            // type's defaults.
            VmlProperty result = new VmlProperty();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
            }
            // Requires the reader to have moved past StartObject already, which the Read just
            // above guarantees.
            FillIdMap(reader, result, handler);
            // For a map nested two levels below the root, StartObject and EndObject both report
            // the same depth, so any mismatch means the fill stopped early.
            if (reader.Depth != startDepth)
            {
                throw (handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."));
            }
            return result;
        }
        /// <summary>
        /// Maps the members of an id map object: "n_" to Key, "v:ext" to Value and "data" to Unit,
        /// each as a converted string.
        /// </summary>
        private static void FillIdMap(JsonReader reader, VmlProperty target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = ((string)reader.Value);
                        switch (propertyName)
                        {
                            // "n_" fills Key. Null clears it, and arrays or constructors are
                            // skipped with Key unchanged.
                            case "n_":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Key = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartConstructor)
                                {
                                    handler.SkipUnknownValue("SjsCtIdMap", propertyName, reader);
                                    break;
                                }
                                target.Key = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            // "v:ext" fills Value under the same null and skip rules as Key.
                            case "v:ext":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Value = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartConstructor)
                                {
                                    handler.SkipUnknownValue("SjsCtIdMap", propertyName, reader);
                                    break;
                                }
                                target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            // "data" fills Unit. The if/else-if form has the same effect as the
                            // break-based form used for the other members: null clears Unit,
                            // arrays and constructors are skipped, and anything else is stored.
                            case "data":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Unit = null;
                                }
                                else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartConstructor)
                                {
                                    handler.SkipUnknownValue("SjsCtIdMap", propertyName, reader);
                                }
                                else
                                {
                                    // A float token such as 1.5 becomes text through
                                    // Convert.ToString, which uses the current culture, so the
                                    // decimal separator can differ between machines.
                                    target.Unit = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // Any name other than the three above is passed to SkipUnknownProperty
                            // and changes nothing on target.
                            default:
                                handler.SkipUnknownProperty("", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw (handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."));
                }
            }
            while (reader.Read());
        }
        /// <summary>
        /// Reads a "SjsCtShapeType" object into a VmlFill under the same contract as the other Read
        /// methods. It returns null when the value is not an object.
        /// </summary>
        private static VmlFill ReadShapeType(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtShapeType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return (null);
            }
            // The target is a VmlFill, and each JSON name below is written to a VmlFill member as
            // the code maps it.
            VmlFill result = new VmlFill();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
            }
            // Leaves the reader on EndObject for the following depth comparison.
            FillShapeType(reader, result, handler);
            if (reader.Depth != startDepth)
            {
                throw (handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."));
            }
            return result;
        }
        /// <summary>
        /// Maps six names onto VmlFill: "n_" to Color, "id" to Opacity, "coordsize" to Style,
        /// "o:spt" to Weight, "path" to Dash, and "c_" to Stops via ReadEgShapeElementList. Every
        /// other name goes to the handler.
        /// </summary>
        private static void FillShapeType(JsonReader reader, VmlFill target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = ((string)reader.Value);
                        switch (propertyName)
                        {
                            // "n_" fills Color. Null clears it, and an array or constructor is
                            // skipped under "SjsCtShapeType".
                            case "n_":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Color = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartConstructor)
                                {
                                    handler.SkipUnknownValue("SjsCtShapeType", propertyName, reader);
                                    break;
                                }
                                target.Color = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            // "id" is stored in Opacity as a string. A numeric id such as 7 is
                            // kept as the text "7", not as a number.
                            case "id":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Opacity = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartConstructor)
                                {
                                    handler.SkipUnknownValue("SjsCtShapeType", propertyName, reader);
                                    break;
                                }
                                target.Opacity = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            // "coordsize" is stored in Style. Null clears it, and arrays or
                            // constructors leave it unchanged.
                            case "coordsize":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Style = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartConstructor)
                                {
                                    handler.SkipUnknownValue("SjsCtShapeType", propertyName, reader);
                                    break;
                                }
                                target.Style = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            // "o:spt" is stored in Weight, matched with the colon as part of the
                            // name.
                            case "o:spt":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Weight = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartConstructor)
                                {
                                    handler.SkipUnknownValue("SjsCtShapeType", propertyName, reader);
                                    break;
                                }
                                target.Weight = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            // "path" is stored in Dash as a single string, so a structured array
                            // value is skipped rather than joined.
                            case "path":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Dash = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartConstructor)
                                {
                                    handler.SkipUnknownValue("SjsCtShapeType", propertyName, reader);
                                    break;
                                }
                                target.Dash = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            // "c_" fills Stops from ReadEgShapeElementList. Every non-null token,
                            // including a bare scalar, is handed to that reader without a local
                            // check.
                            case "c_":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Stops = null;
                                }
                                else
                                {
                                    target.Stops = ReadEgShapeElementList(reader, handler);
                                }
                                break;
                            default:
                                handler.SkipUnknownProperty("", propertyName, reader);
                                break;
                        }
                        break;
                    // Stops at this object's EndObject and leaves the advance past it to the
                    // caller.
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw (handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."));
                }
            }
            while (reader.Read());
        }
        /// <summary>
        /// Reads a "SjsCtPath" object into a VmlLock, or returns null after skipping a non-object
        /// value. On success the reader ends on the object's EndObject.
        /// </summary>
        private static VmlLock ReadPath(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPath", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return (null);
            }
            // Each call produces a new VmlLock, so values from one path object never carry over
            // into the next.
            VmlLock result = new VmlLock();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
            }
            // FillPath must consume every member, because a stop at any other depth is turned into
            // an exception just below.
            FillPath(reader, result, handler);
            if (reader.Depth != startDepth)
            {
                throw (handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."));
            }
            return result;
        }
        /// <summary>
        /// Maps "n_" to Target, "gradientshapeok" to Enabled and "o:connecttype" to Mode, all as
        /// strings. The object has no nested values.
        /// </summary>
        private static void FillPath(JsonReader reader, VmlLock target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = ((string)reader.Value);
                        switch (propertyName)
                        {
                            case "n_":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Target = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartConstructor)
                                {
                                    handler.SkipUnknownValue("SjsCtPath", propertyName, reader);
                                    break;
                                }
                                target.Target = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            // "gradientshapeok" is stored as text, not parsed, so a JSON boolean
                            // true becomes "True" and the string "t" stays "t".
                            case "gradientshapeok":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Enabled = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartConstructor)
                                {
                                    handler.SkipUnknownValue("SjsCtPath", propertyName, reader);
                                    break;
                                }
                                target.Enabled = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            // "o:connecttype" fills Mode. Null clears it, arrays and constructors
                            // are skipped, and any other scalar is converted and stored.
                            case "o:connecttype":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Mode = null;
                                }
                                else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartConstructor)
                                {
                                    handler.SkipUnknownValue("SjsCtPath", propertyName, reader);
                                }
                                else
                                {
                                    target.Mode = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // Property names that only differ in case, such as "N_", are not
                            // matched and are reported here.
                            default:
                                handler.SkipUnknownProperty("", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw (handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."));
                }
            }
            while (reader.Read());
        }
        /// <summary>
        /// Reads a "SjsCtFormulas" object into a VmlPath, or returns null after skipping a
        /// non-object value. On success the reader is left on the object's EndObject.
        /// </summary>
        private static VmlPath ReadFormulas(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtFormulas", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return (null);
            }
            // The result is built only once the StartObject check passes. An input of "[]"
            // therefore yields null and not an empty VmlPath.
            VmlPath result = new VmlPath();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
            }
            // Returns with the reader on this object's EndObject if the members were well formed.
            FillFormulas(reader, result, handler);
            if (reader.Depth != startDepth)
            {
                throw (handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."));
            }
            return result;
        }
        /// <summary>
        /// Maps "n_" to Title as a string and "c_" to Segments through ReadShapeFormulaList.
        /// Unknown names go to the handler.
        /// </summary>
        private static void FillFormulas(JsonReader reader, VmlPath target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = ((string)reader.Value);
                        switch (propertyName)
                        {
                            // "n_" fills Title. Null clears it, and an array or constructor is
                            // skipped under "SjsCtFormulas".
                            case "n_":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Title = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartConstructor)
                                {
                                    handler.SkipUnknownValue("SjsCtFormulas", propertyName, reader);
                                    break;
                                }
                                target.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            // "c_" fills Segments. Null clears any earlier list, and any other
                            // token is passed straight to ReadShapeFormulaList.
                            case "c_":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Segments = null;
                                }
                                else
                                {
                                    target.Segments = ReadShapeFormulaList(reader, handler);
                                }
                                break;
                            default:
                                handler.SkipUnknownProperty("", propertyName, reader);
                                break;
                        }
                        break;
                    // Ends on EndObject so that ReadFormulas' depth check sees the starting depth
                    // again.
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw (handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."));
                }
            }
            while (reader.Read());
        }
        /// <summary>
        /// Reads one "SjsCtF" object into a VmlPathSegment, or returns null after skipping a
        /// non-object value. The reader then rests on the object's EndObject, ready for the caller
        /// to advance.
        /// </summary>
        private static VmlPathSegment ReadFormula(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtF", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return (null);
            }
            // Members absent from the JSON are left at VmlPathSegment's defaults.
            VmlPathSegment result = new VmlPathSegment();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
            }
            // An immediate EndObject, from "{}", makes the fill return at once with nothing set.
            FillFormula(reader, result, handler);
            if (reader.Depth != startDepth)
            {
                throw (handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."));
            }
            return result;
        }
        /// <summary>
        /// Maps "n_" to Command and "eqn" to Data, both as converted strings. It has no nested
        /// readers.
        /// </summary>
        private static void FillFormula(JsonReader reader, VmlPathSegment target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = ((string)reader.Value);
                        switch (propertyName)
                        {
                            // "n_" fills Command. Null clears it, and arrays or constructors leave
                            // it unchanged.
                            case "n_":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Command = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartConstructor)
                                {
                                    handler.SkipUnknownValue("SjsCtF", propertyName, reader);
                                    break;
                                }
                                target.Command = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            // "eqn" is kept whole as one string in Data. Null clears Data, and an
                            // array or constructor is skipped under "SjsCtF".
                            case "eqn":
                                if (!reader.Read())
                                {
                                    throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Data = null;
                                }
                                else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartConstructor)
                                {
                                    handler.SkipUnknownValue("SjsCtF", propertyName, reader);
                                }
                                else
                                {
                                    target.Data = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // Anything else in a formula object is handed to SkipUnknownProperty
                            // while the reader is on its name.
                            default:
                                handler.SkipUnknownProperty("", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw (handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."));
                }
            }
            while (reader.Read());
        }
        /// <summary>
        /// Reads a "SjsCtFill" object into a VmlShapeProperties, or returns null after skipping a
        /// non-object value. The member mapping is done by PopulateFill, not a Fill method.
        /// </summary>
        private static VmlShapeProperties ReadFill(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtFill", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return (null);
            }
            // The instance is created only after the StartObject check, so non-object input never
            // yields an empty VmlShapeProperties.
            VmlShapeProperties result = new VmlShapeProperties();
            int startDepth = reader.Depth;
            // If input ends right after the opening brace, this throws the truncation error before
            // PopulateFill is reached.
            if (!reader.Read())
            {
                throw (handler.CreateException("Error reading from JsonReader. File was truncated."));
            }
            // PopulateFill receives the reader on the first property name or EndObject, and must
            // stop on this object's EndObject to pass the check below.
            PopulateFill(reader, result, handler);
            if (reader.Depth != startDepth)
            {
                throw (handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."));
            }
            // Returned with the reader on EndObject, matching every other Read method in this
            // file.
            return result;
        }
    }
}
