/*
 * Turns style-related JSON into the Styles model objects by walking a Newtonsoft JsonReader token
 * by token, with no serializer mapping. ReadProtection2, ReadAlignment2 and ReadCellXf share one
 * entry pattern. Each starts an unstarted reader and sends any non-object value to the
 * UnknownValueHandler, returning null. Otherwise it records the StartObject depth, steps onto the
 * first property and hands off to a property loop. It then checks that the reader ended at that
 * same depth. The property loops pick a field by property name, store null for JSON null, pass
 * unknown names and shapes to the handler, and return on EndObject. ReadStyleSheetProperties
 * follows the same loop shape but fills a StyleLists by calling a list reader for each known
 * stylesheet key.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleJsonReader
    {
            /// <summary>
            /// Fills a StyleLists from the properties of one stylesheet object. The caller must
            /// already have moved past StartObject, so the reader sits on the first PropertyName,
            /// or on EndObject for an empty object. The do-while handles the current token before
            /// reading again. Each property case reads once to reach its value, and the sub-reader
            /// must leave the reader on that value's last token. The trailing Read then lands on
            /// the next property. If Read returns false before EndObject, the loop ends and the
            /// method returns without an exception.
            /// </summary>
            private static void ReadStyleSheetProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.StyleLists target, UnknownValueHandler handler) 
            {
                do 
                {
                    switch (reader.TokenType)
                    {
                        // Each property is handled completely here, name and value, so the next
                        // loop pass starts at the following property or at EndObject.
                        case Newtonsoft.Json.JsonToken.PropertyName: 
                            string propertyName;
                            
                            // A PropertyName token carries the name as a string in Value, so this
                            // cast is what selects the case below. Names are matched exactly and
                            // case-sensitively.
                            propertyName = ((string)(reader.Value));
                            switch (propertyName)
                            {
                                // Every case below has the same shape. It reads once to reach the
                                // value and throws if the input ends right after the name. A JSON
                                // null clears the target member to null, and anything else goes to
                                // a dedicated reader. If a key appears twice, the later value
                                // overwrites the earlier one.
                                case "numFmts": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    // An explicit null is stored as null, not passed to the list
                                    // reader, so a null list and an absent key can both leave the
                                    // member null.
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Fonts = null;
                                    }
                                    else 
                                    {
                                        // The "numFmts" value is parsed by ReadNumberFormatList
                                        // and stored in target.Fonts.
                                        target.Fonts = ReadNumberFormatList(reader, handler);
                                    }

                                    break;
                                case "fonts": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Fills = null;
                                    }
                                    else 
                                    {
                                        // The "fonts" list is stored in target.Fills. The same
                                        // ReadFontList reader is used again for "partFonts"
                                        // further down, which goes to Fills2.
                                        target.Fills = ReadFontList(reader, handler);
                                    }

                                    break;
                                case "fills": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Alignments = null;
                                    }
                                    else 
                                    {
                                        // ReadFillOrIndexList parses the "fills" value, and the
                                        // result is kept in target.Alignments.
                                        target.Alignments = ReadFillOrIndexList(reader, handler);
                                    }

                                    break;
                                case "borderItems": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Borders = null;
                                    }
                                    else 
                                    {
                                        // "borderItems" and "borders" are separate keys with
                                        // separate readers. This one fills target.Borders and the
                                        // next fills target.Protections.
                                        target.Borders = ReadBorderItemList(reader, handler);
                                    }

                                    break;
                                case "borders": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Protections = null;
                                    }
                                    else 
                                    {
                                        target.Protections = ReadBorderList(reader, handler);
                                    }

                                    break;
                                // "cellXfs", "originCellXfs" and "cellStyleXfs" all use
                                // ReadCellXfList. They write to three different members:
                                // CellStyleXfs, CellXfs and DifferentialFormats.
                                case "cellXfs": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.CellStyleXfs = null;
                                    }
                                    else 
                                    {
                                        // ReadCellXfList is expected to read each element through
                                        // a per-element reader such as ReadCellXf below, so a
                                        // non-object element inside it may come back as null.
                                        target.CellStyleXfs = ReadCellXfList(reader, handler);
                                    }

                                    break;
                                case "originCellXfs": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.CellXfs = null;
                                    }
                                    else 
                                    {
                                        target.CellXfs = ReadCellXfList(reader, handler);
                                    }

                                    break;
                                case "cellStyleXfs": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.DifferentialFormats = null;
                                    }
                                    else 
                                    {
                                        target.DifferentialFormats = ReadCellXfList(reader, handler);
                                    }

                                    break;
                                case "namedStylesMap": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.IndexByKey = null;
                                    }
                                    else 
                                    {
                                        // "namedStylesMap" is read as a dictionary of int values
                                        // into target.IndexByKey.
                                        target.IndexByKey = ReadIntDictionary(reader, handler);
                                    }

                                    break;
                                case "tableStyles": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Theme = null;
                                    }
                                    else 
                                    {
                                        // The "tableStyles" value is handed to ReadTableStyles and
                                        // the result is assigned to target.Theme.
                                        target.Theme = ReadTableStyles(reader, handler);
                                    }

                                    break;
                                case "htmlFonts": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Colors = null;
                                    }
                                    else 
                                    {
                                        // "htmlFonts" and "partHtmlFonts" both use
                                        // ReadHtmlFontList, filling Colors and Colors2
                                        // respectively.
                                        target.Colors = ReadHtmlFontList(reader, handler);
                                    }

                                    break;
                                case "fontStyles": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.FontNames = null;
                                    }
                                    else 
                                    {
                                        // The plain string-array keys all go through
                                        // StyleJsonReader2.ReadStrings: "fontStyles",
                                        // "fontWeights", "fontSizes", "fontFamilies",
                                        // "originNamedStylesXfs" and "commonSharedStrings". Only
                                        // the receiving member differs, here FontNames.
                                        target.FontNames = StyleJsonReader2.ReadStrings(reader, handler);
                                    }

                                    break;
                                case "fontWeights": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.FillNames = null;
                                    }
                                    else 
                                    {
                                        target.FillNames = StyleJsonReader2.ReadStrings(reader, handler);
                                    }

                                    break;
                                case "fontSizes": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.BorderNames = null;
                                    }
                                    else 
                                    {
                                        target.BorderNames = StyleJsonReader2.ReadStrings(reader, handler);
                                    }

                                    break;
                                case "fontFamilies": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.CellStyleNames = null;
                                    }
                                    else 
                                    {
                                        target.CellStyleNames = StyleJsonReader2.ReadStrings(reader, handler);
                                    }

                                    break;
                                case "formatStrings": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Extensions = null;
                                    }
                                    else 
                                    {
                                        // "formatStrings" has its own list reader, and the result
                                        // goes to target.Extensions.
                                        target.Extensions = ReadFormatStringList(reader, handler);
                                    }

                                    break;
                                case "sharedColors": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Tables = null;
                                    }
                                    else 
                                    {
                                        // The "sharedColors" list is stored in target.Tables.
                                        target.Tables = ReadSharedColorList(reader, handler);
                                    }

                                    break;
                                case "sharedObjects": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Images = null;
                                    }
                                    else 
                                    {
                                        // Each "sharedObjects" element may be a string or a
                                        // cell-type entry, as the reader name indicates, and the
                                        // list is kept in target.Images.
                                        target.Images = ReadStringOrCellTypeList(reader, handler);
                                    }

                                    break;
                                case "defaultStyleNames": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.ExtensionData = null;
                                    }
                                    else 
                                    {
                                        // "defaultStyleNames" is kept as a raw JToken tree built
                                        // by a fresh default JsonSerializer, so any JSON shape is
                                        // accepted unchanged. Deserialize consumes the whole value
                                        // and leaves the reader on its last token, which the
                                        // loop's trailing Read needs. CreateDefault also applies
                                        // JsonConvert.DefaultSettings if those have been set.
                                        target.ExtensionData = Newtonsoft.Json.JsonSerializer.CreateDefault().Deserialize<Newtonsoft.Json.Linq.JToken>(reader);
                                    }

                                    break;
                                case "originNamedStylesXfs": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Tags = null;
                                    }
                                    else 
                                    {
                                        target.Tags = StyleJsonReader2.ReadStrings(reader, handler);
                                    }

                                    break;
                                case "extLst": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Settings = null;
                                    }
                                    else 
                                    {
                                        // "extLst" is parsed by ReadStyleExtLst into
                                        // target.Settings.
                                        target.Settings = ReadStyleExtLst(reader, handler);
                                    }

                                    break;
                                case "commonSharedStrings": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Comments = null;
                                    }
                                    else 
                                    {
                                        target.Comments = StyleJsonReader2.ReadStrings(reader, handler);
                                    }

                                    break;
                                case "alignments": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Borders2 = null;
                                    }
                                    else 
                                    {
                                        // "alignments" and "protections" are read as lists into
                                        // Borders2 and Numbers.
                                        target.Borders2 = ReadAlignmentList(reader, handler);
                                    }

                                    break;
                                case "protections": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Numbers = null;
                                    }
                                    else 
                                    {
                                        target.Numbers = ReadProtectionList(reader, handler);
                                    }

                                    break;
                                case "partFonts": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Fills2 = null;
                                    }
                                    else 
                                    {
                                        target.Fills2 = ReadFontList(reader, handler);
                                    }

                                    break;
                                case "partHtmlFonts": 
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Colors2 = null;
                                    }
                                    else 
                                    {
                                        target.Colors2 = ReadHtmlFontList(reader, handler);
                                    }

                                    break;
                                default: 
                                    // Any unrecognised name is passed to the handler together with
                                    // the "SjsDxfs" label. The loop relies on the handler
                                    // consuming that property's value and leaving the reader on
                                    // its last token. Otherwise the next Read would land on a
                                    // value token instead of a name and hit the throwing default
                                    // branch.
                                    handler.SkipUnknownProperty("SjsDxfs", propertyName, reader);
                                    break;
                            }

                            break;
                        case Newtonsoft.Json.JsonToken.EndObject: 
                            // Returning while still on EndObject lets a caller compare depths. In
                            // Json.NET, EndObject reports the same Depth as its StartObject.
                            return;
                        default: 
                            // Only property names and the closing brace are valid at this level. A
                            // bare value here means a previous value was not fully consumed, so
                            // reading stops with an exception.
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                }
                while (reader.Read());
            }

            /// <summary>
            /// Reads one object labelled "SjsProtection" into a new Dimension. It returns null when
            /// the current value is not an object, which includes JSON null, after the handler has
            /// dealt with that token.
            /// </summary>
            private static GrapeCity.Documents.Excel.AutoIo.Styles.Dimension ReadProtection2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
            {
                // A reader that has not started yet reports None. One Read moves it onto the first
                // token so that a reader can be passed in fresh.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
                {
                    reader.Read();
                }
                
                if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
                {
                    // StartObjectMarker tells the handler an object was expected. Whatever it does
                    // with the value, the method then gives up and returns null.
                    handler.SkipUnknownValue("SjsProtection", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
                }
                
                GrapeCity.Documents.Excel.AutoIo.Styles.Dimension result;
                result = new GrapeCity.Documents.Excel.AutoIo.Styles.Dimension();
                
                int depth;
                // This is the depth of the StartObject, which equals the depth of its matching
                // EndObject. For an object that is the first element of a top-level array, both
                // are 1, while its property tokens are at depth 2.
                depth = reader.Depth;
                
                // This moves from the opening brace onto the first property, or onto EndObject for
                // {}. It returns false only if the input ends right after the brace.
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                ReadProtectionProperties(reader, result, handler);

                // This is satisfied only when the property loop stopped on this object's own
                // closing brace. If the loop stopped on a token inside the object, such as a
                // property value at depth+1, the depths differ and an exception is thrown.
                if (reader.Depth != depth)
                {
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                }

                return result;
            }

            /// <summary>
            /// Property loop for the "SjsProtection" object, with the same token contract as
            /// ReadStyleSheetProperties. Only the key "l" is recognised, and it sets target.Size.
            /// </summary>
            private static void ReadProtectionProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.Dimension target, UnknownValueHandler handler) 
            {
                do 
                {
                    switch (reader.TokenType)
                    {
                        case Newtonsoft.Json.JsonToken.PropertyName: 
                            string propertyName;

                            propertyName = ((string)(reader.Value));
                            if (propertyName == "l")
                            {
                                if (!reader.Read()) 
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                // JSON null resets Size to an empty int?, so a null after an
                                // earlier numeric "l" clears it.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Size = default(int?);

                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    // An array or object cannot become an int. The handler
                                    // consumes it and Size keeps its previous value.
                                    handler.SkipUnknownValue("SjsProtection", propertyName, reader);
                                }
                                else 
                                {
                                    // Convert.ToInt32 takes whatever scalar the reader produced. A
                                    // JSON integer arrives as a long, so 12 becomes 12, and a
                                    // value beyond the int range throws OverflowException. A JSON
                                    // float arrives as a double and is rounded to even, so 2.5
                                    // becomes 2 and 3.5 becomes 4. A numeric string is parsed,
                                    // true becomes 1, and non-numeric text throws FormatException.
                                    target.Size = System.Convert.ToInt32(reader.Value);
                                }
                            }
                            else 
                            {
                                // Any other key under this object is passed to the handler with
                                // the "SjsProtection" label and is not stored.
                                handler.SkipUnknownProperty("SjsProtection", propertyName, reader);
                            }

                            break;
                        case Newtonsoft.Json.JsonToken.EndObject: 
                            return;
                        default: 
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                }
                while (reader.Read());
            }

            /// <summary>
            /// Reads one "SjsAlignment" object into a new ChartAxisOptions. It uses the same start,
            /// depth and end checks as ReadProtection2, and returns null after the handler skips a
            /// non-object value.
            /// </summary>
            private static GrapeCity.Documents.Excel.AutoIo.Styles.ChartAxisOptions ReadAlignment2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
                {
                    reader.Read();
                }
                
                if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
                {
                    handler.SkipUnknownValue("SjsAlignment", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
                }
                
                GrapeCity.Documents.Excel.AutoIo.Styles.ChartAxisOptions result;
                result = new GrapeCity.Documents.Excel.AutoIo.Styles.ChartAxisOptions();
                
                int depth;
                depth = reader.Depth;
                
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                ReadAlignmentProperties(reader, result, handler);

                if (reader.Depth != depth)
                {
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                }

                return result;
            }

            /// <summary>
            /// Property loop for the "SjsAlignment" object. It recognises the keys h, v, x, i, s
            /// and w, and every other name goes to the handler. Each key follows the same three-way
            /// rule: null clears the nullable member, an array or object is skipped without
            /// changing it, and a scalar is converted and stored.
            /// </summary>
            private static void ReadAlignmentProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.ChartAxisOptions target, UnknownValueHandler handler) 
            {
                do 
                {
                    switch (reader.TokenType)
                    {
                        case Newtonsoft.Json.JsonToken.PropertyName: 
                            string propertyName;

                            propertyName = ((string)(reader.Value));
                            switch (propertyName)
                            {
                                case "h":
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        // The value is reset with default of the nullable enum,
                                        // which means null, not the enum's zero member.
                                        target.AxisType = default(GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2?);

                                    }
                                    else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        handler.SkipUnknownValue("SjsAlignment", propertyName, reader);
                                    }
                                    else 
                                    {
                                        // "h" is coerced to an int with Convert.ToInt32, so 2 or
                                        // 2.0 both give 2, and that int goes through the shared
                                        // NullableEnumConverter instance for HorizontalAlignment2.
                                        // The resulting nullable enum is stored in AxisType, and
                                        // the rules for non-integer and out-of-range input are the
                                        // same as for "l" above.
                                        target.AxisType = GrapeCity.Documents.Excel.AutoIo.ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2?, GrapeCity.Documents.Excel.AutoIo.NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2>>.Instance.ConvertTo(System.Convert.ToInt32(reader.Value));
                                    }

                                    break;
                                case "v":
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.TickStyle = default(GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2?);

                                    }
                                    else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        handler.SkipUnknownValue("SjsAlignment", propertyName, reader);
                                    }
                                    else 
                                    {
                                        // "v" follows the same int-then-enum route as "h", using
                                        // VerticalAlignment2, and the result is stored in
                                        // TickStyle.
                                        target.TickStyle = GrapeCity.Documents.Excel.AutoIo.ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2?, GrapeCity.Documents.Excel.AutoIo.NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2>>.Instance.ConvertTo(System.Convert.ToInt32(reader.Value));
                                    }

                                    break;
                                case "x":
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.MinimumValue = default(double?);

                                    }
                                    else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        handler.SkipUnknownValue("SjsAlignment", propertyName, reader);
                                    }
                                    else 
                                    {
                                        target.MinimumValue = System.Convert.ToDouble(reader.Value);
                                    }

                                    break;
                                case "i":
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.MaximumValue = default(double?);

                                    }
                                    else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        handler.SkipUnknownValue("SjsAlignment", propertyName, reader);
                                    }
                                    else 
                                    {
                                        // "i" is converted to a double the same way as "x", but it
                                        // is stored in MaximumValue.
                                        target.MaximumValue = System.Convert.ToDouble(reader.Value);
                                    }

                                    break;
                                case "s":
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.MajorTickCount = default(int?);

                                    }
                                    else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        handler.SkipUnknownValue("SjsAlignment", propertyName, reader);
                                    }
                                    else 
                                    {
                                        // "s" is converted to an int and stored in MajorTickCount.
                                        // A float such as 4.5 is rounded to even and gives 4.
                                        target.MajorTickCount = System.Convert.ToInt32(reader.Value);
                                    }

                                    break;
                                case "w":
                                    if (!reader.Read()) 
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.MinorTickCount = default(int?);

                                    }
                                    else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        handler.SkipUnknownValue("SjsAlignment", propertyName, reader);
                                    }
                                    else 
                                    {
                                        // "w" uses the same int conversion as "s", and its value
                                        // is stored in MinorTickCount.
                                        target.MinorTickCount = System.Convert.ToInt32(reader.Value);
                                    }

                                    break;
                                default: 
                                    // Unknown alignment keys are skipped under the "SjsAlignment"
                                    // label, and the handler must leave the reader on the value's
                                    // last token.
                                    handler.SkipUnknownProperty("SjsAlignment", propertyName, reader);
                                    break;
                            }

                            break;
                        case Newtonsoft.Json.JsonToken.EndObject: 
                            return;
                        default: 
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                }
                while (reader.Read());
            }

            /// <summary>
            /// Reads one "SjsCellXf" object into a new StyleOptions3. It presumably serves as the
            /// per-element reader behind ReadCellXfList, though the shown code does not confirm
            /// that. It uses the same entry pattern as ReadProtection2: an unstarted reader is
            /// advanced, a non-object goes to the handler and yields null, and the end depth must
            /// match the start depth.
            /// </summary>
            private static GrapeCity.Documents.Excel.AutoIo.Styles.StyleOptions3 ReadCellXf(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
                {
                    reader.Read();
                }
                
                if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
                {
                    handler.SkipUnknownValue("SjsCellXf", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
                }
                
                GrapeCity.Documents.Excel.AutoIo.Styles.StyleOptions3 result;
                result = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleOptions3();
                
                int depth;
                // The depth is captured while still on StartObject, before Read moves inside the
                // object. Capturing it afterwards would record depth+1 and make the final
                // comparison fail for every well-formed object.
                depth = reader.Depth;
                
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                // ReadStyleProperties receives the reader on the first property or on EndObject.
                // It must return while still on this object's EndObject for the depth check to
                // pass.
                ReadStyleProperties(reader, result, handler);

                if (reader.Depth != depth)
                {
                    // Reaching this throw means the property reader stopped before or after this
                    // object's closing brace, so the partially filled result is discarded.
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                }

                return result;
            }

    }
}
