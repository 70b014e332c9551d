/*
 * Reads chart JSON through a Newtonsoft.Json JsonReader into chart model objects: data-label
 * groups, leader lines, trendline parts, error-bar settings and numeric data sources. Most kinds
 * use a pair of methods: an entry reader checks for an opening brace, creates the result, records
 * its depth, steps inside, calls a properties reader, then checks it came back to that depth. The
 * properties reader walks name/value pairs and hands nested values to other readers of this
 * partial class. The loops rely on each value reader leaving the reader on the value's last token,
 * so the loop's own Read lands on the next name or closing brace.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using GrapeCity.Documents.Excel.AutoIo.Chart;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Fills an already created ChartPlotOptions from the members of a data-label group object.
        /// The caller must already have stepped past the opening brace, so the reader sits on the
        /// first property name, or on EndObject for an empty object. It returns with the reader on
        /// the closing brace and does no depth check of its own; that is left to the caller. Names
        /// map to members exactly as the cases show, so showLeaderLines lands in Shape and dLblPos
        /// lands in Name.
        /// </summary>
        static private void ReadDataLabelGroup(JsonReader reader, ChartPlotOptions result, UnknownValueHandler serializationContext)
        {
            // A do-while rather than a while, because the first pass must look at the token the
            // caller left current without reading past it. Each later pass starts on the token
            // that follows the previous value.
            do
            {
            	// Between the members of an object only two tokens can legally come next, a
            	// property name or the closing brace, so every other token is treated as malformed
            	// input.
            	switch (reader.TokenType)
            	{
            		case JsonToken.PropertyName:
            			// For a PropertyName token Json.NET keeps the name as a string in Value,
            			// which is why the plain cast is used.
            			string propertyName = (string)reader.Value;
            			// Names are matched case-sensitively, so "ShowVal" does not match
            			// "showVal" and goes to the default branch to be skipped.
            			switch (propertyName)
            			{
                            case "showLeaderLines":
                                // Moves from the name to its value. A false return means the input
                                // ended right after the name, for example text that stops at
                                // "showLeaderLines":, and reading stops with an exception. Every
                                // case in these loops opens with the same step.
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // An explicit JSON null clears the member instead of leaving it
                                // alone. If a name appears twice, the later value, null or not,
                                // overwrites the earlier one. A property that is absent leaves the
                                // member as the passed-in object had it.
                                if (reader.TokenType == JsonToken.Null)
                                    result.Shape = null;
                                else
                                    result.Shape = DrawingJsonReader2.ReadBooleanElement(reader, serializationContext);
                                // The value reader has left the reader on the value's last token;
                                // the loop's Read then moves on to the next name or to the closing
                                // brace.
                                break;
                            // leaderLines is expected to be an object. ReadChartLines2 returns
                            // null for any other kind of value after skipping it, so Anchor ends
                            // up null in that case as well as for an explicit null.
                            case "leaderLines":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Anchor = null;
                                else
                                    result.Anchor = ReadChartLines2(reader, serializationContext);
                                break;
                            // numFmt is read by ReadDataLabelNumberFormat into Text, the same
                            // reader and member the trendline label uses for its own numFmt.
                            case "numFmt":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Text = null;
                                else
                                    result.Text = ReadDataLabelNumberFormat(reader, serializationContext);
                                break;
                            // spPr is read by ReadShapeProperties into Position, the same path the
                            // leader-lines and trendline-label readers take.
                            case "spPr":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Position = null;
                                else
                                    result.Position = ReadShapeProperties(reader, serializationContext);
                                break;
                            // txPr is read by ReadTextBody2 into AxisRef; the trendline label
                            // stores its txPr the same way, while its tx goes through ReadTextBody
                            // instead.
                            case "txPr":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.AxisRef = null;
                                else
                                    result.AxisRef = ReadTextBody2(reader, serializationContext);
                                break;
                            // dLblPos is read by ReadDataLabelPosition into Name.
                            case "dLblPos":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Name = null;
                                else
                                    result.Name = ReadDataLabelPosition(reader, serializationContext);
                                break;
                            // All the show* flags go through DrawingJsonReader2.ReadBooleanElement, each into a
                            // different member. A new flag needs its own member, or it will
                            // overwrite one of these.
                            case "showLegendKey":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Border = null;
                                else
                                    result.Border = DrawingJsonReader2.ReadBooleanElement(reader, serializationContext);
                                break;
                            case "showVal":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Fill = null;
                                else
                                    result.Fill = DrawingJsonReader2.ReadBooleanElement(reader, serializationContext);
                                break;
                            case "showCatName":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Outline = null;
                                else
                                    result.Outline = DrawingJsonReader2.ReadBooleanElement(reader, serializationContext);
                                break;
                            case "showSerName":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Shadow = null;
                                else
                                    result.Shadow = DrawingJsonReader2.ReadBooleanElement(reader, serializationContext);
                                break;
                            case "showPercent":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Glow = null;
                                else
                                    result.Glow = DrawingJsonReader2.ReadBooleanElement(reader, serializationContext);
                                break;
                            case "showBubbleSize":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Bevel = null;
                                else
                                    result.Bevel = DrawingJsonReader2.ReadBooleanElement(reader, serializationContext);
                                break;
                            // separator is read by ReadByRefString into TextStyle, the same reader
                            // that a number reference's f and a numeric value's formatCode and v
                            // use.
                            case "separator":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.TextStyle = null;
                                else
                                    result.TextStyle = ReadByRefString(reader, serializationContext);
                                break;

            				// Unrecognized names go to SkipUnknownProperty together with the
            				// group's tag and the reader. The loop's following Read relies on that
            				// call leaving the reader on the last token of the skipped value.
            				default:
            					serializationContext.SkipUnknownProperty("SjsGroupDlbls", propertyName, reader);
            					break;
            			}
            			break;

            		// The closing brace of the group ends the method with the reader still on it,
            		// so a caller can compare depths and its own loop can advance past it.
            		case JsonToken.EndObject:
            			return;

            		// Any other token throws an exception built by the handler: a bare value where
            		// a name is expected, the start of an array, or a comment token if the input
            		// holds one.
            		default:
            			throw serializationContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            	}
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a leader-lines object into a ChartReference. Only an opening brace leads to
        /// parsing; any other value is skipped and null is returned. On success the reader is left
        /// on the object's closing brace.
        /// </summary>
        static private GrapeCity.Documents.Excel.AutoIo.Chart.ChartReference ReadChartLines2(JsonReader reader, UnknownValueHandler serializationContext)
        {
            // None means nothing has been read yet, as on the first call to a fresh reader, and
            // one Read brings up the first token. If the input is empty, that Read returns false,
            // TokenType stays None and the skip path below is taken.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // A value that is not an object, such as true, 5 or an array, is handed to
            // SkipUnknownValue with the StartObjectMarker. The method then returns null, which the
            // calling property case stores as it is.
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializationContext.SkipUnknownValue("SjsCtChartLines", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The result starts empty; only members whose properties appear in the input get
            // assigned.
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartReference result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartReference();
            // Json.NET gives an object's closing brace the same Depth as its opening brace. For
            // example, an object that is the value of a top-level property has depth 1 at both
            // braces, while its own property names sit at depth 2.
            int startDepth = reader.Depth;
            // Steps over the opening brace so the properties loop starts on the first name, or on
            // EndObject when the input is {}. Input that ends right after the brace throws here.
            if (!reader.Read())
            {
                throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadChartLinesProperties(reader, result, serializationContext);
            // Confirms that the properties loop stopped on this object's own closing brace and not
            // on a brace at another nesting level. Any other depth throws.
            if (reader.Depth != startDepth)
            {
                throw serializationContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// The only name recognised in a leader-lines object is spPr; every other name is skipped
        /// under this object's tag. The loop shape and token rules are the same as in
        /// ReadDataLabelGroup.
        /// </summary>
        static private void ReadChartLinesProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartReference result, UnknownValueHandler serializationContext)
        {
            do
            {
            	switch (reader.TokenType)
            	{
            		case JsonToken.PropertyName:
            			string propertyName = (string)reader.Value;
            			switch (propertyName)
            			{
                            case "spPr":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // Null clears Position; any other value is passed to
                                // ReadShapeProperties as it stands, with no type check here.
                                if (reader.TokenType == JsonToken.Null)
                                    result.Position = null;
                                else
                                    result.Position = ReadShapeProperties(reader, serializationContext);
                                break;

            				default:
            					serializationContext.SkipUnknownProperty("SjsCtChartLines", propertyName, reader);
            					break;
            			}
            			break;

            		case JsonToken.EndObject:
            			return;

            		default:
            			throw serializationContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            	}
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a trendline-type object into a SheetName, whose Name receives the object's val as
        /// text. It follows the same entry steps as ReadChartLines2: null for a non-object value,
        /// and a depth check after the loop.
        /// </summary>
        static private GrapeCity.Documents.Excel.AutoIo.Chart.SheetName ReadTrendlineType(JsonReader reader, UnknownValueHandler serializationContext)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializationContext.SkipUnknownValue("SjsCtTrendlineType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.SheetName result = new GrapeCity.Documents.Excel.AutoIo.Chart.SheetName();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadTrendlineTypeProperties(reader, result, serializationContext);
            if (reader.Depth != startDepth)
            {
                throw serializationContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        static private void ReadTrendlineTypeProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.SheetName result, UnknownValueHandler serializationContext)
        {
            do
            {
            	switch (reader.TokenType)
            	{
            		case JsonToken.PropertyName:
            			string propertyName = (string)reader.Value;
            			switch (propertyName)
            			{
                            // val is the only member taken from this object. A scalar val is first
                            // turned to text by Convert.ToString, so 2 gives "2" and true gives
                            // "True", and that text is passed through the shared ValueConverter
                            // instance typed with XmlEntityEscaper before it is stored in Name.
                            case "val":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // val has three outcomes: null clears Name, an object or array is
                                // skipped and Name keeps its previous value, and any scalar is
                                // converted. For instance, {"val":[1]} leaves Name untouched
                                // rather than clearing it.
                                if (reader.TokenType == JsonToken.Null)
                                    result.Name = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    // This skip call is given the property name rather than the
                                    // marker. It must consume the whole container so that the
                                    // loop's next Read lands on a name or on the closing brace.
                                    serializationContext.SkipUnknownValue("SjsCtTrendlineType", propertyName, reader);
                                }
                                else
                                    result.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;

            				default:
            					serializationContext.SkipUnknownProperty("SjsCtTrendlineType", propertyName, reader);
            					break;
            			}
            			break;

            		case JsonToken.EndObject:
            			return;

            		default:
            			throw serializationContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            	}
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an order object into a ChartFormulaHolder, storing its integer val in Formula.
        /// Traced on {"val":3} with the reader on the opening brace at depth d: Read gives the name
        /// val, Read gives 3, which ReadIntegerValue takes, the loop's Read reaches the closing
        /// brace at depth d and returns, and the depth check passes.
        /// </summary>
        static private GrapeCity.Documents.Excel.AutoIo.Chart.ChartFormulaHolder ReadChartOrder(JsonReader reader, UnknownValueHandler serializationContext)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializationContext.SkipUnknownValue("SjsCtOrder", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartFormulaHolder result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartFormulaHolder();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // The properties loop fills result in place; this entry reader creates the object and
            // returns it.
            ReadChartOrderProperties(reader, result, serializationContext);
            if (reader.Depth != startDepth)
            {
                throw serializationContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        static private void ReadChartOrderProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartFormulaHolder result, UnknownValueHandler serializationContext)
        {
            do
            {
            	switch (reader.TokenType)
            	{
            		case JsonToken.PropertyName:
            			string propertyName = (string)reader.Value;
            			switch (propertyName)
            			{
                            case "val":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // A JSON null clears Formula. Any other token is handed to
                                // ReadIntegerValue as it stands, with no object or array check
                                // here, unlike the readers that take val as text.
                                if (reader.TokenType == JsonToken.Null)
                                    result.Formula = null;
                                else
                                    result.Formula = ReadIntegerValue(reader, serializationContext);
                                break;

            				default:
            					serializationContext.SkipUnknownProperty("SjsCtOrder", propertyName, reader);
            					break;
            			}
            			break;

            		case JsonToken.EndObject:
            			return;

            		default:
            			throw serializationContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            	}
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a period object into a ChartFormulaPair. Its shape is the same as the order
        /// reader: an integer val stored in Formula, with the same null, skip and depth rules.
        /// </summary>
        static private GrapeCity.Documents.Excel.AutoIo.Chart.ChartFormulaPair ReadChartPeriod(JsonReader reader, UnknownValueHandler serializationContext)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializationContext.SkipUnknownValue("SjsCtPeriod", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartFormulaPair result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartFormulaPair();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadChartPeriodProperties(reader, result, serializationContext);
            if (reader.Depth != startDepth)
            {
                throw serializationContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        static private void ReadChartPeriodProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartFormulaPair result, UnknownValueHandler serializationContext)
        {
            do
            {
            	switch (reader.TokenType)
            	{
            		case JsonToken.PropertyName:
            			string propertyName = (string)reader.Value;
            			switch (propertyName)
            			{
                            case "val":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Formula = null;
                                else
                                    result.Formula = ReadIntegerValue(reader, serializationContext);
                                break;

            				default:
            					// Unknown names are skipped under the period tag, so a differently
            					// cased "Val" leaves Formula unset.
            					serializationContext.SkipUnknownProperty("SjsCtPeriod", propertyName, reader);
            					break;
            			}
            			break;

            		case JsonToken.EndObject:
            			return;

            		default:
            			throw serializationContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            	}
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a trendline label object into ChartDataOptions, taking layout, tx, numFmt, spPr,
        /// txPr and extLst, each through its own reader. The entry steps match the other readers:
        /// null for a non-object, and a depth check after the loop.
        /// </summary>
        static private GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataOptions ReadTrendlineLabel(JsonReader reader, UnknownValueHandler serializationContext)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializationContext.SkipUnknownValue("SjsCtTrendlineLbl", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataOptions result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataOptions();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadTrendlineLabelProperties(reader, result, serializationContext);
            if (reader.Depth != startDepth)
            {
                throw serializationContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        static private void ReadTrendlineLabelProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataOptions result, UnknownValueHandler serializationContext)
        {
            do
            {
            	switch (reader.TokenType)
            	{
            		case JsonToken.PropertyName:
            			string propertyName = (string)reader.Value;
            			switch (propertyName)
            			{
                            // layout is read by ReadPlotLayout into TitleLayout.
                            case "layout":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.TitleLayout = null;
                                else
                                    result.TitleLayout = ReadPlotLayout(reader, serializationContext);
                                break;
                            // tx uses ReadTextBody and lands in DataSource, while txPr below uses
                            // ReadTextBody2 and lands in AxisRef. These are two separate readers
                            // filling two separate members.
                            case "tx":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.DataSource = null;
                                else
                                    result.DataSource = ReadTextBody(reader, serializationContext);
                                break;
                            case "numFmt":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Text = null;
                                else
                                    result.Text = ReadDataLabelNumberFormat(reader, serializationContext);
                                break;
                            case "spPr":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Position = null;
                                else
                                    result.Position = ReadShapeProperties(reader, serializationContext);
                                break;
                            case "txPr":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.AxisRef = null;
                                else
                                    result.AxisRef = ReadTextBody2(reader, serializationContext);
                                break;
                            // extLst is read by ReadExtensionEntryList into Extensions, the same
                            // path a number reference takes for its own extLst.
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Extensions = null;
                                else
                                    result.Extensions = ReadExtensionEntryList(reader, serializationContext);
                                break;

            				default:
            					serializationContext.SkipUnknownProperty("SjsCtTrendlineLbl", propertyName, reader);
            					break;
            			}
            			break;

            		case JsonToken.EndObject:
            			return;

            		default:
            			throw serializationContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            	}
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an error-bar direction object into a ChartTitleText, storing val as text in Title.
        /// val follows the same three-way rule as the trendline type: null clears, a container is
        /// skipped, a scalar is converted.
        /// </summary>
        static private GrapeCity.Documents.Excel.AutoIo.Chart.ChartTitleText ReadErrorDirection(JsonReader reader, UnknownValueHandler serializationContext)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializationContext.SkipUnknownValue("SjsCtErrDir", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartTitleText result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartTitleText();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadErrorDirectionProperties(reader, result, serializationContext);
            if (reader.Depth != startDepth)
            {
                throw serializationContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        static private void ReadErrorDirectionProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartTitleText result, UnknownValueHandler serializationContext)
        {
            do
            {
            	switch (reader.TokenType)
            	{
            		case JsonToken.PropertyName:
            			string propertyName = (string)reader.Value;
            			switch (propertyName)
            			{
                            case "val":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // A scalar val goes through the same Convert.ToString and
                                // XmlEntityEscaper converter step as the trendline type, so an
                                // unquoted number such as 1 reaches the converter as "1".
                                if (reader.TokenType == JsonToken.Null)
                                    result.Title = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    serializationContext.SkipUnknownValue("SjsCtErrDir", propertyName, reader);
                                }
                                else
                                    result.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;

            				default:
            					serializationContext.SkipUnknownProperty("SjsCtErrDir", propertyName, reader);
            					break;
            			}
            			break;

            		case JsonToken.EndObject:
            			return;

            		default:
            			throw serializationContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            	}
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an error-bar type object into a ChartLabelText. val goes to Label under the same
        /// null, container and scalar rules as ReadErrorDirection.
        /// </summary>
        static private GrapeCity.Documents.Excel.AutoIo.Chart.ChartLabelText ReadErrorBarType(JsonReader reader, UnknownValueHandler serializationContext)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializationContext.SkipUnknownValue("SjsCtErrBarType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartLabelText result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartLabelText();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadErrorBarTypeProperties(reader, result, serializationContext);
            if (reader.Depth != startDepth)
            {
                throw serializationContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        static private void ReadErrorBarTypeProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartLabelText result, UnknownValueHandler serializationContext)
        {
            do
            {
            	switch (reader.TokenType)
            	{
            		case JsonToken.PropertyName:
            			string propertyName = (string)reader.Value;
            			switch (propertyName)
            			{
                            case "val":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Label = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    serializationContext.SkipUnknownValue("SjsCtErrBarType", propertyName, reader);
                                }
                                else
                                    result.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;

            				default:
            					serializationContext.SkipUnknownProperty("SjsCtErrBarType", propertyName, reader);
            					break;
            			}
            			break;

            		case JsonToken.EndObject:
            			return;

            		default:
            			throw serializationContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            	}
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an error-value type object into a ChartCaptionText. val goes to Caption under the
        /// same rules; a val of false is turned into "False" by Convert.ToString before it reaches
        /// the converter.
        /// </summary>
        static private GrapeCity.Documents.Excel.AutoIo.Chart.ChartCaptionText ReadErrorValueType(JsonReader reader, UnknownValueHandler serializationContext)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializationContext.SkipUnknownValue("SjsCtErrValType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartCaptionText result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartCaptionText();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadErrorValueTypeProperties(reader, result, serializationContext);
            if (reader.Depth != startDepth)
            {
                throw serializationContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        static private void ReadErrorValueTypeProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartCaptionText result, UnknownValueHandler serializationContext)
        {
            do
            {
            	switch (reader.TokenType)
            	{
            		case JsonToken.PropertyName:
            			string propertyName = (string)reader.Value;
            			switch (propertyName)
            			{
                            case "val":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Caption = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    serializationContext.SkipUnknownValue("SjsCtErrValType", propertyName, reader);
                                }
                                else
                                    result.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;

            				default:
            					serializationContext.SkipUnknownProperty("SjsCtErrValType", propertyName, reader);
            					break;
            			}
            			break;

            		case JsonToken.EndObject:
            			return;

            		default:
            			throw serializationContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            	}
            } while (reader.Read());
        }

        /// <summary>
        /// Reads the numRef-only form of a numeric data source into a PlotAreaRef, whose Layout
        /// receives the reference parsed by ReadNumRef. A numLit member is not recognised here and
        /// is skipped, unlike in ReadNumDataSource.
        /// </summary>
        static private GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaRef ReadNumDataSourceRef(JsonReader reader, UnknownValueHandler serializationContext)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializationContext.SkipUnknownValue("SjsCtNumDataSourcePart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaRef result = new GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaRef();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadNumDataSourceRefProperties(reader, result, serializationContext);
            if (reader.Depth != startDepth)
            {
                throw serializationContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        static private void ReadNumDataSourceRefProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaRef result, UnknownValueHandler serializationContext)
        {
            do
            {
            	switch (reader.TokenType)
            	{
            		case JsonToken.PropertyName:
            			string propertyName = (string)reader.Value;
            			switch (propertyName)
            			{
                            // numRef is parsed by ReadNumRef, which returns null after skipping if
                            // the value is not an object, so Layout can also end up null that way.
                            case "numRef":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Layout = null;
                                else
                                    result.Layout = ReadNumRef(reader, serializationContext);
                                break;

            				default:
            					serializationContext.SkipUnknownProperty("SjsCtNumDataSourcePart1", propertyName, reader);
            					break;
            			}
            			break;

            		case JsonToken.EndObject:
            			return;

            		default:
            			throw serializationContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            	}
            } while (reader.Read());
        }

        /// <summary>
        /// Reads the numLit-only form into a LegendRef, whose Definition receives the data parsed
        /// by ReadNumData. A numRef member is skipped here.
        /// </summary>
        static private GrapeCity.Documents.Excel.AutoIo.Chart.LegendRef ReadNumDataSourceLiteral(JsonReader reader, UnknownValueHandler serializationContext)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializationContext.SkipUnknownValue("SjsCtNumDataSourcePart2", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.LegendRef result = new GrapeCity.Documents.Excel.AutoIo.Chart.LegendRef();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadNumDataSourceLiteralProperties(reader, result, serializationContext);
            if (reader.Depth != startDepth)
            {
                throw serializationContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        static private void ReadNumDataSourceLiteralProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.LegendRef result, UnknownValueHandler serializationContext)
        {
            do
            {
            	switch (reader.TokenType)
            	{
            		case JsonToken.PropertyName:
            			string propertyName = (string)reader.Value;
            			switch (propertyName)
            			{
                            case "numLit":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Definition = null;
                                else
                                    result.Definition = ReadNumData(reader, serializationContext);
                                break;

            				default:
            					serializationContext.SkipUnknownProperty("SjsCtNumDataSourcePart2", propertyName, reader);
            					break;
            			}
            			break;

            		case JsonToken.EndObject:
            			return;

            		default:
            			throw serializationContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            	}
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a numeric data source that may carry a numRef, a numLit or both into a
        /// ChartPlotLinks. Each one is stored in its own member, Layout or Definition, and nothing
        /// here checks that only one of them appears.
        /// </summary>
        static private GrapeCity.Documents.Excel.AutoIo.Chart.ChartPlotLinks ReadNumDataSource(JsonReader reader, UnknownValueHandler serializationContext)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializationContext.SkipUnknownValue("SjsCtNumDataSource", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartPlotLinks result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartPlotLinks();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadNumDataSourceProperties(reader, result, serializationContext);
            if (reader.Depth != startDepth)
            {
                throw serializationContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        static private void ReadNumDataSourceProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartPlotLinks result, UnknownValueHandler serializationContext)
        {
            do
            {
            	switch (reader.TokenType)
            	{
            		case JsonToken.PropertyName:
            			string propertyName = (string)reader.Value;
            			switch (propertyName)
            			{
                            // When both members are present, both are set. When neither is
                            // present, both stay as the new object had them.
                            case "numRef":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Layout = null;
                                else
                                    result.Layout = ReadNumRef(reader, serializationContext);
                                break;
                            // numLit is read by ReadNumData, the same reader a number reference
                            // uses for numCache.
                            case "numLit":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Definition = null;
                                else
                                    result.Definition = ReadNumData(reader, serializationContext);
                                break;

            				default:
            					serializationContext.SkipUnknownProperty("SjsCtNumDataSource", propertyName, reader);
            					break;
            			}
            			break;

            		case JsonToken.EndObject:
            			return;

            		default:
            			throw serializationContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            	}
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a number reference into a SeriesLayout from its f, numCache and extLst members.
        /// When the value is not an object, it is skipped and null is returned.
        /// </summary>
        static private GrapeCity.Documents.Excel.AutoIo.Chart.SeriesLayout ReadNumRef(JsonReader reader, UnknownValueHandler serializationContext)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializationContext.SkipUnknownValue("SjsCtNumRef", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.SeriesLayout result = new GrapeCity.Documents.Excel.AutoIo.Chart.SeriesLayout();
            // The properties loop descends into the numCache and extLst values. The check after
            // the loop passes only if those readers bring the reader back out to this object's
            // closing brace.
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadNumRefProperties(reader, result, serializationContext);
            if (reader.Depth != startDepth)
            {
                throw serializationContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        static private void ReadNumRefProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesLayout result, UnknownValueHandler serializationContext)
        {
            do
            {
            	switch (reader.TokenType)
            	{
            		case JsonToken.PropertyName:
            			string propertyName = (string)reader.Value;
            			switch (propertyName)
            			{
                            // f is read by ReadByRefString into TextStyle, the same reader used
                            // for the data-label separator.
                            case "f":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.TextStyle = null;
                                else
                                    result.TextStyle = ReadByRefString(reader, serializationContext);
                                break;
                            // numCache is read by ReadNumData into Definition, so numCache here
                            // and numLit in the data-source readers both fill a Definition through
                            // one reader.
                            case "numCache":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Definition = null;
                                else
                                    result.Definition = ReadNumData(reader, serializationContext);
                                break;
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Extensions = null;
                                else
                                    result.Extensions = ReadExtensionEntryList(reader, serializationContext);
                                break;

            				default:
            					serializationContext.SkipUnknownProperty("SjsCtNumRef", propertyName, reader);
            					break;
            			}
            			break;

            		case JsonToken.EndObject:
            			return;

            		default:
            			throw serializationContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            	}
            } while (reader.Read());
        }

        /// <summary>
        /// Reads one numeric value entry into a SeriesItem: idx as an integer in Formula,
        /// formatCode in TextStyle and v in LabelStyle. A value that is not an object yields null
        /// after it is skipped.
        /// </summary>
        static private GrapeCity.Documents.Excel.AutoIo.Chart.SeriesItem ReadNumVal(JsonReader reader, UnknownValueHandler serializationContext)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializationContext.SkipUnknownValue("SjsCtNumVal", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.SeriesItem result = new GrapeCity.Documents.Excel.AutoIo.Chart.SeriesItem();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadNumValProperties(reader, result, serializationContext);
            if (reader.Depth != startDepth)
            {
                throw serializationContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        static private void ReadNumValProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesItem result, UnknownValueHandler serializationContext)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // idx is handed to ReadIntegerValue as it stands; the only case
                            // handled here is null.
                            case "idx":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.Formula = null;
                                else
                                    result.Formula = ReadIntegerValue(reader, serializationContext);
                                break;
                            case "formatCode":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.TextStyle = null;
                                else
                                    result.TextStyle = ReadByRefString(reader, serializationContext);
                                break;
                            // v goes through ReadByRefString like formatCode, so this method does
                            // not parse it as a number.
                            case "v":
                                if (!reader.Read())
                                {
                                    throw serializationContext.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                    result.LabelStyle = null;
                                else
                                    result.LabelStyle = ReadByRefString(reader, serializationContext);
                                break;

                            default:
                                // Unknown names in a numeric value entry are skipped under its own
                                // tag and leave the SeriesItem members unchanged.
                                serializationContext.SkipUnknownProperty("SjsCtNumVal", propertyName, reader);
                                break;
                        }
                        break;

                    // The closing brace returns with the reader still on it, so ReadNumVal's depth
                    // check can compare it with the opening brace.
                    case JsonToken.EndObject:
                        return;

                    default:
                        throw serializationContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
    }
}
