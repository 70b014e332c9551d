/*
 * Converts the JSON form of extended chart parts (single and grouped data labels, hidden data
 * labels, a v_ value wrapper, series, legend, plot surface, plot area region, plot area and chart)
 * into ChartEx model objects in one forward pass over a Newtonsoft JsonReader. Each part has a
 * Read method that checks for an opening brace, records its depth, steps inside, calls the
 * matching Body method and then checks that the reader stopped at that same depth. Body methods
 * loop over property names, set fields on the target and pass nested values to other readers, so
 * plot area leads to plot area region and then plot surface, and a series leads to its data
 * labels. Unknown keys and values of the wrong shape go to the shared UnknownValueHandler.
 */
using System;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{

    internal partial class DrawingJsonReader
    {
        /// <summary>
        /// Fills one data label entry from an object whose opening brace the caller has already
        /// passed, so the reader must sit on the first property name or on the closing brace. The
        /// caller supplies the target. This method only sets fields on it and returns nothing. Each
        /// known key reads its value token first. Every case must leave the reader on the last
        /// token of its value, because the loop's own Read then has to land on the next property
        /// name or on the closing brace.
        /// </summary>
        private static void ReadDataLabelItemBody(JsonReader reader, ChartEx.SeriesInfo2 target, UnknownValueHandler handler)
        {
            // A do-while is needed because the reader already sits on a token when the method
            // starts. Testing Read before the first pass would step over the first property name.
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // JsonReader reports a property name's text as a string Value, so this
                        // cast holds whenever the token is PropertyName.
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // An explicit JSON null clears Text, and a repeated key overwrites the
                            // earlier value. For example, {"idx":2,"idx":null} leaves Text null,
                            // and {"idx":null,"idx":2} leaves the value read for 2.
                            case "idx":
                                if (!reader.Read())
                                {
                                    // If Read finds no token after the property name, the value is
                                    // missing. Loading stops with an exception instead of leaving
                                    // Text as it was.
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Text = null;
                                }
                                else
                                {
                                    // Any non-null token is handed to ReadIntegerValue with the
                                    // reader on that token, and ReadIntegerValue decides how to
                                    // interpret or reject it.
                                    target.Text = ReadIntegerValue(reader, handler);
                                }
                                break;
                            // Text-valued keys accept any primitive token and store its text. An
                            // object or array goes to the handler and leaves Name unchanged, so
                            // {"pos":"a","pos":{}} keeps the value stored for "a".
                            case "pos":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Name = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    // The handler receives the SjsCtDataLabel label and this key,
                                    // and it has to consume the whole object or array. Otherwise
                                    // the loop's next Read lands inside that value and the default
                                    // branch throws.
                                    handler.SkipUnknownValue("SjsCtDataLabel", propertyName, reader);
                                }
                                else
                                {
                                    // Convert.ToString turns a non-string primitive into text
                                    // before the converter runs. A JSON true arrives as "True" and
                                    // an integer 5 as "5".
                                    target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                                break;
                            // Keys whose values are whole structures, such as this one, have no
                            // object-or-array test. The reader, on the value's first token, goes
                            // straight to the nested reader, which must consume the entire value.
                            case "numFmt":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    // A null numFmt clears Label rather than leaving an earlier
                                    // value, which matches the null rule of every other key in
                                    // this method.
                                    target.Label = null;
                                }
                                else
                                {
                                    target.Label = ReadNumberFormat(reader, handler);
                                }
                                break;
                            // spPr, txPr, visibility, separator and extLst follow the same
                            // three-way pattern: missing value throws, null clears the field, and
                            // anything else goes to the named reader.
                            case "spPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Drawing = null;
                                }
                                else
                                {
                                    target.Drawing = ReadShapeProperties(reader, handler);
                                }
                                break;
                            case "txPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Line = null;
                                }
                                else
                                {
                                    target.Line = ReadTextBody(reader, handler);
                                }
                                break;
                            // The visibility value is read by ReadDataLabelVisibilities into Info.
                            // A JSON null here sets Info to null instead of keeping defaults from
                            // the constructor.
                            case "visibility":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Info = null;
                                }
                                else
                                {
                                    target.Info = ReadDataLabelVisibilities(reader, handler);
                                }
                                break;
                            // The separator value is read as a text block into Effect. Because
                            // there is no shape test, even a bare string reaches ReadTextBlock
                            // unchanged.
                            case "separator":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Effect = null;
                                }
                                else
                                {
                                    target.Effect = ReadTextBlock(reader, handler);
                                }
                                break;
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Extensions = null;
                                }
                                else
                                {
                                    target.Extensions = ReadExtensionList(reader, handler);
                                }
                                break;
                            // Any unlisted key goes to the handler under the SjsCtDataLabel label.
                            // Unless the handler advances past the key's value, the loop's next
                            // Read lands on that value and the default branch throws.
                            default:
                                handler.SkipUnknownProperty("SjsCtDataLabel", propertyName, reader);
                                break;
                        }
                        break;
                    // The method returns with the reader still on the closing brace. A wrapping
                    // Read method compares depths against exactly this position.
                    case JsonToken.EndObject:
                        return;
                    // Only property names and the closing brace may appear at this level. Any
                    // other token, for instance a value left behind by a case that did not consume
                    // it, stops loading with an exception.
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one hidden data label object into a new CategoryTextItem. If the current value is
        /// not an object, the method returns null after giving that value to the handler. It
        /// accepts a reader that has not yet been read (TokenType None) as well as one already
        /// positioned on the value.
        /// </summary>
        private static ChartEx.CategoryTextItem ReadHiddenDataLabel(JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has never been read reports None. One Read moves it to the first
            // token, so this method works both on a fresh reader and when called for a nested
            // property.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // A non-object value, such as a string or an array, is not treated as an error. The
            // handler gets the start-object marker in place of a property name, and the caller
            // receives null instead of an item.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtDataLabelHidden", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The result exists before the body runs. Keys that appear set its fields, and absent
            // keys leave whatever the constructor set.
            ChartEx.CategoryTextItem result = new ChartEx.CategoryTextItem();
            // Depth is taken while the reader is on the opening brace. Newtonsoft reports the
            // matching closing brace at the same depth, and the check after the body relies on
            // that.
            int depth = reader.Depth;
            // Stepping past the brace puts the body on its first property. For {} it lands
            // directly on the closing brace, where the body returns at once.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadHiddenDataLabelBody(reader, result, handler);
            // If the body stops anywhere but this object's own closing brace, for example one
            // level deeper inside a nested value, the depths differ. Loading then stops instead of
            // returning a partly read item.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Knows only the idx key, stored in Text through ReadIntegerValue. Every other key goes to
        /// the handler under the SjsCtDataLabelHidden label. Entry and exit positions are the same
        /// as for the other body methods: first property or closing brace on entry, closing brace
        /// on return.
        /// </summary>
        private static void ReadHiddenDataLabelBody(JsonReader reader, ChartEx.CategoryTextItem target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // With one known key, an if-else takes the place of the switch used by
                        // larger bodies. The rules for missing values, null values and duplicate
                        // keys are unchanged.
                        if (propertyName == "idx")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            else if (reader.TokenType == JsonToken.Null)
                            {
                                // {"idx":null} sets Text to null, while {} leaves Text as the
                                // constructor set it. The two cases can therefore end with
                                // different values.
                                target.Text = null;
                            }
                            else
                            {
                                target.Text = ReadIntegerValue(reader, handler);
                            }
                        }
                        else
                        {
                            // Unknown keys are not an error, but the handler has to move the
                            // reader past their values so the next loop step reaches a property
                            // name or the closing brace.
                            handler.SkipUnknownProperty("SjsCtDataLabelHidden", propertyName, reader);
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
        /// Builds the SeriesBody for a series' data labels object. ReadSeriesBody calls it for
        /// dataLabels, so a non-object value there is passed to the handler and the series gets a
        /// null Series field.
        /// </summary>
        private static ChartEx.SeriesBody ReadDataLabels(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // The object test also catches a JSON array, which is handed over whole to the handler
            // under SjsCtDataLabels instead of being read element by element.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtDataLabels", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ChartEx.SeriesBody result = new ChartEx.SeriesBody();
            // This depth, taken on the opening brace, must equal the reader's depth after
            // ReadDataLabelsBody, or the partly filled SeriesBody is discarded by the exception
            // below.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // The body fills result in place, and result is returned only after the depth check
            // passes.
            ReadDataLabelsBody(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Handles the keys pos, numFmt, spPr, txPr, visibility, separator and extLst, mapping them
        /// to the same field names that ReadDataLabelItemBody uses on its own target (Name, Label,
        /// Drawing, Line, Info, Effect, Extensions). It adds dataLabel and dataLabelHidden, read by
        /// ReadDataLabels2 and ReadHiddenDataLabels. Unlike the single label reader, it has no idx
        /// key, so an idx here goes to the handler.
        /// </summary>
        private static void ReadDataLabelsBody(JsonReader reader, ChartEx.SeriesBody target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // pos is the only text-valued key here. An object or array value goes
                            // to the handler and leaves Name unchanged, while a primitive is
                            // converted to text first.
                            case "pos":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Name = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtDataLabels", propertyName, reader);
                                }
                                else
                                {
                                    // A numeric pos such as 3 is stored through the converter as
                                    // the text "3", because Convert.ToString runs before the
                                    // converter.
                                    target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                                break;
                            // numFmt has no shape test. ReadNumberFormat gets the reader on
                            // whatever token follows the name and must leave it on that value's
                            // last token.
                            case "numFmt":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Label = null;
                                }
                                else
                                {
                                    target.Label = ReadNumberFormat(reader, handler);
                                }
                                break;
                            case "spPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Drawing = null;
                                }
                                else
                                {
                                    target.Drawing = ReadShapeProperties(reader, handler);
                                }
                                break;
                            case "txPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Line = null;
                                }
                                else
                                {
                                    target.Line = ReadTextBody(reader, handler);
                                }
                                break;
                            case "visibility":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Info = null;
                                }
                                else
                                {
                                    target.Info = ReadDataLabelVisibilities(reader, handler);
                                }
                                break;
                            case "separator":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Effect = null;
                                }
                                else
                                {
                                    target.Effect = ReadTextBlock(reader, handler);
                                }
                                break;
                            // A null value clears Items. Any other token, including the start of
                            // an array, goes unchanged to ReadDataLabels2, which must consume the
                            // whole value.
                            case "dataLabel":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Items = null;
                                }
                                else
                                {
                                    target.Items = ReadDataLabels2(reader, handler);
                                }
                                break;
                            // dataLabelHidden fills Categories, not Items. Its value is read by
                            // ReadHiddenDataLabels and kept apart from the entries under
                            // dataLabel.
                            case "dataLabelHidden":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Categories = null;
                                }
                                else
                                {
                                    target.Categories = ReadHiddenDataLabels(reader, handler);
                                }
                                break;
                            // extLst appears in every body in this part and always goes through
                            // ReadExtensionList into Extensions, with null clearing the field.
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Extensions = null;
                                }
                                else
                                {
                                    target.Extensions = ReadExtensionList(reader, handler);
                                }
                                break;
                            // Unknown keys are reported under SjsCtDataLabels, so the handler can
                            // tell them apart from the same key seen on a single data label
                            // (SjsCtDataLabel).
                            default:
                                handler.SkipUnknownProperty("SjsCtDataLabels", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    // A primitive or array token where a property name is expected means the
                    // object was malformed or a case left the reader on its value. Either way
                    // loading stops here.
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a small object whose only known key is v_ into a ValueTextItem. The same
        /// SjsJsonAnonymousType496 label is reported to the handler both for a non-object value and
        /// for any unknown key inside it.
        /// </summary>
        private static ChartEx.ValueTextItem ReadValueWrapper(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // For a primitive such as 7 instead of {"v_":7}, the handler is called and null is
            // returned, so the bare number is not read as the value.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType496", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ChartEx.ValueTextItem result = new ChartEx.ValueTextItem();
            // The same depth rule as the other readers applies: the body must return on the
            // closing brace that matches this opening brace.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadValueWrapperBody(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Stores v_ in Text through ReadIntegerValue. {"v_":null} sets Text to null, {} leaves the
        /// constructor's value, and a repeated v_ keeps the last one read.
        /// </summary>
        private static void ReadValueWrapperBody(JsonReader reader, ChartEx.ValueTextItem target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "v_")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            else if (reader.TokenType == JsonToken.Null)
                            {
                                target.Text = null;
                            }
                            else
                            {
                                target.Text = ReadIntegerValue(reader, handler);
                            }
                        }
                        else
                        {
                            // Every key other than v_ is unknown to this reader and is left to the
                            // handler to skip.
                            handler.SkipUnknownProperty("SjsJsonAnonymousType496", propertyName, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        // Reaching this branch means the token after a handled value was neither a
                        // property name nor the closing brace, which the loop cannot recover from.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one series object into a ChartDocument. A non-object value yields null after the
        /// handler sees it under SjsCtSeries. ReadSeriesBody does the property work and knows
        /// thirteen keys.
        /// </summary>
        private static ChartEx.ChartDocument ReadSeries(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtSeries", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The ChartDocument is created before any property is read, so a series object
            // containing only unknown keys still returns a non-null document with default fields.
            ChartEx.ChartDocument result = new ChartEx.ChartDocument();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // The body may recurse through ReadDataLabels and other nested readers. Only the final
            // position matters to the depth check that follows.
            ReadSeriesBody(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Maps series keys onto ChartDocument fields whose names do not follow the keys, for
        /// example hidden onto Title and axisId onto Values, so the field a key lands in is fixed
        /// only by these cases. Three keys (layoutId, hidden, uniqueId) are kept as text, two
        /// (ownerIdx, formatIdx) are read as integers, and the remaining eight are handed to nested
        /// readers.
        /// </summary>
        private static void ReadSeriesBody(JsonReader reader, ChartEx.ChartDocument target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // layoutId is stored as text in Name. A nested object or array is
                            // skipped by the handler and leaves Name unchanged.
                            case "layoutId":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Name = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtSeries", propertyName, reader);
                                }
                                else
                                {
                                    target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                                break;
                            // hidden is kept as text, not parsed as a boolean. A JSON true is
                            // turned into "True" by Convert.ToString and that string is passed to
                            // the converter for Title.
                            case "hidden":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Title = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtSeries", propertyName, reader);
                                }
                                else
                                {
                                    target.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                                break;
                            // ownerIdx and formatIdx go through ReadIntegerValue into Text and
                            // Subtitle. Their null rule matches the text keys, but they have no
                            // object-or-array guard, so such a value is left for ReadIntegerValue
                            // to handle.
                            case "ownerIdx":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Text = null;
                                }
                                else
                                {
                                    target.Text = ReadIntegerValue(reader, handler);
                                }
                                break;
                            // uniqueId is treated like layoutId and hidden: a primitive becomes
                            // converted text in Description, and null clears Description.
                            case "uniqueId":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Description = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtSeries", propertyName, reader);
                                }
                                else
                                {
                                    target.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                                break;
                            case "formatIdx":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Subtitle = null;
                                }
                                else
                                {
                                    target.Subtitle = ReadIntegerValue(reader, handler);
                                }
                                break;
                            // tx is read by ReadChartText into Colors. Like the other nested keys,
                            // the reader must finish on the last token of the tx value.
                            case "tx":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Colors = null;
                                }
                                else
                                {
                                    target.Colors = ReadChartText(reader, handler);
                                }
                                break;
                            case "spPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Drawing = null;
                                }
                                else
                                {
                                    target.Drawing = ReadShapeProperties(reader, handler);
                                }
                                break;
                            // dataPt is read by ReadDataPoints into Elements. Null clears it, and
                            // any other token is passed on unchanged.
                            case "dataPt":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Elements = null;
                                }
                                else
                                {
                                    target.Elements = ReadDataPoints(reader, handler);
                                }
                                break;
                            // dataLabels links to ReadDataLabels in this part. A JSON null and a
                            // non-object value both end with Series set to null, and in the second
                            // case the handler has first seen the value under SjsCtDataLabels.
                            case "dataLabels":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Series = null;
                                }
                                else
                                {
                                    target.Series = ReadDataLabels(reader, handler);
                                }
                                break;
                            // dataId is read by ReadDataReference and stored in Style. As with
                            // every key here, a later duplicate replaces an earlier one.
                            case "dataId":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Style = null;
                                }
                                else
                                {
                                    target.Style = ReadDataReference(reader, handler);
                                }
                                break;
                            // layoutPr is read by ReadSeriesLayoutProperties into Chart. Null sets
                            // Chart to null explicitly.
                            case "layoutPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Chart = null;
                                }
                                else
                                {
                                    target.Chart = ReadSeriesLayoutProperties(reader, handler);
                                }
                                break;
                            // axisId is read by ReadChartExRecords and lands in Values. The
                            // value's shape is left entirely to that reader.
                            case "axisId":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Values = null;
                                }
                                else
                                {
                                    target.Values = ReadChartExRecords(reader, handler);
                                }
                                break;
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Extensions = null;
                                }
                                else
                                {
                                    target.Extensions = ReadExtensionList(reader, handler);
                                }
                                break;
                            // Unknown series keys are reported under SjsCtSeries. The same label
                            // is used for text keys whose value was an object or array.
                            default:
                                handler.SkipUnknownProperty("SjsCtSeries", propertyName, reader);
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
        /// Reads a legend object into a ChartSeriesInfo. It uses the same entry steps as every
        /// other reader here: an optional first Read, an object test that hands anything else to
        /// the handler and returns null, and a depth check after the body.
        /// </summary>
        private static ChartEx.ChartSeriesInfo ReadLegend(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsChartExCtLegend", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The result starts with constructor defaults, so a legend written as {} returns an
            // object with no fields set from JSON.
            ChartEx.ChartSeriesInfo result = new ChartEx.ChartSeriesInfo();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // ReadLegendBody leaves the reader on the legend's closing brace, which must be at the
            // depth recorded just above.
            ReadLegendBody(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// pos, align and overlay are all kept as text in Name, Title and Description. overlay is
        /// therefore not parsed as a boolean here, and {"overlay":false} passes "False" to the
        /// converter. spPr, txPr and extLst use the nested readers shared with the data label
        /// bodies.
        /// </summary>
        private static void ReadLegendBody(JsonReader reader, ChartEx.ChartSeriesInfo target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // A legend pos given as an object or array goes to the handler under
                            // SjsChartExCtLegend, and Name keeps its earlier value.
                            case "pos":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Name = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsChartExCtLegend", propertyName, reader);
                                }
                                else
                                {
                                    target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                                break;
                            // align follows the same text rule as pos, storing the converted text
                            // in Title.
                            case "align":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Title = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsChartExCtLegend", propertyName, reader);
                                }
                                else
                                {
                                    target.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                                break;
                            // A numeric overlay such as 1 becomes the text "1", not a boolean,
                            // before it reaches the converter.
                            case "overlay":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Description = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsChartExCtLegend", propertyName, reader);
                                }
                                else
                                {
                                    target.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                                break;
                            // spPr and txPr here use the same readers and target fields (Drawing,
                            // Line) as in the data label bodies.
                            case "spPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Drawing = null;
                                }
                                else
                                {
                                    target.Drawing = ReadShapeProperties(reader, handler);
                                }
                                break;
                            case "txPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Line = null;
                                }
                                else
                                {
                                    target.Line = ReadTextBody(reader, handler);
                                }
                                break;
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Extensions = null;
                                }
                                else
                                {
                                    target.Extensions = ReadExtensionList(reader, handler);
                                }
                                break;
                            // Keys that appear in other parts but not in a legend, such as
                            // visibility, are unknown here and go to the handler.
                            default:
                                handler.SkipUnknownProperty("SjsChartExCtLegend", propertyName, reader);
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
        /// Reads the plot surface object that ReadPlotAreaRegionBody finds under plotSurface,
        /// producing a DrawingHolder in which only Drawing and Extensions can be set from JSON.
        /// </summary>
        private static ChartEx.DrawingHolder ReadPlotSurface(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // A non-object plotSurface, such as a string, is skipped through the handler and
            // returns null. The region's Drawing then ends up null, exactly as if the value were a
            // JSON null.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPlotSurface", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ChartEx.DrawingHolder result = new ChartEx.DrawingHolder();
            // This depth matches the closing brace that ReadPlotSurfaceBody stops on. A mismatch
            // throws instead of returning a DrawingHolder.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadPlotSurfaceBody(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Only spPr and extLst are known. Every other key, including ones valid in other chart
        /// parts such as txPr, goes to the handler under SjsCtPlotSurface.
        /// </summary>
        private static void ReadPlotSurfaceBody(JsonReader reader, ChartEx.DrawingHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // spPr is read by ReadShapeProperties into Drawing, with a JSON null
                            // clearing it.
                            case "spPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Drawing = null;
                                }
                                else
                                {
                                    target.Drawing = ReadShapeProperties(reader, handler);
                                }
                                break;
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Extensions = null;
                                }
                                else
                                {
                                    target.Extensions = ReadExtensionList(reader, handler);
                                }
                                break;
                            // The plot surface has the shortest key list in this part, so most
                            // keys a caller might add reach this branch.
                            default:
                                handler.SkipUnknownProperty("SjsCtPlotSurface", propertyName, reader);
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
        /// The middle level of the plot area chain. It is called from ReadPlotAreaBody for
        /// plotAreaRegion, itself calls ReadPlotSurface, and returns a ChartSheet.
        /// </summary>
        private static ChartEx.ChartSheet ReadPlotAreaRegion(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // A plotAreaRegion value that is not an object makes this method return null, and
            // ReadPlotAreaBody stores that null in Sheet.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPlotAreaRegion", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ChartEx.ChartSheet result = new ChartEx.ChartSheet();
            // Depth is recorded on the region's opening brace. The nested plot surface and series
            // values sit deeper and must be fully consumed before the body returns here.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadPlotAreaRegionBody(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// plotSurface is read by ReadPlotSurface, so a non-object value leaves Drawing null just
        /// as an explicit null does. series is read by ReadSeries2 and fills Charts, and extLst
        /// fills Extensions.
        /// </summary>
        private static void ReadPlotAreaRegionBody(JsonReader reader, ChartEx.ChartSheet target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // The DrawingHolder from ReadPlotSurface is stored in Drawing. A
                            // second plotSurface key replaces the first.
                            case "plotSurface":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Drawing = null;
                                }
                                else
                                {
                                    target.Drawing = ReadPlotSurface(reader, handler);
                                }
                                break;
                            // The series value goes unchanged to ReadSeries2, which decides how to
                            // consume it and returns what is stored in Charts.
                            case "series":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Charts = null;
                                }
                                else
                                {
                                    target.Charts = ReadSeries2(reader, handler);
                                }
                                break;
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Extensions = null;
                                }
                                else
                                {
                                    target.Extensions = ReadExtensionList(reader, handler);
                                }
                                break;
                            default:
                                // Unknown region keys are reported under SjsCtPlotAreaRegion and
                                // must be skipped by the handler to keep the loop on property
                                // names.
                                handler.SkipUnknownProperty("SjsCtPlotAreaRegion", propertyName, reader);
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
        /// The top of the plot area chain, producing a ChartWorkbook whose Sheet holds the region
        /// read by ReadPlotAreaRegion and whose Labels hold the value read by ReadAxes.
        /// </summary>
        private static ChartEx.ChartWorkbook ReadPlotArea(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // A plot area that is not an object is reported under SjsChartExCtPlotArea and yields
            // null, so none of the nested region, surface or series readers run.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsChartExCtPlotArea", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ChartEx.ChartWorkbook result = new ChartEx.ChartWorkbook();
            // The nested readers record and check their own depths, and this outer check applies
            // only to the plot area's own closing brace.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadPlotAreaBody(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Mixes nested values (plotAreaRegion, axis, spPr, extLst, c_) with one text key, n_,
        /// stored in Name. Key order in the JSON does not matter because each case sets only its
        /// own field, and a repeated key keeps the last value.
        /// </summary>
        private static void ReadPlotAreaBody(JsonReader reader, ChartEx.ChartWorkbook target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // A missing or non-object plotAreaRegion leaves Sheet null, so Sheet
                            // can be null even when the plot area object itself was read.
                            case "plotAreaRegion":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Sheet = null;
                                }
                                else
                                {
                                    target.Sheet = ReadPlotAreaRegion(reader, handler);
                                }
                                break;
                            // axis is read by ReadAxes and stored in Labels. Null clears Labels.
                            case "axis":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Labels = null;
                                }
                                else
                                {
                                    target.Labels = ReadAxes(reader, handler);
                                }
                                break;
                            case "spPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Drawing = null;
                                }
                                else
                                {
                                    target.Drawing = ReadShapeProperties(reader, handler);
                                }
                                break;
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Extensions = null;
                                }
                                else
                                {
                                    target.Extensions = ReadExtensionList(reader, handler);
                                }
                                break;
                            // n_ is the only text key in the plot area. An object or array here is
                            // skipped by the handler, and a number such as 4 is stored through the
                            // converter as "4".
                            case "n_":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Name = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsChartExCtPlotArea", propertyName, reader);
                                }
                                else
                                {
                                    target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                                break;
                            // c_ is read by ReadChartExDescriptors into Tables. It has no shape
                            // test, so whatever token follows the name goes to that reader.
                            case "c_":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                else if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Tables = null;
                                }
                                else
                                {
                                    target.Tables = ReadChartExDescriptors(reader, handler);
                                }
                                break;
                            default:
                                // Unknown plot area keys are reported under SjsChartExCtPlotArea.
                                handler.SkipUnknownProperty("SjsChartExCtPlotArea", propertyName, reader);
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
        /// Reads the chart object into a new ChartPackage using the same entry steps as the other
        /// readers, with ReadChartBody filling it. A non-object value is reported under
        /// SjsChartExCtChart and yields null.
        /// </summary>
        private static ChartEx.ChartPackage ReadChart(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // The object test rejects arrays and primitives alike, so a chart written as a list is
            // skipped rather than read.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsChartExCtChart", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ChartEx.ChartPackage result = new ChartEx.ChartPackage();
            // Depth is taken on the chart's opening brace, before ReadChartBody descends into any
            // nested plot area or legend values.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // The depth check after ReadChartBody relies on it stopping on the chart object's
            // closing brace, as the body methods above do.
            ReadChartBody(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
    }

}
