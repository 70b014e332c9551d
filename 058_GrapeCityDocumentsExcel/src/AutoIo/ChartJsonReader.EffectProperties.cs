/*
 * Reads a JSON object of drawing effects, token by token from a Json.NET JsonReader, into a
 * ShapeContainer and several nested format objects. ReadEffects walks the property names of an
 * object the caller has already entered. For each recognized key it advances to the value, stores
 * null for a JSON null, or hands the value to a Read* method that builds the nested object. Each
 * nested reader pairs an entry method with a *Properties loop: the entry method checks for
 * StartObject, records the depth, steps inside and verifies the depth afterward. Unknown keys and
 * values go to UnknownValueHandler; malformed token sequences raise the handler's exceptions.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class ChartJsonReader
    {
		/// <summary>
		/// Fills target from the effect object whose first inner token (a PropertyName or the
		/// EndObject of an empty object) is already current, because the do/while examines the
		/// current token before it reads again. Keys that are absent leave their target fields
		/// untouched, while a repeated key overwrites the earlier value. The method returns with
		/// the reader on the closing EndObject, so the caller must advance past it.
		/// </summary>
		private static void ReadEffects(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer target, UnknownValueHandler handler)
		{
			// The trailing Read in the while condition is the only place this loop advances
			// between properties. Every branch below must therefore leave the reader on the last
			// token of the value it consumed, which for a nested object is its EndObject;
			// otherwise the next iteration would start mid-value.
			do
			{
				switch (reader.TokenType)
				{
				case Newtonsoft.Json.JsonToken.PropertyName:
				{
					// Only PropertyName tokens reach this point, so the cast reads the key text;
					// matching is exact and case-sensitive through the string switch.
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
					// Every case follows the same steps: Read moves from the key to its value, a
					// false return means input ended after a key and is reported as truncation, an
					// explicit JSON null clears the field, and anything else goes to a reader. An
					// explicit null therefore differs from an absent key, which leaves the field
					// as it was.
					case "cont":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Fill = null;
							break;
						}
						// Whatever ReadEffectContainerValue returns replaces Fill, including null
						// if it rejects the value.
						target.Fill = ReadEffectContainerValue(reader, handler);
						break;
					case "effect":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Title = null;
							break;
						}
						// The inner break exits only the property switch; control still falls to
						// the outer break and then to the loop's Read.
						target.Title = ReadEffectReference(reader, handler);
						break;
					case "alphaBiLevel":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Axis = null;
							break;
						}
						// The nested readers in this class return null when the value is not an
						// object, after skipping it through the handler. For example,
						// "alphaBiLevel": 5 ends with target.Axis set to null rather than left
						// unchanged.
						target.Axis = ReadAlphaBiLevel(reader, handler);
						break;
					case "alphaCeiling":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Legend = null;
							break;
						}
						// ReadAlphaCeiling recognizes no inner keys, so any object here yields an
						// empty, non-null LegendFormat.
						target.Legend = ReadAlphaCeiling(reader, handler);
						break;
					case "alphaFloor":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Plot = null;
							break;
						}
						target.Plot = ReadAlphaFloor(reader, handler);
						break;
					case "alphaInv":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Series = null;
							break;
						}
						// The "alphaInv" and "clrRepl" values are both read by
						// DrawingJsonReader.ReadColorChoice, but they are stored in different
						// fields (Series and DataPoint).
						target.Series = DrawingJsonReader.ReadColorChoice(reader, handler);
						break;
					case "alphaMod":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Format = null;
							break;
						}
						target.Format = ReadAlphaModulateEffect(reader, handler);
						break;
					case "alphaModFix":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Border = null;
							break;
						}
						target.Border = ReadAlphaModulateFixed(reader, handler);
						break;
					case "alphaOutset":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Marker = null;
							break;
						}
						target.Marker = ReadAlphaOutset(reader, handler);
						break;
					case "alphaRepl":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Label = null;
							break;
						}
						target.Label = ReadAlphaReplace(reader, handler);
						break;
					case "biLevel":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Gridlines = null;
							break;
						}
						// Some cases delegate to DrawingJsonReader instead of to a reader in this
						// class; the null handling before the call is the same either way.
						target.Gridlines = DrawingJsonReader.ReadBiLevelEffect(reader, handler);
						break;
					case "blend":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.TextBody = null;
							break;
						}
						// ReadBlendEffect2 is not one of the readers in this part of the class;
						// only its result is stored here.
						target.TextBody = ReadBlendEffect2(reader, handler);
						break;
					case "blur":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.ErrorBars = null;
							break;
						}
						// For "blur": {"rad": 5} the call consumes the whole inner object and
						// leaves the reader on its EndObject. The loop's Read then moves to the
						// next key or to this object's EndObject.
						target.ErrorBars = ReadBlur(reader, handler);
						break;
					case "clrChange":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Trendline = null;
							break;
						}
						target.Trendline = ReadColorChange(reader, handler);
						break;
					case "clrRepl":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.DataPoint = null;
							break;
						}
						target.DataPoint = DrawingJsonReader.ReadColorChoice(reader, handler);
						break;
					case "duotone":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.DataPoints = null;
							break;
						}
						// "duotone" is read as a collection through ReadColorChoices, unlike the
						// single-choice color readers used above.
						target.DataPoints = DrawingJsonReader.ReadColorChoices(reader, handler);
						break;
					case "fill":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.SeriesData = null;
							break;
						}
						target.SeriesData = ReadFillProperties(reader, handler);
						break;
					case "fillOverlay":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Ticks = null;
							break;
						}
						target.Ticks = ReadFillOverlayEffect(reader, handler);
						break;
					case "glow":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.DataLabels = null;
							break;
						}
						// ReadGlow2 fills a DataLabelsFormat from the glow object's radius and
						// color keys.
						target.DataLabels = ReadGlow2(reader, handler);
						break;
					case "grayscl":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.ChartArea = null;
							break;
						}
						target.ChartArea = DrawingJsonReader.ReadGrayscaleEffect(reader, handler);
						break;
					case "hsl":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Layout = null;
							break;
						}
						// ReadHsl2 stores hue, saturation and luminance on a LayoutFormat.
						target.Layout = ReadHsl2(reader, handler);
						break;
					case "innerShdw":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Shape = null;
							break;
						}
						target.Shape = ReadInnerShadowObject(reader, handler);
						break;
					case "lum":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.View = null;
							break;
						}
						target.View = DrawingJsonReader.ReadLuminanceEffect(reader, handler);
						break;
					case "outerShdw":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Sheet = null;
							break;
						}
						target.Sheet = ReadOuterShadowEffect(reader, handler);
						break;
					case "prstShdw":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Workbook = null;
							break;
						}
						target.Workbook = DrawingJsonReader.ReadPresetShadowEffect(reader, handler);
						break;
					case "reflection":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Comment = null;
							break;
						}
						target.Comment = ReadReflectionEffect(reader, handler);
						break;
					case "relOff":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Hyperlink = null;
							break;
						}
						target.Hyperlink = ReadRelativeOffsetEffect(reader, handler);
						break;
					case "softEdge":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Image = null;
							break;
						}
						target.Image = ReadSoftEdgesEffect(reader, handler);
						break;
					case "tint":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Connector = null;
							break;
						}
						target.Connector = ReadTintEffect(reader, handler);
						break;
					// This last case uses if/else instead of an early break, which has the same
					// effect as the other cases.
					case "xfrm":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Group = null;
						}
						else
						{
							target.Group = ReadTransformEffect(reader, handler);
						}
						break;
					default:
						// An unrecognized key is handed to the handler together with the
						// "SjsEgEffect" label, and the handler is expected to consume the key's
						// value. The loop's Read then continues from whatever position the handler
						// leaves.
						handler.SkipUnknownProperty("SjsEgEffect", propertyName, reader);
						break;
					}
					// This break exits the token switch so that the while condition reads the next
					// token.
					break;
				}
				// Returning on EndObject without reading past it is what lets the callers' depth
				// checks and their own loops line up.
				case Newtonsoft.Json.JsonToken.EndObject:
					return;
				// Any other token in key position, such as a bare value or StartArray, means the
				// object is malformed, and the read stops with an exception.
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Builds an AxisFormat from one alpha bi-level object. The reader must be on the value
		/// token, or on None for a reader that has not yet been read. The result is null when the
		/// value is not an object.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.AxisFormat ReadAlphaBiLevel(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			// A reader that has produced no token yet is advanced once, so the method also works
			// as a top-level entry point. The result of that Read is not checked; an empty input
			// then fails the StartObject test below.
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			// A scalar or array is skipped through the handler with the StartObject marker as the
			// expected shape, and null is returned. The caller then stores that null.
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAlphaBiLevelEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Drawing.AxisFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.AxisFormat();
			// This is the depth of the StartObject token. In Json.NET the matching EndObject
			// reports the same depth, which is what the check after the loop compares against.
			int depth = reader.Depth;
			// This step moves onto the first key, or straight onto EndObject for {}. In the {}
			// case the properties loop returns at once and leaves an AxisFormat with nothing set.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadAlphaBiLevelProperties(reader, result, handler);
			// The loop only returns normally on an EndObject. A depth mismatch means it stopped
			// somewhere other than this object's close, for example because the input ran out, and
			// the method raises an error instead of returning a partial result.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Reads the keys inside an alpha bi-level object. Only "thresh" is recognized; it is
		/// stored in Style as a percentage value.
		/// </summary>
		private static void ReadAlphaBiLevelProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.AxisFormat target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case Newtonsoft.Json.JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					// For {"thresh": 50000} the Read reaches the number, ReadPercentageValue
					// converts it, and the loop's Read then lands on EndObject.
					if (propertyName == "thresh")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Style = null;
						}
						else
						{
							target.Style = ReadPercentageValue(reader, handler);
						}
					}
					else
					{
						// Other keys are skipped under the "SjsCtAlphaBiLevelEffect" label,
						// leaving the result's other fields unset.
						handler.SkipUnknownProperty("SjsCtAlphaBiLevelEffect", propertyName, reader);
					}
					break;
				}
				case Newtonsoft.Json.JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Same entry contract as ReadAlphaBiLevel: it advances a fresh reader, skips non-object
		/// values and returns null for them, and checks the depth after the loop.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.LegendFormat ReadAlphaCeiling(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAlphaCeilingEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Drawing.LegendFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.LegendFormat();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadAlphaCeilingProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Recognizes no keys, so every property of the object is passed to the handler. The
		/// returned LegendFormat is always an empty, non-null instance when the value was an
		/// object.
		/// </summary>
		private static void ReadAlphaCeilingProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.LegendFormat target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case Newtonsoft.Json.JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					handler.SkipUnknownProperty("SjsCtAlphaCeilingEffect", propertyName, reader);
					break;
				}
				case Newtonsoft.Json.JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Same entry contract as the other nested readers, producing a PlotFormat.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.PlotFormat ReadAlphaFloor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAlphaFloorEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Drawing.PlotFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.PlotFormat();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadAlphaFloorProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// As with the alpha ceiling loop, no key is recognized. The resulting PlotFormat carries
		/// no values, and its presence marks only that an object was given.
		/// </summary>
		private static void ReadAlphaFloorProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.PlotFormat target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case Newtonsoft.Json.JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					handler.SkipUnknownProperty("SjsCtAlphaFloorEffect", propertyName, reader);
					break;
				}
				case Newtonsoft.Json.JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Same entry contract as the other nested readers; it builds a BorderFormat from an alpha
		/// modulate fixed object.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.BorderFormat ReadAlphaModulateFixed(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAlphaModulateFixedEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Drawing.BorderFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.BorderFormat();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadAlphaModulateFixedProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Only "amt" is recognized; it is stored in Stroke as a percentage. A JSON null clears
		/// Stroke, and an absent key leaves it unset.
		/// </summary>
		private static void ReadAlphaModulateFixedProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.BorderFormat target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case Newtonsoft.Json.JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					// The comparison is exact, so a key with different casing such as "Amt" goes
					// to the handler.
					if (propertyName == "amt")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Stroke = null;
						}
						else
						{
							target.Stroke = ReadPercentageValue(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtAlphaModulateFixedEffect", propertyName, reader);
					}
					break;
				}
				case Newtonsoft.Json.JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Same entry contract as the other nested readers; it builds a MarkerFormat from an alpha
		/// outset object.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerFormat ReadAlphaOutset(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAlphaOutsetEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerFormat();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadAlphaOutsetProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Only "rad" is recognized, and it is read as an integer into Fill. The alpha ceiling and
		/// floor loops, by contrast, read nothing.
		/// </summary>
		private static void ReadAlphaOutsetProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerFormat target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case Newtonsoft.Json.JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "rad")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Fill = null;
						}
						else
						{
							// The number is parsed by ReadIntegerValue rather than
							// ReadPercentageValue, unlike "thresh" and "amt".
							target.Fill = ReadIntegerValue(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtAlphaOutsetEffect", propertyName, reader);
					}
					break;
				}
				case Newtonsoft.Json.JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Same entry contract as the other nested readers; it builds a LabelFormat from an alpha
		/// replace object.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.LabelFormat ReadAlphaReplace(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAlphaReplaceEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Drawing.LabelFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.LabelFormat();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadAlphaReplaceProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// The single recognized key "a" is read as a percentage into Font; every other key is
		/// skipped under the "SjsCtAlphaReplaceEffect" label.
		/// </summary>
		private static void ReadAlphaReplaceProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.LabelFormat target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case Newtonsoft.Json.JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "a")
					{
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
							target.Font = ReadPercentageValue(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtAlphaReplaceEffect", propertyName, reader);
					}
					break;
				}
				case Newtonsoft.Json.JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Same entry contract as the other nested readers; it builds an ErrorBarFormat from a blur
		/// object.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarFormat ReadBlur(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtBlurEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarFormat();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadBlurProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Reads "rad" as an integer into Color and "grow" as text into Caption; any other key is
		/// skipped.
		/// </summary>
		private static void ReadBlurProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarFormat target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case Newtonsoft.Json.JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
					case "rad":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Color = null;
						}
						else
						{
							target.Color = ReadIntegerValue(reader, handler);
						}
						break;
					case "grow":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Caption = null;
							break;
						}
						// An object or array under "grow" is skipped through the handler with the
						// key name as context, and Caption keeps its previous value instead of
						// being cleared.
						if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCtBlurEffect", propertyName, reader);
						}
						else
						{
							// Any scalar is turned into text first. For example, "grow": true
							// becomes "True" through Convert.ToString, and 1 becomes "1". The text
							// then goes through the XmlEntityEscaper converter before it is
							// stored.
							target.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
						}
						break;
					default:
						handler.SkipUnknownProperty("SjsCtBlurEffect", propertyName, reader);
						break;
					}
					break;
				}
				case Newtonsoft.Json.JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Same entry contract as the other nested readers; it builds a TrendlineFormat from a
		/// color change object.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.TrendlineFormat ReadColorChange(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtColorChangeEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Drawing.TrendlineFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TrendlineFormat();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadColorChangeProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Reads "useA" as text into Name and the two colors into Start and End. Any of the three
		/// may be missing, in which case that field stays unset.
		/// </summary>
		private static void ReadColorChangeProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TrendlineFormat target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case Newtonsoft.Json.JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
					case "useA":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Name = null;
						}
						else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
						{
							// As with "grow", an object or array is skipped and Name is left
							// unchanged rather than set to null.
							handler.SkipUnknownValue("SjsCtColorChangeEffect", propertyName, reader);
						}
						else
						{
							// A scalar such as 0 is stored as "0" after the escaper conversion; no
							// boolean parsing happens here.
							target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
						}
						break;
					case "clrFrom":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Start = null;
						}
						else
						{
							// "clrFrom" and "clrTo" share ReadColorChoice, so both accept the same
							// color forms.
							target.Start = DrawingJsonReader.ReadColorChoice(reader, handler);
						}
						break;
					case "clrTo":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.End = null;
						}
						else
						{
							target.End = DrawingJsonReader.ReadColorChoice(reader, handler);
						}
						break;
					default:
						handler.SkipUnknownProperty("SjsCtColorChangeEffect", propertyName, reader);
						break;
					}
					break;
				}
				case Newtonsoft.Json.JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Same entry contract as the other nested readers; it builds a DataLabelsFormat from a
		/// glow object.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabelsFormat ReadGlow2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtGlowEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabelsFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabelsFormat();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadGlowProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Reads the radius as an integer plus up to five color keys, each into its own field.
		/// Nothing clears the other color fields, so an object with both "srgbClr" and "schemeClr"
		/// sets both Format and Spacing.
		/// </summary>
		private static void ReadGlowProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabelsFormat target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case Newtonsoft.Json.JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
					case "rad":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Fill = null;
						}
						else
						{
							target.Fill = ReadIntegerValue(reader, handler);
						}
						break;
					case "scrgbClr":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Position = null;
						}
						else
						{
							// The scRGB, scheme and preset colors use DrawingJsonReader, while the
							// sRGB, HSL and system colors use readers of this class; the null
							// handling around each call is the same.
							target.Position = DrawingJsonReader.ReadScRgbColor(reader, handler);
						}
						break;
					case "srgbClr":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Format = null;
						}
						else
						{
							target.Format = ReadSrgbColor(reader, handler);
						}
						break;
					case "hslClr":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Alignment = null;
						}
						else
						{
							target.Alignment = ReadHslColor2(reader, handler);
						}
						break;
					case "sysClr":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Offset = null;
						}
						else
						{
							target.Offset = ReadSystemColor2(reader, handler);
						}
						break;
					case "schemeClr":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Spacing = null;
						}
						else
						{
							target.Spacing = DrawingJsonReader.ReadSchemeColor(reader, handler);
						}
						break;
					case "prstClr":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Visibility = null;
						}
						else
						{
							target.Visibility = DrawingJsonReader.ReadPresetColor(reader, handler);
						}
						break;
					default:
						handler.SkipUnknownProperty("SjsCtGlowEffect", propertyName, reader);
						break;
					}
					break;
				}
				case Newtonsoft.Json.JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Same entry contract as the other nested readers; it builds a LayoutFormat from an HSL
		/// effect object.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutFormat ReadHsl2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtHsleffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutFormat();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadHslProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Reads "hue" as an integer into Area, and "sat" and "lum" as percentages into Width and
		/// Height. For {"hue": 0, "sat": 100000}, Area and Width are set and Height stays unset.
		/// </summary>
		private static void ReadHslProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutFormat target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case Newtonsoft.Json.JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
					case "hue":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Area = null;
						}
						else
						{
							target.Area = ReadIntegerValue(reader, handler);
						}
						break;
					case "sat":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Width = null;
						}
						else
						{
							target.Width = ReadPercentageValue(reader, handler);
						}
						break;
					case "lum":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
						{
							target.Height = null;
						}
						else
						{
							target.Height = ReadPercentageValue(reader, handler);
						}
						break;
					default:
						// Unknown keys are skipped under the "SjsCtHsleffect" label, spelled
						// exactly as the handler receives it.
						handler.SkipUnknownProperty("SjsCtHsleffect", propertyName, reader);
						break;
					}
					break;
				}
				// As in every loop here, the reader is left on EndObject so that ReadHsl2's depth
				// check compares it with the recorded StartObject depth.
				case Newtonsoft.Json.JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}
	}
}
