/*
 * Reads nested JSON objects into drawing model objects by pulling tokens one at a time from a
 * shared Newtonsoft JsonReader. Each Read method checks that the current token opens an object,
 * records its depth, steps inside and hands off to a Populate method (or ReadBulletBlip), which
 * switches on each property name and calls a nested reader or a string conversion for its value.
 * The list style leads to up to ten paragraph property sets, and each of those leads to bullet,
 * spacing and character readers. The UnknownValueHandler is passed everywhere and handles anything
 * not matched. Every method must stop on the last token it consumed, because its caller advances
 * once more and then checks depth.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class DrawingJsonReader
    {
        /// <summary>
        /// Returns a PictureFill built from the object at the reader's current position. It returns
        /// null when that token is not StartObject, after handing the value to the handler. It
        /// throws through the handler when input ends right after the opening brace, or when
        /// population does not finish at the starting depth. On success the reader is left on this
        /// object's EndObject token, which is the position PopulateListStyle's loop and the other
        /// callers expect before they call Read again.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.PictureFill ReadTextListStyle(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            // TokenType None means the reader has not been advanced yet, as when this is the first
            // call on a fresh reader, so one Read moves it onto the first real token. The result
            // of that Read is not checked: if the input is empty the token is still not
            // StartObject, so the next branch handles it.
            if ((reader.TokenType == JsonToken.None))
            {
                reader.Read();
            }
            // Anything other than an opening brace (a string, number, array or stray token) is
            // passed to the handler along with the StartObjectMarker. The method then returns
            // null, so the caller stores null exactly as it would for an explicit JSON null.
            if ((reader.TokenType != JsonToken.StartObject))
            {
                handler.SkipUnknownValue("SjsCtTextListStyle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.PictureFill result = new GrapeCity.Documents.Excel.AutoIo.Drawing.PictureFill();
            // Depth of the StartObject token. In Newtonsoft the matching EndObject reports the
            // same depth, while property names and their values inside report one more. For
            // {"defPPr":{}} read from the root, this is 0, "defPPr" is at 1 and the closing brace
            // is back at 0.
            int depth = reader.Depth;
            // Steps from the opening brace onto the first property name. For an empty object {}
            // the token is EndObject straight away, so the Populate loop stops on its first pass
            // and an empty PictureFill is returned. A false result here means the text ended just
            // after "{".
            if ((reader.Read() == false))
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // Fills the new instance in place. The method must return with the reader on this
            // object's EndObject, or on whatever token was current when the input ran out.
            PopulateListStyle(reader, result, handler);
            // Checks that population stopped at the closing brace of this object and not inside a
            // nested one. Trace for {"lvl1pPr":{"marL":5}}: depth is 0, the inner object closes at
            // depth 1 inside ReadParagraphProperties, and the outer EndObject at depth 0 passes
            // this check. If a nested reader left the reader one level too deep, this throws
            // instead of letting the caller read the wrong tokens.
            if ((reader.Depth != depth))
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Walks the properties of a list-style object and assigns each known one to a field of
        /// target. On entry the reader is on the first property name or on EndObject. A key
        /// repeated in the JSON overwrites the earlier value, because each case assigns
        /// unconditionally. Keys that are not listed go to the handler, so they do not stop the
        /// object from loading.
        /// </summary>
        private static void PopulateListStyle(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.PictureFill target, UnknownValueHandler handler)
        {
            // A do-while, not a while, because the caller has already advanced onto the first
            // token. Checking Read first would skip that property. Each pass handles one property
            // and its whole value. Then the Read in the loop condition moves to the next property
            // name or to EndObject.
            do
            {
                // Only property names and the closing brace are legal at this level. Values are
                // consumed inside the switch cases, so they are never current when this test runs.
                if ((reader.TokenType == JsonToken.PropertyName))
                {
                    // Newtonsoft puts the key text in Value when the token is PropertyName. The
                    // cast is what the switch compares against, and it is case-sensitive.
                    string propertyName = ((string)(reader.Value));
                    // Key-to-field mapping is offset by one: "defPPr" goes to Layer1, "lvl1pPr" to
                    // Layer2, and so on, so "lvl9pPr" ends in Layer10. All ten levels use
                    // ReadParagraphProperties. "extLst" alone goes through
                    // ReadOfficeArtExtensionList into ImageData.
                    switch (propertyName)
                    {
                        case "defPPr":
                            // Moves from the key onto its value. A false result means the text
                            // ended between a key and its value, which is reported as truncation
                            // rather than left as a missing field.
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            // An explicit JSON null clears the field even if an earlier duplicate
                            // key had set it. The reader stays on the Null token, which is the
                            // last token of this value.
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Layer1 = null;
                            }
                            else
                            {
                                // The reader is on the value's first token.
                                // ReadParagraphProperties returns on that object's EndObject, or
                                // returns null after the handler deals with a non-object value. In
                                // both cases the loop's Read then moves past it.
                                target.Layer1 = ReadParagraphProperties(reader, handler);
                            }
                            break;
                        case "lvl1pPr":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Layer2 = null;
                            }
                            else
                            {
                                target.Layer2 = ReadParagraphProperties(reader, handler);
                            }
                            break;
                        case "lvl2pPr":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Layer3 = null;
                            }
                            else
                            {
                                target.Layer3 = ReadParagraphProperties(reader, handler);
                            }
                            break;
                        // Same pattern as the other levels. A value such as "lvl3pPr": 7 is not an
                        // object, so ReadParagraphProperties passes it to the handler and Layer4
                        // becomes null.
                        case "lvl3pPr":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Layer4 = null;
                            }
                            else
                            {
                                target.Layer4 = ReadParagraphProperties(reader, handler);
                            }
                            break;
                        case "lvl4pPr":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Layer5 = null;
                            }
                            else
                            {
                                target.Layer5 = ReadParagraphProperties(reader, handler);
                            }
                            break;
                        case "lvl5pPr":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Layer6 = null;
                            }
                            else
                            {
                                target.Layer6 = ReadParagraphProperties(reader, handler);
                            }
                            break;
                        case "lvl6pPr":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Layer7 = null;
                            }
                            else
                            {
                                target.Layer7 = ReadParagraphProperties(reader, handler);
                            }
                            break;
                        case "lvl7pPr":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Layer8 = null;
                            }
                            else
                            {
                                target.Layer8 = ReadParagraphProperties(reader, handler);
                            }
                            break;
                        case "lvl8pPr":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Layer9 = null;
                            }
                            else
                            {
                                target.Layer9 = ReadParagraphProperties(reader, handler);
                            }
                            break;
                        // The last level key maps to Layer10, one past its own number, because
                        // "defPPr" already took Layer1.
                        case "lvl9pPr":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Layer10 = null;
                            }
                            else
                            {
                                target.Layer10 = ReadParagraphProperties(reader, handler);
                            }
                            break;
                        // The extension list is read by ReadOfficeArtExtensionList. For the loop's
                        // Read to land on the next property, that method has to stop on the last
                        // token of the value, like the other nested readers here.
                        case "extLst":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.ImageData = null;
                            }
                            else
                            {
                                target.ImageData = ReadOfficeArtExtensionList(reader, handler);
                            }
                            break;
                        // An unrecognised key is passed to the handler with the reader still on
                        // its name, together with "SjsCtTextListStyle" as context. The loop's Read
                        // then advances from whatever token the handler leaves current.
                        default:
                            handler.SkipUnknownProperty("SjsCtTextListStyle", propertyName, reader);
                            break;
                    }
                }
                else if ((reader.TokenType == JsonToken.EndObject))
                {
                    // Stops at the object's own closing brace and leaves the reader on it.
                    // ReadTextListStyle's depth check relies on that position.
                    break;
                }
                else
                {
                    // Any other token here, such as a bare value or a StartArray where a key is
                    // expected, means the stream is not shaped like an object at this level.
                    // Parsing stops with an exception instead of trying to resynchronise.
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }
        
        /// <summary>
        /// Reads one paragraph property set into a ShapeInfo using the same entry rules as
        /// ReadTextListStyle. A non-object value is skipped through the handler and null is
        /// returned. Truncation right after "{", or ending away from the starting depth, throws.
        /// PopulateListStyle calls this for every level key, so all ten levels share this shape.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeInfo ReadParagraphProperties(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if ((reader.TokenType == JsonToken.None))
            {
                reader.Read();
            }
            if ((reader.TokenType != JsonToken.StartObject))
            {
                handler.SkipUnknownValue("SjsCtTextParagraphProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeInfo result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeInfo();
            // Depth of this object's opening brace. When this object is a property value, for
            // example "defPPr" in a list style read from the root, the value is 1, and the closing
            // brace must report 1 again for the check below to pass.
            int depth = reader.Depth;
            if ((reader.Read() == false))
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateParagraphProperties(reader, result, handler);
            if ((reader.Depth != depth))
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Assigns the paragraph keys of one object onto target. The keys fall into three groups.
        /// Numeric-style keys go to RefA–RefE through ReadIntegerValue. Text-style keys are stored
        /// as converted strings. Object-valued keys go to nested Read methods, including three
        /// spacing keys that all use ReadTextSpacing. As in PopulateListStyle, duplicate keys
        /// overwrite, JSON null clears, and unknown keys go to the handler with
        /// "SjsCtTextParagraphProperties".
        /// </summary>
        private static void PopulateParagraphProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeInfo target, UnknownValueHandler handler)
        {
            do
            {
                if ((reader.TokenType == JsonToken.PropertyName))
                {
                    string propertyName = ((string)(reader.Value));
                    switch (propertyName)
                    {
                        // Five keys go through ReadIntegerValue: "marL" to RefA, "marR" to RefB,
                        // "lvl" to RefC, "indent" to RefD and, further down, "defTabSz" to RefE.
                        // Each is called with the reader on the value token itself, never on the
                        // key.
                        case "marL":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.RefA = null;
                            }
                            else
                            {
                                // ReadIntegerValue gets the reader positioned on the value.
                                // Whatever token it leaves current is what the loop's Read moves
                                // past, so it has to stop on that value's last token.
                                target.RefA = ReadIntegerValue(reader, handler);
                            }
                            break;
                        case "marR":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.RefB = null;
                            }
                            else
                            {
                                target.RefB = ReadIntegerValue(reader, handler);
                            }
                            break;
                        case "lvl":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.RefC = null;
                            }
                            else
                            {
                                target.RefC = ReadIntegerValue(reader, handler);
                            }
                            break;
                        case "indent":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.RefD = null;
                            }
                            else
                            {
                                target.RefD = ReadIntegerValue(reader, handler);
                            }
                            break;
                        // Six keys are stored as strings by the same branch shape: "algn" to
                        // NameText, "rtl" to IdText, "eaLnBrk" to LabelText, "latinLnBrk" to
                        // NoteText, "hangingPunct" to CodeText and "fontAlgn" to TitleText.
                        case "algn":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.NameText = null;
                            }
                            else if (((reader.TokenType == JsonToken.StartObject) 
                                        || (reader.TokenType == JsonToken.StartArray)))
                            {
                                // An object or array where a scalar is expected is handed to the
                                // handler, and the field is not touched. Unlike the null branch,
                                // this leaves any value set by an earlier duplicate key in place.
                                handler.SkipUnknownValue("SjsCtTextParagraphProperties", propertyName, reader);
                            }
                            else
                            {
                                // Any scalar is accepted and turned into text by Convert.ToString
                                // on the boxed value before the converter runs. A JSON string
                                // "ctr" stays "ctr", an integer 2 becomes "2", and a boolean true
                                // becomes "True" with a capital T.
                                target.NameText = ValueConverter<System.String, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                            }
                            break;
                        case "defTabSz":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.RefE = null;
                            }
                            else
                            {
                                target.RefE = ReadIntegerValue(reader, handler);
                            }
                            break;
                        // Although boolean-looking, "rtl" takes the string path like "algn". Both
                        // false and "0" are stored as text ("False" and "0") and are not checked
                        // here.
                        case "rtl":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.IdText = null;
                            }
                            else if (((reader.TokenType == JsonToken.StartObject) 
                                        || (reader.TokenType == JsonToken.StartArray)))
                            {
                                handler.SkipUnknownValue("SjsCtTextParagraphProperties", propertyName, reader);
                            }
                            else
                            {
                                target.IdText = ValueConverter<System.String, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                            }
                            break;
                        // "eaLnBrk" and "latinLnBrk" follow the same string path. A nested object
                        // under either key is skipped and the earlier field value is kept.
                        case "eaLnBrk":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.LabelText = null;
                            }
                            else if (((reader.TokenType == JsonToken.StartObject) 
                                        || (reader.TokenType == JsonToken.StartArray)))
                            {
                                handler.SkipUnknownValue("SjsCtTextParagraphProperties", propertyName, reader);
                            }
                            else
                            {
                                target.LabelText = ValueConverter<System.String, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                            }
                            break;
                        case "latinLnBrk":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.NoteText = null;
                            }
                            else if (((reader.TokenType == JsonToken.StartObject) 
                                        || (reader.TokenType == JsonToken.StartArray)))
                            {
                                handler.SkipUnknownValue("SjsCtTextParagraphProperties", propertyName, reader);
                            }
                            else
                            {
                                target.NoteText = ValueConverter<System.String, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                            }
                            break;
                        case "hangingPunct":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.CodeText = null;
                            }
                            else if (((reader.TokenType == JsonToken.StartObject) 
                                        || (reader.TokenType == JsonToken.StartArray)))
                            {
                                handler.SkipUnknownValue("SjsCtTextParagraphProperties", propertyName, reader);
                            }
                            else
                            {
                                target.CodeText = ValueConverter<System.String, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                            }
                            break;
                        case "fontAlgn":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.TitleText = null;
                            }
                            else if (((reader.TokenType == JsonToken.StartObject) 
                                        || (reader.TokenType == JsonToken.StartArray)))
                            {
                                handler.SkipUnknownValue("SjsCtTextParagraphProperties", propertyName, reader);
                            }
                            else
                            {
                                target.TitleText = ValueConverter<System.String, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                            }
                            break;
                        // The bullet keys come next. Each one stores the result of a dedicated
                        // nested reader: "buClrTx" to Transform, "buClr" to Format, "buSzTx" to
                        // StyleColor, "buSzPct" to StyleLine, "buSzPts" to StyleFill, "buFontTx"
                        // to TextBody, "buFont" to TextLabel, "buNone" to Geometry, "buAutoNum" to
                        // Line, "buChar" to Fill and "buBlip" to Effects.
                        case "buClrTx":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Transform = null;
                            }
                            else
                            {
                                // ReadBulletColorFollowText reads no properties, so a non-null
                                // Transform only records that an object was present under
                                // "buClrTx".
                                target.Transform = ReadBulletColorFollowText(reader, handler);
                            }
                            break;
                        case "buClr":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Format = null;
                            }
                            else
                            {
                                // "buClr" is the one bullet key read by ReadColorChoice. It
                                // receives the reader on the value's first token, like the other
                                // nested readers.
                                target.Format = ReadColorChoice(reader, handler);
                            }
                            break;
                        // The three bullet-size keys are read independently. If the JSON contains
                        // more than one, each sets its own field (StyleColor, StyleLine,
                        // StyleFill) and none clears the others.
                        case "buSzTx":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.StyleColor = null;
                            }
                            else
                            {
                                target.StyleColor = ReadBulletSizeFollowText(reader, handler);
                            }
                            break;
                        case "buSzPct":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.StyleLine = null;
                            }
                            else
                            {
                                target.StyleLine = ReadBulletSizePercent(reader, handler);
                            }
                            break;
                        // Points are read through ReadIntegerValue inside
                        // PopulateBulletSizePoints. Percent, read through ReadBulletSizePercent,
                        // is kept as a string.
                        case "buSzPts":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.StyleFill = null;
                            }
                            else
                            {
                                target.StyleFill = ReadBulletSizePoints(reader, handler);
                            }
                            break;
                        // Like "buClrTx", "buFontTx" yields an empty object whose only content is
                        // that it is not null. "buFont" goes to ReadTextFont.
                        case "buFontTx":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.TextBody = null;
                            }
                            else
                            {
                                target.TextBody = ReadBulletTypefaceFollowText(reader, handler);
                            }
                            break;
                        case "buFont":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.TextLabel = null;
                            }
                            else
                            {
                                target.TextLabel = ReadTextFont(reader, handler);
                            }
                            break;
                        // ReadNoBullet also reads no properties. Geometry is set to a fresh
                        // instance for {"buNone":{}} and to null for "buNone": null.
                        case "buNone":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Geometry = null;
                            }
                            else
                            {
                                target.Geometry = ReadNoBullet(reader, handler);
                            }
                            break;
                        // "buAutoNum" reads a "type" string and a "startAt" integer through
                        // ReadAutonumberBullet. "buChar" reads a "char" string through
                        // ReadCharBullet.
                        case "buAutoNum":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Line = null;
                            }
                            else
                            {
                                target.Line = ReadAutonumberBullet(reader, handler);
                            }
                            break;
                        case "buChar":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Fill = null;
                            }
                            else
                            {
                                target.Fill = ReadCharBullet(reader, handler);
                            }
                            break;
                        // "buBlip" goes through ReadBlipBullet, which passes its contents to
                        // ReadBulletBlip and not to a Populate method in this file.
                        case "buBlip":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Effects = null;
                            }
                            else
                            {
                                target.Effects = ReadBlipBullet(reader, handler);
                            }
                            break;
                        // The default character properties are read by ReadCharacterProperties
                        // into Detail.
                        case "defRPr":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Detail = null;
                            }
                            else
                            {
                                target.Detail = ReadCharacterProperties(reader, handler);
                            }
                            break;
                        // "lnSpc", "spcBef" and "spcAft" share ReadTextSpacing and fill ItemA,
                        // ItemB and ItemC in that order. A value under one key never affects the
                        // other two.
                        case "lnSpc":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.ItemA = null;
                            }
                            else
                            {
                                target.ItemA = ReadTextSpacing(reader, handler);
                            }
                            break;
                        case "spcBef":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.ItemB = null;
                            }
                            else
                            {
                                target.ItemB = ReadTextSpacing(reader, handler);
                            }
                            break;
                        case "spcAft":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.ItemC = null;
                            }
                            else
                            {
                                target.ItemC = ReadTextSpacing(reader, handler);
                            }
                            break;
                        // An unknown key such as "tabLst" is passed to the handler with the reader
                        // on the key name, and reading continues with the next token.
                        default:
                            handler.SkipUnknownProperty("SjsCtTextParagraphProperties", propertyName, reader);
                            break;
                    }
                }
                else if ((reader.TokenType == JsonToken.EndObject))
                {
                    // Exits on this object's own EndObject, so ReadParagraphProperties sees the
                    // depth it recorded at the opening brace.
                    break;
                }
                else
                {
                    // A token that is neither a key nor a closing brace at this level stops the
                    // parse.
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }
        
        /// <summary>
        /// Internal rather than private, so other code in the assembly can call it as well as this
        /// file's paragraph reader. It builds an ArrowHead from an object that has no recognised
        /// properties. {} and {"x":1} both give an empty instance, with "x" passed to the handler.
        /// A non-object such as true gives null.
        /// </summary>
        internal static GrapeCity.Documents.Excel.AutoIo.Drawing.ArrowHead ReadBulletColorFollowText(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if ((reader.TokenType == JsonToken.None))
            {
                reader.Read();
            }
            if ((reader.TokenType != JsonToken.StartObject))
            {
                handler.SkipUnknownValue("SjsCtTextBulletColorFollowText", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.ArrowHead result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ArrowHead();
            int depth = reader.Depth;
            if ((reader.Read() == false))
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateBulletColorFollowText(reader, result, handler);
            if ((reader.Depth != depth))
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// With no known keys, every property name goes straight to the handler, and the loop just
        /// keeps the reader moving until this object's closing brace.
        /// </summary>
        private static void PopulateBulletColorFollowText(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ArrowHead target, UnknownValueHandler handler)
        {
            do
            {
                if ((reader.TokenType == JsonToken.PropertyName))
                {
                    string propertyName = ((string)(reader.Value));
                    // The handler receives the reader on the key. The do-while's Read then
                    // continues from whatever token the handler leaves current.
                    handler.SkipUnknownProperty("SjsCtTextBulletColorFollowText", propertyName, reader);
                }
                else if ((reader.TokenType == JsonToken.EndObject))
                {
                    break;
                }
                else
                {
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }
        
        /// <summary>
        /// Internal like ReadBulletColorFollowText. It returns an empty ShadowEffect for any
        /// object, because every key inside is unknown, and null, after the handler runs, for a
        /// non-object value.
        /// </summary>
        internal static GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowEffect ReadBulletSizeFollowText(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if ((reader.TokenType == JsonToken.None))
            {
                reader.Read();
            }
            if ((reader.TokenType != JsonToken.StartObject))
            {
                handler.SkipUnknownValue("SjsCtTextBulletSizeFollowText", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowEffect result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowEffect();
            int depth = reader.Depth;
            if ((reader.Read() == false))
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateBulletSizeFollowText(reader, result, handler);
            if ((reader.Depth != depth))
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Every key goes to the handler with "SjsCtTextBulletSizeFollowText". Only the closing
        /// brace ends the loop normally.
        /// </summary>
        private static void PopulateBulletSizeFollowText(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowEffect target, UnknownValueHandler handler)
        {
            do
            {
                if ((reader.TokenType == JsonToken.PropertyName))
                {
                    string propertyName = ((string)(reader.Value));
                    handler.SkipUnknownProperty("SjsCtTextBulletSizeFollowText", propertyName, reader);
                }
                else if ((reader.TokenType == JsonToken.EndObject))
                {
                    break;
                }
                else
                {
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }
        
        /// <summary>
        /// Internal reader that returns a ShadowText whose Text comes from the "val" key. Entry and
        /// exit checks match the other Read methods: a non-object gives null after the handler, and
        /// truncation or a depth mismatch throws.
        /// </summary>
        internal static GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowText ReadBulletSizePercent(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if ((reader.TokenType == JsonToken.None))
            {
                reader.Read();
            }
            if ((reader.TokenType != JsonToken.StartObject))
            {
                handler.SkipUnknownValue("SjsCtTextBulletSizePercent", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowText result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowText();
            int depth = reader.Depth;
            if ((reader.Read() == false))
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateBulletSizePercent(reader, result, handler);
            if ((reader.Depth != depth))
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Only "val" is recognised. It is stored as text and not as a number, so {"val":50000}
        /// gives Text "50000" and {"val":"50%"} keeps "50%" unchanged before the converter runs.
        /// </summary>
        private static void PopulateBulletSizePercent(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowText target, UnknownValueHandler handler)
        {
            do
            {
                if ((reader.TokenType == JsonToken.PropertyName))
                {
                    string propertyName = ((string)(reader.Value));
                    // An if is used instead of a switch because there is one known key. Every
                    // other name falls to the else branch and the handler.
                    if ((propertyName == "val"))
                    {
                        if ((reader.Read() == false))
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        // Null clears Text. An object or array under "val" is skipped and Text
                        // keeps its previous value.
                        if ((reader.TokenType == JsonToken.Null))
                        {
                            target.Text = null;
                        }
                        else if (((reader.TokenType == JsonToken.StartObject) 
                                    || (reader.TokenType == JsonToken.StartArray)))
                        {
                            handler.SkipUnknownValue("SjsCtTextBulletSizePercent", propertyName, reader);
                        }
                        else
                        {
                            // Same conversion as the paragraph string fields: Convert.ToString on
                            // the raw token value, then the converter instance.
                            target.Text = ValueConverter<System.String, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                        }
                    }
                    else
                    {
                        // Unknown keys inside the percent object are reported with
                        // "SjsCtTextBulletSizePercent", the same label passed to the handler in
                        // ReadBulletSizePercent.
                        handler.SkipUnknownProperty("SjsCtTextBulletSizePercent", propertyName, reader);
                    }
                }
                else if ((reader.TokenType == JsonToken.EndObject))
                {
                    break;
                }
                else
                {
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }
        
        /// <summary>
        /// Reads a ShadowOffset whose Measure comes from "val". The label
        /// "SjsCtTextBulletSizePoint" is used both here and in PopulateBulletSizePoints.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowOffset ReadBulletSizePoints(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if ((reader.TokenType == JsonToken.None))
            {
                reader.Read();
            }
            if ((reader.TokenType != JsonToken.StartObject))
            {
                handler.SkipUnknownValue("SjsCtTextBulletSizePoint", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowOffset result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowOffset();
            int depth = reader.Depth;
            if ((reader.Read() == false))
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateBulletSizePoints(reader, result, handler);
            if ((reader.Depth != depth))
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Reads the single "val" key through ReadIntegerValue, unlike the percent variant, which
        /// keeps a string. {"val":null} clears Measure, and {} leaves it as the new instance holds
        /// it.
        /// </summary>
        private static void PopulateBulletSizePoints(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowOffset target, UnknownValueHandler handler)
        {
            do
            {
                if ((reader.TokenType == JsonToken.PropertyName))
                {
                    string propertyName = ((string)(reader.Value));
                    // Any key other than "val" goes to the handler. There is no object/array
                    // branch here, because ReadIntegerValue receives whatever token follows the
                    // key.
                    if ((propertyName == "val"))
                    {
                        if ((reader.Read() == false))
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if ((reader.TokenType == JsonToken.Null))
                        {
                            target.Measure = null;
                        }
                        else
                        {
                            // The reader is on the value token. ReadIntegerValue must stop on that
                            // value's last token so the loop's Read reaches the next key or
                            // EndObject.
                            target.Measure = ReadIntegerValue(reader, handler);
                        }
                    }
                    else
                    {
                        handler.SkipUnknownProperty("SjsCtTextBulletSizePoint", propertyName, reader);
                    }
                }
                else if ((reader.TokenType == JsonToken.EndObject))
                {
                    break;
                }
                else
                {
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }
        
        /// <summary>
        /// Returns a GlowEffect that carries no data from the JSON. Its non-null presence is the
        /// only information, as with the other follow-text readers.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.GlowEffect ReadBulletTypefaceFollowText(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if ((reader.TokenType == JsonToken.None))
            {
                reader.Read();
            }
            if ((reader.TokenType != JsonToken.StartObject))
            {
                handler.SkipUnknownValue("SjsCtTextBulletTypefaceFollowText", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.GlowEffect result = new GrapeCity.Documents.Excel.AutoIo.Drawing.GlowEffect();
            int depth = reader.Depth;
            if ((reader.Read() == false))
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateBulletTypefaceFollowText(reader, result, handler);
            if ((reader.Depth != depth))
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// All keys are passed to the handler. An empty object {} breaks on the first pass because
        /// the caller's Read already placed the reader on EndObject.
        /// </summary>
        private static void PopulateBulletTypefaceFollowText(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.GlowEffect target, UnknownValueHandler handler)
        {
            do
            {
                if ((reader.TokenType == JsonToken.PropertyName))
                {
                    string propertyName = ((string)(reader.Value));
                    handler.SkipUnknownProperty("SjsCtTextBulletTypefaceFollowText", propertyName, reader);
                }
                else if ((reader.TokenType == JsonToken.EndObject))
                {
                    break;
                }
                else
                {
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }
        
        /// <summary>
        /// Returns a ReflectionEffect for any object value and null for anything else. No
        /// properties inside are read.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ReflectionEffect ReadNoBullet(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if ((reader.TokenType == JsonToken.None))
            {
                reader.Read();
            }
            if ((reader.TokenType != JsonToken.StartObject))
            {
                handler.SkipUnknownValue("SjsCtTextNoBullet", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.ReflectionEffect result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ReflectionEffect();
            int depth = reader.Depth;
            if ((reader.Read() == false))
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateNoBullet(reader, result, handler);
            if ((reader.Depth != depth))
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Every property of the object goes to the handler with "SjsCtTextNoBullet" as context.
        /// </summary>
        private static void PopulateNoBullet(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ReflectionEffect target, UnknownValueHandler handler)
        {
            do
            {
                if ((reader.TokenType == JsonToken.PropertyName))
                {
                    string propertyName = ((string)(reader.Value));
                    handler.SkipUnknownProperty("SjsCtTextNoBullet", propertyName, reader);
                }
                else if ((reader.TokenType == JsonToken.EndObject))
                {
                    break;
                }
                else
                {
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }
        
        /// <summary>
        /// Builds a ReflectionSettings from an auto-number object, taking Name from "type" and
        /// Measure from "startAt". For {"type":"arabicPeriod","startAt":3}, Name gets
        /// "arabicPeriod" after conversion and Measure gets whatever ReadIntegerValue returns for
        /// 3.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ReflectionSettings ReadAutonumberBullet(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if ((reader.TokenType == JsonToken.None))
            {
                reader.Read();
            }
            if ((reader.TokenType != JsonToken.StartObject))
            {
                handler.SkipUnknownValue("SjsCtTextAutonumberBullet", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.ReflectionSettings result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ReflectionSettings();
            int depth = reader.Depth;
            if ((reader.Read() == false))
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateAutonumberBullet(reader, result, handler);
            if ((reader.Depth != depth))
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// A switch over the two known keys. Duplicates overwrite, null clears, and other keys go
        /// to the handler with "SjsCtTextAutonumberBullet".
        /// </summary>
        private static void PopulateAutonumberBullet(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ReflectionSettings target, UnknownValueHandler handler)
        {
            do
            {
                if ((reader.TokenType == JsonToken.PropertyName))
                {
                    string propertyName = ((string)(reader.Value));
                    switch (propertyName)
                    {
                        // "type" takes the string path: scalars are converted with
                        // Convert.ToString, and objects or arrays are skipped with Name unchanged.
                        case "type":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Name = null;
                            }
                            else if (((reader.TokenType == JsonToken.StartObject) 
                                        || (reader.TokenType == JsonToken.StartArray)))
                            {
                                handler.SkipUnknownValue("SjsCtTextAutonumberBullet", propertyName, reader);
                            }
                            else
                            {
                                // A numeric "type" such as 4 is stored as "4". Nothing here checks
                                // it against a fixed set of names.
                                target.Name = ValueConverter<System.String, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                            }
                            break;
                        // "startAt" is handed to ReadIntegerValue with the reader on its value
                        // token.
                        case "startAt":
                            if ((reader.Read() == false))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Measure = null;
                            }
                            else
                            {
                                target.Measure = ReadIntegerValue(reader, handler);
                            }
                            break;
                        // Keys other than "type" and "startAt" are passed to the handler, and the
                        // loop continues from where it leaves the reader.
                        default:
                            handler.SkipUnknownProperty("SjsCtTextAutonumberBullet", propertyName, reader);
                            break;
                    }
                }
                else if ((reader.TokenType == JsonToken.EndObject))
                {
                    break;
                }
                else
                {
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }
        
        /// <summary>
        /// Returns a HyperlinkTarget whose Address holds the bullet character string from "char". A
        /// non-object value gives null after the handler, and a truncated or misnested object
        /// throws.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkTarget ReadCharBullet(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if ((reader.TokenType == JsonToken.None))
            {
                reader.Read();
            }
            if ((reader.TokenType != JsonToken.StartObject))
            {
                handler.SkipUnknownValue("SjsCtTextCharBullet", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkTarget result = new GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkTarget();
            int depth = reader.Depth;
            if ((reader.Read() == false))
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateCharBullet(reader, result, handler);
            if ((reader.Depth != depth))
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Reads only "char". {"char":"•"} stores the string after conversion, {"char":null} clears
        /// Address, and {"char":[1]} is skipped, leaving Address as it was.
        /// </summary>
        private static void PopulateCharBullet(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkTarget target, UnknownValueHandler handler)
        {
            do
            {
                if ((reader.TokenType == JsonToken.PropertyName))
                {
                    string propertyName = ((string)(reader.Value));
                    // Single known key, so an if/else replaces a switch. The else branch sends
                    // every other name to the handler.
                    if ((propertyName == "char"))
                    {
                        if ((reader.Read() == false))
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if ((reader.TokenType == JsonToken.Null))
                        {
                            target.Address = null;
                        }
                        else if (((reader.TokenType == JsonToken.StartObject) 
                                    || (reader.TokenType == JsonToken.StartArray)))
                        {
                            handler.SkipUnknownValue("SjsCtTextCharBullet", propertyName, reader);
                        }
                        else
                        {
                            // The raw value goes through Convert.ToString before the converter
                            // runs, so a number such as 8226 is stored as the text "8226" and not
                            // as the character with that code.
                            target.Address = ValueConverter<System.String, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                        }
                    }
                    else
                    {
                        // Unknown keys inside the char bullet are reported with
                        // "SjsCtTextCharBullet".
                        handler.SkipUnknownProperty("SjsCtTextCharBullet", propertyName, reader);
                    }
                }
                else if ((reader.TokenType == JsonToken.EndObject))
                {
                    break;
                }
                else
                {
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }
        
        /// <summary>
        /// Builds a HyperlinkSettings for a blip bullet with the same entry and exit rules as the
        /// other Read methods. A non-object value gives null after the handler, and ending away
        /// from the recorded depth throws.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkSettings ReadBlipBullet(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if ((reader.TokenType == JsonToken.None))
            {
                reader.Read();
            }
            // A string or array under "buBlip" is passed to the handler here, so ReadBulletBlip is
            // only ever reached with the reader inside an object.
            if ((reader.TokenType != JsonToken.StartObject))
            {
                handler.SkipUnknownValue("SjsCtTextBlipBullet", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkSettings result = new GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkSettings();
            int depth = reader.Depth;
            // Moves onto the first key, or onto EndObject for {}, before ReadBulletBlip starts,
            // matching how the Populate methods are entered.
            if ((reader.Read() == false))
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // ReadBulletBlip takes the place of a Populate method. It starts on the first key or
            // the closing brace, and for the check below to pass it must return on this object's
            // EndObject.
            ReadBulletBlip(reader, result, handler);
            // The depth recorded at the opening brace must match when ReadBulletBlip returns.
            // Otherwise the reader is still inside a nested value and the caller's next Read would
            // misread the paragraph properties.
            if ((reader.Depth != depth))
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            // The reader now rests on this object's closing brace, so the Read in
            // PopulateParagraphProperties' loop continues with the next paragraph key.
            return result;
        }
    }
}
