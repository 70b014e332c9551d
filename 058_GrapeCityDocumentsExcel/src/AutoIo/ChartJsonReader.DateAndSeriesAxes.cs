/*
 * Reads the date-axis and series-axis sections of a JSON chart description into chart model
 * objects. Each JSON object kind has a pair of methods. The Read method checks that the reader is
 * on a StartObject, creates an empty model, steps inside and passes the reader to its Populate
 * partner. It then checks that the reader came back to the object's own depth. The Populate method
 * walks property-name tokens until the closing EndObject and calls a per-key reader for each known
 * key; the shared UnknownValueHandler skips any other key. Because the same reader goes down the
 * whole chain, each per-key reader must leave it on the last token of the value it consumed.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class ChartJsonReader
	{
		/// <summary>
		/// Returns null instead of throwing when the current value is not an object, after the
		/// handler has skipped that value under the "SjsCtDateAxPart1" tag. Otherwise it returns a
		/// new DateAxisShapeData that holds only the keys present in the input. Absent keys keep
		/// whatever the new object starts with.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Chart.DateAxisShapeData ReadDateAxisUnits(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			// A reader that has never been read reports None, and one Read moves it onto the first
			// token. So this method works both at the start of the input and on a value already
			// positioned inside a larger document. The result of this Read is not checked: on
			// empty input the token stays None and falls into the skip branch below.
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				// The StartObjectMarker tells the handler that an object was expected here. After
				// the skip the method yields null, so callers must accept a null model for input
				// of the wrong shape.
				handler.SkipUnknownValue("SjsCtDateAxPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Chart.DateAxisShapeData result = new GrapeCity.Documents.Excel.AutoIo.Chart.DateAxisShapeData();
			// The depth is captured while still on StartObject. In Json.NET the matching EndObject
			// reports the same depth, and the check after Populate relies on that.
			int depth = reader.Depth;
			// Steps past StartObject onto the first property name, or straight onto EndObject for
			// an empty object. Populate expects to start on one of those two tokens, never on the
			// StartObject itself.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Populate fills result in place. Any exception from a nested reader propagates from
			// here, so no half-filled model is ever returned.
			PopulateDateAxisUnits(reader, result, handler);
			// Populate returns while sitting on EndObject, so a different depth means a nested
			// reader consumed too many or too few tokens. Example: for {"auto":true} read at depth
			// 0, the key and value sit at depth 1 and Populate stops on the closing brace at depth
			// 0, so the check passes. A helper that stopped inside its value would leave the depth
			// at 1 or more, and this throws.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Expects the reader on a PropertyName or EndObject of the object opened by
		/// ReadDateAxisUnits and fills target in place. Keys may come in any order. A repeated key
		/// overwrites the earlier value because each case simply assigns.
		/// </summary>
		private static void PopulateDateAxisUnits(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.DateAxisShapeData target, UnknownValueHandler handler)
		{
			// A do/while is used because the caller has already advanced onto the first token, and
			// a Read before the first pass would skip it. If the input ends before EndObject, the
			// final Read returns false and the loop exits without taking the EndObject return.
			do
			{
				switch (reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
					{
						string propertyName;
						// For a PropertyName token, Value holds the key as a string, so this cast
						// holds for every token that reaches this case.
						propertyName = (string)reader.Value;
						switch (propertyName)
						{
							case "auto":
							{
								// Each case first moves from the key onto its value. A false Read
								// means the input ended right after a key, and that is reported as
								// truncation.
								if (reader.Read())
								{
									// An explicit JSON null clears the property instead of leaving
									// it untouched. This matters when the same key appeared
									// earlier in the object with a real value.
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Frame = null;
									}
									else
									{
										// The "auto" value is stored in Frame. The key-to-property
										// pairing is fixed by these cases rather than by matching
										// names, so check this mapping before renaming either
										// side.
										target.Frame = DrawingJsonReader2.ReadBooleanElement(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "lblOffset":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Layout = null;
									}
									else
									{
										// "lblOffset" is read by ReadLabelOffset and stored in
										// Layout.
										target.Layout = ReadLabelOffset(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "baseTimeUnit":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Position = null;
									}
									else
									{
										// "baseTimeUnit", "majorTimeUnit" and "minorTimeUnit" all
										// go through ReadTimeUnit but land in different
										// properties: Position here, then Border and Fill below.
										target.Position = ReadTimeUnit(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "majorUnit":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Alignment = null;
									}
									else
									{
										// "majorUnit" and "minorUnit" share ReadAxisUnit and land
										// in Alignment and Format respectively.
										target.Alignment = ReadAxisUnit(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "majorTimeUnit":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Border = null;
									}
									else
									{
										// "majorTimeUnit" goes to Border.
										target.Border = ReadTimeUnit(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "minorUnit":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Format = null;
									}
									else
									{
										// "minorUnit" goes to Format.
										target.Format = ReadAxisUnit(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "minorTimeUnit":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Fill = null;
									}
									else
									{
										// "minorTimeUnit" goes to Fill.
										target.Fill = ReadTimeUnit(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "extLst":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Outline = null;
									}
									else
									{
										// "extLst" is read as an extension entry list and stored
										// in Outline.
										target.Outline = ReadExtensionEntryList(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							default:
							{
								// Keys not listed above go to the handler with this type tag. The
								// loop's next Read assumes the handler left the reader on the last
								// token of the skipped value, so that the following token is a
								// sibling key or the closing EndObject.
								handler.SkipUnknownProperty("SjsCtDateAxPart1", propertyName, reader);
								break;
							}
						}

						break;
					}

					// Returning on EndObject leaves the reader on the closing token, which the
					// caller's depth check expects. Reading past it would shift the depth and make
					// that check throw.
					case Newtonsoft.Json.JsonToken.EndObject:
					{
						return;
					}

					default:
					{
						// Inside an object, only a key or the closing brace can follow a completed
						// value. Any other token means a per-key reader left the reader out of
						// step.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Same entry steps as ReadDateAxisUnits, but it builds a DateAxisModel and skips
		/// non-object input under the "SjsCtDateAx" tag.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Chart.DateAxisModel ReadDateAxis2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtDateAx", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Chart.DateAxisModel result = new GrapeCity.Documents.Excel.AutoIo.Chart.DateAxisModel();
			// Depth is taken on StartObject so that the check after PopulateDateAxis can confirm
			// the reader is back on this object's closing brace.
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// PopulateDateAxis starts on the first key or on EndObject, and stops on EndObject.
			PopulateDateAxis(reader, result, handler);
			// A mismatch here points at one of the many per-key readers PopulateDateAxis calls,
			// not at this method.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Accepts the same eight keys as PopulateDateAxisUnits and stores them in the same
		/// properties: Frame, Layout, Position, Alignment, Border, Format, Fill and Outline. It
		/// then adds the general axis keys from "axId" onward. The two switches are separate code,
		/// so a change to a shared key has to be made in both to keep the two models consistent.
		/// </summary>
		private static void PopulateDateAxis(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.DateAxisModel target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
					{
						string propertyName;
						propertyName = (string)reader.Value;
						switch (propertyName)
						{
							case "auto":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Frame = null;
									}
									else
									{
										// As in PopulateDateAxisUnits, "auto" goes through the
										// boolean reader into Frame.
										target.Frame = DrawingJsonReader2.ReadBooleanElement(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "lblOffset":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Layout = null;
									}
									else
									{
										// "lblOffset" goes to Layout via ReadLabelOffset.
										target.Layout = ReadLabelOffset(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "baseTimeUnit":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Position = null;
									}
									else
									{
										// "baseTimeUnit" goes to Position.
										target.Position = ReadTimeUnit(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "majorUnit":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Alignment = null;
									}
									else
									{
										// "majorUnit" goes to Alignment.
										target.Alignment = ReadAxisUnit(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "majorTimeUnit":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Border = null;
									}
									else
									{
										// "majorTimeUnit" goes to Border.
										target.Border = ReadTimeUnit(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "minorUnit":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Format = null;
									}
									else
									{
										// "minorUnit" goes to Format.
										target.Format = ReadAxisUnit(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "minorTimeUnit":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Fill = null;
									}
									else
									{
										// "minorTimeUnit" goes to Fill.
										target.Fill = ReadTimeUnit(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "extLst":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Outline = null;
									}
									else
									{
										// "extLst" goes to Outline.
										target.Outline = ReadExtensionEntryList(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "axId":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Labels = null;
									}
									else
									{
										// "axId" and "crossAx" below both use
										// ReadUnsignedIntValue. "axId" lands in Labels and
										// "crossAx" in Tick, so the two ids stay separate even
										// though they are read the same way.
										target.Labels = ReadUnsignedIntValue(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "scaling":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Text = null;
									}
									else
									{
										// "scaling" is read by ReadScaling and stored in Text.
										target.Text = ReadScaling(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "delete":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Marker = null;
									}
									else
									{
										// "delete" reuses the same boolean reader as "auto" but
										// lands in Marker rather than Frame.
										target.Marker = DrawingJsonReader2.ReadBooleanElement(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "axPos":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Legend = null;
									}
									else
									{
										// "axPos" is read by ReadAxisPosition and stored in
										// Legend.
										target.Legend = ReadAxisPosition(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "majorGridlines":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Title = null;
									}
									else
									{
										// "majorGridlines" and "minorGridlines" share
										// ReadChartLines2 and land in Title and Style
										// respectively.
										target.Title = ReadChartLines2(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "minorGridlines":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Style = null;
									}
									else
									{
										// "minorGridlines" goes to Style.
										target.Style = ReadChartLines2(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "title":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Gridlines = null;
									}
									else
									{
										// "title" is read by ReadChartTitle and stored in
										// Gridlines.
										target.Gridlines = ReadChartTitle(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "numFmt":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Ticks = null;
									}
									else
									{
										// "numFmt" is read by ReadDataLabelNumberFormat and stored
										// in Ticks.
										target.Ticks = ReadDataLabelNumberFormat(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "majorTickMark":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.NumberFormat = null;
									}
									else
									{
										// "majorTickMark" and "minorTickMark" share ReadTickMark
										// and land in NumberFormat and Orientation respectively.
										target.NumberFormat = ReadTickMark(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "minorTickMark":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Orientation = null;
									}
									else
									{
										// "minorTickMark" goes to Orientation.
										target.Orientation = ReadTickMark(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "tickLblPos":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Transform = null;
									}
									else
									{
										// "tickLblPos" is read by ReadTickLabelPosition and stored
										// in Transform.
										target.Transform = ReadTickLabelPosition(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "spPr":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Effects = null;
									}
									else
									{
										// "spPr" shape properties go to Effects, and "txPr" below
										// goes to Anchor through ReadTextBody2.
										target.Effects = ReadShapeProperties(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "txPr":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Anchor = null;
									}
									else
									{
										// "txPr" is read by ReadTextBody2 and stored in Anchor.
										target.Anchor = ReadTextBody2(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "crossAx":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Tick = null;
									}
									else
									{
										// "crossAx" goes to Tick.
										target.Tick = ReadUnsignedIntValue(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "crosses":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Palette = null;
									}
									else
									{
										// "crosses" goes to Palette and "crossesAt" goes to
										// Scheme. If both keys appear, each is stored
										// independently and neither clears the other.
										target.Palette = ReadCrosses(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "crossesAt":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Scheme = null;
									}
									else
									{
										// "crossesAt" is read as a double by ReadDoubleValue.
										target.Scheme = ReadDoubleValue(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							default:
							{
								// Unrecognised keys of a date axis are skipped under the
								// "SjsCtDateAx" tag. The reader must end on the skipped value's
								// last token.
								handler.SkipUnknownProperty("SjsCtDateAx", propertyName, reader);
								break;
							}
						}

						break;
					}

					case Newtonsoft.Json.JsonToken.EndObject:
					{
						return;
					}

					default:
					{
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a single-key object whose "dateAx" value holds the date axes as a whole.
		/// Non-object input is skipped under "SjsCtPlotAreaPart12" and yields null.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Chart.DateAxes ReadPlotAreaDateAxis(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPlotAreaPart12", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Chart.DateAxes result = new GrapeCity.Documents.Excel.AutoIo.Chart.DateAxes();
			// Depth is recorded on StartObject, and the Depth check below compares against it.
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// The reader is now on "dateAx", on some other key, or on EndObject if the object is
			// empty.
			PopulatePlotAreaDateAxis(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static void PopulatePlotAreaDateAxis(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.DateAxes target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
					{
						string propertyName;
						propertyName = (string)reader.Value;
						// Only "dateAx" is recognised, so a plain if stands in for the switch used
						// by the larger objects.
						if (propertyName == "dateAx")
						{
							if (reader.Read())
							{
								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Entries = null;
								}
								else
								{
									// The whole value after "dateAx" is consumed by
									// ReadDateAxisArray and stored in Entries. An explicit null
									// clears Entries instead.
									target.Entries = ReadDateAxisArray(reader, handler);
								}
							}
							else
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
						}
						else
						{
							// Every other key is skipped under "SjsCtPlotAreaPart12", so extra
							// keys never fail the read.
							handler.SkipUnknownProperty("SjsCtPlotAreaPart12", propertyName, reader);
						}

						break;
					}

					case Newtonsoft.Json.JsonToken.EndObject:
					{
						// Stops on the closing brace so that ReadPlotAreaDateAxis's depth check
						// can pass.
						return;
					}

					default:
					{
						// Reached only if a skip or a per-key reader stopped on the wrong token.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Builds SeriesAxisShapeData from the "tickLblSkip", "tickMarkSkip" and "extLst" keys of
		/// an object. Non-object input yields null after being skipped under "SjsCtSerAxPart1".
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxisShapeData ReadSeriesAxisSkips(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtSerAxPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxisShapeData result = new GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxisShapeData();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Populate must end on this object's EndObject for the depth check below to hold.
			PopulateSeriesAxisSkips(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills target from the object's keys, starting on the first key or on EndObject. An empty
		/// object returns on the first pass, leaving target untouched.
		/// </summary>
		private static void PopulateSeriesAxisSkips(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxisShapeData target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
					{
						string propertyName;
						propertyName = (string)reader.Value;
						switch (propertyName)
						{
							case "tickLblSkip":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.MajorGridlines = null;
									}
									else
									{
										// Both skip keys use ReadSkip: "tickLblSkip" lands in
										// MajorGridlines and "tickMarkSkip" below in
										// MinorGridlines.
										target.MajorGridlines = ReadSkip(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "tickMarkSkip":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.MinorGridlines = null;
									}
									else
									{
										target.MinorGridlines = ReadSkip(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "extLst":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Format = null;
									}
									else
									{
										// "extLst" lands in Format here, whereas the date-axis
										// readers store it in Outline.
										target.Format = ReadExtensionEntryList(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							default:
							{
								// Unrecognised keys are skipped under "SjsCtSerAxPart1".
								handler.SkipUnknownProperty("SjsCtSerAxPart1", propertyName, reader);
								break;
							}
						}

						break;
					}

					case Newtonsoft.Json.JsonToken.EndObject:
					{
						return;
					}

					default:
					{
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Same entry steps as the other Read methods, but it builds a SeriesAxisModel and skips
		/// non-object input under "SjsCtSerAx".
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxisModel ReadSeriesAxis(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtSerAx", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxisModel result = new GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxisModel();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// PopulateSeriesAxis starts on the first key or on EndObject, and stops on EndObject.
			PopulateSeriesAxis(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Starts with the same three keys and properties as PopulateSeriesAxisSkips, then reads
		/// the general axis keys. Several shared keys land in different properties than in
		/// PopulateDateAxis: for example, "delete" goes to Outline here but to Marker there. So the
		/// two switches cannot be merged by key alone.
		/// </summary>
		private static void PopulateSeriesAxis(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxisModel target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
					{
						string propertyName;
						propertyName = (string)reader.Value;
						switch (propertyName)
						{
							case "tickLblSkip":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.MajorGridlines = null;
									}
									else
									{
										// "tickLblSkip" goes to MajorGridlines and "tickMarkSkip"
										// to MinorGridlines, matching PopulateSeriesAxisSkips.
										target.MajorGridlines = ReadSkip(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "tickMarkSkip":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.MinorGridlines = null;
									}
									else
									{
										target.MinorGridlines = ReadSkip(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "extLst":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Format = null;
									}
									else
									{
										// "extLst" goes to Format.
										target.Format = ReadExtensionEntryList(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "axId":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Labels = null;
									}
									else
									{
										// "axId" goes to Labels, as in PopulateDateAxis.
										target.Labels = ReadUnsignedIntValue(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "scaling":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Text = null;
									}
									else
									{
										// "scaling" goes to Text, as in PopulateDateAxis.
										target.Text = ReadScaling(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "delete":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Outline = null;
									}
									else
									{
										// "delete" is read as a boolean and stored in Outline.
										target.Outline = DrawingJsonReader2.ReadBooleanElement(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "axPos":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Marker = null;
									}
									else
									{
										// "axPos" is stored in Marker.
										target.Marker = ReadAxisPosition(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "majorGridlines":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Legend = null;
									}
									else
									{
										// "majorGridlines" goes to Legend and "minorGridlines"
										// below to Title, both through ReadChartLines2.
										target.Legend = ReadChartLines2(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "minorGridlines":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Title = null;
									}
									else
									{
										target.Title = ReadChartLines2(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "title":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Style = null;
									}
									else
									{
										// "title" is read by ReadChartTitle and stored in Style.
										target.Style = ReadChartTitle(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "numFmt":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Gridlines = null;
									}
									else
									{
										// "numFmt" is stored in Gridlines.
										target.Gridlines = ReadDataLabelNumberFormat(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "majorTickMark":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Ticks = null;
									}
									else
									{
										// "majorTickMark" goes to Ticks and "minorTickMark" below
										// to NumberFormat, both through ReadTickMark.
										target.Ticks = ReadTickMark(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "minorTickMark":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.NumberFormat = null;
									}
									else
									{
										target.NumberFormat = ReadTickMark(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "tickLblPos":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Orientation = null;
									}
									else
									{
										// "tickLblPos" is stored in Orientation.
										target.Orientation = ReadTickLabelPosition(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "spPr":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Transform = null;
									}
									else
									{
										// "spPr" goes to Transform, and "txPr" below goes to
										// Effects.
										target.Transform = ReadShapeProperties(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "txPr":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Effects = null;
									}
									else
									{
										target.Effects = ReadTextBody2(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "crossAx":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Anchor = null;
									}
									else
									{
										// "crossAx" is read as an unsigned int and stored in
										// Anchor.
										target.Anchor = ReadUnsignedIntValue(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "crosses":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Palette = null;
									}
									else
									{
										// "crosses" goes to Palette and "crossesAt" to Scheme, the
										// same pairing PopulateDateAxis uses.
										target.Palette = ReadCrosses(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							case "crossesAt":
							{
								if (reader.Read())
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
										target.Scheme = null;
									}
									else
									{
										target.Scheme = ReadDoubleValue(reader, handler);
									}
								}
								else
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								break;
							}

							default:
							{
								// Unrecognised series-axis keys are skipped under "SjsCtSerAx".
								handler.SkipUnknownProperty("SjsCtSerAx", propertyName, reader);
								break;
							}
						}

						break;
					}

					case Newtonsoft.Json.JsonToken.EndObject:
					{
						return;
					}

					default:
					{
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a single-key object whose "serAx" value holds the series axes. Non-object input is
		/// skipped under "SjsCtPlotAreaPart13" and yields null.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxes ReadPlotAreaSeriesAxis(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPlotAreaPart13", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxes result = new GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxes();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// The reader is on "serAx", on another key, or on EndObject when this call starts.
			PopulatePlotAreaSeriesAxis(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static void PopulatePlotAreaSeriesAxis(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxes target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
					{
						string propertyName;
						propertyName = (string)reader.Value;
						// Only "serAx" is recognised, so a plain if replaces a switch.
						if (propertyName == "serAx")
						{
							if (reader.Read())
							{
								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Entries = null;
								}
								else
								{
									// ReadSeriesAxisArray consumes the entire value into Entries.
									// An explicit null clears Entries.
									target.Entries = ReadSeriesAxisArray(reader, handler);
								}
							}
							else
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
						}
						else
						{
							// Other keys are skipped under "SjsCtPlotAreaPart13".
							handler.SkipUnknownProperty("SjsCtPlotAreaPart13", propertyName, reader);
						}

						break;
					}

					case Newtonsoft.Json.JsonToken.EndObject:
					{
						return;
					}

					default:
					{
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Entry point for a plot-area object. It uses the same None/StartObject guard and depth
		/// check as the axis readers, and skips non-object input under "SjsCtPlotArea".
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaModel2 ReadPlotArea(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPlotArea", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaModel2 result = new GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaModel2();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// ReadPlotAreaProperties fills result and must stop on this object's EndObject, like
			// the Populate methods above.
			ReadPlotAreaProperties(reader, result, handler);
			// The reader depth must match the plot area's StartObject depth once
			// ReadPlotAreaProperties returns.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}
	}
}
