/*
 * Reads cell-button, image-size, decoration, formatter, mask, icon and decoration-item objects
 * from a Newtonsoft JsonReader token by token and copies their values onto style model objects.
 * Each object type has an entry method and a private properties loop. The entry method checks for
 * an opening brace and creates the target. It steps inside, runs the loop, then confirms the
 * reader has come back to the opening brace's depth. The loops switch on the property name: JSON
 * null clears the member, a nested object or array goes to the handler or to another reader here,
 * and other scalars go through System.Convert. Nested values chain through these readers:
 * ReadCellButton calls ReadImageSize, and both decoration loops call ReadDecorationItem. The only
 * shared state is the reader position, which each step hands to the next.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using System.Linq;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    internal partial class StyleJsonReader
    {
        /// <summary>
        /// Reads one image-size object into a PointPair, putting width into Horizontal and height
        /// into Vertical; for {"width": 16, "height": null} the result has Horizontal 16.0 and
        /// Vertical null. When the current token is not an opening brace, the value is given to the
        /// handler and null is returned, so callers get null both for JSON null and for a malformed
        /// value.
        /// </summary>
        internal static GrapeCity.Documents.Excel.AutoIo.Styles.PointPair ReadImageSize(JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has not been read yet reports None, and one Read moves it to the first
            // token so a fresh reader works too. On empty input the token stays None and the next
            // check takes the skip path.
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            // Anything other than an opening brace, such as a number, string or array, goes to the
            // handler with the start-object marker in place of a property name, and no object is
            // built.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsImageSize", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                // The imageSize case stores this result directly, so a non-object image size sets
                // Fill to null rather than keeping an earlier value.
                return null;
            }
            // A new PointPair is created on every call, so values never carry over from one
            // image-size object to another.
            var result = new GrapeCity.Documents.Excel.AutoIo.Styles.PointPair();
            // The matching EndObject reports the same depth as the StartObject, so keeping this
            // value lets the check below confirm that the loop stopped on this object's own
            // closing brace.
            int depth = reader.Depth;
            // Steps past the opening brace so the loop starts on the first property name, or
            // directly on EndObject for {}, which returns a PointPair with nothing set.
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ReadImageSizeProperties(reader, result, handler);
            // The properties loop also returns when Read reports end of input. If the reader then
            // sits at a depth other than the opening brace's, the partly filled result is dropped
            // and an exception is thrown.
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Expects the reader on the token right after StartObject and consumes name/value pairs
        /// until the matching EndObject, leaving the reader on it. Each pass reads one value, and
        /// the Read at the bottom moves to the next name.
        /// </summary>
        private static void ReadImageSizeProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.PointPair target, UnknownValueHandler handler)
        {
        // The loop has no exit condition of its own. It ends only on EndObject, when Read fails,
        // or by exception.
        while(true)
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    string propertyName = (string) reader.Value;

                    // Names are matched exactly, so "Width" or "WIDTH" falls to the default
                    // branch. A repeated known name overwrites the earlier value.
                    switch (propertyName)
                    {
                        case "width":
                            // Moves from the property name onto its value. A stream that ends here
                            // has a name with no value and is reported as truncated.
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.Horizontal = default(double?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsImageSize", propertyName, reader);
                            else 
                                target.Horizontal = Convert.ToDouble(reader.Value);
                            break;
                        case "height":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // Same three-way handling as width, but it writes Vertical.
                            if (reader.TokenType == JsonToken.Null)
                                target.Vertical = default(double?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsImageSize", propertyName, reader);
                            else 
                                target.Vertical = Convert.ToDouble(reader.Value);
                            break;
                        // Unlisted names go to the handler while the property-name token is
                        // current. The loop then calls Read, so it needs the handler to leave the
                        // reader on the last token of the skipped value for that Read to reach the
                        // next name or EndObject.
                        default: 
                            handler.SkipUnknownProperty("SjsImageSize", propertyName, reader);
                            break;
                    }
                    break;
                // Returns without a further Read, so the reader stays on EndObject. The caller's
                // depth check needs this, and so does the enclosing loop's own Read.
                case JsonToken.EndObject:
                    return;
                // Any other token here, such as a comment or a value where a name belongs, is
                // treated as a structure this loop cannot follow.
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }

            // Advances to the next name or the closing brace. At end of input the loop just
            // returns, and the caller's depth comparison decides whether that is an error.
            if (!reader.Read())
                return;
        }
    }

        /// <summary>
        /// Reads a cell-button object into a CellStyleData, using the same sequence as
        /// ReadImageSize: check for an opening brace, step in, read properties, then check depth. A
        /// non-object value is given to the handler and the method returns null.
        /// </summary>
        public static GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData ReadCellButton(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCellButton", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // A fresh CellStyleData per object means any key absent from the JSON keeps whatever
            // value a new instance has.
            var result = new GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ReadCellButtonProperties(reader, result, handler);
            // A nested imageSize object is read by ReadImageSize inside the loop and ends on its
            // own EndObject at a deeper level. This comparison therefore only concerns the
            // cell-button object's own brace.
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Maps each cell-button key onto a CellStyleData member whose name differs from the key:
        /// buttonBackColor goes to FontName, caption to FontColor, command to FontFamily, width to
        /// Opacity, and so on. A new key needs its own case here, because unlisted keys are skipped
        /// through the handler and not kept.
        /// </summary>
        private static void ReadCellButtonProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData target, UnknownValueHandler handler)
        {
        while(true)
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    string propertyName = (string) reader.Value;

                    switch (propertyName)
                    {
                        case "buttonBackColor":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // String members take any scalar through Convert.ToString, so a number
                            // 5 becomes "5" and a boolean true becomes "True".
                            if (reader.TokenType == JsonToken.Null)
                                target.FontName = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCellButton", propertyName, reader);
                            else 
                                target.FontName = Convert.ToString(reader.Value);
                            break;
                        case "caption":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // The caption text is stored in FontColor, using the same null, skip
                            // and convert rules as the other string keys.
                            if (reader.TokenType == JsonToken.Null)
                                target.FontColor = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCellButton", propertyName, reader);
                            else 
                                target.FontColor = Convert.ToString(reader.Value);
                            break;
                        case "command":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // The command value is stored in FontFamily as a string. A numeric
                            // command is kept as its text form.
                            if (reader.TokenType == JsonToken.Null)
                                target.FontFamily = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCellButton", propertyName, reader);
                            else 
                                target.FontFamily = Convert.ToString(reader.Value);
                            break;
                        case "captionAlign":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // Convert.ToInt32 rounds fractional numbers to the nearest integer,
                            // with ties going to the even one, so 2.5 gives 2 and 3.5 gives 4. A
                            // value outside the Int32 range throws OverflowException, and a
                            // non-numeric string throws FormatException.
                            if (reader.TokenType == JsonToken.Null)
                                target.FontSize = default(int?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCellButton", propertyName, reader);
                            else 
                                target.FontSize = Convert.ToInt32(reader.Value);
                            break;
                        case "enabled":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // Convert.ToBoolean accepts JSON true and false, the strings "true"
                            // and "false" in any letter case, and numbers, where zero is false and
                            // anything else true. Other strings throw FormatException.
                            if (reader.TokenType == JsonToken.Null)
                                target.IsBold = default(bool?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCellButton", propertyName, reader);
                            else 
                                target.IsBold = Convert.ToBoolean(reader.Value);
                            break;
                        case "hoverBackColor":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // hoverBackColor is stored in Pattern as a string. A nested colour
                            // object is skipped and leaves Pattern as it was.
                            if (reader.TokenType == JsonToken.Null)
                                target.Pattern = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCellButton", propertyName, reader);
                            else 
                                target.Pattern = Convert.ToString(reader.Value);
                            break;
                        // Unlike the scalar keys, a nested object here is read in place rather
                        // than skipped. ReadImageSize leaves the reader on the nested EndObject,
                        // so the loop's next Read moves on cleanly.
                        case "imageSize":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // A scalar such as 12 also reaches ReadImageSize, which gives it to
                            // the handler and returns null. Fill is then null in that case as
                            // well.
                            if (reader.TokenType == JsonToken.Null)
                                target.Fill = null;
                            else
                                target.Fill = ReadImageSize(reader, handler);
                            break;
                        case "imageType":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // imageType is read as an integer into IndentLevel, with the same
                            // rounding and overflow behaviour as captionAlign.
                            if (reader.TokenType == JsonToken.Null)
                                target.IndentLevel = default(int?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCellButton", propertyName, reader);
                            else 
                                target.IndentLevel = Convert.ToInt32(reader.Value);
                            break;
                        case "imageSrc":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // imageSrc is kept as a string in NumberFormat. The source text is
                            // stored without being checked or interpreted.
                            if (reader.TokenType == JsonToken.Null)
                                target.NumberFormat = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCellButton", propertyName, reader);
                            else 
                                target.NumberFormat = Convert.ToString(reader.Value);
                            break;
                        case "position":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // position becomes the integer Rotation. A fractional position is
                            // rounded by Convert.ToInt32 and not rejected.
                            if (reader.TokenType == JsonToken.Null)
                                target.Rotation = default(int?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCellButton", propertyName, reader);
                            else 
                                target.Rotation = Convert.ToInt32(reader.Value);
                            break;
                        case "useButtonStyle":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // useButtonStyle is a nullable boolean stored in WrapText, so JSON
                            // null gives no value, which is distinct from false.
                            if (reader.TokenType == JsonToken.Null)
                                target.WrapText = default(bool?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCellButton", propertyName, reader);
                            else 
                                target.WrapText = Convert.ToBoolean(reader.Value);
                            break;
                        case "visibility":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // visibility is read as an integer into BorderWeight. String forms
                            // such as "2" parse, but words that are not numbers throw
                            // FormatException.
                            if (reader.TokenType == JsonToken.Null)
                                target.BorderWeight = default(int?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCellButton", propertyName, reader);
                            else 
                                target.BorderWeight = Convert.ToInt32(reader.Value);
                            break;
                        // Here width becomes the double Opacity. The same key maps to Horizontal
                        // in ReadImageSizeProperties and to Minimum in ReadLosslessIconProperties,
                        // so its target depends on which object is being read.
                        case "width":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.Opacity = default(double?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCellButton", propertyName, reader);
                            else 
                                target.Opacity = Convert.ToDouble(reader.Value);
                            break;
                        case "hasOverLay":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // hasOverLay is matched with exactly this letter case, and
                            // "hasOverlay" would fall to the default branch.
                            if (reader.TokenType == JsonToken.Null)
                                target.IsItalic = default(bool?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCellButton", propertyName, reader);
                            else 
                                target.IsItalic = Convert.ToBoolean(reader.Value);
                            break;
                        default: 
                            // Skipped keys leave no trace on CellStyleData, so they are not
                            // available to anything that later writes the style back out.
                            handler.SkipUnknownProperty("SjsCellButton", propertyName, reader);
                            break;
                    }
                    break;
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }

            // End of input after a property makes the loop return, and ReadCellButton's depth
            // check then reports the truncation.
            if (!reader.Read())
                return;
        }
    }

        /// <summary>
        /// Reads a decoration, mask or custom formatter object into an ExtendedStyle. It follows
        /// the same entry sequence as the other readers, returning null after the handler sees a
        /// non-object value.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.ExtendedStyle ReadDecorationFormatter(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsDecorationOrMaskOrCustomFormatter", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new GrapeCity.Documents.Excel.AutoIo.Styles.ExtendedStyle();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // A failure inside a nested reader, such as a truncated cornerFold object, surfaces
            // here as an exception from that reader, before this depth check runs.
            ReadDecorationFormatterProperties(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Unlike the other properties loops, unknown keys here are not skipped. They are copied
        /// into target.Extra, so keys without a case still travel with the result.
        /// </summary>
        private static void ReadDecorationFormatterProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.ExtendedStyle target, UnknownValueHandler handler)
        {
        while(true)
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    string propertyName = (string) reader.Value;

                    switch (propertyName)
                    {
                        // pattern is stored in Caption and placeholder in Tooltip.
                        // ReadMaskProperties accepts these same two keys but writes them to
                        // FillColor and PatternColor.
                        case "pattern":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.Caption = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsDecorationOrMaskOrCustomFormatter", propertyName, reader);
                            else 
                                target.Caption = Convert.ToString(reader.Value);
                            break;
                        case "placeholder":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.Tooltip = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsDecorationOrMaskOrCustomFormatter", propertyName, reader);
                            else 
                                target.Tooltip = Convert.ToString(reader.Value);
                            break;
                        // excludeLiteral becomes the nullable Visible flag and excludePlaceholder
                        // the nullable Enabled flag. A JSON null gives no value rather than false.
                        case "excludeLiteral":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.Visible = default(bool?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsDecorationOrMaskOrCustomFormatter", propertyName, reader);
                            else 
                                target.Visible = Convert.ToBoolean(reader.Value);
                            break;
                        case "excludePlaceholder":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.Enabled = default(bool?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsDecorationOrMaskOrCustomFormatter", propertyName, reader);
                            else 
                                target.Enabled = Convert.ToBoolean(reader.Value);
                            break;
                        // The cornerFold object is read by ReadDecorationItem into FontSetting. A
                        // non-object value leads to a null FontSetting through that reader's skip
                        // path.
                        case "cornerFold":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.FontSetting = null;
                            else
                                target.FontSetting = ReadDecorationItem(reader, handler);
                            break;
                        // The icons value goes to ReadLosslessIcons with the reader on its first
                        // token. The next Read in this loop needs that call to leave the reader on
                        // the value's last token.
                        case "icons":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.Items = null;
                            else
                                target.Items = ReadLosslessIcons(reader, handler);
                            break;
                        // formatCached is kept as a string in Name, cultureName in Type and
                        // typeName in Version, each by the same null, skip and convert rules.
                        case "formatCached":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.Name = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsDecorationOrMaskOrCustomFormatter", propertyName, reader);
                            else 
                                target.Name = Convert.ToString(reader.Value);
                            break;
                        case "cultureName":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.Type = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsDecorationOrMaskOrCustomFormatter", propertyName, reader);
                            else 
                                target.Type = Convert.ToString(reader.Value);
                            break;
                        case "typeName":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.Version = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsDecorationOrMaskOrCustomFormatter", propertyName, reader);
                            else 
                                target.Version = Convert.ToString(reader.Value);
                            break;
                        default: 
                            // Moves onto the value so that JToken.ReadFrom captures the value and
                            // not the name. ReadFrom consumes a scalar or a whole nested object or
                            // array and leaves the reader on its last token, which keeps the
                            // loop's following Read aligned.
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // Extra is created only when the first unknown key appears. An object
                            // with only known keys leaves Extra untouched.
                            target.Extra = target.Extra ?? new Newtonsoft.Json.Linq.JObject();
                            // JObject.Add throws ArgumentException when the same unknown key
                            // appears twice in one object, so {"x":1,"x":2} fails on the second
                            // entry, while repeated known keys simply overwrite.
                            target.Extra.Add(propertyName, Newtonsoft.Json.Linq.JToken.ReadFrom(reader));
                            break;
                    }
                    break;
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }

            // After a captured unknown value, this Read steps past that value's last token to the
            // next name or the closing brace.
            if (!reader.Read())
                return;
        }
    }

        /// <summary>
        /// Reads a mask object into a StyleFlags with the usual entry sequence. A non-object value
        /// is given to the handler and null is returned.
        /// </summary>
        public static GrapeCity.Documents.Excel.AutoIo.Styles.StyleFlags ReadMask(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsMask", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // Each mask gets its own StyleFlags, so flags from one mask object never leak into
            // another.
            var result = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleFlags();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ReadMaskProperties(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Takes the same four keys as ReadDecorationFormatterProperties but stores them elsewhere
        /// and skips every other key instead of keeping it. For
        /// {"pattern":"000","excludeLiteral":true} the result has FillColor "000" and IsEnabled
        /// true.
        /// </summary>
        private static void ReadMaskProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.StyleFlags target, UnknownValueHandler handler)
        {
        while(true)
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    string propertyName = (string) reader.Value;

                    switch (propertyName)
                    {
                        // A numeric pattern such as 123 is stored as the string "123" in
                        // FillColor.
                        case "pattern":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.FillColor = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsMask", propertyName, reader);
                            else 
                                target.FillColor = Convert.ToString(reader.Value);
                            break;
                        case "placeholder":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.PatternColor = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsMask", propertyName, reader);
                            else 
                                target.PatternColor = Convert.ToString(reader.Value);
                            break;
                        case "excludeLiteral":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // The excludeLiteral flag lands in IsEnabled. Null clears it, and an
                            // object or array leaves it unchanged.
                            if (reader.TokenType == JsonToken.Null)
                                target.IsEnabled = default(bool?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsMask", propertyName, reader);
                            else 
                                target.IsEnabled = Convert.ToBoolean(reader.Value);
                            break;
                        case "excludePlaceholder":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // excludePlaceholder lands in IsHidden, using the same boolean
                            // conversion rules as excludeLiteral.
                            if (reader.TokenType == JsonToken.Null)
                                target.IsHidden = default(bool?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsMask", propertyName, reader);
                            else 
                                target.IsHidden = Convert.ToBoolean(reader.Value);
                            break;
                        default: 
                            // Skipped mask keys are not kept anywhere, unlike the same situation
                            // in the formatter loop.
                            handler.SkipUnknownProperty("SjsMask", propertyName, reader);
                            break;
                    }
                    break;
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }

            // End of input makes the loop return, and ReadMask's depth check turns that into an
            // exception.
            if (!reader.Read())
                return;
        }
    }

        /// <summary>
        /// Reads a decoration object into a StyleRule holding only the corner fold and the icons.
        /// Every other key is skipped through the handler.
        /// </summary>
        public static GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule ReadDecoration(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsDecoration", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // An empty decoration {} returns a StyleRule with Border and Borders left as a new
            // instance has them.
            var result = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ReadDecorationProperties(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        private static void ReadDecorationProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule target, UnknownValueHandler handler)
        {
        while(true)
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    string propertyName = (string) reader.Value;

                    switch (propertyName)
                    {
                        // cornerFold is read by ReadDecorationItem into Border, and icons by
                        // ReadLosslessIcons into Borders. These are the same readers the formatter
                        // loop uses for these keys, with different target members.
                        case "cornerFold":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.Border = null;
                            else
                                target.Border = ReadDecorationItem(reader, handler);
                            break;
                        case "icons":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // JSON null clears Borders without calling the icon reader.
                            if (reader.TokenType == JsonToken.Null)
                                target.Borders = null;
                            else
                                target.Borders = ReadLosslessIcons(reader, handler);
                            break;
                        default: 
                            handler.SkipUnknownProperty("SjsDecoration", propertyName, reader);
                            break;
                    }
                    break;
                case JsonToken.EndObject:
                    return;
                default:
                    // A token other than a name or the closing brace at this level aborts the
                    // whole read with an exception, and no partial StyleRule is returned.
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }

            if (!reader.Read())
                return;
        }
    }

        /// <summary>
        /// Reads one icon object into a RangeEntry: src becomes Label, width Minimum, height
        /// Maximum and position Order. For {"src":"icon","width":16,"position":1} the result has
        /// Label "icon", Minimum 16.0, Order 1 and Maximum untouched.
        /// </summary>
        internal static GrapeCity.Documents.Excel.AutoIo.Styles.RangeEntry ReadLosslessIcon(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            // A non-object icon, such as a bare string, goes to the handler, and null is returned
            // for that icon.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtLosslessIcon", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new GrapeCity.Documents.Excel.AutoIo.Styles.RangeEntry();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ReadLosslessIconProperties(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Width and height are read as doubles here, while position is an integer, so a position
        /// of 1.5 rounds to 2 through Convert.ToInt32.
        /// </summary>
        private static void ReadLosslessIconProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.RangeEntry target, UnknownValueHandler handler)
        {
        while(true)
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    string propertyName = (string) reader.Value;

                    switch (propertyName)
                    {
                        case "src":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // src is stored as text in Label. An object or array value for src
                            // goes to the handler and leaves Label unset.
                            if (reader.TokenType == JsonToken.Null)
                                target.Label = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCtLosslessIcon", propertyName, reader);
                            else 
                                target.Label = Convert.ToString(reader.Value);
                            break;
                        case "width":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // A string width such as "16" is parsed with the current culture. A
                            // value that is not a number throws FormatException and aborts the
                            // icon.
                            if (reader.TokenType == JsonToken.Null)
                                target.Minimum = default(double?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCtLosslessIcon", propertyName, reader);
                            else 
                                target.Minimum = Convert.ToDouble(reader.Value);
                            break;
                        case "height":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // JSON null clears Maximum, so an explicit null height and an absent
                            // height can leave different values on a reused object, though each
                            // call here uses a new one.
                            if (reader.TokenType == JsonToken.Null)
                                target.Maximum = default(double?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCtLosslessIcon", propertyName, reader);
                            else 
                                target.Maximum = Convert.ToDouble(reader.Value);
                            break;
                        case "position":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // position is the only integer member of the icon, and values beyond
                            // the Int32 range throw OverflowException.
                            if (reader.TokenType == JsonToken.Null)
                                target.Order = default(int?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCtLosslessIcon", propertyName, reader);
                            else 
                                target.Order = Convert.ToInt32(reader.Value);
                            break;
                        default: 
                            // Unknown icon keys go to the handler and are not stored on the
                            // RangeEntry.
                            handler.SkipUnknownProperty("SjsCtLosslessIcon", propertyName, reader);
                            break;
                    }
                    break;
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }

            // After the last icon property, end of input makes the loop return, leaving
            // ReadLosslessIcon's depth check to report it.
            if (!reader.Read())
                return;
        }
    }

        /// <summary>
        /// Reads a decoration item into a StyleKey and serves the cornerFold cases of both
        /// decoration loops. When the value is not an object, the handler sees it and null is
        /// returned.
        /// </summary>
        internal static GrapeCity.Documents.Excel.AutoIo.Styles.StyleKey ReadDecorationItem(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsDecorationItem", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // Each call builds its own StyleKey, so the same item read through Border and through
            // FontSetting yields separate objects.
            var result = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleKey();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ReadDecorationItemProperties(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// size becomes the double Size, color the string Name and position the integer Weight. For
        /// {"size":8,"color":"red","position":0} that gives Size 8.0, Name "red" and Weight 0.
        /// </summary>
        private static void ReadDecorationItemProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.StyleKey target, UnknownValueHandler handler)
        {
        while(true)
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    string propertyName = (string) reader.Value;

                    switch (propertyName)
                    {
                        case "size":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // An integer size such as 8 and a decimal such as 8.5 both convert to
                            // double without rounding.
                            if (reader.TokenType == JsonToken.Null)
                                target.Size = default(double?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsDecorationItem", propertyName, reader);
                            else 
                                target.Size = Convert.ToDouble(reader.Value);
                            break;
                        case "color":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // A colour given as an object or array goes to the handler and leaves
                            // Name unchanged. Only scalar colours are stored.
                            if (reader.TokenType == JsonToken.Null)
                                target.Name = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsDecorationItem", propertyName, reader);
                            else 
                                target.Name = Convert.ToString(reader.Value);
                            break;
                        case "position":
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // position is rounded to an integer for Weight, so 0.5 gives 0 and 1.5
                            // gives 2 under round-half-to-even.
                            if (reader.TokenType == JsonToken.Null)
                                target.Weight = default(int?);
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsDecorationItem", propertyName, reader);
                            else 
                                target.Weight = Convert.ToInt32(reader.Value);
                            break;
                        default: 
                            // Unknown item keys are skipped through the handler and not kept.
                            handler.SkipUnknownProperty("SjsDecorationItem", propertyName, reader);
                            break;
                    }
                    break;
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }

            // End of input makes the loop return, and ReadDecorationItem's depth check decides
            // whether to throw.
            if (!reader.Read())
                return;
        }
    }
    } // end of partial class.
} // end of ns.
