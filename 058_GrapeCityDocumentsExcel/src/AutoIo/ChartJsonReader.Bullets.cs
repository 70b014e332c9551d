/*
 * Maps the JSON object that the handler labels SjsCtTextParagraphProperties, and the bullet, size,
 * spacing and autonumber objects nested in it, onto a ShapeInfo and smaller drawing model objects,
 * using a forward-only Newtonsoft JsonReader. ReadParagraphProperties walks the properties of one
 * object. For each recognised key it moves the reader onto the value and either converts that
 * value in place or passes it to a Load method. Each Load method checks for a StartObject, records
 * its depth, steps inside, and lets its paired Read...Content loop consume properties up to the
 * matching EndObject. One UnknownValueHandler is threaded through every call; it receives keys and
 * values this code does not map and builds the exceptions for truncated or misplaced input.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using Newtonsoft.Json;
    using GrapeCity.Documents.Excel.AutoIo.Drawing;
    using GrapeCity.Documents.Excel;
    using ShapeInfo = GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeInfo;
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Fills target from the properties of one JSON object. The reader must already be inside
        /// the object, on its first PropertyName, or on EndObject for {}. The method returns with
        /// the reader on that EndObject. JSON keys land in members whose names do not echo them
        /// (marL goes to RefA, buChar to Fill, lnSpc to ItemA), so this switch is the only map
        /// between the two. A key that appears twice is assigned twice, and the later value stays.
        /// A key that is absent leaves its member as the caller had it.
        /// </summary>
        private static void ReadParagraphProperties(JsonReader reader, ShapeInfo target, UnknownValueHandler handler)
        {
            // A do-while handles the token the caller left current before the first Read. A plain
            // while loop would read past the first property name and lose it.
            do
            {
                // Between properties only two token kinds are legal: a name to dispatch, or the
                // EndObject that closes this object.
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                         // Json.NET puts the property name string in Value on a PropertyName
                         // token, which is what makes this cast hold.
                         string name = (string)reader.Value;
                        switch (name)
                        {
                            // Every case below follows one pattern. Read moves from the name to
                            // its value, and false means the input ended right after the name. A
                            // JSON null clears the member. Anything else is converted. The Read
                            // happens here rather than in the Load methods, so they start on the
                            // value token itself.
                            case "marL":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // Null is tested before conversion, so {"marL": null} sets RefA to
                                // null instead of handing a null token to ReadIntegerValue.
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.RefA = null;
                                }   
                                else
                                {
                                              // ReadIntegerValue works on the current value token.
                                              // Afterwards the reader has to still be on that
                                              // token, because the loop's next Read is what moves
                                              // to the following property.
                                              target.RefA = ReadIntegerValue(reader, handler);
                                }
                                    break;
                            case "marR":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.RefB = null;
                                }   
                                else
                                {
                                              target.RefB = ReadIntegerValue(reader, handler);
                                }
                                    break;
                            // lvl goes to RefC. As with the other integer keys, a later null for
                            // the same key erases an earlier number, e.g. {"lvl":2,"lvl":null}
                            // leaves RefC null.
                            case "lvl":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.RefC = null;
                                }   
                                else
                                {
                                              target.RefC = ReadIntegerValue(reader, handler);
                                }
                                    break;
                            // indent goes to RefD through the same integer path as marL and marR.
                            case "indent":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.RefD = null;
                                }   
                                else
                                {
                                              target.RefD = ReadIntegerValue(reader, handler);
                                }
                                    break;
                            // algn is kept as text rather than a number. Scalars of any JSON kind
                            // are accepted and turned into strings.
                            case "algn":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.NameText = null;
                                }   
                                else
                                {
                                    // On StartObject or StartArray, Value is null, so
                                    // Convert.ToString would store an empty string and leave the
                                    // nested tokens unread for the loop to trip over. The handler
                                    // is given the key instead.
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtTextParagraphProperties", name, reader);
                                    }
                                    else
                                    {
                                              // The string passes through the XmlEntityEscaper
                                              // converter before it is stored. Every text key in
                                              // this file goes through this same converter.
                                              target.NameText = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                    break;
                            // defTabSz goes to RefE as an integer, unlike its neighbours algn and
                            // rtl, which are stored as text.
                            case "defTabSz":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.RefE = null;
                                }   
                                else
                                {
                                              target.RefE = ReadIntegerValue(reader, handler);
                                }
                                    break;
                            // rtl is stored as a string. A JSON true therefore becomes "True"
                            // through Convert.ToString, and a JSON "1" stays "1"; no boolean
                            // parsing is done here.
                            case "rtl":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.IdText = null;
                                }   
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtTextParagraphProperties", name, reader);
                                    }
                                    else
                                    {
                                              target.IdText = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                    break;
                            // eaLnBrk, latinLnBrk and hangingPunct below go to LabelText, NoteText
                            // and CodeText with the same text handling as rtl, including the skip
                            // of nested objects or arrays.
                            case "eaLnBrk":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.LabelText = null;
                                }   
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtTextParagraphProperties", name, reader);
                                    }
                                    else
                                    {
                                              target.LabelText = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                    break;
                            case "latinLnBrk":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.NoteText = null;
                                }   
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtTextParagraphProperties", name, reader);
                                    }
                                    else
                                    {
                                              target.NoteText = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                    break;
                            case "hangingPunct":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.CodeText = null;
                                }   
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtTextParagraphProperties", name, reader);
                                    }
                                    else
                                    {
                                              target.CodeText = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                    break;
                            // fontAlgn goes to TitleText as text. It is the last key in the list
                            // that is converted in place; the keys after it are delegated to other
                            // readers.
                            case "fontAlgn":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.TitleText = null;
                                }   
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtTextParagraphProperties", name, reader);
                                    }
                                    else
                                    {
                                              target.TitleText = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                    break;
                            // buClrTx goes to Transform through LoadBulletColor, while buClr in
                            // the next case goes to Format through
                            // DrawingJsonReader.ReadColorChoice. Nothing here clears one when the
                            // other is read, so one object can fill both.
                            case "buClrTx":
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
                                              target.Transform = LoadBulletColor(reader, handler);
                                }
                                    break;
                            case "buClr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.Format = null;
                                }   
                                else
                                {
                                              // ReadColorChoice receives the reader on the value
                                              // token. Like every delegate here, it must leave the
                                              // reader on the value's last token for the loop to
                                              // continue.
                                              target.Format = DrawingJsonReader.ReadColorChoice(reader, handler);
                                }
                                    break;
                            // The three bullet size keys fill three separate members: StyleColor,
                            // StyleLine and StyleFill. None of them resets the others, so an
                            // object carrying both buSzPct and buSzPts keeps both results.
                            case "buSzTx":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.StyleColor = null;
                                }   
                                else
                                {
                                              target.StyleColor = LoadBulletSize(reader, handler);
                                }
                                    break;
                            case "buSzPct":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.StyleLine = null;
                                }   
                                else
                                {
                                              target.StyleLine = LoadBulletSizePercent(reader, handler);
                                }
                                    break;
                            case "buSzPts":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.StyleFill = null;
                                }   
                                else
                                {
                                              target.StyleFill = LoadBulletSizePoint(reader, handler);
                                }
                                    break;
                            // buFontTx goes to TextBody through LoadBulletTypeface, and buFont
                            // goes to TextLabel through ReadTextFont. As with the colour pair,
                            // both can end up set.
                            case "buFontTx":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.TextBody = null;
                                }   
                                else
                                {
                                              target.TextBody = LoadBulletTypeface(reader, handler);
                                }
                                    break;
                            case "buFont":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.TextLabel = null;
                                }   
                                else
                                {
                                              target.TextLabel = ReadTextFont(reader, handler);
                                }
                                    break;
                            // buNone, buAutoNum, buChar and buBlip are stored side by side in
                            // Geometry, Line, Fill and Effects. The reader does not choose between
                            // them, and an earlier one is not cleared by a later one.
                            case "buNone":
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
                                              target.Geometry = LoadNoBullet(reader, handler);
                                }
                                    break;
                            case "buAutoNum":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.Line = null;
                                }   
                                else
                                {
                                              target.Line = LoadAutonumberBullet(reader, handler);
                                }
                                    break;
                            case "buChar":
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
                                              target.Fill = LoadCharBullet(reader, handler);
                                }
                                    break;
                            case "buBlip":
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
                                              target.Effects = LoadBlipBullet(reader, handler);
                                }
                                    break;
                            // defRPr goes to Detail through ReadTextCharacterProperties, which
                            // starts on the value token like the Load methods do.
                            case "defRPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.Detail = null;
                                }   
                                else
                                {
                                              target.Detail = ReadTextCharacterProperties(reader, handler);
                                }
                                    break;
                            // lnSpc, spcBef and spcAft share LoadSpacing. Each call builds a new
                            // LineStyle2, so ItemA, ItemB and ItemC never share an instance.
                            case "lnSpc":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.ItemA = null;
                                }   
                                else
                                {
                                              target.ItemA = LoadSpacing(reader, handler);
                                }
                                    break;
                            case "spcBef":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.ItemB = null;
                                }   
                                else
                                {
                                              target.ItemB = LoadSpacing(reader, handler);
                                }
                                    break;
                            case "spcAft":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.ItemC = null;
                                }   
                                else
                                {
                                              target.ItemC = LoadSpacing(reader, handler);
                                }
                                    break;
                            // Any other key goes to the handler with this object's type label.
                            // That includes keys that differ only in case, such as "MarL", because
                            // a C# string switch compares ordinally and is case-sensitive.
                            default:
                                handler.SkipUnknownProperty("SjsCtTextParagraphProperties", name, reader);
                                break;
                        }
                        // This ends the outer switch section. The do-while then Reads past the
                        // value just consumed.
                        break;
                    // Returning here leaves the reader on this object's EndObject. When this loop
                    // runs under a Load method, that method compares the token's depth with the
                    // StartObject depth it recorded.
                    case JsonToken.EndObject:
                        return;
                    // Any other token, such as an EndArray or a bare value with no name, means the
                    // reader is out of step with the object structure. The method throws rather
                    // than guess.
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a value that must be a JSON object into a new ArrowHead. A non-object value, such
        /// as a number or an array, is passed to SkipUnknownValue with the StartObjectMarker, and
        /// null is returned. The caller's member therefore ends up null, just as for an explicit
        /// JSON null. The other Load methods below share this shape and differ only in result type,
        /// type label and content reader.
        /// </summary>
        private static ArrowHead LoadBulletColor(JsonReader reader, UnknownValueHandler handler)
        {
            // None is the token kind before anything has been read. This single Read lets the
            // method start from a fresh reader; callers in this file always pass the reader
            // already on the value. The Read result is not checked, and empty input stays on None,
            // which then fails the StartObject test.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextBulletColorFollowText", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ArrowHead result = new ArrowHead();
            // This is the depth of the StartObject. Json.NET reports the same depth for an
            // object's closing EndObject. For {"buClrTx":{}}, the inner StartObject and its
            // EndObject are both at depth 1, while the outer braces are at 0.
            int depth=reader.Depth;
            // This steps from StartObject to the first property name or, for {}, straight to the
            // EndObject. That is where the content loop expects to begin.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadBulletColorContent(reader, result, handler);
            // A mismatch means the content loop did not finish on this object's own EndObject, for
            // example on an outer one. The method fails instead of returning a half-read result.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            
            return result;
        }

        /// <summary>
        /// No key is recognised here. Every property goes to the handler, so the ArrowHead from
        /// LoadBulletColor keeps its constructed state, and its only effect is that Transform
        /// becomes non-null instead of null.
        /// </summary>
        private static void ReadBulletColorContent(JsonReader reader, ArrowHead target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        // After the handler returns, the loop's Read must land on another name or
                        // on the EndObject; any other token ends in the exception below.
                        handler.SkipUnknownProperty("SjsCtTextBulletColorFollowText", name, reader);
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
        /// Builds a ShadowEffect for buSzTx under the label SjsCtTextBulletSizeFollowText. Since
        /// its content reader maps nothing, the return value signals only that an object was
        /// present.
        /// </summary>
        private static ShadowEffect LoadBulletSize(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextBulletSizeFollowText", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ShadowEffect result = new ShadowEffect();
            // The recorded depth ties the EndObject that the content loop stops on to this object.
            // A nested {} inside an unknown property is consumed by the handler and never ends the
            // loop.
            int depth=reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadBulletSizeContent(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            
            return result;
        }

        /// <summary>
        /// As with the colour variant, every key is unknown. An input such as {"x":1} yields an
        /// unchanged ShadowEffect after the handler has consumed x.
        /// </summary>
        private static void ReadBulletSizeContent(JsonReader reader, ShadowEffect target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        handler.SkipUnknownProperty("SjsCtTextBulletSizeFollowText", name, reader);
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
        /// Builds a ShadowText for buSzPct. Its single mapped key is read by
        /// ReadBulletSizePercentContent.
        /// </summary>
        private static ShadowText LoadBulletSizePercent(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextBulletSizePercent", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ShadowText result = new ShadowText();
            int depth=reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadBulletSizePercentContent(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            
            return result;
        }

        /// <summary>
        /// Only val is mapped, into Text, and as a string rather than a number. {"val":75} stores
        /// "75" and {"val":"75"} stores the same text. This differs from the point variant, which
        /// reads val as an integer.
        /// </summary>
        private static void ReadBulletSizePercentContent(JsonReader reader, ShadowText target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                         string name = (string)reader.Value;
                        // Keys other than val fall through to SkipUnknownProperty at the else
                        // branch. A duplicate val simply overwrites Text.
                        if (name == "val")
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
                                // A nested object or array under val is skipped and leaves Text
                                // unchanged rather than setting it to an empty string.
                                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtTextBulletSizePercent", name, reader);
                                }
                                else
                                {
                                            target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtTextBulletSizePercent", name, reader);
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
        /// Builds a ShadowOffset for buSzPts. Its val is the only key with an effect.
        /// </summary>
        private static ShadowOffset LoadBulletSizePoint(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextBulletSizePoint", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ShadowOffset result = new ShadowOffset();
            int depth=reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadBulletSizePointContent(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            
            return result;
        }

        /// <summary>
        /// val is parsed by ReadIntegerValue into Measure. {"val":null} clears Measure, and an
        /// object with no val leaves whatever the new ShadowOffset holds.
        /// </summary>
        private static void ReadBulletSizePointContent(JsonReader reader, ShadowOffset target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                         string name = (string)reader.Value;
                        if (name == "val")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                            target.Measure = null;
                            }   
                            else
                            {
                                            target.Measure = ReadIntegerValue(reader, handler);
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtTextBulletSizePoint", name, reader);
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
        /// Builds a GlowEffect for buFontTx under the label SjsCtTextBulletTypefaceFollowText. The
        /// paired content loop accepts no keys.
        /// </summary>
        private static GlowEffect LoadBulletTypeface(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextBulletTypefaceFollowText", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GlowEffect result = new GlowEffect();
            int depth=reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadBulletTypefaceContent(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            
            return result;
        }

        /// <summary>
        /// Every property is handed off. An empty {} returns at once on EndObject, and the depth
        /// check in LoadBulletTypeface then passes.
        /// </summary>
        private static void ReadBulletTypefaceContent(JsonReader reader, GlowEffect target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        handler.SkipUnknownProperty("SjsCtTextBulletTypefaceFollowText", name, reader);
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
        /// Builds a ReflectionEffect for buNone. As with the other no-key objects, a non-null
        /// result is the only information it carries.
        /// </summary>
        private static ReflectionEffect LoadNoBullet(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextNoBullet", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ReflectionEffect result = new ReflectionEffect();
            int depth=reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadNoBulletContent(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            
            return result;
        }

        /// <summary>
        /// The loop mirrors ReadBulletColorContent under the label SjsCtTextNoBullet. Any property
        /// it sees is skipped, never stored.
        /// </summary>
        private static void ReadNoBulletContent(JsonReader reader, ReflectionEffect target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        handler.SkipUnknownProperty("SjsCtTextNoBullet", name, reader);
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
        /// Builds a ReflectionSettings for buAutoNum. Its two keys are read by
        /// ReadAutonumberBulletContent.
        /// </summary>
        private static ReflectionSettings LoadAutonumberBullet(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextAutonumberBullet", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ReflectionSettings result = new ReflectionSettings();
            int depth=reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadAutonumberBulletContent(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            
            return result;
        }

        /// <summary>
        /// Maps type to Name as text and startAt to Measure as an integer. For {"type":"x"} alone,
        /// Name becomes the escaped "x" and Measure keeps the value the new ReflectionSettings was
        /// constructed with. Key order does not matter.
        /// </summary>
        private static void ReadAutonumberBulletContent(JsonReader reader, ReflectionSettings target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                         string name = (string)reader.Value;
                        switch (name)
                        {
                            // type uses the same text path as algn: null clears, objects and
                            // arrays are skipped, and scalars are converted and escaped.
                            case "type":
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
                                        handler.SkipUnknownValue("SjsCtTextAutonumberBullet", name, reader);
                                    }
                                    else
                                    {
                                                target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                    break;
                            // startAt goes through ReadIntegerValue, so a JSON string here is
                            // judged by that method, not converted to text.
                            case "startAt":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.Measure = null;
                                }   
                                else
                                {
                                              target.Measure = ReadIntegerValue(reader, handler);
                                }
                                    break;
                            // Unknown keys inside the autonumber object are reported under
                            // SjsCtTextAutonumberBullet, not under the paragraph label.
                            default:
                                handler.SkipUnknownProperty("SjsCtTextAutonumberBullet", name, reader);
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
        /// Builds a HyperlinkTarget for buChar. Its char value is read as text by
        /// ReadCharBulletContent.
        /// </summary>
        private static HyperlinkTarget LoadCharBullet(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextCharBullet", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            HyperlinkTarget result = new HyperlinkTarget();
            int depth=reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadCharBulletContent(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            
            return result;
        }

        /// <summary>
        /// Only char is mapped, into Address. It is kept as the converted, escaped string of
        /// whatever scalar was given, so {"char":5} stores "5".
        /// </summary>
        private static void ReadCharBulletContent(JsonReader reader, HyperlinkTarget target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                         string name = (string)reader.Value;
                        if (name == "char")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                            target.Address = null;
                            }   
                            else
                            {
                                // The object or array guard keeps a nested value from being stored
                                // as an empty string and hands it to the handler to consume.
                                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtTextCharBullet", name, reader);
                                }
                                else
                                {
                                            target.Address = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtTextCharBullet", name, reader);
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
        /// Builds a HyperlinkSettings for buBlip. Its nested blip object is delegated to ReadBlip.
        /// </summary>
        private static HyperlinkSettings LoadBlipBullet(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextBlipBullet", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            HyperlinkSettings result = new HyperlinkSettings();
            int depth=reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadBlipBulletContent(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            
            return result;
        }

        private static void ReadBlipBulletContent(JsonReader reader, HyperlinkSettings target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        // blip goes to Link through ReadBlip, which starts on the value token. A
                        // JSON null clears Link before ReadBlip is reached.
                        if (name == "blip")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                            target.Link = null;
                            }   
                            else
                            {
                                            target.Link = ReadBlip(reader, handler);
                            }
                        }
                        else
                        {
                            // Every other key in the blip bullet object is handed to the handler
                            // under SjsCtTextBlipBullet.
                            handler.SkipUnknownProperty("SjsCtTextBlipBullet", name, reader);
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
        /// Builds a LineStyle2 for any of lnSpc, spcBef or spcAft. The same type label,
        /// SjsCtTextSpacing, is used whichever key led here.
        /// </summary>
        private static LineStyle2 LoadSpacing(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextSpacing", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            LineStyle2 result = new LineStyle2();
            int depth=reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadSpacingContent(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            
            return result;
        }

        /// <summary>
        /// spcPct goes to Dash through LoadSpacingPercent, and spcPts goes to Join through
        /// LoadSpacingPoint. Both can be filled from one object, as neither case clears the other.
        /// </summary>
        private static void ReadSpacingContent(JsonReader reader, LineStyle2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                         string name = (string)reader.Value;
                        switch (name)
                        {
                            case "spcPct":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.Dash = null;
                                }   
                                else
                                {
                                              // LoadSpacingPercent begins on the value's
                                              // StartObject. A scalar such as {"spcPct":5} makes
                                              // it skip the value and return null, so Dash ends
                                              // null.
                                              target.Dash = LoadSpacingPercent(reader, handler);
                                }
                                    break;
                            case "spcPts":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                                target.Join = null;
                                }   
                                else
                                {
                                              target.Join = LoadSpacingPoint(reader, handler);
                                }
                                    break;
                            // Other keys, including a bare val placed at this level, are skipped
                            // here rather than read as a spacing amount.
                            default:
                                handler.SkipUnknownProperty("SjsCtTextSpacing", name, reader);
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
        /// Builds a DashStyle2 for spcPct. Its val is read as an integer.
        /// </summary>
        private static DashStyle2 LoadSpacingPercent(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextSpacingPercent", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            DashStyle2 result = new DashStyle2();
            int depth=reader.Depth;
            // This moves inside the object before the content loop. A reader that ends right after
            // the StartObject throws the truncation error here rather than returning an empty
            // DashStyle2.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadSpacingPercentContent(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            
            return result;
        }

        /// <summary>
        /// val goes to Measure through ReadIntegerValue. Unlike the bullet percent object, which
        /// keeps val as text, the spacing percent is numeric.
        /// </summary>
        private static void ReadSpacingPercentContent(JsonReader reader, DashStyle2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        if (name == "val")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                            target.Measure = null;
                            }   
                            else
                            {
                                            target.Measure = ReadIntegerValue(reader, handler);
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtTextSpacingPercent", name, reader);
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
        /// Builds a JoinStyle for spcPts with the same checks as the other Load methods: object
        /// required, depth recorded, and the closing EndObject verified.
        /// </summary>
        private static JoinStyle LoadSpacingPoint(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextSpacingPoint", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            JoinStyle result = new JoinStyle();
            int depth=reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadSpacingPointContent(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            
            return result;
        }

        /// <summary>
        /// val goes to Measure as an integer, as in the percent form above. The two differ only in
        /// target type and in the label passed to the handler.
        /// </summary>
        private static void ReadSpacingPointContent(JsonReader reader, JoinStyle target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        if (name == "val")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                            target.Measure = null;
                            }   
                            else
                            {
                                            target.Measure = ReadIntegerValue(reader, handler);
                            }
                        }
                        else
                        {
                            // Keys other than val are reported under SjsCtTextSpacingPoint. The
                            // loop then continues until this object's EndObject.
                            handler.SkipUnknownProperty("SjsCtTextSpacingPoint", name, reader);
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
