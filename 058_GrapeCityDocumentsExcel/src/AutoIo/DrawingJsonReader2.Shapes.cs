/*
 * Reads the JSON form of a drawing shape and the sections nested under it into drawing model
 * objects, by recursive descent over one shared Newtonsoft JsonReader. Each nested section goes
 * through a wrapper that checks for a start-object token, records the reader depth, steps inside,
 * runs a members loop and then checks that the depth matches again. Each members loop switches on
 * property names. It stores scalar values as converted strings, hands nested objects to the next
 * reader down, and sends unknown keys or wrongly shaped values to the shared UnknownValueHandler.
 * Every reader must leave the reader on the last token it consumed, so that the caller's next Read
 * lands on the following property or on the closing brace.
 */
using System;

using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class DrawingJsonReader2
    {
        #region *** Deserialization ***

        /// <summary>
        /// Deserialization of the CT_Shape.
        /// </summary>
        private static void ReadShape(JsonReader Reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties Data, UnknownValueHandler Context)
        {
            // Members loop for the shape object: the caller must already have moved the reader
            // past the opening brace, so each pass starts on a property name or on the closing
            // brace. After a property's value has been handled, the while condition reads one more
            // token to reach the next key. If Read returns false before an EndObject appears, the
            // loop just ends and no exception is raised here.
            do
            {
                // Only two tokens are legal between values here: a property name, which is
                // dispatched, or EndObject, which ends the object; any other token means the
                // reader has lost its place in the structure.
                switch (Reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // For a PropertyName token, Newtonsoft puts the key text in Value, so this
                        // cast yields the property name. Keys are matched with case, so "TextLink"
                        // would fall through to the default branch.
                        string prop = (string)Reader.Value;
                        switch ((prop))
                        {
                            // The "textlink" key is stored as a plain string in Data.Name, using
                            // the same scalar pattern as every other string field in this file.
                            case "textlink":
                                // Every known key first steps from the name onto its value. A
                                // document that ends right after a key name is reported as
                                // truncated, not treated as an empty value.
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // An explicit JSON null clears the field, and so does an
                                // absent-looking value. If a key appears twice, the later
                                // occurrence wins, because each pass simply overwrites the field.
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    // A string field cannot take an object or an array, so the
                                    // whole value goes to the context to be skipped under the
                                    // "SjsCtShape" label and the field keeps its earlier value.
                                    // The context must leave the reader on the value's closing
                                    // token, or the loop's next Read would land inside the skipped
                                    // value and throw.
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtShape", prop, Reader);
                                    }
                                    else
                                    {
                                        // Any scalar token is turned into text with
                                        // Convert.ToString and then passed through the
                                        // ValueConverter instance parameterised with
                                        // XmlEntityEscaper. A JSON true, for example, reaches the
                                        // converter as "True", and a number reaches it as its
                                        // formatted string.
                                        Data.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.Name = null;
                                }
                                break;
                            // Same scalar pattern as above, but the "fLocksText" key writes
                            // Data.Title.
                            case "fLocksText":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtShape", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.Title = null;
                                }
                                break;
                            // Same scalar pattern, with the "fPublished" key writing
                            // Data.Description.
                            case "fPublished":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtShape", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.Description = null;
                                }
                                break;
                            // The "nvSpPr" key holds a nested object, which ReadNonVisualShape
                            // turns into a ShapeGeometry stored in Data.Geometry. The nested
                            // reader returns with the reader on that object's closing brace, so
                            // this loop's Read moves on to the sibling key.
                            case "nvSpPr":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    // If the value is a string or an array rather than an object,
                                    // ReadNonVisualShape skips it and returns null, so Geometry
                                    // ends up null just as it would for an explicit JSON null.
                                    Data.Geometry = ReadNonVisualShape(Reader, Context);
                                }
                                else
                                {
                                    Data.Geometry = null;
                                }
                                break;
                            // The "spPr" key is read by the two-argument ReadShapeProperties
                            // wrapper, and the ShapeStyleSet it builds is stored in Data.SoftEdge.
                            case "spPr":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.SoftEdge = ReadShapeProperties(Reader, Context);
                                }
                                else
                                {
                                    Data.SoftEdge = null;
                                }
                                break;
                            // The "style" key is handed to ReadShapeStyle, and its result is
                            // stored in Data.Reflection.
                            case "style":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.Reflection = ReadShapeStyle(Reader, Context);
                                }
                                else
                                {
                                    Data.Reflection = null;
                                }
                                break;
                            // The text body is parsed by ChartJsonReader.ReadTextBody2, which gets
                            // the same reader and context. That call has to leave the reader on
                            // the body's last token under the same rule as the readers in this
                            // file, and its result goes to Data.ThreeD.
                            case "txBody":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.ThreeD = ChartJsonReader.ReadTextBody2(Reader, Context);
                                }
                                else
                                {
                                    Data.ThreeD = null;
                                }
                                break;
                            // The "lossless" key is read by ReadLosslessDrawingElement and stored
                            // in Data.Scene3D.
                            case "lossless":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.Scene3D = ReadLosslessDrawingElement(Reader, Context);
                                }
                                else
                                {
                                    Data.Scene3D = null;
                                }
                                break;
                            // Keys not listed above are given to the context together with the
                            // "SjsCtShape" label. After that call the reader must sit on the
                            // unknown key's last value token so that reading can resume.
                            default:
                                {
                                    Context.SkipUnknownProperty("SjsCtShape", prop, Reader);
                                    break;
                                }
                        }
                        // Leaves the token switch. The enclosing do-while then reads the next
                        // token.
                        break;
                    // Returns while the reader is still on the closing brace. A wrapper caller
                    // compares this token's depth with the depth of the matching opening brace.
                    case JsonToken.EndObject:
                        return;
                    // This branch is reached, for example, if the method is called while the
                    // reader is still on the object's StartObject token, because the opening brace
                    // is neither a name nor an end.
                    default:
                        throw Context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (Reader.Read());
        }

        /// <summary>
        /// Wrapper for the "nvSpPr" section. It expects the reader on the value token, builds a
        /// ShapeGeometry from the object's members, and returns null for anything that is not an
        /// object.
        /// </summary>
        private static ShapeGeometry ReadNonVisualShape(JsonReader Reader, UnknownValueHandler Context)
        {
            // A reader that has not yet read anything reports None. One Read moves it onto the
            // first token. When the members loops call this method the token is already a real
            // value, so this branch does not run then.
            if (Reader.TokenType == JsonToken.None)
            {
                Reader.Read();
            }
            // A non-object value, such as the string "x" or an array, is skipped as a whole
            // through the context, with the start-object marker standing in for the property name.
            if (Reader.TokenType != JsonToken.StartObject)
            {
                Context.SkipUnknownValue("SjsCtShapeNonVisual", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, Reader);
                // Returning null makes the calling loop store null for the section, with no
                // exception and no partial object.
                return null;
            }
            // A new object is built on every call, so sections read earlier never share instances.
            var Data = new ShapeGeometry();
            // The depth of the opening brace is recorded here. For the document
            // {"nvSpPr":{"cNvPr":{}}}, this brace is at depth 1, its keys are at depth 2, and its
            // closing brace is back at depth 1.
            var depth = Reader.Depth;
            // Steps past the opening brace onto the first key. For an empty object {} the next
            // token is EndObject, so the members loop returns at once and the ShapeGeometry keeps
            // all its defaults.
            if (!Reader.Read())
            {
                throw Context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // Fills the new object in place. The call ends with the reader on this object's
            // closing brace, or wherever the token stream ran out.
            ReadNonVisualShapeMembers(Reader, Data, Context);
            // A depth that differs from the recorded one means the members loop did not stop on
            // this object's own closing brace, for example because the input ended early. That is
            // reported as an error rather than returning a half-read object.
            if (Reader.Depth != depth)
            {
                throw Context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            // The reader is still on the closing brace here, so the caller's loop can move on to
            // the next key.
            return Data;
        }

        /// <summary>
        /// Deserialization of the CT_ShapeNonVisual.
        /// </summary>
        private static void ReadNonVisualShapeMembers(JsonReader Reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeGeometry Data, UnknownValueHandler Context)
        {
            // Members loop for ShapeGeometry. It uses the same protocol as the shape loop: the
            // caller must have moved past the opening brace, and the loop returns on the closing
            // brace.
            do
            {
                switch (Reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string prop = (string)Reader.Value;
                        switch ((prop))
                        {
                            // The "cNvPr" key is an object that ReadNonVisualDrawingProps turns
                            // into a ShapeMetadata in Data.Metadata. A non-object value becomes
                            // null there.
                            case "cNvPr":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.Metadata = ReadNonVisualDrawingProps(Reader, Context);
                                }
                                else
                                {
                                    Data.Metadata = null;
                                }
                                break;
                            // The "cNvSpPr" key is read by ReadNonVisualDrawingShapeProps, and the
                            // ShapeLink it builds is stored in Data.Link.
                            case "cNvSpPr":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.Link = ReadNonVisualDrawingShapeProps(Reader, Context);
                                }
                                else
                                {
                                    Data.Link = null;
                                }
                                break;
                            // Unknown keys inside this section are reported to the context under
                            // the "SjsCtShapeNonVisual" label, not under the outer shape's label,
                            // so skipped data can be traced to the section it came from.
                            default:
                                {
                                    Context.SkipUnknownProperty("SjsCtShapeNonVisual", prop, Reader);
                                    break;
                                }
                        }
                        break;
                    // The closing brace of the ShapeGeometry object ends the loop.
                    // ReadNonVisualShape then makes its depth check.
                    case JsonToken.EndObject:
                        return;
                    // A token such as a bare StartArray where a key should be cannot be dispatched
                    // and aborts the whole read with the context's exception.
                    default:
                        throw Context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (Reader.Read());
        }

        /// <summary>
        /// Wrapper for the "cNvPr" section, with the same structure as ReadNonVisualShape. It
        /// produces a ShapeMetadata, or null when the value is not an object.
        /// </summary>
        private static ShapeMetadata ReadNonVisualDrawingProps(JsonReader Reader, UnknownValueHandler Context)
        {
            if (Reader.TokenType == JsonToken.None)
            {
                Reader.Read();
            }
            if (Reader.TokenType != JsonToken.StartObject)
            {
                // A non-object value is skipped under the "SjsCtNonVisualDrawingProps" label. The
                // caller then stores the null that is returned.
                Context.SkipUnknownValue("SjsCtNonVisualDrawingProps", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, Reader);
                return null;
            }
            var Data = new ShapeMetadata();
            // The depth is recorded on the opening brace and must be the same once the members
            // loop has returned on the matching closing brace.
            var depth = Reader.Depth;
            if (!Reader.Read())
            {
                throw Context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // Fills the ShapeMetadata in place. The loop returns on the closing brace, and the
            // depth check that follows relies on that.
            ReadNonVisualDrawingPropsMembers(Reader, Data, Context);
            if (Reader.Depth != depth)
            {
                throw Context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return Data;
        }

        /// <summary>
        /// Deserialization of the CT_NonVisualDrawingProps.
        /// </summary>
        private static void ReadNonVisualDrawingPropsMembers(JsonReader Reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeMetadata Data, UnknownValueHandler Context)
        {
            // Members loop for ShapeMetadata. The "id" key is read as an integer, two keys are
            // read as hyperlinks, "extLst" is read as an extension list, and the rest are kept as
            // converted strings.
            do
            {
                switch (Reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string prop = (string)Reader.Value;
                        switch ((prop))
                        {
                            // The "id" value is parsed by ReadIntegerValue, which is handed the
                            // reader while it is on the value token. That method decides how a
                            // non-integer token is treated.
                            case "id":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.Id = ReadIntegerValue(Reader, Context);
                                }
                                else
                                {
                                    // Assigning null here requires Id to be a nullable type, so a
                                    // missing identifier and an explicit null look the same to
                                    // later code.
                                    Data.Id = null;
                                }
                                break;
                            // The "name" key is stored as a string in Data.Label, using the scalar
                            // conversion pattern.
                            case "name":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtNonVisualDrawingProps", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.Label = null;
                                }
                                break;
                            // The "descr" key is stored as a string in Data.AltText.
                            case "descr":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtNonVisualDrawingProps", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.AltText = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.AltText = null;
                                }
                                break;
                            // The "hidden" key is kept as text, not as a boolean. A JSON true is
                            // stored in Data.Tag as "True" after Convert.ToString.
                            case "hidden":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtNonVisualDrawingProps", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.Tag = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.Tag = null;
                                }
                                break;
                            // The "title" key is stored as a string in Data.Hint.
                            case "title":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtNonVisualDrawingProps", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.Hint = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.Hint = null;
                                }
                                break;
                            // The "hlinkClick" key is read by ReadHyperlink and stored in
                            // Data.Offset.
                            case "hlinkClick":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.Offset = ReadHyperlink(Reader, Context);
                                }
                                else
                                {
                                    Data.Offset = null;
                                }
                                break;
                            // The "hlinkHover" key is read by the same ReadHyperlink method but
                            // stored separately in Data.Size, so the two keys never overwrite each
                            // other.
                            case "hlinkHover":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.Size = ReadHyperlink(Reader, Context);
                                }
                                else
                                {
                                    Data.Size = null;
                                }
                                break;
                            // The "extLst" key is read by ReadOfficeArtExtensionList and stored in
                            // Data.Arrow.
                            case "extLst":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.Arrow = ReadOfficeArtExtensionList(Reader, Context);
                                }
                                else
                                {
                                    Data.Arrow = null;
                                }
                                break;
                            // Any other key in this object goes to the context under the
                            // "SjsCtNonVisualDrawingProps" label.
                            default:
                                {
                                    Context.SkipUnknownProperty("SjsCtNonVisualDrawingProps", prop, Reader);
                                    break;
                                }
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw Context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (Reader.Read());
        }

        /// <summary>
        /// Wrapper for the "cNvSpPr" section. It produces a ShapeLink, or null when the value is
        /// not an object, and makes the same depth check on the way out.
        /// </summary>
        private static ShapeLink ReadNonVisualDrawingShapeProps(JsonReader Reader, UnknownValueHandler Context)
        {
            if (Reader.TokenType == JsonToken.None)
            {
                Reader.Read();
            }
            if (Reader.TokenType != JsonToken.StartObject)
            {
                Context.SkipUnknownValue("SjsCtNonVisualDrawingShapeProps", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, Reader);
                return null;
            }
            // Each call creates a new ShapeLink. A non-object value never reaches this point, so
            // no empty ShapeLink is created for it.
            var Data = new ShapeLink();
            var depth = Reader.Depth;
            if (!Reader.Read())
            {
                throw Context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // Fills the ShapeLink from its keys and returns on the closing brace.
            ReadNonVisualDrawingShapePropsMembers(Reader, Data, Context);
            if (Reader.Depth != depth)
            {
                throw Context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return Data;
        }

        /// <summary>
        /// Deserialization of the CT_NonVisualDrawingShapeProps.
        /// </summary>
        private static void ReadNonVisualDrawingShapePropsMembers(JsonReader Reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeLink Data, UnknownValueHandler Context)
        {
            // Members loop for ShapeLink. It keeps one scalar, reads the "spLocks" value as a
            // nested object, and reads the "extLst" value as an extension list.
            do
            {
                switch (Reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string prop = (string)Reader.Value;
                        switch ((prop))
                        {
                            // The "txBox" value is kept as text in Data.Address, converted the
                            // same way as the other string fields.
                            case "txBox":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtNonVisualDrawingShapeProps", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.Address = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.Address = null;
                                }
                                break;
                            // The "spLocks" object is read by ReadShapeLocking, and the
                            // ShapeHyperlink it builds is stored in Data.Hyperlink.
                            case "spLocks":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.Hyperlink = ReadShapeLocking(Reader, Context);
                                }
                                else
                                {
                                    Data.Hyperlink = null;
                                }
                                break;
                            // The "extLst" key is read by the same extension-list reader as in
                            // ShapeMetadata, and the result goes to this object's own Arrow field.
                            case "extLst":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.Arrow = ReadOfficeArtExtensionList(Reader, Context);
                                }
                                else
                                {
                                    Data.Arrow = null;
                                }
                                break;
                            // Unknown keys here are reported under the
                            // "SjsCtNonVisualDrawingShapeProps" label.
                            default:
                                {
                                    Context.SkipUnknownProperty("SjsCtNonVisualDrawingShapeProps", prop, Reader);
                                    break;
                                }
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw Context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (Reader.Read());
        }

        /// <summary>
        /// Wrapper for the "spLocks" section. It builds a ShapeHyperlink, or returns null after
        /// skipping a value that is not an object.
        /// </summary>
        private static ShapeHyperlink ReadShapeLocking(JsonReader Reader, UnknownValueHandler Context)
        {
            if (Reader.TokenType == JsonToken.None)
            {
                Reader.Read();
            }
            if (Reader.TokenType != JsonToken.StartObject)
            {
                Context.SkipUnknownValue("SjsCtShapeLocking", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, Reader);
                return null;
            }
            // A new ShapeHyperlink is created here and filled only from the keys that are present,
            // so any key that is left out keeps its default.
            var Data = new ShapeHyperlink();
            var depth = Reader.Depth;
            if (!Reader.Read())
            {
                throw Context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // Reads the lock entries into the new object. The loop must end on this object's
            // closing brace for the depth check that follows to pass.
            ReadShapeLockingMembers(Reader, Data, Context);
            if (Reader.Depth != depth)
            {
                throw Context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return Data;
        }

        /// <summary>
        /// Deserialization of the CT_ShapeLocking.
        /// </summary>
        private static void ReadShapeLockingMembers(JsonReader Reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeHyperlink Data, UnknownValueHandler Context)
        {
            // Members loop for ShapeHyperlink. It reads eleven scalar lock keys and one extension
            // list. Every lock value is stored as a converted string, so true and false become
            // "True" and "False", not booleans.
            do
            {
                switch (Reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string prop = (string)Reader.Value;
                        switch ((prop))
                        {
                            // The "noTextEdit" key is stored in Data.Target. The other ten lock
                            // keys fill the ordinal fields First to Tenth instead.
                            case "noTextEdit":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtShapeLocking", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.Target = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.Target = null;
                                }
                                break;
                            // The lock keys map to the ordinal fields in this order:
                            // noChangeAspect to First, noAdjustHandles to Second,
                            // noChangeArrowheads to Third, noChangeShapeType to Fourth,
                            // noEditPoints to Fifth, noGrp to Sixth, noMove to Seventh, noResize
                            // to Eighth, noRot to Ninth and noSelect to Tenth.
                            case "noChangeAspect":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtShapeLocking", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.First = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.First = null;
                                }
                                break;
                            // A JSON null for this key clears Second, and an object or an array is
                            // skipped without changing it.
                            case "noAdjustHandles":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtShapeLocking", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.Second = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.Second = null;
                                }
                                break;
                            // The "noChangeArrowheads" value is stored in Third, using the same
                            // conversion path as the other locks.
                            case "noChangeArrowheads":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtShapeLocking", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.Third = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.Third = null;
                                }
                                break;
                            // The "noChangeShapeType" value is stored in Fourth.
                            case "noChangeShapeType":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtShapeLocking", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.Fourth = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.Fourth = null;
                                }
                                break;
                            // The "noEditPoints" value is stored in Fifth.
                            case "noEditPoints":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtShapeLocking", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.Fifth = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.Fifth = null;
                                }
                                break;
                            // The "noGrp" value is stored in Sixth.
                            case "noGrp":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtShapeLocking", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.Sixth = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.Sixth = null;
                                }
                                break;
                            // The "noMove" value is stored in Seventh.
                            case "noMove":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtShapeLocking", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.Seventh = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.Seventh = null;
                                }
                                break;
                            // The "noResize" value is stored in Eighth.
                            case "noResize":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtShapeLocking", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.Eighth = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.Eighth = null;
                                }
                                break;
                            // The "noRot" value is stored in Ninth.
                            case "noRot":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtShapeLocking", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.Ninth = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.Ninth = null;
                                }
                                break;
                            // The "noSelect" value is stored in Tenth, the last of the ordinal
                            // lock fields.
                            case "noSelect":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    if (Reader.TokenType == JsonToken.StartObject || Reader.TokenType == JsonToken.StartArray)
                                    {
                                        Context.SkipUnknownValue("SjsCtShapeLocking", prop, Reader);
                                    }
                                    else
                                    {
                                        Data.Tenth = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(Reader.Value));
                                    }
                                }
                                else
                                {
                                    Data.Tenth = null;
                                }
                                break;
                            // The extension list of the locking object is stored in this object's
                            // Arrow field, using the same reader as the other sections.
                            case "extLst":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.Arrow = ReadOfficeArtExtensionList(Reader, Context);
                                }
                                else
                                {
                                    Data.Arrow = null;
                                }
                                break;
                            // Unknown lock keys are skipped under the "SjsCtShapeLocking" label,
                            // so reading goes on when the input has extra flags.
                            default:
                                {
                                    Context.SkipUnknownProperty("SjsCtShapeLocking", prop, Reader);
                                    break;
                                }
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw Context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (Reader.Read());
        }

        /// <summary>
        /// Wrapper for a fill-properties object. It uses the same steps as the other wrappers,
        /// builds a ShapeSettings, and skips a non-object value under the "SjsEgFillProperties"
        /// label and returns null.
        /// </summary>
        private static ShapeSettings ReadFillProperties(JsonReader Reader, UnknownValueHandler Context)
        {
            if (Reader.TokenType == JsonToken.None)
            {
                Reader.Read();
            }
            if (Reader.TokenType != JsonToken.StartObject)
            {
                Context.SkipUnknownValue("SjsEgFillProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, Reader);
                return null;
            }
            // Each fill kind has its own field on this ShapeSettings, so a new object starts with
            // every fill kind unset.
            var Data = new ShapeSettings();
            var depth = Reader.Depth;
            if (!Reader.Read())
            {
                throw Context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // Reads whichever fill keys are present and returns on the closing brace.
            ReadFillPropertiesMembers(Reader, Data, Context);
            if (Reader.Depth != depth)
            {
                throw Context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return Data;
        }

        /// <summary>
        /// Deserialization of the CT_FillProperties.
        /// </summary>
        private static void ReadFillPropertiesMembers(JsonReader Reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeSettings Data, UnknownValueHandler Context)
        {
            // Members loop for ShapeSettings. Each fill key writes its own field. This loop does
            // not reject an object that carries more than one fill kind, so both fields are set in
            // that case.
            do
            {
                switch (Reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string prop = (string)Reader.Value;
                        switch ((prop))
                        {
                            // The "noFill" key is read by DrawingJsonReader.ReadNoFillProperties,
                            // a reader of another class that shares this reader and context, and
                            // the result is stored in Data.Shapes.
                            case "noFill":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.Shapes = DrawingJsonReader.ReadNoFillProperties(Reader, Context);
                                }
                                else
                                {
                                    Data.Shapes = null;
                                }
                                break;
                            // The "solidFill" key is read through
                            // DrawingJsonReader.ReadColorChoice and stored in Data.Group.
                            case "solidFill":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.Group = DrawingJsonReader.ReadColorChoice(Reader, Context);
                                }
                                else
                                {
                                    Data.Group = null;
                                }
                                break;
                            // The "gradFill" key is read by
                            // DrawingJsonReader.ReadGradientFillProperties and stored in
                            // Data.Transform.
                            case "gradFill":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.Transform = DrawingJsonReader.ReadGradientFillProperties(Reader, Context);
                                }
                                else
                                {
                                    Data.Transform = null;
                                }
                                break;
                            // The "blipFill" key is read by ReadBlipFill of this class and stored
                            // in Data.Drawing.
                            case "blipFill":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.Drawing = ReadBlipFill(Reader, Context);
                                }
                                else
                                {
                                    Data.Drawing = null;
                                }
                                break;
                            // The "pattFill" key is read by ReadPatternFill and stored in
                            // Data.TextBox.
                            case "pattFill":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.TextBox = ReadPatternFill(Reader, Context);
                                }
                                else
                                {
                                    Data.TextBox = null;
                                }
                                break;
                            // The "grpFill" key is read by ReadGroupFill and stored in
                            // Data.Layout.
                            case "grpFill":
                                if (!Reader.Read())
                                {
                                    throw Context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (Reader.TokenType != JsonToken.Null)
                                {
                                    Data.Layout = ReadGroupFill(Reader, Context);
                                }
                                else
                                {
                                    Data.Layout = null;
                                }
                                break;
                            // Any other key in the fill object is skipped under the same
                            // "SjsEgFillProperties" label that the wrapper uses.
                            default:
                                {
                                    Context.SkipUnknownProperty("SjsEgFillProperties", prop, Reader);
                                    break;
                                }
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw Context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (Reader.Read());
        }

        /// <summary>
        /// Two-argument wrapper for the "spPr" section. It shares its name with the three-argument
        /// overload it calls, and the parameter list decides which one runs. It returns a
        /// ShapeStyleSet, or null when the value is not an object.
        /// </summary>
        private static ShapeStyleSet ReadShapeProperties(JsonReader Reader, UnknownValueHandler Context)
        {
            if (Reader.TokenType == JsonToken.None)
            {
                Reader.Read();
            }
            if (Reader.TokenType != JsonToken.StartObject)
            {
                // A non-object "spPr" value is skipped under the "SjsCtShapeProperties" label.
                // ReadShape then stores the returned null in SoftEdge.
                Context.SkipUnknownValue("SjsCtShapeProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, Reader);
                return null;
            }
            // A new ShapeStyleSet is created for each "spPr" object that is read.
            var Data = new ShapeStyleSet();
            var depth = Reader.Depth;
            if (!Reader.Read())
            {
                throw Context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // Calls the three-argument overload, which fills the new ShapeStyleSet from the
            // object's keys. That overload must stop on this object's closing brace, because the
            // depth check that follows compares against the brace recorded above.
            ReadShapeProperties(Reader, Data, Context);
            // A mismatch means the overload did not end on the matching closing brace, and the
            // read fails instead of returning a partly filled style set.
            if (Reader.Depth != depth)
            {
                throw Context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            // Returns with the reader on the closing brace, so ReadShape's loop can step to the
            // next key of the shape.
            return Data;
        }
        #endregion
    }
}
