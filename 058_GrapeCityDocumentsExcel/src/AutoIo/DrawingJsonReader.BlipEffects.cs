/*
 * Turns a group of small JSON objects, each holding one image-effect member, into wrapper objects
 * by streaming tokens from a Newtonsoft.Json JsonReader. Each Read method checks that the reader
 * is on an object start and creates its wrapper. It then steps inside, hands the reader to its
 * paired Populate method, and checks that the reader came back to the depth it started at. Each
 * Populate method loops over member tokens until EndObject and knows one property name. For that
 * name, JSON null becomes a null member and any other value goes to a nested reader method
 * elsewhere in the partial class. Unknown members and non-object values go to the
 * UnknownValueHandler with a per-shape type name, and structural faults become exceptions made by
 * that handler.
 */
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo {

	internal partial class DrawingJsonReader {

		/// <summary>
		/// Reads one object into a new MarkerWrapper, or returns null when the current token is not
		/// an object start. On success the reader is left on the object's own EndObject, so the
		/// caller's loop can advance past it with a normal Read.
		/// </summary>
		private static MarkerWrapper ReadAlphaOutset(JsonReader reader, UnknownValueHandler handler) {
			// A reader that has not read anything yet reports None, and one Read moves it onto the
			// first token. If the input is empty, the token stays None and the StartObject test
			// below passes it to the handler.
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				// A number, string or array in this position goes to the handler with this type
				// name and the object-start marker, and no wrapper is made, so the calling
				// property ends up null.
				handler.SkipUnknownValue("SjsJsonAnonymousType491", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			MarkerWrapper value = new MarkerWrapper();
			// The StartObject depth is saved because Json.NET reports the matching EndObject at
			// the same depth. For a root object both are 0, while its members are at 1, so a match
			// after Populate shows the loop stopped on this object's end and not inside a child.
			int depth = reader.Depth;
			// Steps past the opening brace so Populate starts on the first property name, or on
			// EndObject for an empty object; a false result means the input ended right after the
			// brace.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateAlphaOutset(reader, value, handler);
			// Populate also leaves quietly when Read returns false in mid-object, so this
			// comparison is what turns a cut-off input or a stop at the wrong level into an error.
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Walks the members, starting at the current token, which must be a property name or the
		/// closing EndObject. For {"alphaOutset":{...}} it sees the name, delegates the nested
		/// object, reads on to EndObject and returns with the reader resting there.
		/// </summary>
		private static void PopulateAlphaOutset(JsonReader reader, MarkerWrapper value, UnknownValueHandler handler) {
			// A do-while is used because the caller has already moved onto the first member, and
			// reading before the first test would skip it.
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							case @"alphaOutset":
								// Moves from the property name onto its value; if no value
								// follows, the input was cut off.
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								// An explicit null clears Marker, while an absent property leaves
								// whatever the new wrapper already holds. If the name appears
								// twice, the later value overwrites the earlier one.
								if( reader.TokenType == JsonToken.Null ) value.Marker = null;
								else value.Marker = ReadAlphaOutset2(reader, handler);
								break;
							default:
								// The loop's next Read assumes the handler has consumed the whole
								// unknown value. If the handler stopped on the name, a scalar
								// value would then reach the default branch and abort.
								handler.SkipUnknownProperty("SjsJsonAnonymousType491", propName, reader);
								break;
						}
						break;
					// Returns without reading further, so the caller still sees EndObject when it
					// compares depths.
					case JsonToken.EndObject:
						return;
					// Any other token at member level, such as a value with no name before it,
					// cannot occur in a well-formed object, so loading stops.
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}

		/// <summary>
		/// Builds a LabelWrapper from an object whose known member is "alphaRepl". A non-object
		/// value yields null rather than an empty wrapper.
		/// </summary>
		private static LabelWrapper ReadAlphaReplace(JsonReader reader, UnknownValueHandler handler) {
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				handler.SkipUnknownValue("SjsJsonAnonymousType493", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			LabelWrapper value = new LabelWrapper();
			int depth = reader.Depth;
			// For {} this Read lands on EndObject and Populate returns at once. The depths then
			// match, so the result is a LabelWrapper with Label never assigned.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateAlphaReplace(reader, value, handler);
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Fills Label from the "alphaRepl" member, delegating non-null values to
		/// ReadAlphaReplace2.
		/// </summary>
		private static void PopulateAlphaReplace(JsonReader reader, LabelWrapper value, UnknownValueHandler handler) {
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							// The C# string switch compares names exactly, case included, so
							// "AlphaRepl" would take the unknown-property path.
							case @"alphaRepl":
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if( reader.TokenType == JsonToken.Null ) value.Label = null;
								else value.Label = ReadAlphaReplace2(reader, handler);
								break;
							default:
								// Trace of {"alphaRepl":null,"x":[1]}: Label becomes null, "x"
								// goes to the handler, and the next Read reaches EndObject, which
								// ends the loop.
								handler.SkipUnknownProperty("SjsJsonAnonymousType493", propName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}

		/// <summary>
		/// Builds a GridWrapper from an object with a "biLevel" member, following the same enter,
		/// populate and depth-check order as the other readers.
		/// </summary>
		private static GridWrapper ReadBiLevel(JsonReader reader, UnknownValueHandler handler) {
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				// Each reader passes its own type name here, so the handler is told which object
				// shape was expected when the value was not an object.
				handler.SkipUnknownValue("SjsJsonAnonymousType495", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GridWrapper value = new GridWrapper();
			int depth = reader.Depth;
			// The saved depth must be taken before this Read; reading first would record the depth
			// of the first member.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateBiLevel(reader, value, handler);
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Sets Gridlines from "biLevel", using ReadBiLevelEffect for any non-null value.
		/// </summary>
		private static void PopulateBiLevel(JsonReader reader, GridWrapper value, UnknownValueHandler handler) {
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							case @"biLevel":
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								// A null value leaves the reader on the Null token, and the loop's
								// Read moves past it just as it would past a nested object's end.
								if( reader.TokenType == JsonToken.Null ) value.Gridlines = null;
								else value.Gridlines = ReadBiLevelEffect(reader, handler);
								break;
							default:
								handler.SkipUnknownProperty("SjsJsonAnonymousType495", propName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						// Reaching this throw means the token stream is no longer inside a normal
						// object body.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}

		/// <summary>
		/// Builds a TextBodyWrapper from an object whose "blend" member is read by ReadBlendEffect.
		/// </summary>
		private static TextBodyWrapper ReadBlend(JsonReader reader, UnknownValueHandler handler) {
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				handler.SkipUnknownValue("SjsJsonAnonymousType497", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			TextBodyWrapper value = new TextBodyWrapper();
			int depth = reader.Depth;
			// After this call the reader is inside the object, which is the position PopulateBlend
			// expects.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateBlend(reader, value, handler);
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Sets TextBody from "blend". Other members are skipped through the handler, so their
		/// order does not matter.
		/// </summary>
		private static void PopulateBlend(JsonReader reader, TextBodyWrapper value, UnknownValueHandler handler) {
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							case @"blend":
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								// Null clears TextBody. Absence leaves it as created, so a caller
								// cannot tell absence from an unset default by this member alone.
								if( reader.TokenType == JsonToken.Null ) value.TextBody = null;
								else value.TextBody = ReadBlendEffect(reader, handler);
								break;
							default:
								// Unknown names are reported together with this object's type
								// name, so the handler knows which shape the member was found in.
								handler.SkipUnknownProperty("SjsJsonAnonymousType497", propName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}

		/// <summary>
		/// Builds an ErrorBarWrapper from an object with a "blur" member, or returns null after
		/// handing a non-object value to the handler.
		/// </summary>
		private static ErrorBarWrapper ReadBlur(JsonReader reader, UnknownValueHandler handler) {
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				handler.SkipUnknownValue("SjsJsonAnonymousType499", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			ErrorBarWrapper value = new ErrorBarWrapper();
			int depth = reader.Depth;
			// If Read fails here the wrapper is dropped and the exception propagates, so the
			// caller never receives a half-filled object.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateBlur(reader, value, handler);
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Sets ErrorBars from "blur" through ReadBlur2, leaving the reader on EndObject when it
		/// returns.
		/// </summary>
		private static void PopulateBlur(JsonReader reader, ErrorBarWrapper value, UnknownValueHandler handler) {
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							case @"blur":
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								// With {"blur":null,"blur":{...}} the second entry wins, because
								// each match simply assigns ErrorBars again.
								if( reader.TokenType == JsonToken.Null ) value.ErrorBars = null;
								else value.ErrorBars = ReadBlur2(reader, handler);
								break;
							default:
								handler.SkipUnknownProperty("SjsJsonAnonymousType499", propName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						// An array start directly at member level, for example, lands here and
						// aborts the load.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}

		/// <summary>
		/// Builds a TrendlineWrapper from an object with a "clrChange" member, which
		/// ReadColorChange2 reads.
		/// </summary>
		private static TrendlineWrapper ReadColorChange(JsonReader reader, UnknownValueHandler handler) {
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				handler.SkipUnknownValue("SjsJsonAnonymousType501", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			TrendlineWrapper value = new TrendlineWrapper();
			int depth = reader.Depth;
			// Entering the object before Populate keeps the StartObject token out of the member
			// loop, where it would hit the throwing default branch.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateColorChange(reader, value, handler);
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Sets Trendline from "clrChange"; the loop returns on the first EndObject it sees at this
		/// level.
		/// </summary>
		private static void PopulateColorChange(JsonReader reader, TrendlineWrapper value, UnknownValueHandler handler) {
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							case @"clrChange":
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								// Because the nested reader consumes the whole child object, the
								// child's own EndObject never reaches this loop's EndObject case.
								if( reader.TokenType == JsonToken.Null ) value.Trendline = null;
								else value.Trendline = ReadColorChange2(reader, handler);
								break;
							default:
								handler.SkipUnknownProperty("SjsJsonAnonymousType501", propName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						// This throw is raised through the handler, so the exception type and
						// message handling belong to UnknownValueHandler.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}

		/// <summary>
		/// Builds a DataPointWrapper from an object with a "clrRepl" member, read as a single color
		/// choice.
		/// </summary>
		private static DataPointWrapper ReadColorReplace(JsonReader reader, UnknownValueHandler handler) {
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				handler.SkipUnknownValue("SjsJsonAnonymousType503", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			DataPointWrapper value = new DataPointWrapper();
			int depth = reader.Depth;
			// Trace of {"clrRepl":{...}}: this Read moves to the "clrRepl" name, and Populate
			// reads the child and stops on the outer EndObject. That EndObject has the same depth
			// as the saved value, so the wrapper is returned.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateColorReplace(reader, value, handler);
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Sets DataPoint from "clrRepl" through ReadColorChoice.
		/// </summary>
		private static void PopulateColorReplace(JsonReader reader, DataPointWrapper value, UnknownValueHandler handler) {
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							case @"clrRepl":
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								// Only JSON null is treated as clearing. Other scalars such as
								// false or 0 are passed to ReadColorChoice, which decides how to
								// treat them.
								if( reader.TokenType == JsonToken.Null ) value.DataPoint = null;
								else value.DataPoint = ReadColorChoice(reader, handler);
								break;
							default:
								// Skipped members do not stop the loop, so a known member after
								// several unknown ones is still read.
								handler.SkipUnknownProperty("SjsJsonAnonymousType503", propName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}

		/// <summary>
		/// Builds a DataPointList from an object whose "duotone" member is read by
		/// ReadColorChoices, the plural variant.
		/// </summary>
		private static DataPointList ReadDuotone(JsonReader reader, UnknownValueHandler handler) {
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				handler.SkipUnknownValue("SjsJsonAnonymousType505", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			DataPointList value = new DataPointList();
			int depth = reader.Depth;
			// The same truncation check as the other readers applies, so even an object holding a
			// list fails here if the input stops after its brace.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateDuotone(reader, value, handler);
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Sets DataPoints from "duotone"; the whole member value is passed to ReadColorChoices in
		/// one call.
		/// </summary>
		private static void PopulateDuotone(JsonReader reader, DataPointList value, UnknownValueHandler handler) {
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							case @"duotone":
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								// A null "duotone" sets DataPoints to null rather than an empty
								// collection, so code that uses it later must allow for null.
								if( reader.TokenType == JsonToken.Null ) value.DataPoints = null;
								else value.DataPoints = ReadColorChoices(reader, handler);
								break;
							default:
								// Unknown members of this object are reported under this type name
								// and skipped, with no effect on DataPoints.
								handler.SkipUnknownProperty("SjsJsonAnonymousType505", propName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}

		/// <summary>
		/// Builds a SeriesDataWrapper from an object with a "fill" member, read by
		/// ReadFillProperties.
		/// </summary>
		private static SeriesDataWrapper ReadFill(JsonReader reader, UnknownValueHandler handler) {
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				handler.SkipUnknownValue("SjsJsonAnonymousType507", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			SeriesDataWrapper value = new SeriesDataWrapper();
			int depth = reader.Depth;
			// The reader arrives here on StartObject, either because it was passed that way or
			// because of the single Read at the top of the method.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateFill(reader, value, handler);
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Sets SeriesData from "fill". The member may be anywhere in the object, since every
		/// member is seen in turn.
		/// </summary>
		private static void PopulateFill(JsonReader reader, SeriesDataWrapper value, UnknownValueHandler handler) {
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							case @"fill":
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								// After the nested call returns, the loop's Read must land on the
								// next member name or on EndObject; any other token throws below.
								if( reader.TokenType == JsonToken.Null ) value.SeriesData = null;
								else value.SeriesData = ReadFillProperties(reader, handler);
								break;
							default:
								handler.SkipUnknownProperty("SjsJsonAnonymousType507", propName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						// An unexpected token stops the whole load instead of being skipped,
						// unlike an unknown property name.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}

		/// <summary>
		/// Builds a TickWrapper from an object with a "fillOverlay" member, read by
		/// ReadFillOverlayEffect.
		/// </summary>
		private static TickWrapper ReadFillOverlay(JsonReader reader, UnknownValueHandler handler) {
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				handler.SkipUnknownValue("SjsJsonAnonymousType509", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			TickWrapper value = new TickWrapper();
			int depth = reader.Depth;
			// A missing token after the opening brace is reported as truncation, not as an unknown
			// value.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateFillOverlay(reader, value, handler);
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Sets Ticks from "fillOverlay"; a member named "fill" here is unknown and is skipped.
		/// </summary>
		private static void PopulateFillOverlay(JsonReader reader, TickWrapper value, UnknownValueHandler handler) {
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							case @"fillOverlay":
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								// Null clears Ticks. A nested object goes to
								// ReadFillOverlayEffect, which must stop on that object's last
								// token for the loop to stay in step.
								if( reader.TokenType == JsonToken.Null ) value.Ticks = null;
								else value.Ticks = ReadFillOverlayEffect(reader, handler);
								break;
							default:
								handler.SkipUnknownProperty("SjsJsonAnonymousType509", propName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						// Reaching this point means the member loop has lost its place in the
						// token stream.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}

		/// <summary>
		/// Builds a DataLabelsWrapper from an object with a "glow" member, read by ReadGlowEffect.
		/// </summary>
		private static DataLabelsWrapper ReadGlow(JsonReader reader, UnknownValueHandler handler) {
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				handler.SkipUnknownValue("SjsJsonAnonymousType511", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			DataLabelsWrapper value = new DataLabelsWrapper();
			int depth = reader.Depth;
			// For the input "{" with nothing after it, this Read returns false and the load stops
			// with the truncation message.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateGlow(reader, value, handler);
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Sets DataLabels from "glow" and returns as soon as this object's EndObject is seen.
		/// </summary>
		private static void PopulateGlow(JsonReader reader, DataLabelsWrapper value, UnknownValueHandler handler) {
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							case @"glow":
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								// Null stores null and does not call ReadGlowEffect.
								if( reader.TokenType == JsonToken.Null ) value.DataLabels = null;
								else value.DataLabels = ReadGlowEffect(reader, handler);
								break;
							default:
								// Skipping rather than throwing lets objects with extra members
								// still load their known member.
								handler.SkipUnknownProperty("SjsJsonAnonymousType511", propName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}

		/// <summary>
		/// Builds a ChartAreaWrapper from an object with a "grayscl" member, read by
		/// ReadGrayscaleEffect.
		/// </summary>
		private static ChartAreaWrapper ReadGrayscale(JsonReader reader, UnknownValueHandler handler) {
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				handler.SkipUnknownValue("SjsJsonAnonymousType513", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			ChartAreaWrapper value = new ChartAreaWrapper();
			int depth = reader.Depth;
			// Populate is called with the reader already past StartObject, which is the
			// precondition it relies on.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateGrayscale(reader, value, handler);
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Sets ChartArea from "grayscl". The name must match exactly, so "grayscale" is treated as
		/// unknown.
		/// </summary>
		private static void PopulateGrayscale(JsonReader reader, ChartAreaWrapper value, UnknownValueHandler handler) {
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							case @"grayscl":
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								// Null clears ChartArea; any other value is passed to
								// ReadGrayscaleEffect.
								if( reader.TokenType == JsonToken.Null ) value.ChartArea = null;
								else value.ChartArea = ReadGrayscaleEffect(reader, handler);
								break;
							default:
								handler.SkipUnknownProperty("SjsJsonAnonymousType513", propName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						// Any token other than a name or EndObject aborts the load, because the
						// object body is malformed.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}

		/// <summary>
		/// Builds a LayoutWrapper from an object with an "hsl" member, read by ReadHslEffect.
		/// </summary>
		private static LayoutWrapper ReadHsl(JsonReader reader, UnknownValueHandler handler) {
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				handler.SkipUnknownValue("SjsJsonAnonymousType515", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			LayoutWrapper value = new LayoutWrapper();
			int depth = reader.Depth;
			// The depth saved just above must not be taken after this Read, because the first
			// member has a depth one greater.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateHsl(reader, value, handler);
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Sets Layout from "hsl", skipping any other members through the handler.
		/// </summary>
		private static void PopulateHsl(JsonReader reader, LayoutWrapper value, UnknownValueHandler handler) {
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							case @"hsl":
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								// Null clears Layout; otherwise ReadHslEffect reads the child
								// value and leaves the reader on its last token.
								if( reader.TokenType == JsonToken.Null ) value.Layout = null;
								else value.Layout = ReadHslEffect(reader, handler);
								break;
							default:
								handler.SkipUnknownProperty("SjsJsonAnonymousType515", propName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						// A bare value here aborts the load instead of being skipped.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}

		/// <summary>
		/// Builds a ShapeWrapper from an object with an "innerShdw" member. The entry is
		/// ReadInnerShadow2, which fills the member through PopulateInnerShadow and
		/// ReadInnerShadow.
		/// </summary>
		private static ShapeWrapper ReadInnerShadow2(JsonReader reader, UnknownValueHandler handler) {
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				handler.SkipUnknownValue("SjsJsonAnonymousType517", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			ShapeWrapper value = new ShapeWrapper();
			int depth = reader.Depth;
			// Entering the object here means PopulateInnerShadow never sees the opening brace.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateInnerShadow(reader, value, handler);
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Sets Shape from "innerShdw", calling ReadInnerShadow for a non-null value.
		/// </summary>
		private static void PopulateInnerShadow(JsonReader reader, ShapeWrapper value, UnknownValueHandler handler) {
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							case @"innerShdw":
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								// ReadInnerShadow must leave the reader on the child's last token;
								// otherwise the loop's Read would skip or repeat tokens.
								if( reader.TokenType == JsonToken.Null ) value.Shape = null;
								else value.Shape = ReadInnerShadow(reader, handler);
								break;
							default:
								handler.SkipUnknownProperty("SjsJsonAnonymousType517", propName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						// Reaching this throw means the object body holds a token that is not a
						// member name.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}

		/// <summary>
		/// Builds a ViewWrapper from an object with a "lum" member, read by ReadLuminanceEffect.
		/// </summary>
		private static ViewWrapper ReadLuminance(JsonReader reader, UnknownValueHandler handler) {
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				handler.SkipUnknownValue("SjsJsonAnonymousType519", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			ViewWrapper value = new ViewWrapper();
			int depth = reader.Depth;
			// The same enter, populate and depth-check steps as the other readers apply here, so
			// an empty object yields a ViewWrapper with View unset.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateLuminance(reader, value, handler);
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Sets View from "lum"; the loop ends on this object's EndObject, not on any nested one.
		/// </summary>
		private static void PopulateLuminance(JsonReader reader, ViewWrapper value, UnknownValueHandler handler) {
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							case @"lum":
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								// An explicit null sets View to null, while an absent member
								// leaves View as the wrapper was created.
								if( reader.TokenType == JsonToken.Null ) value.View = null;
								else value.View = ReadLuminanceEffect(reader, handler);
								break;
							default:
								handler.SkipUnknownProperty("SjsJsonAnonymousType519", propName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						// An unexpected token here stops the load.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}

		/// <summary>
		/// Builds a SheetWrapper from an object with an "outerShdw" member, read by
		/// ReadOuterShadowEffect.
		/// </summary>
		private static SheetWrapper ReadOuterShadow(JsonReader reader, UnknownValueHandler handler) {
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				handler.SkipUnknownValue("SjsJsonAnonymousType521", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			SheetWrapper value = new SheetWrapper();
			int depth = reader.Depth;
			// If the input ends here, loading stops with the truncation message.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateOuterShadow(reader, value, handler);
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Sets Sheet from "outerShdw"; a member named "innerShdw" in this object is unknown and is
		/// skipped.
		/// </summary>
		private static void PopulateOuterShadow(JsonReader reader, SheetWrapper value, UnknownValueHandler handler) {
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							case @"outerShdw":
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								// Null clears Sheet; otherwise the child is passed to
								// ReadOuterShadowEffect.
								if( reader.TokenType == JsonToken.Null ) value.Sheet = null;
								else value.Sheet = ReadOuterShadowEffect(reader, handler);
								break;
							default:
								handler.SkipUnknownProperty("SjsJsonAnonymousType521", propName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						// Anything other than a member name or EndObject aborts the load.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}

		/// <summary>
		/// Builds a WorkbookWrapper from an object with a "prstShdw" member, read by
		/// ReadPresetShadowEffect.
		/// </summary>
		private static WorkbookWrapper ReadPresetShadow(JsonReader reader, UnknownValueHandler handler) {
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				handler.SkipUnknownValue("SjsJsonAnonymousType523", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			WorkbookWrapper value = new WorkbookWrapper();
			int depth = reader.Depth;
			// The reader must move past StartObject before Populate, whose switch has no case for
			// that token.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulatePresetShadow(reader, value, handler);
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Sets Workbook from "prstShdw" and returns with the reader on EndObject.
		/// </summary>
		private static void PopulatePresetShadow(JsonReader reader, WorkbookWrapper value, UnknownValueHandler handler) {
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							case @"prstShdw":
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								// A repeated "prstShdw" member replaces the earlier value, and a
								// null entry clears it.
								if( reader.TokenType == JsonToken.Null ) value.Workbook = null;
								else value.Workbook = ReadPresetShadowEffect(reader, handler);
								break;
							default:
								handler.SkipUnknownProperty("SjsJsonAnonymousType523", propName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						// Reaching this throw means the object body is malformed.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}

		/// <summary>
		/// Builds a CommentWrapper from an object with a "reflection" member, read by
		/// ReadReflectionEffect.
		/// </summary>
		private static CommentWrapper ReadReflection(JsonReader reader, UnknownValueHandler handler) {
			if( reader.TokenType == JsonToken.None ) reader.Read();
			if( reader.TokenType != JsonToken.StartObject ) {
				handler.SkipUnknownValue("SjsJsonAnonymousType525", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			CommentWrapper value = new CommentWrapper();
			int depth = reader.Depth;
			// A false Read here means the input ended inside the object, so loading stops.
			if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateReflection(reader, value, handler);
			if( reader.Depth != depth ) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return value;
		}

		/// <summary>
		/// Sets Comment from "reflection". As in every Populate method here, unknown members are
		/// skipped and stray tokens abort the load.
		/// </summary>
		private static void PopulateReflection(JsonReader reader, CommentWrapper value, UnknownValueHandler handler) {
			do {
				switch( reader.TokenType ) {
					case JsonToken.PropertyName:
						string propName = (string)reader.Value;
						switch( propName ) {
							case @"reflection":
								if( !reader.Read() ) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								// Null clears Comment; any other value goes to
								// ReadReflectionEffect, which must stop on the value's last token.
								if( reader.TokenType == JsonToken.Null ) value.Comment = null;
								else value.Comment = ReadReflectionEffect(reader, handler);
								break;
							default:
								handler.SkipUnknownProperty("SjsJsonAnonymousType525", propName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						// A token that is not a member name or the end of the object stops the
						// load.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while( reader.Read() );
		}
	}
}
