/*
 * Turns streamed JSON into drawing model objects for text run character settings, fonts,
 * hyperlinks, column and row anchor markers, embedded audio references and art extensions, in one
 * forward pass over a Newtonsoft JsonReader. Each ReadX entry method checks for a StartObject,
 * creates its target, records the depth, steps inside and hands off to a ReadXProperties loop that
 * dispatches on property names. It then confirms the reader ended back at that depth. Nested
 * values are read by calling another entry method from inside a loop. The methods share only the
 * reader position and the UnknownValueHandler.
 */
using System;
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo
{
    // ReSharper disable All
    internal partial class DrawingJsonReader2
    {
        /// <summary>
        /// Fills an existing ShapeDetails from the members of one JSON object. The caller must
        /// already have moved the reader past the opening brace, so it sits on the first
        /// PropertyName or on EndObject. JSON names map onto ShapeDetails members with different
        /// names, for example lang into Title and sz into Anchor, and the switch below is the only
        /// place that mapping is written down. After a normal finish the reader is left on the
        /// closing EndObject.
        /// </summary>
        private static void ReadTextCharacterProperties(JsonReader reader, ShapeDetails o, UnknownValueHandler handler)
        {
            // Each pass handles exactly one member. The switch consumes the name and its value,
            // and the Read at the bottom of the loop moves to the next name or to the closing
            // brace. An empty object {} costs one pass: the reader is already on EndObject, so the
            // method returns without touching o.
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            // The name arrives as the PropertyName token's value. The string
                            // switch compares ordinally and case-sensitively, so "Lang" does not
                            // match lang; it falls to the default branch and is reported as
                            // unknown instead of being stored in Title.
                            var propertyName = Convert.ToString(reader.Value);
                            // Nothing records which names have already been seen. A name that
                            // appears twice is processed twice, and the later value overwrites the
                            // earlier one. The exception is a later value that gets skipped, which
                            // leaves the earlier value in place.
                            switch (propertyName)
                            {
                                case ("lang"):
                                    {
                                        // Moves from the PropertyName onto its value. A false
                                        // return means the input ended right after a name, and the
                                        // handler builds the exception thrown here. Every case in
                                        // this switch starts with the same guard, so a dangling
                                        // name never leaves o half-assigned for that member.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            // An explicit JSON null clears Title even if an
                                            // earlier lang member had set it. A missing lang
                                            // member is different: Title is then left as it was.
                                            case (JsonToken.Null):
                                                {
                                                    o.Title = null;
                                                    break;
                                                }
                                            // An object or array is not accepted as lang text. It
                                            // is passed to the handler with the type label and the
                                            // property name, and Title keeps whatever value it
                                            // had. The handler has to leave the reader on the
                                            // closing token of that value; otherwise the loop's
                                            // trailing Read would land inside it and hit the
                                            // throwing default case.
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtTextCharacterProperties", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    // Any other token is turned into text by
                                                    // Convert.ToString before the converter runs,
                                                    // whether it is a string, number or boolean. A JSON
                                                    // string "en-US" reaches the converter unchanged,
                                                    // while a number 1033 reaches it as "1033".
                                                    o.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("altLang"):
                                    {
                                        // altLang follows the same three-way rule as lang but
                                        // writes Code, so the two members never affect each
                                        // other's target.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Code = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtTextCharacterProperties", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Code = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("sz"):
                                    {
                                        // sz has no object or array branch. Every non-null token,
                                        // including an object or array, goes to ReadIntegerValue,
                                        // which decides how to treat it and must leave the reader
                                        // on the value's last token.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    // Null clears Anchor. For any other token, Anchor
                                                    // receives whatever ReadIntegerValue returns.
                                                    o.Anchor = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Anchor = ReadIntegerValue(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("b"):
                                    {
                                        // b is stored as text in Caption, not as a flag.
                                        // Convert.ToString turns a JSON true into "True" with a
                                        // capital T and false into "False" before the converter
                                        // sees them. A string "1" stays "1".
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Caption = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtTextCharacterProperties", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("i"):
                                    {
                                        // i uses the same text handling as b but writes Alias.
                                        // Input {"b": true, "i": false} leaves Caption holding the
                                        // converted "True" and Alias the converted "False".
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Alias = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtTextCharacterProperties", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Alias = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("u"):
                                    {
                                        // u keeps the underline value as text in Tag. A string
                                        // such as "sng" reaches the converter as it is, while a
                                        // nested object or array is skipped and leaves Tag
                                        // untouched.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Tag = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtTextCharacterProperties", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Tag = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("strike"):
                                    {
                                        // strike is written to Source with the same null, skip and
                                        // text rules as the scalar members above.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Source = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtTextCharacterProperties", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Source = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("baseline"):
                                    {
                                        // baseline sends every non-null token to
                                        // ReadPercentageValue, so this case has no skip branch of
                                        // its own. The result lands in Format.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Format = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Format = ReadPercentageValue(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("ln"):
                                    {
                                        // ln is a nested description read by ReadLineProperties
                                        // into Layout. That reader is entered with the reader
                                        // already on the value token. A JSON null never reaches it
                                        // and simply clears Layout.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Layout = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Layout = ReadLineProperties(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("latin"):
                                    {
                                        // latin is read by ReadTextFont. If the value is not an
                                        // object, for example the bare string "Arial",
                                        // ReadTextFont skips it and returns null. Label then ends
                                        // up null instead of keeping an earlier value, unlike the
                                        // scalar members, where an unexpected shape is skipped
                                        // without any assignment.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Label = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Label = ReadTextFont(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("ea"):
                                    {
                                        // ea shares ReadTextFont with latin but writes Subtitle.
                                        // Input {"latin":{"typeface":"A"},"ea":{"typeface":"B"}}
                                        // fills Label and Subtitle with two separate LabelText2
                                        // objects.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Subtitle = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Subtitle = ReadTextFont(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("cs"):
                                    {
                                        // cs uses the same font reading and writes Footer. A value
                                        // starting at StartObject with depth d leaves ReadTextFont
                                        // on the EndObject with the same depth d, which is the
                                        // position the trailing Read below needs to reach the next
                                        // name.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Footer = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Footer = ReadTextFont(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("sym"):
                                    {
                                        // sym also goes through ReadTextFont and writes Remark.
                                        // Inside the font object only typeface is kept; any other
                                        // member is reported to the handler and dropped.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Remark = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Remark = ReadTextFont(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("rtl"):
                                    {
                                        // rtl is read by ReadBooleanElement and stored in
                                        // Reference. Null clears it, and a missing rtl leaves
                                        // Reference as it was.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Reference = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Reference = ReadBooleanElement(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("extLst"):
                                    {
                                        // extLst is handed to ReadOfficeArtExtensionList, and the
                                        // result is stored in OptionSet. The hyperlink reader
                                        // below sends its own extLst member to the same method.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.OptionSet = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.OptionSet = ReadOfficeArtExtensionList(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("noFill"):
                                    {
                                        // noFill is read by a static method on DrawingJsonReader,
                                        // a class outside this partial class, and the result is
                                        // stored in Paragraph.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Paragraph = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Paragraph = DrawingJsonReader.ReadNoFillProperties(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("solidFill"):
                                    {
                                        // solidFill goes through DrawingJsonReader.ReadColorChoice
                                        // into TextFormat.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.TextFormat = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.TextFormat = DrawingJsonReader.ReadColorChoice(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("gradFill"):
                                    {
                                        // gradFill is read by
                                        // DrawingJsonReader.ReadGradientFillProperties into
                                        // Bullet. Each fill member sets its own field, and none of
                                        // them clears the others. Input with both noFill and
                                        // solidFill therefore leaves Paragraph and TextFormat both
                                        // set, and choosing between them is left to whoever reads
                                        // ShapeDetails.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Bullet = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Bullet = DrawingJsonReader.ReadGradientFillProperties(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("blipFill"):
                                    {
                                        // blipFill is read by ReadBlipFill and stored in
                                        // Hyperlink. Null clears the field.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Hyperlink = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Hyperlink = ReadBlipFill(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("pattFill"):
                                    {
                                        // pattFill is read by ReadPatternFill and stored in
                                        // Comment.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Comment = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Comment = ReadPatternFill(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("grpFill"):
                                    {
                                        // grpFill is read by ReadGroupFill and stored in Revision.
                                        // That makes it the fifth fill-related member written
                                        // independently of the others.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Revision = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Revision = ReadGroupFill(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        // Any name not listed above is passed to
                                        // SkipUnknownProperty with the type label and the name,
                                        // and o is not changed. At this point the reader is still
                                        // on the PropertyName, not on its value. The handler
                                        // therefore has to consume the value too; otherwise the
                                        // trailing Read would stop on that value and the loop
                                        // would throw.
                                        handler.SkipUnknownProperty("SjsCtTextCharacterProperties", propertyName, reader);
                                        break;
                                    }
                            }
                            // Leaves the per-token switch so the trailing Read runs. The breaks
                            // inside the cases only end the per-name switch.
                            break;
                        }
                    case JsonToken.EndObject:
                        {
                            // This is the only normal exit. The reader stays on the closing brace,
                            // which the depth checks in the entry methods rely on.
                            return;
                        }
                    default:
                        {
                            // Any token other than a name or the closing brace ends the read with
                            // an exception. One example is a value token left behind when a nested
                            // reader stopped one token short. Another is a Comment token, if the
                            // underlying reader reports comments.
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                        }
                }
                // A false return means the input ran out before the closing brace. The method then
                // returns quietly with o partly filled. Since no entry method wraps this loop
                // here, noticing that is up to the caller.
                if (!reader.Read()) return;
            }
        }

        /// <summary>
        /// Reads a font object into a new LabelText2 and returns it, or returns null when the value
        /// is not an object. The reader must be on the value token. On success it is left on the
        /// object's EndObject, at the same depth as the StartObject.
        /// </summary>
        private static LabelText2 ReadTextFont(JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has read nothing yet reports None. One Read moves it onto the first
            // token, so the method also works at the top of a document. If that Read finds no
            // input, the token stays None and the value is treated as not an object.
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                // For a string, number, boolean or array, the handler receives the StartObject
                // marker where a property name would go. The method then returns null, so the
                // caller's field is overwritten with null.
                handler.SkipUnknownValue("SjsCtTextFont", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var retVal = new LabelText2();
            // In Json.NET a StartObject and its matching EndObject report the same Depth. For a
            // font object nested one level inside the run properties, both braces report depth 1,
            // while the typeface name inside reports depth 2.
            var startDepth = reader.Depth;
            // Steps onto the first member name, or straight onto EndObject for {}. An empty object
            // yields an empty LabelText2 whose Text is never assigned.
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ReadTextFontProperties(reader, retVal, handler);
            // Throws when the properties loop returned anywhere other than the matching closing
            // brace, for instance after the input ran out while the reader was deeper than
            // startDepth.
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }

        /// <summary>
        /// Uses the same loop shape as the run properties reader. typeface is the only member kept,
        /// and it is stored in Text.
        /// </summary>
        private static void ReadTextFontProperties(JsonReader reader, LabelText2 o, UnknownValueHandler handler)
        {
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propertyName = Convert.ToString(reader.Value);
                            switch (propertyName)
                            {
                                case ("typeface"):
                                    {
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Text = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            // A typeface given as an object or array is skipped,
                                            // and Text keeps its previous value.
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtTextFont", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    // Convert.ToString turns a numeric typeface such as
                                                    // 12 into "12", so a scalar of any kind becomes the
                                                    // font name.
                                                    o.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        // Every member other than typeface is reported under
                                        // SjsCtTextFont and dropped, and the loop continues with
                                        // the next member.
                                        handler.SkipUnknownProperty("SjsCtTextFont", propertyName, reader);
                                        break;
                                    }
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        {
                            return;
                        }
                    default:
                        {
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                        }
                }
                // Advances past the value just handled, onto the next name or the closing brace.
                if (!reader.Read()) return;
            }
        }

        /// <summary>
        /// Builds a NamedItem from a hyperlink object using the same entry steps as ReadTextFont. A
        /// None token is advanced first, a non-object is skipped with a null result, and the depth
        /// recorded at the opening brace must match where the properties loop stopped.
        /// </summary>
        private static NamedItem ReadHyperlink(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtHyperlink", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var retVal = new NamedItem();
            var startDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ReadHyperlinkProperties(reader, retVal, handler);
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }

        /// <summary>
        /// Maps hyperlink members onto NamedItem: r:id to Name, invalidUrl to Id, action to Kind,
        /// tgtFrame to Key, tooltip to Value, history to Label, highlightClick to Description,
        /// endSnd to Note, snd to Pair and extLst to Group. Members may come in any order.
        /// </summary>
        private static void ReadHyperlinkProperties(JsonReader reader, NamedItem o, UnknownValueHandler handler)
        {
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propertyName = Convert.ToString(reader.Value);
                            switch (propertyName)
                            {
                                // The colon is part of the JSON name, so only the exact key "r:id"
                                // matches. A plain "id" goes to the unknown-property branch.
                                case ("r:id"):
                                    {
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Name = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtHyperlink", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    // The relationship id is kept as converted text; a
                                                    // numeric value such as 7 would arrive as "7".
                                                    o.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("invalidUrl"):
                                    {
                                        // invalidUrl is held as text in Id. A JSON true reaches
                                        // the converter as "True", a false as "False".
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Id = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtHyperlink", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Id = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("action"):
                                    {
                                        // action text goes to Kind. An object or array here is
                                        // skipped, and Kind stays as it was.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Kind = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtHyperlink", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Kind = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("tgtFrame"):
                                    {
                                        // tgtFrame is stored as converted text in Key, with null
                                        // clearing it.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Key = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtHyperlink", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Key = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("tooltip"):
                                    {
                                        // tooltip is stored in Value. A missing tooltip leaves
                                        // Value untouched, while an explicit null clears it.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Value = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtHyperlink", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("history"):
                                    {
                                        // history is kept as text in Label, so a JSON false
                                        // arrives as "False" before conversion.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Label = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtHyperlink", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("highlightClick"):
                                    {
                                        // highlightClick is kept as text in Description, following
                                        // the same rules as history.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Description = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtHyperlink", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("endSnd"):
                                    {
                                        // endSnd is kept as text in Note. Null clears it, and an
                                        // object or array is skipped.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Note = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtHyperlink", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Note = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("snd"):
                                    {
                                        // snd holds a nested audio reference and is read by
                                        // ReadEmbeddedAudioFile into Pair. For a non-object value
                                        // that method returns null, so Pair is overwritten with
                                        // null rather than kept.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Pair = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Pair = ReadEmbeddedAudioFile(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("extLst"):
                                    {
                                        // The hyperlink's extLst goes through the same
                                        // ReadOfficeArtExtensionList as the run-level extLst, here
                                        // into Group.
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Group = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Group = ReadOfficeArtExtensionList(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        // Unlisted hyperlink members are reported under
                                        // SjsCtHyperlink and leave o unchanged.
                                        handler.SkipUnknownProperty("SjsCtHyperlink", propertyName, reader);
                                        break;
                                    }
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        {
                            return;
                        }
                    default:
                        {
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                        }
                }
                // Advances to the next hyperlink member or the closing brace. A false return stops
                // the loop, and ReadHyperlink's depth check then decides whether that was
                // acceptable.
                if (!reader.Read()) return;
            }
        }

        /// <summary>
        /// Reads an object that wraps an integer under the key v_ into an AnchorHolder. Input
        /// {"v_":3} yields a holder whose Anchor holds whatever ReadIntegerValue produced for 3. A
        /// bare 3 without the wrapping object is skipped and gives null.
        /// </summary>
        private static AnchorHolder ReadByRefInteger(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsByRefSjsInteger", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var retVal = new AnchorHolder();
            var startDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ReadByRefIntegerProperties(reader, retVal, handler);
            // Guards against the loop having stopped anywhere but the wrapper's closing brace.
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }

        /// <summary>
        /// Only v_ is read, and other members are reported under SjsByRefSjsInteger. An empty
        /// object {} yields a holder whose Anchor is never assigned, while {"v_":null} assigns null
        /// explicitly.
        /// </summary>
        private static void ReadByRefIntegerProperties(JsonReader reader, AnchorHolder o, UnknownValueHandler handler)
        {
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propertyName = Convert.ToString(reader.Value);
                            switch (propertyName)
                            {
                                case ("v_"):
                                    {
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Anchor = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    // Every non-null token goes to ReadIntegerValue,
                                                    // including objects and arrays, because this case
                                                    // has no skip branch.
                                                    o.Anchor = ReadIntegerValue(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        handler.SkipUnknownProperty("SjsByRefSjsInteger", propertyName, reader);
                                        break;
                                    }
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        {
                            return;
                        }
                    default:
                        {
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                        }
                }
                // Moves on to the next wrapper member or its closing brace.
                if (!reader.Read()) return;
            }
        }

        /// <summary>
        /// Builds an AnchorQuad from a marker object whose four members are each a wrapped integer,
        /// for example {"col":{"v_":2},"colOff":{"v_":0},"row":{"v_":5},"rowOff":{"v_":0}}. A
        /// marker given as anything but an object yields null.
        /// </summary>
        private static AnchorQuad ReadMarker(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtMarker", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var retVal = new AnchorQuad();
            var startDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ReadMarkerProperties(reader, retVal, handler);
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }

        /// <summary>
        /// col is stored in CornerA, colOff in CornerB, row in CornerC and rowOff in CornerD.
        /// Member order in the JSON does not matter, and a missing member leaves its corner unset.
        /// </summary>
        private static void ReadMarkerProperties(JsonReader reader, AnchorQuad o, UnknownValueHandler handler)
        {
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propertyName = Convert.ToString(reader.Value);
                            switch (propertyName)
                            {
                                case ("col"):
                                    {
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.CornerA = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    // With the marker's brace at depth d, the reader
                                                    // here is on the col value's StartObject at depth
                                                    // d+1. ReadByRefInteger walks to that object's
                                                    // EndObject, also at depth d+1, and the trailing
                                                    // Read then lands on the next name.
                                                    o.CornerA = ReadByRefInteger(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("colOff"):
                                    {
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.CornerB = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    // colOff must use the same wrapped form. A bare 0
                                                    // without {"v_":...} goes down ReadByRefInteger's
                                                    // non-object path and leaves CornerB null.
                                                    o.CornerB = ReadByRefInteger(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("row"):
                                    {
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.CornerC = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    // row is read into CornerC, with the same null and
                                                    // wrapping rules as col.
                                                    o.CornerC = ReadByRefInteger(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("rowOff"):
                                    {
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.CornerD = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    // rowOff is read into CornerD. After this member all
                                                    // four corners can be set.
                                                    o.CornerD = ReadByRefInteger(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        // Any other marker member is reported under SjsCtMarker
                                        // and ignored.
                                        handler.SkipUnknownProperty("SjsCtMarker", propertyName, reader);
                                        break;
                                    }
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        {
                            return;
                        }
                    default:
                        {
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                        }
                }
                // Advances past the corner just read. A false return ends the loop early, and
                // ReadMarker's depth check then throws.
                if (!reader.Read()) return;
            }
        }

        /// <summary>
        /// Reads an audio reference object into a LabelPair. The value of r:embed is stored in
        /// First and the value of name in Second. A non-object value yields null.
        /// </summary>
        private static LabelPair ReadEmbeddedAudioFile(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtEmbeddedWavaudioFile", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var retVal = new LabelPair();
            var startDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ReadEmbeddedAudioFileProperties(reader, retVal, handler);
            // Verifies that the properties loop finished on the closing brace of this audio
            // object.
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }

        /// <summary>
        /// Takes two text members and reports the rest under SjsCtEmbeddedWavaudioFile. Input
        /// {"r:embed":"rId3","name":"click"} yields First and Second holding the converted texts.
        /// </summary>
        private static void ReadEmbeddedAudioFileProperties(JsonReader reader, LabelPair o, UnknownValueHandler handler)
        {
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propertyName = Convert.ToString(reader.Value);
                            switch (propertyName)
                            {
                                case ("r:embed"):
                                    {
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.First = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtEmbeddedWavaudioFile", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    // The embed id becomes converted text, and an object
                                                    // or array value is skipped, leaving First as it
                                                    // was.
                                                    o.First = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("name"):
                                    {
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Second = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtEmbeddedWavaudioFile", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    // name is stored in Second, with null clearing it.
                                                    o.Second = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        handler.SkipUnknownProperty("SjsCtEmbeddedWavaudioFile", propertyName, reader);
                                        break;
                                    }
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        {
                            return;
                        }
                    default:
                        {
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                        }
                }
                // Steps to the next audio member or the closing brace.
                if (!reader.Read()) return;
            }
        }

        /// <summary>
        /// Reads a cameraTool object into an OptionValue. Its single kept member, cellRange,
        /// becomes the OptionValue's Text. A non-object value is skipped and gives null.
        /// </summary>
        private static OptionValue ReadCameraTool(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtExtCameraTool", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var retVal = new OptionValue();
            var startDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ReadCameraToolProperties(reader, retVal, handler);
            // Ensures the reader is back on the camera object's closing brace before the
            // OptionValue is returned.
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }

        private static void ReadCameraToolProperties(JsonReader reader, OptionValue o, UnknownValueHandler handler)
        {
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propertyName = Convert.ToString(reader.Value);
                            switch (propertyName)
                            {
                                // cellRange is taken as converted text. Input
                                // {"cellRange":"A1:B2"} stores the converted "A1:B2" in Text.
                                case ("cellRange"):
                                    {
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Text = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtExtCameraTool", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    o.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        // Other camera members are reported under
                                        // SjsCtExtCameraTool and do not touch o.
                                        handler.SkipUnknownProperty("SjsCtExtCameraTool", propertyName, reader);
                                        break;
                                    }
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        {
                            return;
                        }
                    default:
                        {
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                        }
                }
                // Moves to the next camera member or the closing brace.
                if (!reader.Read()) return;
            }
        }

        /// <summary>
        /// Reads a compatExt object into an OptionDetail whose Text holds the spid member. A
        /// non-object value returns null after being skipped.
        /// </summary>
        private static OptionDetail ReadCompatExtension(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtExtCompatExt", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var retVal = new OptionDetail();
            var startDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ReadCompatExtensionProperties(reader, retVal, handler);
            // Confirms the reader finished on the compatExt object's closing brace.
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }

        private static void ReadCompatExtensionProperties(JsonReader reader, OptionDetail o, UnknownValueHandler handler)
        {
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propertyName = Convert.ToString(reader.Value);
                            switch (propertyName)
                            {
                                case ("spid"):
                                    {
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Text = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtExtCompatExt", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    // spid is converted to text, so a numeric spid of
                                                    // 1025 reaches the converter as "1025".
                                                    o.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        // Members other than spid are reported under
                                        // SjsCtExtCompatExt.
                                        handler.SkipUnknownProperty("SjsCtExtCompatExt", propertyName, reader);
                                        break;
                                    }
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        {
                            return;
                        }
                    default:
                        {
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                        }
                }
                // Advances to the next member or the closing brace of the compatExt object.
                if (!reader.Read()) return;
            }
        }

        /// <summary>
        /// Reads one art extension object into an OptionItem. uri is stored as text in Name, a
        /// cameraTool object in Value and a compatExt object in Detail. A non-object yields null.
        /// </summary>
        private static OptionItem ReadArtExtension(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtOfficeArtExtension", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var retVal = new OptionItem();
            var startDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ReadArtExtensionProperties(reader, retVal, handler);
            // Throws if the properties loop did not end on this extension's closing brace.
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }

        private static void ReadArtExtensionProperties(JsonReader reader, OptionItem o, UnknownValueHandler handler)
        {
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propertyName = Convert.ToString(reader.Value);
                            switch (propertyName)
                            {
                                case ("uri"):
                                    {
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Name = null;
                                                    break;
                                                }
                                            case (JsonToken.StartObject):
                                            case (JsonToken.StartArray):
                                                {
                                                    handler.SkipUnknownValue("SjsCtOfficeArtExtension", propertyName, reader);
                                                    break;
                                                }
                                            default:
                                                {
                                                    // uri is stored as converted text in Name. An object
                                                    // or array is skipped, and a null clears Name.
                                                    o.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("cameraTool"):
                                    {
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Value = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    // cameraTool is nested and read by ReadCameraTool.
                                                    // If the value is not an object, that method returns
                                                    // null and Value is overwritten with null.
                                                    o.Value = ReadCameraTool(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case ("compatExt"):
                                    {
                                        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        switch (reader.TokenType)
                                        {
                                            case (JsonToken.Null):
                                                {
                                                    o.Detail = null;
                                                    break;
                                                }
                                            default:
                                                {
                                                    // compatExt is read by ReadCompatExtension into
                                                    // Detail. An extension can carry both cameraTool and
                                                    // compatExt, since neither assignment clears the
                                                    // other.
                                                    o.Detail = ReadCompatExtension(reader, handler);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        // Any member besides uri, cameraTool and compatExt is
                                        // reported under SjsCtOfficeArtExtension and skipped.
                                        handler.SkipUnknownProperty("SjsCtOfficeArtExtension", propertyName, reader);
                                        break;
                                    }
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        {
                            return;
                        }
                    default:
                        {
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                        }
                }
                // Advances past the member just handled. A false return ends the loop, leaving
                // ReadArtExtension's depth check to throw if the closing brace was never reached.
                if (!reader.Read()) return;
            }
        }
    }
}
