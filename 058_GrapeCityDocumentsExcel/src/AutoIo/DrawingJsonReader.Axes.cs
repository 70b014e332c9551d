/*
 * Rebuilds chart axis parts and several related chart option objects from a JSON token stream read
 * with Newtonsoft.Json. Each object kind has a Read method that checks for a StartObject, creates
 * the target instance, records the reader depth, steps inside and calls the matching Populate
 * method, then checks the depth again before returning the instance. Each Populate method walks
 * the object's property names in a do-while loop and writes recognised keys into properties of the
 * target. Nested objects go to further Read methods, and unknown keys or unexpected value kinds go
 * to the UnknownValueHandler. The JsonReader is the only shared state: the loops expect every
 * nested Read to leave it on the last token of the value it consumed, so that the loop's own Read
 * lands on the next property.
 */
using System;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing;
#pragma warning disable 0108
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class DrawingJsonReader
    {
        /// <summary>
        /// Fills a TitleSet from an object's properties: "type" goes into Text and "extLst" into
        /// Options, and every other key is skipped. The caller must already have stepped past the
        /// StartObject, so the current token is either the first property name or the EndObject of
        /// an empty object. It returns with the reader on that EndObject.
        /// </summary>
        private static void PopulateTypeAndExtLst(global::Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.ChartEx.TitleSet cTTickMarks, UnknownValueHandler reader)
        {
            // A do-while is used because the first token is already current when the method is
            // entered; reading before the first check would skip the first property.
            do
            {
                // Only two token kinds are legal at this level, a property name or the closing
                // brace; values are consumed inside the property cases.
                switch (jsonReader.TokenType)
                {
                case global::Newtonsoft.Json.JsonToken.PropertyName:
                {
                    // For a PropertyName token Json.NET stores the name itself in Value, so the
                    // cast to string holds here.
                    string propertyName = (string)jsonReader.Value;
                    switch (propertyName)
                    {
                    case "type":
                    {
                        // Moves from the property name onto its value. A false result means the
                        // stream ended between a name and its value, which is reported as
                        // truncation rather than leaving the field half set.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        // JSON null clears Text. Numbers (Integer or Float) are rejected through
                        // SkipUnknownValue and leave Text untouched. Any other scalar is turned
                        // into a string and run through the escaping converter. For example,
                        // "type": "x" stores the converted "x", while "type": 3 or 2.5 is handed
                        // to the handler and Text keeps its earlier value.
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTTickMarks.Text = null;
                        else if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.Integer && jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.Float)
                            cTTickMarks.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString((object)jsonReader.Value));
                        else reader.SkipUnknownValue("SjsCtTickMarks", propertyName, jsonReader);
                        break;
                    }

                    case "extLst":
                    {
                        // Same truncation guard as for "type"; the reader must be on the value
                        // before ReadExtensionList sees it.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        // Null clears Options. Any other value is parsed by ReadExtensionList, and
                        // the loop's next Read continues from wherever that call leaves the
                        // reader.
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTTickMarks.Options = null;
                        else cTTickMarks.Options = ReadExtensionList(jsonReader, reader);
                        break;
                    }

                    default:
                    {
                        // The handler receives the label string and key name so it can consume or
                        // record the unknown property's value.
                        reader.SkipUnknownProperty("SjsCtTickMarks", propertyName, jsonReader);
                        // Inside a do-while, continue jumps straight to the while condition, so
                        // this behaves the same as the break used by the other cases: the loop
                        // reads the next token.
                        continue;
                    }
                    }
                }
                // Leaves the outer switch after a property is handled so the while condition reads
                // the next token.
                break;
                // Returning on EndObject leaves the reader on the closing brace. The calling Read
                // method compares depth at exactly this token.
                case global::Newtonsoft.Json.JsonToken.EndObject:
                    return;
                // Any other token here, such as an array start or a comment token, aborts the load
                // with an exception instead of guessing at its meaning.
                default:
                    throw reader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (jsonReader.Read());
        }

        /// <summary>
        /// Reads one tick-labels object into a new OptionsHolder2 and returns it, or returns null
        /// after skipping the value if it is not an object. The methods named Read... in this file
        /// all follow this same sequence and differ only in the target type, the label string and
        /// the Populate method they call.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.OptionsHolder2 ReadTickLabels(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler reader)
        {
            global::GrapeCity.Documents.Excel.AutoIo.ChartEx.OptionsHolder2 var;
            int num;
            // A fresh reader starts on JsonToken.None, so one Read is needed to reach the first
            // real token. If that Read fails, the token stays None and falls into the skip branch
            // below.
            if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
                jsonReader.Read();
            // A non-object value, for example a string or an array, is passed to the handler with
            // the StartObject marker. The null return then makes the caller store null for this
            // property.
            if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                reader.SkipUnknownValue("SjsCtTickLabels", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
                return null;
            }

            var = new GrapeCity.Documents.Excel.AutoIo.ChartEx.OptionsHolder2();
            // Json.NET reports the closing EndObject at the same depth as its StartObject. Saving
            // the depth here lets the check after Populate confirm the reader stopped on this
            // object's own closing brace and not inside or beyond it.
            num = jsonReader.Depth;
            // Steps past the opening brace. For an empty object {} the next token is EndObject, so
            // Populate returns at once and an empty OptionsHolder2 is returned.
            if (!jsonReader.Read())
                throw reader.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateTickLabels(jsonReader, var, reader);
            // If Populate ended because the stream ran out rather than on EndObject, the depth
            // check is the remaining guard before a partly filled object is returned.
            if (jsonReader.Depth != num)
                throw reader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return var;
        }

        /// <summary>
        /// Only "extLst" is recognised and stored in Options; every other key goes to
        /// SkipUnknownProperty. The loop structure and token rules are the same as in
        /// PopulateTypeAndExtLst.
        /// </summary>
        private static void PopulateTickLabels(global::Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.ChartEx.OptionsHolder2 cTTickLabels, UnknownValueHandler reader)
        {
            do
            {
                switch (jsonReader.TokenType)
                {
                case global::Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)jsonReader.Value;
                    switch (propertyName)
                    {
                    case "extLst":
                    {
                        // The value must be current before the null test and before
                        // ReadExtensionList is called, which is why the Read comes first.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTTickLabels.Options = null;
                        else cTTickLabels.Options = ReadExtensionList(jsonReader, reader);
                        break;
                    }

                    default:
                    {
                        // Unlike the first Populate method this default case uses break. Both lead
                        // to the same while condition, so the next token is read either way.
                        reader.SkipUnknownProperty("SjsCtTickLabels", propertyName, jsonReader);
                        break;
                    }
                    }
                }
                break;
                // Leaving the reader on EndObject lets ReadTickLabels see the same depth it saved
                // at StartObject.
                case global::Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw reader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (jsonReader.Read());
        }

        /// <summary>
        /// Builds a ChartPartState from one axis object using the wrapper sequence described at
        /// ReadTickLabels, with its own label string for the handler. It returns null for
        /// non-object values.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartState ReadChartExAxisBase(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler reader)
        {
            global::GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartState var;
            int num;
            if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
                jsonReader.Read();
            if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                reader.SkipUnknownValue("SjsChartExJsonAnonymousType407", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
                return null;
            }

            // A new instance is created only once the value is known to be an object. For a
            // skipped value no ChartPartState exists and the caller stores null.
            var = new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartState();
            num = jsonReader.Depth;
            if (!jsonReader.Read())
                throw reader.CreateException("Error reading from JsonReader. File was truncated.");
            // On return the reader must sit on this object's EndObject, which the depth check
            // below enforces.
            PopulateChartExAxisBase(jsonReader, var, reader);
            if (jsonReader.Depth != num)
                throw reader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return var;
        }

        /// <summary>
        /// Maps axis keys onto ChartPartState properties whose names differ from the keys, so
        /// follow the code when adding keys. The mapping is: id to Source, hidden to Name, title to
        /// LabelSet, units to CategorySet, majorGridlines to StartPosition, minorGridlines to
        /// EndPosition, majorTickMarks to TopTitle, minorTickMarks to BottomTitle, tickLabels to
        /// OptionsHolder, numFmt to Extent, spPr to Position, txPr to Format and extLst to Options.
        /// If a key appears twice, the later assignment replaces the earlier one.
        /// </summary>
        private static void PopulateChartExAxisBase(global::Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartState jsonAnonymousType, UnknownValueHandler reader)
        {
            do
            {
                switch (jsonReader.TokenType)
                {
                case global::Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)jsonReader.Value;
                    switch (propertyName)
                    {
                    // Each case first reads onto the value and treats a failed Read as truncation.
                    // A JSON null then clears the field, and anything else is parsed by a
                    // dedicated reader.
                    case "id":
                    {
                        // The id value is parsed by ReadIntegerValue. What that call accepts or
                        // returns for a non-integer token is decided there, not here.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.Source = null;
                        else jsonAnonymousType.Source = ReadIntegerValue(jsonReader, reader);
                        break;
                    }

                    case "hidden":
                    {
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        // The test is written the other way round from the "type" case but the
                        // logic is the same: null clears Name, numbers are skipped, and other
                        // scalars become strings. For example, a JSON true goes through
                        // Convert.ToString as "True" before the converter runs, while 1 or 0 is
                        // skipped and leaves Name untouched.
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.Name = null;
                        else if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Integer || jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Float)
                            reader.SkipUnknownValue("SjsChartExJsonAnonymousType407", propertyName, jsonReader);
                        else jsonAnonymousType.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString((object)jsonReader.Value));
                        break;
                    }

                    case "title":
                    {
                        // An axis title is a nested object, so ReadAxisTitle consumes it up to its
                        // own closing token before this loop reads on.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.LabelSet = null;
                        else jsonAnonymousType.LabelSet = ReadAxisTitle(jsonReader, reader);
                        break;
                    }

                    case "units":
                    {
                        // Null clears CategorySet; any other token, including a non-object, is
                        // left to ReadAxisUnits to accept or skip.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.CategorySet = null;
                        else jsonAnonymousType.CategorySet = ReadAxisUnits(jsonReader, reader);
                        break;
                    }

                    case "majorGridlines":
                    {
                        // Major and minor gridlines share ReadGridlines but land in different
                        // fields: StartPosition here and EndPosition in the next case.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.StartPosition = null;
                        else jsonAnonymousType.StartPosition = ReadGridlines(jsonReader, reader);
                        break;
                    }

                    case "minorGridlines":
                    {
                        // The minor-gridlines result goes to EndPosition, so swapping these two
                        // cases would swap which gridlines the axis gets.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.EndPosition = null;
                        else jsonAnonymousType.EndPosition = ReadGridlines(jsonReader, reader);
                        break;
                    }

                    case "majorTickMarks":
                    {
                        // Major tick marks go to TopTitle and minor tick marks, in the next case,
                        // to BottomTitle; both are parsed by ReadTickMarks.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.TopTitle = null;
                        else jsonAnonymousType.TopTitle = ReadTickMarks(jsonReader, reader);
                        break;
                    }

                    case "minorTickMarks":
                    {
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.BottomTitle = null;
                        else jsonAnonymousType.BottomTitle = ReadTickMarks(jsonReader, reader);
                        break;
                    }

                    case "tickLabels":
                    {
                        // Tick labels are read by ReadTickLabels above. That means a non-object
                        // value is skipped and yields null, the same outcome as an explicit JSON
                        // null.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.OptionsHolder = null;
                        else jsonAnonymousType.OptionsHolder = ReadTickLabels(jsonReader, reader);
                        break;
                    }

                    case "numFmt":
                    {
                        // The number format object is parsed by ReadNumberFormat into Extent.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.Extent = null;
                        else jsonAnonymousType.Extent = ReadNumberFormat(jsonReader, reader);
                        break;
                    }

                    case "spPr":
                    {
                        // Shape properties (spPr) are parsed by ReadShapeProperties into Position.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.Position = null;
                        else jsonAnonymousType.Position = ReadShapeProperties(jsonReader, reader);
                        break;
                    }

                    case "txPr":
                    {
                        // Text properties (txPr) are parsed by ReadTextBody into Format.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.Format = null;
                        else jsonAnonymousType.Format = ReadTextBody(jsonReader, reader);
                        break;
                    }

                    case "extLst":
                    {
                        // The extension list is stored in Options, the same field the other extLst
                        // cases in this file use.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.Options = null;
                        else jsonAnonymousType.Options = ReadExtensionList(jsonReader, reader);
                        break;
                    }

                    default:
                    {
                        // Keys outside the list above, for example catScaling or valScaling, which
                        // only PopulateChartExCtAxis handles, are passed to the handler under this
                        // method's label string.
                        reader.SkipUnknownProperty("SjsChartExJsonAnonymousType407", propertyName, jsonReader);
                        break;
                    }
                    }
                }
                break;
                // Reaching EndObject ends the axis object; control returns to ReadChartExAxisBase
                // for its depth check.
                case global::Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw reader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (jsonReader.Read());
        }

        /// <summary>
        /// Reads a small wrapper object whose only recognised key is "catScaling" into a new
        /// SizePair, using the same wrapper sequence as ReadTickLabels. It returns null for
        /// non-object values.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.SizePair ReadCategoryScaling(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler reader)
        {
            global::GrapeCity.Documents.Excel.AutoIo.ChartEx.SizePair var;
            int num;
            if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
                jsonReader.Read();
            if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                reader.SkipUnknownValue("SjsJsonAnonymousType409", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
                return null;
            }

            // The SizePair is created before stepping inside, so an empty wrapper {} still yields
            // an instance with Size left at its default.
            var = new GrapeCity.Documents.Excel.AutoIo.ChartEx.SizePair();
            num = jsonReader.Depth;
            if (!jsonReader.Read())
                throw reader.CreateException("Error reading from JsonReader. File was truncated.");
            // Populate runs with the reader on the first token inside the wrapper, either a
            // property name or the EndObject.
            PopulateCategoryScaling(jsonReader, var, reader);
            if (jsonReader.Depth != num)
                throw reader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return var;
        }

        /// <summary>
        /// Only "catScaling" is read, into Size, through ReadCategoryAxisScaling; every other key
        /// is skipped. For example, {"catScaling": null} yields a SizePair whose Size is null.
        /// </summary>
        private static void PopulateCategoryScaling(global::Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.ChartEx.SizePair jsonAnonymousType, UnknownValueHandler reader)
        {
            do
            {
                switch (jsonReader.TokenType)
                {
                case global::Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)jsonReader.Value;
                    switch (propertyName)
                    {
                    case "catScaling":
                    {
                        // Reads onto the value first. Without this, the null test would look at
                        // the property name token instead of the value.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.Size = null;
                        else jsonAnonymousType.Size = ReadCategoryAxisScaling(jsonReader, reader);
                        break;
                    }

                    default:
                    {
                        // Unknown keys in the wrapper do not stop the load; the handler deals with
                        // each one and the loop continues with the next token.
                        reader.SkipUnknownProperty("SjsJsonAnonymousType409", propertyName, jsonReader);
                        break;
                    }
                    }
                }
                break;
                case global::Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw reader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (jsonReader.Read());
        }

        /// <summary>
        /// Counterpart of ReadCategoryScaling for value-axis scaling: it reads a wrapper whose only
        /// recognised key is "valScaling" into a new BorderHolder, or returns null after skipping a
        /// non-object value.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.BorderHolder ReadValueScaling(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler reader)
        {
            global::GrapeCity.Documents.Excel.AutoIo.ChartEx.BorderHolder var;
            int num;
            if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
                jsonReader.Read();
            if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                reader.SkipUnknownValue("SjsChartExJsonAnonymousType411", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
                return null;
            }

            // The BorderHolder is created only after the StartObject check, so a skipped value
            // produces no instance.
            var = new GrapeCity.Documents.Excel.AutoIo.ChartEx.BorderHolder();
            num = jsonReader.Depth;
            if (!jsonReader.Read())
                throw reader.CreateException("Error reading from JsonReader. File was truncated.");
            // Populate is entered one token past the opening brace and must return on the matching
            // EndObject for the depth check to pass.
            PopulateValueScaling(jsonReader, var, reader);
            if (jsonReader.Depth != num)
                throw reader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return var;
        }

        /// <summary>
        /// Only "valScaling" is stored, into Borders, through ReadValueAxisScaling; all other keys
        /// go to the handler.
        /// </summary>
        private static void PopulateValueScaling(global::Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.ChartEx.BorderHolder jsonAnonymousType, UnknownValueHandler reader)
        {
            do
            {
                switch (jsonReader.TokenType)
                {
                case global::Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)jsonReader.Value;
                    switch (propertyName)
                    {
                    case "valScaling":
                    {
                        // A truncated stream right after the "valScaling" name raises an exception
                        // instead of leaving Borders unset without notice.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.Borders = null;
                        else jsonAnonymousType.Borders = ReadValueAxisScaling(jsonReader, reader);
                        break;
                    }

                    default:
                    {
                        // The label string passed here differs from the one ReadValueScaling uses
                        // for a non-object value, but both name the same wrapper.
                        reader.SkipUnknownProperty("SjsChartExJsonAnonymousType411", propertyName, jsonReader);
                        break;
                    }
                    }
                }
                break;
                case global::Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw reader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (jsonReader.Read());
        }

        /// <summary>
        /// Reads a full axis object into a new ChartPartFacade with the usual wrapper sequence, or
        /// returns null for a non-object value.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartFacade ReadChartExCtAxis(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler reader)
        {
            global::GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartFacade var;
            int num;
            if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
                jsonReader.Read();
            if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                reader.SkipUnknownValue("SjsCtAxis", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
                return null;
            }

            // A ChartPartFacade is the result here, whereas ReadChartExAxisBase fills a
            // ChartPartState from largely the same keys.
            var = new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartFacade();
            num = jsonReader.Depth;
            if (!jsonReader.Read())
                throw reader.CreateException("Error reading from JsonReader. File was truncated.");
            // On return the reader must be on this axis's EndObject, at the depth saved just
            // above.
            PopulateChartExCtAxis(jsonReader, var, reader);
            if (jsonReader.Depth != num)
                throw reader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return var;
        }

        /// <summary>
        /// Uses the same key-to-property mapping as PopulateChartExAxisBase, for example id to
        /// Source and hidden to Name, and adds two keys. "catScaling" goes to Sizes and
        /// "valScaling" to Borders; their values are read directly by the axis-scaling readers, not
        /// through the wrapper readers above. Repeated keys are resolved by the last assignment.
        /// </summary>
        private static void PopulateChartExCtAxis(global::Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartFacade cTAxis, UnknownValueHandler reader)
        {
            do
            {
                switch (jsonReader.TokenType)
                {
                case global::Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)jsonReader.Value;
                    switch (propertyName)
                    {
                    case "id":
                    {
                        // As in the other cases, failing to reach the value counts as truncation,
                        // and a JSON null clears the target field.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTAxis.Source = null;
                        else cTAxis.Source = ReadIntegerValue(jsonReader, reader);
                        break;
                    }

                    case "hidden":
                    {
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        // Null clears Name; Integer or Float tokens are skipped; strings, booleans
                        // and other scalars are converted to text. For example, "hidden": false
                        // stores the converted "False".
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTAxis.Name = null;
                        else if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Integer || jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Float)
                            reader.SkipUnknownValue("SjsCtAxis", propertyName, jsonReader);
                        else cTAxis.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString((object)jsonReader.Value));
                        break;
                    }

                    case "title":
                    {
                        // A nested title object is fully consumed by ReadAxisTitle, so the loop's
                        // Read moves on to the following key.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTAxis.LabelSet = null;
                        else cTAxis.LabelSet = ReadAxisTitle(jsonReader, reader);
                        break;
                    }

                    case "units":
                    {
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTAxis.CategorySet = null;
                        else cTAxis.CategorySet = ReadAxisUnits(jsonReader, reader);
                        break;
                    }

                    case "majorGridlines":
                    {
                        // Major gridlines fill StartPosition; minor gridlines fill EndPosition in
                        // the next case.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTAxis.StartPosition = null;
                        else cTAxis.StartPosition = ReadGridlines(jsonReader, reader);
                        break;
                    }

                    case "minorGridlines":
                    {
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTAxis.EndPosition = null;
                        else cTAxis.EndPosition = ReadGridlines(jsonReader, reader);
                        break;
                    }

                    case "majorTickMarks":
                    {
                        // Major tick marks fill TopTitle and minor tick marks fill BottomTitle,
                        // matching the mapping in PopulateChartExAxisBase.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTAxis.TopTitle = null;
                        else cTAxis.TopTitle = ReadTickMarks(jsonReader, reader);
                        break;
                    }

                    case "minorTickMarks":
                    {
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTAxis.BottomTitle = null;
                        else cTAxis.BottomTitle = ReadTickMarks(jsonReader, reader);
                        break;
                    }

                    case "tickLabels":
                    {
                        // A non-object tickLabels value is skipped inside ReadTickLabels and
                        // yields null, just like an explicit JSON null.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTAxis.OptionsHolder = null;
                        else cTAxis.OptionsHolder = ReadTickLabels(jsonReader, reader);
                        break;
                    }

                    case "numFmt":
                    {
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTAxis.Extent = null;
                        else cTAxis.Extent = ReadNumberFormat(jsonReader, reader);
                        break;
                    }

                    case "spPr":
                    {
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTAxis.Position = null;
                        else cTAxis.Position = ReadShapeProperties(jsonReader, reader);
                        break;
                    }

                    case "txPr":
                    {
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTAxis.Format = null;
                        else cTAxis.Format = ReadTextBody(jsonReader, reader);
                        break;
                    }

                    case "extLst":
                    {
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTAxis.Options = null;
                        else cTAxis.Options = ReadExtensionList(jsonReader, reader);
                        break;
                    }

                    case "catScaling":
                    {
                        // Category-axis scaling is read here straight from the value into Sizes,
                        // with no surrounding wrapper object.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTAxis.Sizes = null;
                        else cTAxis.Sizes = ReadCategoryAxisScaling(jsonReader, reader);
                        break;
                    }

                    case "valScaling":
                    {
                        // Value-axis scaling is read straight into Borders. An axis object holding
                        // both catScaling and valScaling fills both fields, since neither case
                        // clears the other.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTAxis.Borders = null;
                        else cTAxis.Borders = ReadValueAxisScaling(jsonReader, reader);
                        break;
                    }

                    default:
                    {
                        // Every key not listed in this switch is skipped through the handler under
                        // this method's label string.
                        reader.SkipUnknownProperty("SjsCtAxis", propertyName, jsonReader);
                        break;
                    }
                    }
                }
                break;
                case global::Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw reader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (jsonReader.Read());
        }

        /// <summary>
        /// Reads a parent-label-layout object into a new ValueHolder using the usual wrapper
        /// sequence, returning null after skipping a non-object value.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueHolder ReadParentLabelLayout(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler reader)
        {
            global::GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueHolder var;
            int num;
            if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
                jsonReader.Read();
            if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                reader.SkipUnknownValue("SjsCtParentLabelLayout", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
                return null;
            }

            // An empty object {} yields a ValueHolder whose Value was never assigned here.
            var = new GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueHolder();
            num = jsonReader.Depth;
            if (!jsonReader.Read())
                throw reader.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateParentLabelLayout(jsonReader, var, reader);
            if (jsonReader.Depth != num)
                throw reader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return var;
        }

        /// <summary>
        /// Recognises only "val", stored as text in Value; all other keys are skipped.
        /// </summary>
        private static void PopulateParentLabelLayout(global::Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueHolder cTParentLabelLayout, UnknownValueHandler reader)
        {
            do
            {
                switch (jsonReader.TokenType)
                {
                case global::Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)jsonReader.Value;
                    switch (propertyName)
                    {
                    case "val":
                    {
                        // The reader has to be on the value before its token kind can be checked.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        // Null clears Value and numbers are skipped. Any other scalar is stored as
                        // converted text, so "val": "x" stores the converted "x" while "val": 2
                        // leaves Value unchanged.
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTParentLabelLayout.Value = null;
                        else if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.Integer && jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.Float)
                            cTParentLabelLayout.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString((object)jsonReader.Value));
                        else reader.SkipUnknownValue("SjsCtParentLabelLayout", propertyName, jsonReader);
                        break;
                    }

                    default:
                    {
                        // Unknown keys are handed to the handler, and the loop then reads the next
                        // token from wherever the handler left the reader.
                        reader.SkipUnknownProperty("SjsCtParentLabelLayout", propertyName, jsonReader);
                        break;
                    }
                    }
                }
                break;
                case global::Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw reader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (jsonReader.Read());
        }

        /// <summary>
        /// Reads a series-element-visibilities object into a new TextStyleSet with the usual
        /// wrapper sequence; a non-object value is skipped and null is returned.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.TextStyleSet ReadSeriesElementVisibilities(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler reader)
        {
            global::GrapeCity.Documents.Excel.AutoIo.ChartEx.TextStyleSet var;
            int num;
            if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
                jsonReader.Read();
            if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                reader.SkipUnknownValue("SjsCtSeriesElementVisibilities", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
                return null;
            }

            // The target is created only after the StartObject check passes.
            var = new GrapeCity.Documents.Excel.AutoIo.ChartEx.TextStyleSet();
            num = jsonReader.Depth;
            if (!jsonReader.Read())
                throw reader.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateSeriesElementVisibilities(jsonReader, var, reader);
            if (jsonReader.Depth != num)
                throw reader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return var;
        }

        /// <summary>
        /// Stores five keys as converted text in TextStyleSet properties whose names differ from
        /// the keys: connectorLines to Family, meanLine to FontSize, meanMarker to Color,
        /// nonoutliers to Weight and outliers to Alignment. For example, {"meanLine": true,
        /// "outliers": 1} sets FontSize from "True" and skips the numeric outliers value.
        /// </summary>
        private static void PopulateSeriesElementVisibilities(global::Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.ChartEx.TextStyleSet cTSeriesElementVisibilities, UnknownValueHandler reader)
        {
            do
            {
                switch (jsonReader.TokenType)
                {
                case global::Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)jsonReader.Value;
                    switch (propertyName)
                    {
                    case "connectorLines":
                    {
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        // Each of the five cases follows the same rule: null clears the field,
                        // Integer and Float tokens are skipped through the handler, and all other
                        // scalars pass through Convert.ToString and then the escaping converter.
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTSeriesElementVisibilities.Family = null;
                        else if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.Integer && jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.Float)
                            cTSeriesElementVisibilities.Family = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString((object)jsonReader.Value));
                        else reader.SkipUnknownValue("SjsCtSeriesElementVisibilities", propertyName, jsonReader);
                        break;
                    }

                    case "meanLine":
                    {
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        // The meanLine value lands in FontSize, not in a field named after the
                        // key.
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTSeriesElementVisibilities.FontSize = null;
                        else if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.Integer && jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.Float)
                            cTSeriesElementVisibilities.FontSize = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString((object)jsonReader.Value));
                        else reader.SkipUnknownValue("SjsCtSeriesElementVisibilities", propertyName, jsonReader);
                        break;
                    }

                    case "meanMarker":
                    {
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        // The meanMarker value lands in Color.
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTSeriesElementVisibilities.Color = null;
                        else if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.Integer && jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.Float)
                            cTSeriesElementVisibilities.Color = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString((object)jsonReader.Value));
                        else reader.SkipUnknownValue("SjsCtSeriesElementVisibilities", propertyName, jsonReader);
                        break;
                    }

                    case "nonoutliers":
                    {
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        // The nonoutliers value lands in Weight.
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTSeriesElementVisibilities.Weight = null;
                        else if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.Integer && jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.Float)
                            cTSeriesElementVisibilities.Weight = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString((object)jsonReader.Value));
                        else reader.SkipUnknownValue("SjsCtSeriesElementVisibilities", propertyName, jsonReader);
                        break;
                    }

                    case "outliers":
                    {
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        // The outliers value lands in Alignment.
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            cTSeriesElementVisibilities.Alignment = null;
                        else if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.Integer && jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.Float)
                            cTSeriesElementVisibilities.Alignment = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString((object)jsonReader.Value));
                        else reader.SkipUnknownValue("SjsCtSeriesElementVisibilities", propertyName, jsonReader);
                        break;
                    }

                    default:
                    {
                        // Unknown keys are passed to the handler under this method's label string.
                        reader.SkipUnknownProperty("SjsCtSeriesElementVisibilities", propertyName, jsonReader);
                        // As in PopulateTypeAndExtLst, continue here goes straight to the while
                        // condition, the same path the break in the other cases takes.
                        continue;
                    }
                    }
                }
                break;
                case global::Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw reader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (jsonReader.Read());
        }

        /// <summary>
        /// Reads an aggregation object into a new PlaceholderModel. Because PopulateAggregation
        /// keeps no keys, a valid object always yields an empty instance and a non-object yields
        /// null.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.PlaceholderModel ReadAggregation(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler reader)
        {
            global::GrapeCity.Documents.Excel.AutoIo.ChartEx.PlaceholderModel var;
            int num;
            if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
                jsonReader.Read();
            if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                reader.SkipUnknownValue("SjsCtAggregation", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
                return null;
            }

            // The PlaceholderModel is created only for an object value, which is what lets callers
            // tell "object present" apart from null.
            var = new GrapeCity.Documents.Excel.AutoIo.ChartEx.PlaceholderModel();
            num = jsonReader.Depth;
            if (!jsonReader.Read())
                throw reader.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateAggregation(jsonReader, var, reader);
            if (jsonReader.Depth != num)
                throw reader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return var;
        }

        /// <summary>
        /// No key is recognised: every property, whatever its name, goes to SkipUnknownProperty.
        /// The method still enforces the token rules, so a stray non-property token throws.
        /// </summary>
        private static void PopulateAggregation(global::Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.ChartEx.PlaceholderModel cTAggregation, UnknownValueHandler reader)
        {
            do
            {
                switch (jsonReader.TokenType)
                {
                case global::Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)jsonReader.Value;
                    // There is no inner switch, so each property is handed straight to the handler
                    // before the loop reads on.
                    reader.SkipUnknownProperty("SjsCtAggregation", propertyName, jsonReader);
                    break;
                }

                case global::Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw reader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (jsonReader.Read());
        }

        /// <summary>
        /// Reads a binning-options object into a new LineStyle2 with the usual wrapper sequence,
        /// returning null for non-object values.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.LineStyle2 ReadBinningOptions(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler reader)
        {
            global::GrapeCity.Documents.Excel.AutoIo.ChartEx.LineStyle2 var;
            int num;
            if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
                jsonReader.Read();
            if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                reader.SkipUnknownValue("SjsJsonAnonymousType426", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
                return null;
            }

            // An empty object {} yields a LineStyle2 whose Name, Start and End were never assigned
            // here.
            var = new GrapeCity.Documents.Excel.AutoIo.ChartEx.LineStyle2();
            num = jsonReader.Depth;
            if (!jsonReader.Read())
                throw reader.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateBinningOptions(jsonReader, var, reader);
            if (jsonReader.Depth != num)
                throw reader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return var;
        }

        /// <summary>
        /// The mapping is intervalClosed to Name as converted text, underflow to Start and overflow
        /// to End. The last two are parsed by ReadDoubleOrAutomaticValue, and unknown keys are
        /// skipped.
        /// </summary>
        private static void PopulateBinningOptions(global::Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.ChartEx.LineStyle2 jsonAnonymousType, UnknownValueHandler reader)
        {
            do
            {
                switch (jsonReader.TokenType)
                {
                case global::Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)jsonReader.Value;
                    switch (propertyName)
                    {
                    case "intervalClosed":
                    {
                        // Reads onto the value, treating a failed Read as truncation.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        // Null clears Name and numbers are skipped. Other scalars are stored as
                        // text, so "intervalClosed": "r" stores the converted "r" while 1 leaves
                        // Name unchanged.
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.Name = null;
                        else if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.Integer && jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.Float)
                            jsonAnonymousType.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString((object)jsonReader.Value));
                        else reader.SkipUnknownValue("SjsJsonAnonymousType426", propertyName, jsonReader);
                        break;
                    }

                    case "underflow":
                    {
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        // Null clears Start. Other tokens are parsed by
                        // ReadDoubleOrAutomaticValue, which decides how numbers and any
                        // non-numeric marker are handled.
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.Start = null;
                        else jsonAnonymousType.Start = ReadDoubleOrAutomaticValue(jsonReader, reader);
                        break;
                    }

                    case "overflow":
                    {
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        // The overflow value goes to End through the same parser as underflow.
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.End = null;
                        else jsonAnonymousType.End = ReadDoubleOrAutomaticValue(jsonReader, reader);
                        break;
                    }

                    default:
                    {
                        // Unknown binning keys do not abort the load; the handler deals with each
                        // one and the loop continues.
                        reader.SkipUnknownProperty("SjsJsonAnonymousType426", propertyName, jsonReader);
                        break;
                    }
                    }
                }
                break;
                case global::Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw reader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (jsonReader.Read());
        }

        /// <summary>
        /// Reads a one-key wrapper whose "v_" member becomes Context in a new ContextHolder, using
        /// the usual wrapper sequence. It returns null for non-object values.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.ContextHolder ReadVersionWrapper(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler reader)
        {
            global::GrapeCity.Documents.Excel.AutoIo.ChartEx.ContextHolder var;
            int num;
            if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
                jsonReader.Read();
            if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                reader.SkipUnknownValue("SjsJsonAnonymousType428", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
                return null;
            }

            // The ContextHolder is created only after the value is known to be an object.
            var = new GrapeCity.Documents.Excel.AutoIo.ChartEx.ContextHolder();
            num = jsonReader.Depth;
            if (!jsonReader.Read())
                throw reader.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateVersionWrapper(jsonReader, var, reader);
            if (jsonReader.Depth != num)
                throw reader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return var;
        }

        /// <summary>
        /// Recognises only "v_", parsed by ReadNumberValue into Context; every other key is skipped
        /// through the handler.
        /// </summary>
        private static void PopulateVersionWrapper(global::Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.ChartEx.ContextHolder jsonAnonymousType, UnknownValueHandler reader)
        {
            do
            {
                switch (jsonReader.TokenType)
                {
                case global::Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)jsonReader.Value;
                    switch (propertyName)
                    {
                    case "v_":
                    {
                        // Moves onto the "v_" value; a stream that ends here is reported as
                        // truncated.
                        if (!jsonReader.Read()) throw reader.CreateException("Error reading from JsonReader. File was truncated.");
                        // Null clears Context. Any other token, including a string or an object,
                        // is left to ReadNumberValue to accept or reject.
                        if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            jsonAnonymousType.Context = null;
                        else jsonAnonymousType.Context = ReadNumberValue(jsonReader, reader);
                        break;
                    }

                    default:
                    {
                        // Keys other than "v_" are passed to the handler under this method's label
                        // string, and parsing continues with the next token.
                        reader.SkipUnknownProperty("SjsJsonAnonymousType428", propertyName, jsonReader);
                        break;
                    }
                    }
                }
                break;
                case global::Newtonsoft.Json.JsonToken.EndObject:
                    // Returns on the wrapper's EndObject so ReadVersionWrapper finds the reader at
                    // the depth it saved.
                    return;
                default:
                    throw reader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (jsonReader.Read());
        }
    }
}
