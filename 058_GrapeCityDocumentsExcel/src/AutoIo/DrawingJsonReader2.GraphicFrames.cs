/*
 * Reads JSON descriptions of graphic frames and connectors into drawing model objects, as part of
 * DrawingJsonReader2. A frame's graphic data may hold a chart reference or a slicer name. Each
 * JSON object kind has a Read* entry method that checks for a StartObject, creates the target,
 * advances one token and calls the matching Populate* method. That method loops over the object's
 * properties until its EndObject, and it calls other Read* methods for nested objects, so the
 * whole tree is consumed by recursion on one forward-only reader. Each Read* must leave the reader
 * on its own closing EndObject so that the caller's loop can step past it. Scalar values become
 * strings through ValueConverter with XmlEntityEscaper, and unrecognized properties and misplaced
 * values go to the UnknownValueHandler, which also builds the exceptions thrown for truncated or
 * out-of-place input.
 */
using System;
using Microsoft.Extensions.Logging.Abstractions;
using System.Linq;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class DrawingJsonReader2
    {
        /// <summary>
        /// Parses one graphic-frame JSON object into a new ShapeContent, or returns null when the
        /// current token does not start an object. The reader must be either unstarted or on the
        /// object's StartObject. On success the method returns with the reader on the matching
        /// EndObject, so the caller's own Read moves to the next sibling. The other Read* methods
        /// in this file follow the same steps with a different target type and handler name.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContent ReadGraphicFrame(JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has produced no token yet is advanced once, so top-level and nested
            // use behave alike. The result of Read is not checked here, so empty input falls into
            // the non-object branch below.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // A token that does not start an object, such as a string or a number, is passed to
            // the handler with the StartObject marker, and the caller gets null. The Populate
            // methods here assign that null directly, so the member ends up null, the same as for
            // an explicit JSON null.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtGraphicalObjectFrame", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContent result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContent();
            // Depth is recorded while the reader still sits on StartObject. Newtonsoft reports the
            // same depth for the matching EndObject, so the comparison after population tells
            // whether the loop stopped on this object's own closing brace.
            int depth = reader.Depth;
            // Steps from StartObject onto the first property name, or straight onto EndObject for
            // an empty object. With {} the populate loop returns at once, and the caller gets a
            // ShapeContent holding only its constructed values.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // Fills result in place. If an exception escapes, the partly filled object is never
            // returned.
            PopulateGraphicFrame(reader, result, handler);
            // Guards against the populate loop ending somewhere other than this object's
            // EndObject. One such case is Read returning false before the closing brace, which
            // ends the loop without the EndObject return.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Walks the properties of a graphic-frame object, starting on the first token after
        /// StartObject and returning on its EndObject. Recognized keys fill ShapeContent members:
        /// macro goes to Name, fPublished to Label, nvGraphicFramePr to Geometry, xfrm to
        /// ColorInfo, graphic to Effects and lossless to Attributes. A key that appears twice is
        /// assigned twice, so the last occurrence wins.
        /// </summary>
        private static void PopulateGraphicFrame(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContent target, UnknownValueHandler handler)
        {
            // A do-while is used because the reader already sits on a token when this method is
            // called. Calling Read before the first test would skip the first property.
            do
            {
                switch (reader.TokenType)
                {
                    // Only property names and the closing EndObject are valid at this level. Each
                    // value branch consumes its own value token, or a whole nested object, before
                    // the loop's Read moves on.
                    case JsonToken.PropertyName:
                        string propertyName = (string)(reader.Value);
                        switch (propertyName)
                        {
                            // String-valued keys share one pattern. Read moves onto the value; a
                            // JSON null stores null; an object or array is skipped through the
                            // handler; any other scalar is converted to text and escaped.
                            case @"macro":
                                // A property name with nothing after it means the input ended in
                                // the middle of a property, so the handler's exception is thrown.
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // An explicit null is stored. This differs from a missing key:
                                // when macro is absent, Name keeps whatever the new ShapeContent
                                // was constructed with.
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Name = null;
                                }
                                else
                                {
                                    // A nested structure where a scalar is expected is not turned
                                    // into text. It is passed to SkipUnknownValue together with
                                    // the property name, and Name is not assigned.
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtGraphicalObjectFrame", propertyName, reader);
                                    }
                                    else
                                    {
                                        // Convert.ToString turns any scalar token into text, so
                                        // the JSON values "x", 5 and true become "x", "5" and
                                        // "True". The text then goes through the XmlEntityEscaper
                                        // converter before it is stored.
                                        target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // Follows the same pattern as macro, targeting Label. For example,
                            // "fPublished": false reaches the converter as the string "False".
                            case @"fPublished":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Label = null;
                                }
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtGraphicalObjectFrame", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // Object-valued keys share a second pattern. A JSON null clears the
                            // member, and anything else goes to the nested Read* method, which
                            // skips the value and returns null when it is not an object.
                            case @"nvGraphicFramePr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Geometry = null;
                                }
                                else
                                {
                                    // ReadGraphicFrameNonVisual returns with the reader on the
                                    // nested object's EndObject. The loop's next Read therefore
                                    // lands on the token after it: a sibling property or this
                                    // frame's EndObject.
                                    target.Geometry = ReadGraphicFrameNonVisual(reader, handler);
                                }
                                break;
                            // The xfrm value is parsed by ReadTransform2d and stored in ColorInfo.
                            case @"xfrm":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.ColorInfo = null;
                                }
                                else
                                {
                                    target.ColorInfo = ReadTransform2d(reader, handler);
                                }
                                break;
                            // The graphic object is parsed by ReadGraphicObject, whose graphicData
                            // may carry a chart reference or a slicer. The result is stored in
                            // Effects.
                            case @"graphic":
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
                                    target.Effects = ReadGraphicObject(reader, handler);
                                }
                                break;
                            // lossless data is read with ReadLosslessDrawingElement.
                            // PopulateConnector uses the same reader for its own lossless key.
                            case @"lossless":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Attributes = null;
                                }
                                else
                                {
                                    target.Attributes = ReadLosslessDrawingElement(reader, handler);
                                }
                                break;
                            // Any key not listed above goes to SkipUnknownProperty under the
                            // frame's handler name, so the value is consumed without failing the
                            // whole read.
                            default:
                                handler.SkipUnknownProperty("SjsCtGraphicalObjectFrame", propertyName, reader);
                            break;
                        }
                    break;
                    // EndObject ends this object. Returning here, and not through the loop
                    // condition, keeps the reader on the closing token that ReadGraphicFrame
                    // checks against its saved depth.
                    case JsonToken.EndObject:
                        return;
                    // Any other token type at property level means the token stream does not match
                    // the expected layout, so the handler's exception is thrown.
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Parses the non-visual part of a graphic frame into a ShapeGeometry2 with the same entry
        /// steps as ReadGraphicFrame. It advances an unstarted reader, returns null for a
        /// non-object, records the depth, reads one token, populates the result and checks the
        /// depth on return.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeGeometry2 ReadGraphicFrameNonVisual(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtGraphicalObjectFrameNonVisual", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeGeometry2 result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeGeometry2();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // On return the reader must be on this object's EndObject, because
            // PopulateGraphicFrame calls Read from there to reach the frame's next property.
            PopulateGraphicFrameNonVisual(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Recognizes two keys: cNvPr, read by ReadNonVisualDrawingProps into Bounds, and
        /// cNvGraphicFramePr, read by ReadNonVisualGraphicFrameProperties into Path. Every other
        /// key is skipped under the SjsCtGraphicalObjectFrameNonVisual name.
        /// </summary>
        private static void PopulateGraphicFrameNonVisual(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeGeometry2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)(reader.Value);
                        switch (propertyName)
                        {
                            // cNvPr uses the same nested reader as the connector's non-visual
                            // block, so frames and connectors share one parser for Bounds.
                            case @"cNvPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Bounds = null;
                                }
                                else
                                {
                                    target.Bounds = ReadNonVisualDrawingProps(reader, handler);
                                }
                                break;
                            // A JSON null clears Path. An object descends one more level, into the
                            // frame's lock settings and extension list.
                            case @"cNvGraphicFramePr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Path = null;
                                }
                                else
                                {
                                    target.Path = ReadNonVisualGraphicFrameProperties(reader, handler);
                                }
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtGraphicalObjectFrameNonVisual", propertyName, reader);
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
        /// Builds a GeometryPath from the non-visual graphic-frame properties object. The entry
        /// checks and the depth comparison match those in ReadGraphicFrame.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.GeometryPath ReadNonVisualGraphicFrameProperties(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtNonVisualGraphicFrameProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.GeometryPath result = new GrapeCity.Documents.Excel.AutoIo.Drawing.GeometryPath();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateNonVisualGraphicFrameProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Recognizes two keys, graphicFrameLocks into PathData and extLst into Gradient, both as
        /// nested objects. For example, {"graphicFrameLocks":{"noGrp":"1"}} gives a GeometryPath
        /// whose PathData has Start set to the converted "1", with Gradient left untouched.
        /// </summary>
        private static void PopulateNonVisualGraphicFrameProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.GeometryPath target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)(reader.Value);
                        switch (propertyName)
                        {
                            // The locks object is parsed by ReadGraphicFrameLocks, which returns
                            // null for a non-object value. A string here therefore also leaves
                            // PathData null.
                            case @"graphicFrameLocks":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.PathData = null;
                                }
                                else
                                {
                                    target.PathData = ReadGraphicFrameLocks(reader, handler);
                                }
                                break;
                            // extLst is read by ReadOfficeArtExtensionList, the same reader that
                            // the lock objects of frames and connectors use.
                            case @"extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Gradient = null;
                                }
                                else
                                {
                                    target.Gradient = ReadOfficeArtExtensionList(reader, handler);
                                }
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtNonVisualGraphicFrameProperties", propertyName, reader);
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
        /// Reads the graphic-frame locking object into PathProperties with the standard entry
        /// steps. The result holds six lock keys as escaped strings plus an extension list.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.PathProperties ReadGraphicFrameLocks(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtGraphicalObjectFrameLocking", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.PathProperties result = new GrapeCity.Documents.Excel.AutoIo.Drawing.PathProperties();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateGraphicFrameLocks(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Maps lock keys to PathProperties members: noGrp to Start, noDrilldown to End, noSelect
        /// to Step, noChangeAspect to Stop, noMove to Offset, noResize to Scale, and extLst to
        /// Fill. The lock keys are stored as text, not as bool. For
        /// {"noMove":true,"noResize":null}, Offset receives the converted "True" and Scale becomes
        /// null, while the other members keep their constructed values.
        /// </summary>
        private static void PopulateGraphicFrameLocks(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.PathProperties target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)(reader.Value);
                        switch (propertyName)
                        {
                            // Each lock key follows the scalar pattern: Read onto the value, store
                            // null for a JSON null, skip objects and arrays, and otherwise convert
                            // to text and escape.
                            case @"noGrp":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Start = null;
                                }
                                else
                                {
                                    // An object or array under a lock key is consumed by the
                                    // handler together with that key's name, and Start is not
                                    // assigned.
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtGraphicalObjectFrameLocking", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Start = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            case @"noDrilldown":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.End = null;
                                }
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtGraphicalObjectFrameLocking", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.End = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            case @"noSelect":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Step = null;
                                }
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtGraphicalObjectFrameLocking", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Step = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // noChangeAspect is stored in Stop, with the same conversion as the
                            // other lock keys.
                            case @"noChangeAspect":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Stop = null;
                                }
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtGraphicalObjectFrameLocking", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Stop = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            case @"noMove":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Offset = null;
                                }
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtGraphicalObjectFrameLocking", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Offset = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            case @"noResize":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Scale = null;
                                }
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtGraphicalObjectFrameLocking", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Scale = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // Unlike the lock keys, extLst is an object, so it goes through
                            // ReadOfficeArtExtensionList into Fill.
                            case @"extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Fill = null;
                                }
                                else
                                {
                                    target.Fill = ReadOfficeArtExtensionList(reader, handler);
                                }
                                break;

                            // Unrecognized lock keys are skipped under the locking handler name.
                            default:
                                handler.SkipUnknownProperty("SjsCtGraphicalObjectFrameLocking", propertyName, reader);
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
        /// Parses the graphic-object wrapper into ShapeEffects. Its only recognized key,
        /// graphicData, holds the chart or slicer payload.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeEffects ReadGraphicObject(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtGraphicalObject", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeEffects result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeEffects();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateGraphicObject(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Accepts a single key, graphicData, so an if/else takes the place of the switch used
        /// elsewhere, and every other key is skipped. The loop shape and the return on EndObject
        /// match the other Populate methods.
        /// </summary>
        private static void PopulateGraphicObject(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeEffects target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)(reader.Value);
                        // C# string equality is ordinal, so a key spelled "GraphicData" would not
                        // match and would be skipped as unknown. The switch statements in this
                        // file compare keys the same way.
                        if (propertyName == @"graphicData")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Settings = null;
                            }
                            else
                            {
                                // ReadGraphicObjectData leaves the reader on the graphic-data
                                // EndObject, so this loop's Read continues with the wrapper's next
                                // token.
                                target.Settings = ReadGraphicObjectData(reader, handler);
                            }
                        }
                        else
                        {
                            // Unknown keys beside graphicData are passed to SkipUnknownProperty
                            // and do not affect Settings.
                            handler.SkipUnknownProperty("SjsCtGraphicalObject", propertyName, reader);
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
        /// Reads a relationship-reference object, which has a single r:id key, into a ColorName.
        /// PopulateGraphicObjectData uses it for the chart key.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ColorName ReadRelationshipReference(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsByRefRId", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.ColorName result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ColorName();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateRelationshipReference(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Reads only the key "r:id", where the colon is part of the JSON property name. Its value
        /// becomes ColorName.Value after conversion to text and escaping.
        /// </summary>
        private static void PopulateRelationshipReference(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ColorName target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)(reader.Value);
                        // The match covers the full name including the prefix, so a plain "id" key
                        // falls to the unknown branch.
                        if (propertyName == @"r:id")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Value = null;
                            }
                            else
                            {
                                // A structured value under r:id is skipped, and Value is not
                                // assigned.
                                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsByRefRId", propertyName, reader);
                                }
                                else
                                {
                                    // A numeric id such as 7 is stored as the string "7", because
                                    // Convert.ToString formats the scalar before the escaping
                                    // converter runs.
                                    target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                            }
                        }
                        else
                        {
                            // Other keys are consumed by SkipUnknownProperty under the SjsByRefRId
                            // name.
                            handler.SkipUnknownProperty("SjsByRefRId", propertyName, reader);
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
        /// Reads graphic data into EffectSettings. The chart and slicer keys each go to their own
        /// nested reader, and uri is read as a string.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.EffectSettings ReadGraphicObjectData(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtGraphicalObjectData", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.EffectSettings result = new GrapeCity.Documents.Excel.AutoIo.Drawing.EffectSettings();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateGraphicObjectData(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Maps uri to Name, chart to Value through ReadRelationshipReference, and slicer to Effect
        /// through ReadSlicer. If chart and slicer both appear in one object, both are set; the
        /// code does not use uri to choose between them. For example,
        /// {"uri":"u","chart":{"r:id":"x"}} sets Name from "u" and Value to a ColorName holding
        /// "x", and leaves Effect unchanged.
        /// </summary>
        private static void PopulateGraphicObjectData(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.EffectSettings target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)(reader.Value);
                        switch (propertyName)
                        {
                            // uri is stored as text after the XmlEntityEscaper converter, with the
                            // same handling of null and structured values as the other scalar
                            // keys.
                            case @"uri":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Name = null;
                                }
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtGraphicalObjectData", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // A chart reference object is parsed into a ColorName. For a
                            // non-object value, ReadRelationshipReference skips it and returns
                            // null, so Value becomes null.
                            case @"chart":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Value = null;
                                }
                                else
                                {
                                    target.Value = ReadRelationshipReference(reader, handler);
                                }
                                break;
                            // A slicer object is parsed by ReadSlicer into an EffectValue, which
                            // keeps only the slicer's name key.
                            case @"slicer":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Effect = null;
                                }
                                else
                                {
                                    target.Effect = ReadSlicer(reader, handler);
                                }
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtGraphicalObjectData", propertyName, reader);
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
        /// Reads a slicer object into EffectValue with the usual entry checks. The reader is left
        /// on the slicer's EndObject, where PopulateGraphicObjectData continues.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.EffectValue ReadSlicer(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsSlicer", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.EffectValue result = new GrapeCity.Documents.Excel.AutoIo.Drawing.EffectValue();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateSlicer(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Keeps only the name key, storing it in Text after conversion. A JSON null clears Text,
        /// and any other key is skipped.
        /// </summary>
        private static void PopulateSlicer(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.EffectValue target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)(reader.Value);
                        // A case-sensitive exact match on "name" selects the scalar branch.
                        if (propertyName == @"name")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Text = null;
                            }
                            else
                            {
                                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsSlicer", propertyName, reader);
                                }
                                else
                                {
                                    target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsSlicer", propertyName, reader);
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
        /// Reads a connector object into ShapeDrawing with the same entry steps as
        /// ReadGraphicFrame. It heads the connector branch, with ReadConnectorNonVisual and
        /// ReadNonVisualConnectorProperties beneath it.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeDrawing ReadConnector(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtConnector", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeDrawing result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeDrawing();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateConnector(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Maps connector keys as follows: macro to Name, fPublished to Label, nvCxnSpPr to
        /// Transform, spPr to Style, style to Effects, and lossless to Attributes. macro,
        /// fPublished and lossless are handled exactly as in PopulateGraphicFrame. Shape properties
        /// and style go to ReadShapeProperties and ReadShapeStyle.
        /// </summary>
        private static void PopulateConnector(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeDrawing target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)(reader.Value);
                        switch (propertyName)
                        {
                            // A scalar key: its value is converted to text and escaped into Name,
                            // a JSON null is stored as null, and objects and arrays are skipped.
                            case @"macro":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Name = null;
                                }
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtConnector", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // fPublished is stored in Label as text, so true becomes "True" before
                            // the converter runs.
                            case @"fPublished":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Label = null;
                                }
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtConnector", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // The non-visual connector block is parsed by ReadConnectorNonVisual
                            // and stored in Transform. A JSON null clears it.
                            case @"nvCxnSpPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Transform = null;
                                }
                                else
                                {
                                    target.Transform = ReadConnectorNonVisual(reader, handler);
                                }
                                break;
                            // spPr is read by ReadShapeProperties into Style.
                            case @"spPr":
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
                                    target.Style = ReadShapeProperties(reader, handler);
                                }
                                break;
                            // The style key is read by ReadShapeStyle and stored in Effects, not
                            // in Style.
                            case @"style":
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
                                    target.Effects = ReadShapeStyle(reader, handler);
                                }
                                break;
                            // lossless is handled the same way as for the graphic frame and stored
                            // in Attributes.
                            case @"lossless":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Attributes = null;
                                }
                                else
                                {
                                    target.Attributes = ReadLosslessDrawingElement(reader, handler);
                                }
                                break;
                            default:
                                // Unknown connector keys go to the handler under the
                                // SjsCtConnector name and leave the ShapeDrawing unchanged.
                                handler.SkipUnknownProperty("SjsCtConnector", propertyName, reader);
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
        /// Reads the connector's non-visual object into ShapeTransform with the standard checks,
        /// leaving the reader on its EndObject.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeTransform ReadConnectorNonVisual(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtConnectorNonVisual", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeTransform result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeTransform();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateConnectorNonVisual(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Recognizes two keys. cNvPr is read into Bounds by the same ReadNonVisualDrawingProps
        /// that frames use, and cNvCxnSpPr is read into Data by ReadNonVisualConnectorProperties.
        /// </summary>
        private static void PopulateConnectorNonVisual(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeTransform target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)(reader.Value);
                        switch (propertyName)
                        {
                            case @"cNvPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Bounds = null;
                                }
                                else
                                {
                                    target.Bounds = ReadNonVisualDrawingProps(reader, handler);
                                }
                                break;
                            // A JSON null clears Data. An object descends into the connector's
                            // locks and its start and end connections.
                            case @"cNvCxnSpPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Data = null;
                                }
                                else
                                {
                                    target.Data = ReadNonVisualConnectorProperties(reader, handler);
                                }
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtConnectorNonVisual", propertyName, reader);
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
        /// Reads non-visual connector properties into TransformData with the standard entry steps.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.TransformData ReadNonVisualConnectorProperties(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtNonVisualConnectorProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.TransformData result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TransformData();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateNonVisualConnectorProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Maps cxnSpLocks to Offset, stCxn to Size, endCxn to Scale and extLst to Fill, all as
        /// nested objects. For example, {"stCxn":{},"endCxn":null} sets Size to whatever
        /// ReadConnectorConnection returns for an empty object and sets Scale to null.
        /// </summary>
        private static void PopulateNonVisualConnectorProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TransformData target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)(reader.Value);
                        switch (propertyName)
                        {
                            // The connector's lock settings go through ReadConnectorLocking, which
                            // is separate from the ReadGraphicFrameLocks used for frames.
                            case @"cxnSpLocks":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Offset = null;
                                }
                                else
                                {
                                    target.Offset = ReadConnectorLocking(reader, handler);
                                }
                                break;
                            // The start connection is parsed by ReadConnectorConnection into Size.
                            case @"stCxn":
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
                                    target.Size = ReadConnectorConnection(reader, handler);
                                }
                                break;
                            // The end connection uses the same ReadConnectorConnection as stCxn
                            // but is stored in Scale, so the two ends stay in separate members.
                            case @"endCxn":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Scale = null;
                                }
                                else
                                {
                                    target.Scale = ReadConnectorConnection(reader, handler);
                                }
                                break;
                            // extLst is read by ReadOfficeArtExtensionList into Fill, as in the
                            // frame lock object.
                            case @"extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Fill = null;
                                }
                                else
                                {
                                    target.Fill = ReadOfficeArtExtensionList(reader, handler);
                                }
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtNonVisualConnectorProperties", propertyName, reader);
                            break;
                        }
                    break;
                    case JsonToken.EndObject:
                        return;
                    // Any token other than a property name or EndObject here means the stream does
                    // not match the expected layout, so the handler's exception is thrown.
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }
    }
}
