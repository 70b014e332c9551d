/*
 * Reads cell-type descriptions from a Json.NET token stream into style objects, with one Read and
 * Populate pair for each of nine kinds: column header, combo box, corner, hyperlink, radio button
 * list, range template, row header, text and data object. Each Read method checks that the reader
 * sits on an opening brace, creates the target object, steps inside and hands the property loop to
 * its Populate partner. It then confirms that the reader stopped at the matching closing brace.
 * Populate methods map known property names onto fields of the target and convert scalar values
 * with System.Convert. They pass nested values to StyleJsonReader helpers and any other value to
 * the UnknownValueHandler. The methods keep no state of their own, so all progress lives in the
 * reader's position.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;

    internal partial class StyleJsonReader2
    {
        /// <summary>
        /// Returns a LabelInfo filled from the JSON object at the reader, or null when the current
        /// value is not an object. On the object path the reader is left on the object's EndObject
        /// token, so the caller's next Read moves past it. On the null path the position is
        /// whatever SkipUnknownValue leaves.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.LabelInfo ReadColumnHeaderCellType(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            // TokenType None means nothing has been read yet, as on a fresh reader, and one Read
            // moves onto the first token. Its result is not checked: on empty input the token
            // stays None, and the StartObject test below sends it to the skip path.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            // A string, number or array in this slot is not parsed. It goes to the handler with
            // the StartObjectMarker reference to say an object was expected, and null is returned
            // so the caller can tell that nothing was built.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsColumnHeaderCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The instance is created before any property is read, so properties absent from the
            // JSON keep whatever the type's constructor gives them.
            GrapeCity.Documents.Excel.AutoIo.Styles.LabelInfo autoIoColumnHeaderCellType = new GrapeCity.Documents.Excel.AutoIo.Styles.LabelInfo();
            // This is the depth of the StartObject token, and Json.NET reports the same depth for
            // the matching EndObject, which the check after Populate relies on. Example: in
            // {"a":{"typeName":"x"}} the inner StartObject and its EndObject both have depth 1,
            // while the typeName name and its value inside have depth 2.
            int depth = reader.Depth;
            // Steps past the opening brace onto the first property name or, for an empty {},
            // directly onto EndObject. Populate expects to start on one of those two tokens, so
            // this Read must come first. A false result means the input ended right after the
            // brace.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");

            }
            // Consumes every property of the object and normally returns with the reader on
            // EndObject.
            PopulateColumnHeaderCellType(reader, autoIoColumnHeaderCellType, handler);
            // A different depth means Populate stopped somewhere other than this object's closing
            // brace. Throwing here keeps a partly filled LabelInfo from reaching the caller.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            }
            return autoIoColumnHeaderCellType;

        }


        /// <summary>
        /// Walks the properties of one object, starting on a PropertyName or EndObject token. Only
        /// typeName is recognised and stored in Label, and every other name goes to
        /// SkipUnknownProperty. Each pass must leave the reader on the last token of the value it
        /// handled, because the loop's Read then moves to the next property name or to the closing
        /// brace.
        /// </summary>
        private static void PopulateColumnHeaderCellType(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.LabelInfo target, UnknownValueHandler handler)
        {
            do
            {
                // At the top of each pass the reader sits between properties, so PropertyName and
                // EndObject are the only tokens accepted.
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        // Json.NET puts a property name's text in Value. The comparison below is
                        // exact and case-sensitive, so "TypeName" or "typename" is treated as
                        // unknown.
                        string text = (string)reader.Value;
                        if (text == "typeName")
                        {
                            // Advances from the name onto its value. A name with nothing after it
                            // means the input was cut off.
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                            }
                            // JSON null is stored as null directly and never reaches
                            // Convert.ToString below.
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                            {
                                target.Label = null;
                            }
                            else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                            {
                                // An object or array cannot become a label string, so it is handed
                                // to the handler under the property's own name, and Label keeps
                                // whatever it held before.
                                handler.SkipUnknownValue("SjsColumnHeaderCellType", text, reader);
                            }
                            else
                            {
                                // Any scalar becomes text through Convert.ToString, which formats
                                // with the current culture. A number 1.5 can come back as "1,5"
                                // under a culture that uses a comma decimal separator, and JSON
                                // true becomes "True".
                                target.Label = Convert.ToString(reader.Value);
                            }
                        }
                        else
                        {
                            // The unknown name is passed on with its value still unread. The
                            // handler must move the reader to the end of that value so that the
                            // loop's next Read lands on the following property.
                            handler.SkipUnknownProperty("SjsColumnHeaderCellType", text, reader);
                        }
                        // Leaves the switch so that the while condition reads the next token.
                        break;
                    // Returns with the reader still on the closing brace, which is the position
                    // the Read method's depth check expects.
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    // Any other token here, including a comment token, means the stream is not
                    // positioned between properties, so reading stops with an exception.
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());

        }


        /// <summary>
        /// Reads a combo box cell type into an AxisOptions using the same entry steps as
        /// ReadColumnHeaderCellType. The skip label given to the handler is "SjsComboBoxCellType".
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.AxisOptions ReadComboBoxCellType(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            // Primes a reader that has not been advanced yet, and ignores the result of the Read.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                // A null return tells the caller that the combo box value was skipped rather than
                // parsed.
                handler.SkipUnknownValue("SjsComboBoxCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // A fresh AxisOptions for each call, so repeated combo box objects never share an
            // instance.
            GrapeCity.Documents.Excel.AutoIo.Styles.AxisOptions autoIoComboBoxCellType = new GrapeCity.Documents.Excel.AutoIo.Styles.AxisOptions();
            // Recorded at the opening brace and compared with the depth after Populate.
            int depth = reader.Depth;
            // Moves inside the object, and stops with an exception if the stream ends right after
            // the brace.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");

            }
            // Fills the AxisOptions from the combo box properties. Any exception from a conversion
            // or helper inside propagates out of this method unchanged.
            PopulateComboBoxCellType(reader, autoIoComboBoxCellType, handler);
            // Throws unless Populate ended on this object's own EndObject.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            }
            return autoIoComboBoxCellType;

        }


        /// <summary>
        /// Maps combo box properties onto AxisOptions: typeName to Code, editorValueType to Size,
        /// items to Rules, itemHeight to Weight, editable to Bold, maxDropDownItems to Spacing and
        /// allowFloat to Italic. Properties may come in any order. A repeated name overwrites the
        /// earlier value, unless the repeat is an object or array, which is skipped and leaves the
        /// earlier value in place.
        /// </summary>
        private static void PopulateComboBoxCellType(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.AxisOptions target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        // The name is captured before Read moves the reader, because Value then
                        // changes to the property's value. It is also the name passed to the
                        // handler when a value is skipped.
                        string text = (string)reader.Value;
                        switch (text)
                        {
                            case "typeName":
                                // Each case starts with this Read from the name onto its value. A
                                // false result means the file ended mid-property.
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    // Explicit null is kept as null for Code.
                                    target.Code = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsComboBoxCellType", text, reader);
                                }
                                else
                                {
                                    // typeName is kept as text, so a numeric typeName such as 3 is
                                    // stored as "3".
                                    target.Code = Convert.ToString(reader.Value);
                                }
                                break;
                            case "editorValueType":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    // Size is nullable, so JSON null is stored as-is rather than
                                    // converted.
                                    target.Size = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsComboBoxCellType", text, reader);
                                }
                                else
                                {
                                    // Json.NET delivers integers as Int64 and decimals as Double.
                                    // Convert.ToInt32 rounds a Double to the nearest integer with
                                    // ties to even (2.5 gives 2, 3.5 gives 4). It parses a string
                                    // with the current culture and throws OverflowException
                                    // outside the Int32 range, for example for 3000000000.
                                    target.Size = Convert.ToInt32(reader.Value);
                                }
                                break;
                            case "items":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                // For items, null is the only value screened here. Objects, arrays
                                // and scalars all go to the helper.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Rules = null;
                                }
                                else
                                {
                                    // ReadAnyCellTypeItemChoices starts on the value's first
                                    // token. It has to finish on the value's last token, or the
                                    // loop's next Read would land inside or beyond the next
                                    // property.
                                    target.Rules = StyleJsonReader.ReadAnyCellTypeItemChoices(reader, handler);
                                }
                                break;
                            case "itemHeight":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Weight = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsComboBoxCellType", text, reader);
                                }
                                else
                                {
                                    // itemHeight converts in the same way as editorValueType: 24
                                    // stays 24 and 24.6 rounds to 25.
                                    target.Weight = Convert.ToInt32(reader.Value);
                                }
                                break;
                            case "editable":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Bold = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsComboBoxCellType", text, reader);
                                }
                                else
                                {
                                    // Convert.ToBoolean takes JSON true and false directly and
                                    // maps a number to false for 0 and true otherwise. It parses
                                    // only the strings "true" and "false" (in any case, with
                                    // surrounding spaces allowed), and any other string, such as
                                    // "yes", throws FormatException.
                                    target.Bold = Convert.ToBoolean(reader.Value);
                                }
                                break;
                            case "maxDropDownItems":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Spacing = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsComboBoxCellType", text, reader);
                                }
                                else
                                {
                                    // Stored in Spacing as an integer. Zero or negative counts are
                                    // not rejected here.
                                    target.Spacing = Convert.ToInt32(reader.Value);
                                }
                                break;
                            case "allowFloat":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Italic = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsComboBoxCellType", text, reader);
                                }
                                else
                                {
                                    // allowFloat follows the same Boolean rules as editable and is
                                    // stored in Italic.
                                    target.Italic = Convert.ToBoolean(reader.Value);
                                }
                                break;
                            default:
                                // Unrecognised combo box properties are skipped by the handler,
                                // which receives the type label and the property name.
                                handler.SkipUnknownProperty("SjsComboBoxCellType", text, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        // A token other than a property name or closing brace between properties
                        // stops the combo box read with an exception.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());

        }


        /// <summary>
        /// Reads a corner cell type into a NameHolder2, with the same open-brace, depth and
        /// close-brace checks as the other Read methods.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.NameHolder2 ReadCornerCellType(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                // A non-object corner value is skipped and yields null.
                handler.SkipUnknownValue("SjsCornerCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // Description is the only field this file sets on NameHolder2.
            GrapeCity.Documents.Excel.AutoIo.Styles.NameHolder2 autoIoCornerCellType = new GrapeCity.Documents.Excel.AutoIo.Styles.NameHolder2();
            int depth = reader.Depth;
            // Steps past the opening brace so that Populate starts on a property name or
            // EndObject.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");

            }
            PopulateCornerCellType(reader, autoIoCornerCellType, handler);
            // Confirms that the reader is back at the depth of the corner object's opening brace.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            }
            return autoIoCornerCellType;

        }
        
        /// <summary>
        /// Corner objects carry only typeName, which is copied into Description, and every other
        /// property is skipped. An empty {} returns at once with Description untouched.
        /// </summary>
        private static void PopulateCornerCellType(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.NameHolder2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string text = (string)reader.Value;
                        if (text == "typeName")
                        {
                            // Moves onto the typeName value, and throws if the input ends here.
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                            }
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                            {
                                target.Description = null;
                            }
                            else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                            {
                                // An object or array given as typeName is skipped, and Description
                                // keeps its earlier value.
                                handler.SkipUnknownValue("SjsCornerCellType", text, reader);
                            }
                            else
                            {
                                // Example: {"typeName":"7"} and {"typeName":7} both leave
                                // Description as "7".
                                target.Description = Convert.ToString(reader.Value);
                            }
                        }
                        else
                        {
                            // Unknown corner properties are skipped by the handler with the reader
                            // still on their name.
                            handler.SkipUnknownProperty("SjsCornerCellType", text, reader);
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
        /// Reads a hyperlink cell type into a DocumentProperties2, or returns null after skipping a
        /// non-object value.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.DocumentProperties2 ReadHyperLinkCellType(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsHyperLinkCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The object is built before its properties are read, so any property missing from the
            // JSON keeps its initial value.
            GrapeCity.Documents.Excel.AutoIo.Styles.DocumentProperties2 autoIoHyperLinkCellType = new GrapeCity.Documents.Excel.AutoIo.Styles.DocumentProperties2();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");

            }
            // Fills the hyperlink fields, leaving the reader on EndObject when the object is
            // complete.
            PopulateHyperLinkCellType(reader, autoIoHyperLinkCellType, handler);
            // A mismatch here throws instead of returning a partly read hyperlink.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            }
            return autoIoHyperLinkCellType;

        }

        
        /// <summary>
        /// Maps hyperlink properties. typeName, linkColor, visitedLinkColor, text, linkToolTip and
        /// link are stored as strings in Family, Face, Script, Locale, Language and Anchor. target
        /// is converted to an integer in Points, and activeOnClick to a Boolean in Wrap.
        /// </summary>
        private static void PopulateHyperLinkCellType(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.DocumentProperties2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        // The local text holds the property name, which is what the handler
                        // receives when it skips a value.
                        string text = (string)reader.Value;
                        switch (text)
                        {
                            case "typeName":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Family = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsHyperLinkCellType", text, reader);
                                }
                                else
                                {
                                    // typeName is copied as text into Family.
                                    target.Family = Convert.ToString(reader.Value);
                                }
                                break;
                            // linkColor is kept as raw text in Face, and no colour value is parsed
                            // here.
                            case "linkColor":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Face = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsHyperLinkCellType", text, reader);
                                }
                                else
                                {
                                    // Example: "#0000ff" is stored unchanged, and a number 255
                                    // would become "255".
                                    target.Face = Convert.ToString(reader.Value);
                                }
                                break;
                            case "visitedLinkColor":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Script = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsHyperLinkCellType", text, reader);
                                }
                                else
                                {
                                    // visitedLinkColor is stored as text in Script under the same
                                    // rules as linkColor.
                                    target.Script = Convert.ToString(reader.Value);
                                }
                                break;
                            // This case matches the JSON property literally named text. The local
                            // variable text holds that same name while the case runs.
                            case "text":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Locale = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsHyperLinkCellType", text, reader);
                                }
                                else
                                {
                                    // The text value is stored in Locale, converted with the
                                    // current culture when it is not a string.
                                    target.Locale = Convert.ToString(reader.Value);
                                }
                                break;
                            case "linkToolTip":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Language = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsHyperLinkCellType", text, reader);
                                }
                                else
                                {
                                    // linkToolTip is stored in Language as text.
                                    target.Language = Convert.ToString(reader.Value);
                                }
                                break;
                            // Here "target" is a JSON property name. It has nothing to do with the
                            // target parameter, whose Points field receives the value.
                            case "target":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Points = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsHyperLinkCellType", text, reader);
                                }
                                else
                                {
                                    // A string such as "1" parses to 1, while a non-numeric string
                                    // such as "abc" throws FormatException, which this method does
                                    // not catch.
                                    target.Points = Convert.ToInt32(reader.Value);
                                }
                                break;
                            case "link":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Anchor = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsHyperLinkCellType", text, reader);
                                }
                                else
                                {
                                    // link is copied as text into Anchor, and no URL checking
                                    // happens here.
                                    target.Anchor = Convert.ToString(reader.Value);
                                }
                                break;
                            case "activeOnClick":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Wrap = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsHyperLinkCellType", text, reader);
                                }
                                else
                                {
                                    // activeOnClick goes through Convert.ToBoolean, so 1 gives
                                    // true and "True" gives true.
                                    target.Wrap = Convert.ToBoolean(reader.Value);
                                }
                                break;
                            default:
                                // Unknown hyperlink properties are handed to the handler, which
                                // must consume their values.
                                handler.SkipUnknownProperty("SjsHyperLinkCellType", text, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        // Anything but a property name or closing brace between properties ends
                        // the hyperlink read with an exception.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());

        }


        /// <summary>
        /// Reads a radio button list cell type into a StyleOverrides, or returns null after
        /// skipping a non-object value.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.StyleOverrides ReadRadioButtonListCellType(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                // Non-object radio button list values go to the handler, which is told an object
                // was expected.
                handler.SkipUnknownValue("SjsRadioButtonListCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // A new StyleOverrides per call, filled only from this object's properties.
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleOverrides autoIoRadioButtonListCellType = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleOverrides();
            int depth = reader.Depth;
            // Moves past the opening brace before Populate runs.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");

            }
            // Fills the radio button list fields, three of them through StyleJsonReader helpers.
            PopulateRadioButtonListCellType(reader, autoIoRadioButtonListCellType, handler);
            // Throws if the helpers or the loop left the reader off this object's closing brace.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            }
            return autoIoRadioButtonListCellType;

        }


        /// <summary>
        /// Maps radio button list properties onto StyleOverrides. typeName goes to Text, direction
        /// and textAlign to the integers Size and Limit, isFlowLayout to the Boolean Bold, and
        /// maxColumnCount and maxRowCount to the doubles Scale and Offset. boxSize, items and
        /// itemSpacing are read by StyleJsonReader helpers into Font, Runs and Padding.
        /// </summary>
        private static void PopulateRadioButtonListCellType(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.StyleOverrides target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string text = (string)reader.Value;
                        switch (text)
                        {
                            case "typeName":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Text = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsRadioButtonListCellType", text, reader);
                                }
                                else
                                {
                                    // typeName is stored as text in Text.
                                    target.Text = Convert.ToString(reader.Value);
                                }
                                break;
                            // boxSize uses StyleJsonReader.ReadNumber instead of System.Convert,
                            // so that helper decides which tokens count as valid.
                            case "boxSize":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Font = null;
                                }
                                else
                                {
                                    // ReadNumber receives every non-null token, including objects
                                    // and arrays, because no object or array screen comes before
                                    // this call.
                                    target.Font = StyleJsonReader.ReadNumber(reader, handler);
                                }
                                break;
                            case "direction":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Size = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsRadioButtonListCellType", text, reader);
                                }
                                else
                                {
                                    // direction is stored as an integer in Size, with Double
                                    // values rounded ties-to-even, so 0.5 gives 0.
                                    target.Size = Convert.ToInt32(reader.Value);
                                }
                                break;
                            case "isFlowLayout":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Bold = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsRadioButtonListCellType", text, reader);
                                }
                                else
                                {
                                    // isFlowLayout follows the Convert.ToBoolean rules and is
                                    // stored in Bold.
                                    target.Bold = Convert.ToBoolean(reader.Value);
                                }
                                break;
                            case "items":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Runs = null;
                                }
                                else
                                {
                                    // ReadCheckBoxListItems reads the items value starting on its
                                    // first token, and must stop on its last token for the loop to
                                    // stay aligned.
                                    target.Runs = StyleJsonReader.ReadCheckBoxListItems(reader, handler);
                                }
                                break;
                            case "itemSpacing":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Padding = null;
                                }
                                else
                                {
                                    // ReadItemSpacing produces Padding. As with items, only null
                                    // is handled before the helper is called.
                                    target.Padding = StyleJsonReader.ReadItemSpacing(reader, handler);
                                }
                                break;
                            case "maxColumnCount":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Scale = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsRadioButtonListCellType", text, reader);
                                }
                                else
                                {
                                    // Converted to double rather than int, so 2.5 stays 2.5 and an
                                    // Int64 3 becomes 3.0.
                                    target.Scale = Convert.ToDouble(reader.Value);
                                }
                                break;
                            case "maxRowCount":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Offset = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsRadioButtonListCellType", text, reader);
                                }
                                else
                                {
                                    // maxRowCount converts exactly like maxColumnCount, into
                                    // Offset.
                                    target.Offset = Convert.ToDouble(reader.Value);
                                }
                                break;
                            case "textAlign":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Limit = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsRadioButtonListCellType", text, reader);
                                }
                                else
                                {
                                    // Stored as an integer in Limit, so a non-numeric string value
                                    // throws FormatException rather than being mapped.
                                    target.Limit = Convert.ToInt32(reader.Value);
                                }
                                break;
                            default:
                                // Unrecognised radio button list properties are skipped through
                                // the handler.
                                handler.SkipUnknownProperty("SjsRadioButtonListCellType", text, reader);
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
        /// Reads a range template cell type into a LegendEntry, or returns null after skipping a
        /// non-object value.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.LegendEntry ReadRangeTemplateCellType(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsRangeTemplateCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The LegendEntry is created first, and nested layout and resolver values are attached
            // to it as they are read.
            GrapeCity.Documents.Excel.AutoIo.Styles.LegendEntry autoIoRangeTemplateCellType = new GrapeCity.Documents.Excel.AutoIo.Styles.LegendEntry();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");

            }
            // Fills Code, Mode, Primary and Secondary from the template object.
            PopulateRangeTemplateCellType(reader, autoIoRangeTemplateCellType, handler);
            // Throws when the nested readers or the loop did not return the reader to this
            // object's closing brace.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            }
            return autoIoRangeTemplateCellType;

        }
        
        /// <summary>
        /// Maps range template properties. typeName goes to Code as text. layout is read by
        /// ReadTemplateLayout into Mode. resolver and resolvor are both read by
        /// ReadTemplateDataResolver, into Primary and Secondary.
        /// </summary>
        private static void PopulateRangeTemplateCellType(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.LegendEntry target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string text = (string)reader.Value;
                        switch (text)
                        {
                            case "typeName":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Code = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsRangeTemplateCellType", text, reader);
                                }
                                else
                                {
                                    // typeName becomes Code through Convert.ToString.
                                    target.Code = Convert.ToString(reader.Value);
                                }
                                break;
                            // layout is not type-screened here. Every non-null token goes to
                            // ReadTemplateLayout.
                            case "layout":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Mode = null;
                                }
                                else
                                {
                                    // The helper must leave the reader on the last token of the
                                    // layout value.
                                    target.Mode = StyleJsonReader.ReadTemplateLayout(reader, handler);
                                }
                                break;
                            // resolver and resolvor are separate keys that fill separate fields,
                            // so an object containing both sets Primary and Secondary
                            // independently.
                            case "resolver":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Primary = null;
                                }
                                else
                                {
                                    // The resolver value is parsed by ReadTemplateDataResolver
                                    // into Primary.
                                    target.Primary = StyleJsonReader.ReadTemplateDataResolver(reader, handler);
                                }
                                break;
                            case "resolvor":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Secondary = null;
                                }
                                else
                                {
                                    // The resolvor value goes through the same helper, into
                                    // Secondary instead.
                                    target.Secondary = StyleJsonReader.ReadTemplateDataResolver(reader, handler);
                                }
                                break;
                            default:
                                // Other template properties are skipped by the handler.
                                handler.SkipUnknownProperty("SjsRangeTemplateCellType", text, reader);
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
        /// Reads a row header cell type into a CaptionHolder, or returns null after skipping a
        /// non-object value.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.CaptionHolder ReadRowHeaderCellType(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsRowHeaderCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // Text is the only CaptionHolder field this file sets.
            GrapeCity.Documents.Excel.AutoIo.Styles.CaptionHolder autoIoRowHeaderCellType = new GrapeCity.Documents.Excel.AutoIo.Styles.CaptionHolder();
            int depth = reader.Depth;
            // Moves onto the first property or the closing brace.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");

            }
            PopulateRowHeaderCellType(reader, autoIoRowHeaderCellType, handler);
            // Confirms that the row header object was read through to its own closing brace.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            }
            return autoIoRowHeaderCellType;

        }

        
        /// <summary>
        /// Row header objects carry only typeName, which is stored in Text, and all other
        /// properties are skipped.
        /// </summary>
        private static void PopulateRowHeaderCellType(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.CaptionHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string text = (string)reader.Value;
                        if (text == "typeName")
                        {
                            // Reads the typeName value, and throws if the stream stops here.
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                            }
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                            {
                                target.Text = null;
                            }
                            else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                            {
                                // A structured typeName is skipped, and Text keeps its earlier
                                // value.
                                handler.SkipUnknownValue("SjsRowHeaderCellType", text, reader);
                            }
                            else
                            {
                                // Example: {"typeName":true} stores "True" in Text.
                                target.Text = Convert.ToString(reader.Value);
                            }
                        }
                        else
                        {
                            // Unknown row header properties go to the handler along with their
                            // unread values.
                            handler.SkipUnknownProperty("SjsRowHeaderCellType", text, reader);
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
        /// Reads a text cell type into a LevelledText, or returns null after skipping a non-object
        /// value.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.LevelledText ReadTextCellType(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTextCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // A fresh LevelledText whose Text and Level are set only by properties that are
            // present.
            GrapeCity.Documents.Excel.AutoIo.Styles.LevelledText autoIoTextCellType = new GrapeCity.Documents.Excel.AutoIo.Styles.LevelledText();
            int depth = reader.Depth;
            // Steps inside the object before the property loop starts.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");

            }
            PopulateTextCellType(reader, autoIoTextCellType, handler);
            // Throws when the property loop did not end on the text cell type's closing brace.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            }
            return autoIoTextCellType;

        }

        
        /// <summary>
        /// Maps typeName to Text and editorType to the integer Level, and skips any other property.
        /// </summary>
        private static void PopulateTextCellType(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.LevelledText target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string text = (string)reader.Value;
                        switch (text)
                        {
                            case "typeName":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Text = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsTextCellType", text, reader);
                                }
                                else
                                {
                                    // typeName becomes Text through Convert.ToString.
                                    target.Text = Convert.ToString(reader.Value);
                                }
                                break;
                            // editorType is read as a number, not a name.
                            case "editorType":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Level = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsTextCellType", text, reader);
                                }
                                else
                                {
                                    // Example: 2 gives Level 2, 1.5 rounds to 2, and a string such
                                    // as "abc" throws FormatException.
                                    target.Level = Convert.ToInt32(reader.Value);
                                }
                                break;
                            default:
                                // Unrecognised text cell type properties are skipped by the
                                // handler.
                                handler.SkipUnknownProperty("SjsTextCellType", text, reader);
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
        /// Reads a data object cell type into a KeyPair, or returns null after skipping a
        /// non-object value.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.KeyPair ReadDataObjectCellType(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsDataObjectCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // A new KeyPair per call. Key and Value stay at their initial values until the
            // matching properties are read.
            GrapeCity.Documents.Excel.AutoIo.Styles.KeyPair autoIoDataObjectCellType = new GrapeCity.Documents.Excel.AutoIo.Styles.KeyPair();
            int depth = reader.Depth;
            // Moves onto the first property of the data object.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");

            }
            PopulateDataObjectCellType(reader, autoIoDataObjectCellType, handler);
            // Throws unless the reader is back on this object's closing brace.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            }
            return autoIoDataObjectCellType;

        }
        
        /// <summary>
        /// Maps typeName to Key and format to Value, both as text, and skips everything else.
        /// </summary>
        private static void PopulateDataObjectCellType(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.KeyPair target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string text = (string)reader.Value;
                        switch (text)
                        {
                            // typeName is stored in Key.
                            case "typeName":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Key = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDataObjectCellType", text, reader);
                                }
                                else
                                {
                                    // Non-string scalars are turned into text with the current
                                    // culture.
                                    target.Key = Convert.ToString(reader.Value);
                                }
                                break;
                            // format is kept as a raw string in Value, and the pattern is not
                            // checked here.
                            case "format":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");

                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Value = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    // A structured format value is skipped, and Value keeps what
                                    // it held before.
                                    handler.SkipUnknownValue("SjsDataObjectCellType", text, reader);
                                }
                                else
                                {
                                    // Example: {"format":"0.00"} stores "0.00", and {"format":0}
                                    // stores "0".
                                    target.Value = Convert.ToString(reader.Value);
                                }
                                break;
                            default:
                                // Unknown data object properties go to the handler with the type
                                // label "SjsDataObjectCellType".
                                handler.SkipUnknownProperty("SjsDataObjectCellType", text, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        // Any token other than a property name or closing brace between properties
                        // ends the data object read with an exception.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());

        }
    }
}
