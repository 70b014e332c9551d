/*
 * Reads chart, print-setting and colour-mapping objects from a forward-only Newtonsoft JsonReader
 * into in-memory objects, one property at a time. Each entry reader checks that the reader stands
 * on a StartObject, creates the target, records the depth and steps inside. It then hands off to a
 * body reader that switches on property names until the closing EndObject, and finally confirms
 * the depth matches. Print settings nest: ReadPrintSettings calls ReadHeaderFooter (whose six text
 * parts go through ReadTextBlock), ReadPageMargins and ReadPageSetup. Scalar values become strings
 * through Convert.ToString and the XmlEntityEscaper converter; unknown names and unexpected shapes
 * go to the shared UnknownValueHandler, and truncation or stray tokens throw exceptions it
 * creates. The reader's position is the only state these methods share, so each callee has to
 * leave it on the last token of the value it consumed.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
    #pragma warning disable 108
    internal partial class DrawingJsonReader
    {
				/// <summary>
				/// Walks the members of a chart object whose StartObject the caller has already
				/// consumed, so the reader must arrive on the first token inside it: a property
				/// name, or the EndObject of an empty {}. It returns while standing on that
				/// EndObject, and the caller advances past it. Names not matched below go to autoJ
				/// under the label "SjsChartExCtChart". Properties that are absent leave target's
				/// fields as they were.
				/// </summary>
				private static void ReadChartBody(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPackage target, UnknownValueHandler autoJ)
				{
					// A do-while is used so the token the reader already stands on is examined
					// before any further Read. With a plain while loop the first property name
					// would be read past and lost.
					do
					{
						// Only two tokens are legal at this level: a property name, or the
						// EndObject that closes the chart object. Anything else, a Comment token
						// included, reaches the default branch and throws.
						switch (reader.TokenType)
						{
							case global::Newtonsoft.Json.JsonToken.PropertyName:
							{
								// A PropertyName token carries its text in Value. The switch below
								// compares with case sensitivity, so "Title" would fall to the
								// default branch, not to "title".
								string jp = (string)reader.Value;
								switch (jp)
								{
									case "title":
										// Read moves from the property name onto its value. A
										// false return means the stream ended between a name and
										// its value, which is reported as truncation.
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										// An explicit JSON null clears Title rather than leaving
										// an earlier value. If "title" appears twice, the last
										// occurrence wins, because each occurrence assigns.
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Title = null;
										}
										else
										{
											// ReadChartTitle starts on the value token itself.
											// When it returns, the reader has to stand on that
											// value's last token so that the loop's Read lands on
											// the next property name.
											target.Title = ReadChartTitle(reader, autoJ);
										}
										break;
									// The "plotArea" value is stored in target.Workbook, and
									// "legend" below in target.Series. JSON key and field name
									// differ here, so trace where a value ends up by this pairing,
									// not by matching names.
									case "plotArea":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Workbook = null;
										}
										else
										{
											target.Workbook = ReadPlotArea(reader, autoJ);
										}
										break;
									case "legend":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Series = null;
										}
										else
										{
											target.Series = ReadLegend(reader, autoJ);
										}
										break;
									// "extLst" takes the same null-or-nested path and fills
									// Extensions from ReadExtensionList.
									case "extLst":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Extensions = null;
										}
										else
										{
											target.Extensions = ReadExtensionList(reader, autoJ);
										}
										break;
									default:
										// autoJ receives the type label, the property name and the
										// reader, which is still on the name. For the loop's Read
										// to resume on the next property name, the skip has to
										// leave the reader on the last token of the skipped value.
										autoJ.SkipUnknownProperty("SjsChartExCtChart", jp, reader);
										break;
								}
							}
							break;

							case global::Newtonsoft.Json.JsonToken.EndObject:
							{
								// Returning while still on EndObject is what the wrapper readers'
								// depth check relies on, because an EndObject reports the same
								// Depth as its StartObject.
								return;
							}

							default:
							{
								// A bare value or array token at member level means the stream has
								// a shape this reader does not accept, so loading stops instead of
								// carrying on from a misaligned position.
								throw autoJ.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
							}
						}

					}
					 while (reader.Read());

				}

				/// <summary>
				/// Builds an EffectStyles from a header-footer object. The reader may be fresh
				/// (TokenType None) or may stand on the value token of a property. If the value is
				/// not an object, it is handed to autoJ with the StartObject marker and null is
				/// returned, so the caller stores null.
				/// </summary>
				private static global::GrapeCity.Documents.Excel.AutoIo.ChartEx.EffectStyles ReadHeaderFooter(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler autoJ)
				{
					// A reader that has not been read yet reports None, and one Read puts it on
					// the first token so a top-level call also works. The return value is not
					// checked: if nothing was read, the token is still not StartObject and the
					// next test takes the skip branch.
					if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
					{
						reader.Read();
					}
					// Arrays, strings, numbers and booleans all land here in place of an object.
					if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
					{
						autoJ.SkipUnknownValue("SjsChartExCtHeaderFooter", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
						return null;
					}

					// The target is created before any property is read, so an empty {} yields a
					// non-null EffectStyles with every field at its default.
					global::GrapeCity.Documents.Excel.AutoIo.ChartEx.EffectStyles target = new global::GrapeCity.Documents.Excel.AutoIo.ChartEx.EffectStyles();
					// Depth is recorded while on StartObject. Example: in
					// {"printSettings":{"headerFooter":{...}}} the header-footer StartObject is at
					// depth 2, its members are at depth 3, and its EndObject is back at depth 2.
					int depth = reader.Depth;
					// Steps past StartObject so that the body reader begins on the first property
					// name or on the EndObject.
					if (!(reader.Read()))
					{
						throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
					}

					// The body loop ends in one of two ways: it returns on EndObject, or Read
					// returns false at the end of input. The depth check below is what catches the
					// second case.
					ReadHeaderFooterBody(reader, target, autoJ);

					// After a complete object the reader sits on the matching EndObject, at depth
					// 2 in the example above. If the body stopped anywhere else, the depth differs
					// and loading stops with an exception.
					if (reader.Depth != depth)
					{
						throw autoJ.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
					}

					// The reader is left on the EndObject, and the calling body's loop Read moves
					// past it.
					return target;
				}

				/// <summary>
				/// Fills the EffectStyles field by field. Three flag members are kept as strings in
				/// Name, Title and Description. Six header and footer texts are read as nested
				/// objects into Shadow, Glow, SoftEdge, Reflection, Bevel and Outline.
				/// </summary>
				private static void ReadHeaderFooterBody(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.ChartEx.EffectStyles target, UnknownValueHandler autoJ)
				{
					do
					{
						switch (reader.TokenType)
						{
							case global::Newtonsoft.Json.JsonToken.PropertyName:
							{
								string jp = (string)reader.Value;
								switch (jp)
								{
									// "alignWithMargins" is stored as a string in Name, whatever
									// JSON scalar type it arrives as.
									case "alignWithMargins":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										// JSON null clears Name.
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Name = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											// An object or array where a scalar is expected goes
											// to autoJ under the property name. Name is not
											// assigned in that case and keeps its earlier value.
											autoJ.SkipUnknownValue("SjsChartExCtHeaderFooter", jp, reader);
										}
										else
										{
											// The scalar is first turned into text by
											// Convert.ToString and then passed through the
											// XmlEntityEscaper converter. For a JSON true,
											// Convert.ToString yields "True", and that is what the
											// converter receives.
											target.Name = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									// "differentOddEven" follows the same null, container and
									// scalar paths, ending in Title. A JSON false arrives at the
									// converter as "False".
									case "differentOddEven":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Title = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsChartExCtHeaderFooter", jp, reader);
										}
										else
										{
											target.Title = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									// "differentFirst" ends in Description by the same three
									// paths.
									case "differentFirst":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Description = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsChartExCtHeaderFooter", jp, reader);
										}
										else
										{
											target.Description = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									// Unlike the flags, the texts are nested objects read by
									// ReadTextBlock. If a plain string appears here, ReadTextBlock
									// hands it to autoJ and returns null, so Shadow is set to null
									// rather than kept.
									case "oddHeader":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Shadow = null;
										}
										else
										{
											target.Shadow = ReadTextBlock(reader, autoJ);
										}
										break;
									// The remaining texts map as follows: "oddFooter" to Glow,
									// "evenHeader" to SoftEdge, "evenFooter" to Reflection,
									// "firstHeader" to Bevel and "firstFooter" to Outline. All of
									// them use the same ReadTextBlock path.
									case "oddFooter":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Glow = null;
										}
										else
										{
											target.Glow = ReadTextBlock(reader, autoJ);
										}
										break;
									case "evenHeader":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.SoftEdge = null;
										}
										else
										{
											target.SoftEdge = ReadTextBlock(reader, autoJ);
										}
										break;
									case "evenFooter":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Reflection = null;
										}
										else
										{
											target.Reflection = ReadTextBlock(reader, autoJ);
										}
										break;
									case "firstHeader":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Bevel = null;
										}
										else
										{
											target.Bevel = ReadTextBlock(reader, autoJ);
										}
										break;
									case "firstFooter":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Outline = null;
										}
										else
										{
											target.Outline = ReadTextBlock(reader, autoJ);
										}
										break;
									default:
										// Unmatched names are reported under the label
										// "SjsChartExCtHeaderFooter". The fields seen so far keep
										// their values.
										autoJ.SkipUnknownProperty("SjsChartExCtHeaderFooter", jp, reader);
										break;
								}
							}
							break;

							case global::Newtonsoft.Json.JsonToken.EndObject:
							{
								return;
							}

							default:
							{
								throw autoJ.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
							}
						}

					}
					 while (reader.Read());

				}

				/// <summary>
				/// Reads a wrapped string of the form {"v_": ...} into a new TextRun2 whose Text
				/// holds the value. A bare string in place of the object is not accepted: it goes
				/// to autoJ under "SjsByRefString" and null is returned.
				/// </summary>
				private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2 ReadTextBlock(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler autoJ)
				{
					if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
					{
						reader.Read();
					}
					if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
					{
						autoJ.SkipUnknownValue("SjsByRefString", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
						return null;
					}

					// An object without a "v_" member, such as {}, still produces a TextRun2, with
					// Text left unset.
					global::GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2 target = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2();
					int depth = reader.Depth;
					if (!(reader.Read()))
					{
						throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
					}

					ReadTextBlockBody(reader, target, autoJ);

					if (reader.Depth != depth)
					{
						throw autoJ.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
					}

					return target;
				}

				private static void ReadTextBlockBody(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2 target, UnknownValueHandler autoJ)
				{
					do
					{
						switch (reader.TokenType)
						{
							case global::Newtonsoft.Json.JsonToken.PropertyName:
							{
								string jp = (string)reader.Value;
								switch (jp)
								{
									// Example: for {"v_":"Page"}, Text receives the converter's
									// result for the string "Page". A nested object or array under
									// "v_" is skipped, and Text stays as it was.
									case "v_":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Text = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsByRefString", jp, reader);
										}
										else
										{
											// Numbers and booleans under "v_" are accepted too,
											// turned into text by Convert.ToString before
											// conversion.
											target.Text = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									default:
										// Any other member, for instance "x", goes to autoJ and
										// does not touch Text.
										autoJ.SkipUnknownProperty("SjsByRefString", jp, reader);
										break;
								}
							}
							break;

							case global::Newtonsoft.Json.JsonToken.EndObject:
							{
								return;
							}

							default:
							{
								throw autoJ.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
							}
						}

					}
					 while (reader.Read());

				}

				/// <summary>
				/// Reads a page-margins object into a BorderStyles. All six known members are
				/// numeric values read by ReadNumberValue. The wrapper follows the same
				/// start-token, depth and end-token checks as the other entry readers.
				/// </summary>
				private static global::GrapeCity.Documents.Excel.AutoIo.ChartEx.BorderStyles ReadPageMargins(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler autoJ)
				{
					if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
					{
						reader.Read();
					}
					if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
					{
						autoJ.SkipUnknownValue("SjsChartExCtPageMargins", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
						return null;
					}

					global::GrapeCity.Documents.Excel.AutoIo.ChartEx.BorderStyles target = new global::GrapeCity.Documents.Excel.AutoIo.ChartEx.BorderStyles();
					int depth = reader.Depth;
					if (!(reader.Read()))
					{
						throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
					}

					ReadPageMarginsBody(reader, target, autoJ);

					if (reader.Depth != depth)
					{
						throw autoJ.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
					}

					return target;
				}

				private static void ReadPageMarginsBody(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.ChartEx.BorderStyles target, UnknownValueHandler autoJ)
				{
					do
					{
						switch (reader.TokenType)
						{
							case global::Newtonsoft.Json.JsonToken.PropertyName:
							{
								string jp = (string)reader.Value;
								switch (jp)
								{
									// The key-to-field pairing is fixed here: "l" to Top, "r" to
									// Bottom, "t" to Left, "b" to Right, "header" to DiagonalDown
									// and "footer" to DiagonalUp. Code that uses these fields
									// later has to follow this table.
									case "l":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Top = null;
										}
										else
										{
											// ReadNumberValue receives the reader on the value
											// token and decides which forms it accepts. Its result
											// is assigned to Top as returned.
											target.Top = ReadNumberValue(reader, autoJ);
										}
										break;
									case "r":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Bottom = null;
										}
										else
										{
											target.Bottom = ReadNumberValue(reader, autoJ);
										}
										break;
									case "t":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Left = null;
										}
										else
										{
											target.Left = ReadNumberValue(reader, autoJ);
										}
										break;
									case "b":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Right = null;
										}
										else
										{
											target.Right = ReadNumberValue(reader, autoJ);
										}
										break;
									// "header" and "footer" share the numeric path of the four
									// side margins.
									case "header":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.DiagonalDown = null;
										}
										else
										{
											target.DiagonalDown = ReadNumberValue(reader, autoJ);
										}
										break;
									case "footer":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.DiagonalUp = null;
										}
										else
										{
											target.DiagonalUp = ReadNumberValue(reader, autoJ);
										}
										break;
									default:
										// Unmatched names are reported under
										// "SjsChartExCtPageMargins".
										autoJ.SkipUnknownProperty("SjsChartExCtPageMargins", jp, reader);
										break;
								}
							}
							break;

							case global::Newtonsoft.Json.JsonToken.EndObject:
							{
								return;
							}

							default:
							{
								throw autoJ.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
							}
						}

					}
					 while (reader.Read());

				}

				/// <summary>
				/// Reads a page-setup object into a ChartExPartSet. Five members are integers read
				/// by ReadIntegerValue, and four more are stored as converted strings.
				/// </summary>
				private static global::GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPartSet ReadPageSetup(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler autoJ)
				{
					if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
					{
						reader.Read();
					}
					if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
					{
						autoJ.SkipUnknownValue("SjsChartExCtPageSetup", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
						return null;
					}

					global::GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPartSet target = new global::GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPartSet();
					int depth = reader.Depth;
					if (!(reader.Read()))
					{
						throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
					}

					ReadPageSetupBody(reader, target, autoJ);

					if (reader.Depth != depth)
					{
						throw autoJ.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
					}

					return target;
				}

				private static void ReadPageSetupBody(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPartSet target, UnknownValueHandler autoJ)
				{
					do
					{
						switch (reader.TokenType)
						{
							case global::Newtonsoft.Json.JsonToken.PropertyName:
							{
								string jp = (string)reader.Value;
								switch (jp)
								{
									// The integer members map as follows: "paperSize" to
									// MainSection, "firstPageNumber" to AltSection,
									// "horizontalDpi" to LegendPart, "verticalDpi" to PlotPart and
									// "copies" to AxisPart.
									case "paperSize":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.MainSection = null;
										}
										else
										{
											// ReadIntegerValue starts on the value token, and its
											// result replaces any earlier MainSection.
											target.MainSection = ReadIntegerValue(reader, autoJ);
										}
										break;
									case "firstPageNumber":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.AltSection = null;
										}
										else
										{
											target.AltSection = ReadIntegerValue(reader, autoJ);
										}
										break;
									// "orientation" is kept as text in TitleText. The string is
									// not checked against a set of allowed words here; it only
									// passes through the converter.
									case "orientation":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.TitleText = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsChartExCtPageSetup", jp, reader);
										}
										else
										{
											target.TitleText = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									// "blackAndWhite", "draft" and "useFirstPageNumber" go to
									// SubtitleText, FormulaText and FormatCode as strings. A JSON
									// true arrives as "True" from Convert.ToString before the
									// converter runs.
									case "blackAndWhite":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.SubtitleText = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsChartExCtPageSetup", jp, reader);
										}
										else
										{
											target.SubtitleText = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									case "draft":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.FormulaText = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsChartExCtPageSetup", jp, reader);
										}
										else
										{
											target.FormulaText = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									case "useFirstPageNumber":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.FormatCode = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											// An object or array under "useFirstPageNumber" goes
											// to autoJ and leaves FormatCode unchanged.
											autoJ.SkipUnknownValue("SjsChartExCtPageSetup", jp, reader);
										}
										else
										{
											target.FormatCode = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									case "horizontalDpi":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.LegendPart = null;
										}
										else
										{
											target.LegendPart = ReadIntegerValue(reader, autoJ);
										}
										break;
									case "verticalDpi":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.PlotPart = null;
										}
										else
										{
											target.PlotPart = ReadIntegerValue(reader, autoJ);
										}
										break;
									case "copies":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.AxisPart = null;
										}
										else
										{
											target.AxisPart = ReadIntegerValue(reader, autoJ);
										}
										break;
									default:
										// Unmatched names are reported under
										// "SjsChartExCtPageSetup".
										autoJ.SkipUnknownProperty("SjsChartExCtPageSetup", jp, reader);
										break;
								}
							}
							break;

							case global::Newtonsoft.Json.JsonToken.EndObject:
							{
								return;
							}

							default:
							{
								throw autoJ.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
							}
						}

					}
					 while (reader.Read());

				}

				/// <summary>
				/// Reads the print-settings object, the outer level of the print group, into a
				/// ChartExStyleSet. Each of its three parts comes from its own entry reader, which
				/// does its own start-token and depth checks.
				/// </summary>
				private static global::GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExStyleSet ReadPrintSettings(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler autoJ)
				{
					if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
					{
						reader.Read();
					}
					if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
					{
						autoJ.SkipUnknownValue("SjsChartExCtPrintSettings", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
						return null;
					}

					global::GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExStyleSet target = new global::GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExStyleSet();
					int depth = reader.Depth;
					if (!(reader.Read()))
					{
						throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
					}

					ReadPrintSettingsBody(reader, target, autoJ);

					if (reader.Depth != depth)
					{
						throw autoJ.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
					}

					return target;
				}

				private static void ReadPrintSettingsBody(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExStyleSet target, UnknownValueHandler autoJ)
				{
					do
					{
						switch (reader.TokenType)
						{
							case global::Newtonsoft.Json.JsonToken.PropertyName:
							{
								string jp = (string)reader.Value;
								switch (jp)
								{
									// "headerFooter" fills DataPart. Because ReadHeaderFooter
									// checks for StartObject itself, an array here yields null
									// after autoJ has seen it.
									case "headerFooter":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											// JSON null clears DataPart directly, without calling
											// ReadHeaderFooter.
											target.DataPart = null;
										}
										else
										{
											target.DataPart = ReadHeaderFooter(reader, autoJ);
										}
										break;
									// "pageMargins" fills ViewPart through ReadPageMargins.
									case "pageMargins":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.ViewPart = null;
										}
										else
										{
											target.ViewPart = ReadPageMargins(reader, autoJ);
										}
										break;
									// "pageSetup" fills StylePart through ReadPageSetup. After the
									// three parts, the reader is back at this object's member
									// level.
									case "pageSetup":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.StylePart = null;
										}
										else
										{
											target.StylePart = ReadPageSetup(reader, autoJ);
										}
										break;
									default:
										// Unmatched names are reported under
										// "SjsChartExCtPrintSettings".
										autoJ.SkipUnknownProperty("SjsChartExCtPrintSettings", jp, reader);
										break;
								}
							}
							break;

							case global::Newtonsoft.Json.JsonToken.EndObject:
							{
								return;
							}

							default:
							{
								throw autoJ.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
							}
						}

					}
					 while (reader.Read());

				}

				/// <summary>
				/// Reads a colour-mapping object of twelve string members into a ChartExStringSet.
				/// Every member follows the same null, container and scalar pattern used for the
				/// flag strings above.
				/// </summary>
				private static global::GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExStringSet ReadColorMapping(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler autoJ)
				{
					if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
					{
						reader.Read();
					}
					if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
					{
						autoJ.SkipUnknownValue("SjsChartExCtColorMapping", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
						return null;
					}

					global::GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExStringSet target = new global::GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExStringSet();
					int depth = reader.Depth;
					if (!(reader.Read()))
					{
						throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
					}

					ReadColorMappingBody(reader, target, autoJ);

					if (reader.Depth != depth)
					{
						throw autoJ.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
					}

					return target;
				}

				private static void ReadColorMappingBody(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExStringSet target, UnknownValueHandler autoJ)
				{
					do
					{
						switch (reader.TokenType)
						{
							case global::Newtonsoft.Json.JsonToken.PropertyName:
							{
								string jp = (string)reader.Value;
								switch (jp)
								{
									// The pairing is: "bg1" to Heading, "tx1" to Subheading, "bg2"
									// to Footnote, "tx2" to Prefix, "accent1" to Suffix, "accent2"
									// to Unit, "accent3" to Source, "accent4" to Category,
									// "accent5" to Series, "accent6" to Value, "hlink" to Note and
									// "folHlink" to Tag.
									case "bg1":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Heading = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsChartExCtColorMapping", jp, reader);
										}
										else
										{
											// Example: {"bg1":"x"} sets Heading to the converter's
											// result for "x" and leaves the other eleven fields
											// untouched.
											target.Heading = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									case "tx1":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Subheading = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsChartExCtColorMapping", jp, reader);
										}
										else
										{
											target.Subheading = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									case "bg2":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Footnote = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsChartExCtColorMapping", jp, reader);
										}
										else
										{
											target.Footnote = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									case "tx2":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Prefix = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsChartExCtColorMapping", jp, reader);
										}
										else
										{
											target.Prefix = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									// "accent1" through "accent6" are listed in order and map to
									// Suffix, Unit, Source, Category, Series and Value.
									case "accent1":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Suffix = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsChartExCtColorMapping", jp, reader);
										}
										else
										{
											target.Suffix = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									case "accent2":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Unit = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsChartExCtColorMapping", jp, reader);
										}
										else
										{
											target.Unit = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									case "accent3":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Source = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsChartExCtColorMapping", jp, reader);
										}
										else
										{
											target.Source = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									case "accent4":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Category = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsChartExCtColorMapping", jp, reader);
										}
										else
										{
											target.Category = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									case "accent5":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Series = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsChartExCtColorMapping", jp, reader);
										}
										else
										{
											target.Series = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									case "accent6":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Value = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsChartExCtColorMapping", jp, reader);
										}
										else
										{
											target.Value = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									// "hlink" and "folHlink" close the list, mapping to Note and
									// Tag.
									case "hlink":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Note = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsChartExCtColorMapping", jp, reader);
										}
										else
										{
											target.Note = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									case "folHlink":
										if (!(reader.Read()))
										{
											throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
										}
										if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
										{
											target.Tag = null;
										}
										else if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray))
										{
											autoJ.SkipUnknownValue("SjsChartExCtColorMapping", jp, reader);
										}
										else
										{
											target.Tag = global::GrapeCity.Documents.Excel.AutoIo.ValueConverter<global::System.String, global::System.String, global::GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
										}
										break;
									default:
										// Unmatched names are reported under
										// "SjsChartExCtColorMapping".
										autoJ.SkipUnknownProperty("SjsChartExCtColorMapping", jp, reader);
										break;
								}
							}
							break;

							case global::Newtonsoft.Json.JsonToken.EndObject:
							{
								return;
							}

							default:
							{
								throw autoJ.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
							}
						}

					}
					 while (reader.Read());

				}

				/// <summary>
				/// Reads an object into a ShapeProperties5, using PopulateTextRunProperties as the
				/// body reader. That method is entered on the first token inside the object, and it
				/// has to stop on the matching EndObject for the depth check below to pass.
				/// </summary>
				private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties5 ReadDrawingProperties(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler autoJ)
				{
					if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
					{
						reader.Read();
					}
					if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
					{
						// A non-object value is handed to autoJ under "SjsJsonAnonymousType174",
						// and null is returned.
						autoJ.SkipUnknownValue("SjsJsonAnonymousType174", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
						return null;
					}

					global::GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties5 target = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties5();
					int depth = reader.Depth;
					if (!(reader.Read()))
					{
						throw autoJ.CreateException("Error reading from JsonReader. File was truncated.");
					}

					PopulateTextRunProperties(reader, target, autoJ);

					// The same depth test as in the other entry readers. Its StartObject and
					// EndObject share one depth, so any other stopping point throws.
					if (reader.Depth != depth)
					{
						throw autoJ.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
					}

					return target;
				}
    }
		#pragma warning restore 108

}
