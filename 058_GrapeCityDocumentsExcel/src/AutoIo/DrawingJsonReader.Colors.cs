/*
 * Reads color descriptions from JSON into drawing and chart model objects, using Newtonsoft.Json's
 * forward-only reader. They cover value keys such as "val", "hue", "sat" and "lum", and transform
 * keys such as "tint", "shade", "alpha" and their "Off"/"Mod" variants. Each Read method checks
 * that the reader is on a StartObject, creates the result, steps inside, hands off to its Fill
 * method and then checks that the reader is back at the object's own depth. Each Fill method loops
 * over properties, routes every known key to a typed value reader and a target member, and clears
 * the member on JSON null. Unknown keys and unexpected shapes go to the UnknownValueHandler. The
 * only state shared between the methods is the reader position, so each step must leave the reader
 * on the last token it consumed.
 */
using System;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class DrawingJsonReader
	{
		/// <summary>
		/// Unlike the Read wrappers, this method does not look for a StartObject. The caller must
		/// already have placed the reader on the first token inside the object, which is a
		/// PropertyName or, for an empty object, EndObject. For "{}" it returns at once and leaves
		/// every ShapeStyle member untouched. It returns with the reader on the object's EndObject.
		/// </summary>
		private static void ReadColorTransformProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyle target, UnknownValueHandler handler)
		{
			// A do-while is used so that the token the caller positioned on is handled before any
			// Read; a plain while loop would skip the first property.
			do
			{
				switch (reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
						// For a PropertyName token, Value holds the key as a string, so this cast
						// is valid for every token that reaches this case.
						var propertyName = (string) reader.Value;
						// Each key overwrites its member, so if a key appears twice, the later
						// value wins. Keys that are absent leave whatever the target already held.
						switch (propertyName)
						{
							// "r", "g" and "b" are read with ReadPercentageValue and go into Fill,
							// Line and Effect respectively.
							case "r":
								// Moves from the key to its value. If the stream ends right after
								// a key, the input is reported as truncated instead of leaving a
								// half-filled target.
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								// An explicit JSON null clears the member, which differs from
								// leaving the key out, where the member keeps its earlier value.
								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Fill = null;
								}
								else
								{
									// The value reader starts on the value's first token. The
									// loop's trailing Read then steps past the value, so the
									// reader must finish on the value's last token or the next
									// property would be missed.
									target.Fill = ReadPercentageValue(reader, handler);
								}

								break;
							case "g":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Line = null;
								}
								else
								{
									target.Line = ReadPercentageValue(reader, handler);
								}

								break;
							case "b":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Effect = null;
								}
								else
								{
									target.Effect = ReadPercentageValue(reader, handler);
								}

								break;
							// "tint", "shade" and "alpha" share ReadPositiveFixedPercentage, while
							// "alphaOff" uses ReadFixedPercentage and "alphaMod"/"hueMod" use
							// ReadPositivePercentage. Keep each key's reader when editing, because
							// they are not interchangeable here.
							case "tint":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Outline = null;
								}
								else
								{
									target.Outline = ReadPositiveFixedPercentage(reader, handler);
								}

								break;
							case "shade":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.OutlineAlt = null;
								}
								else
								{
									target.OutlineAlt = ReadPositiveFixedPercentage(reader, handler);
								}

								break;
							// "inv" and "gray" have their own readers (ReadInverseTransform,
							// ReadGrayscaleTransform) and are not parsed as percentages.
							case "inv":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shadow = null;
								}
								else
								{
									target.Shadow = ReadInverseTransform(reader, handler);
								}

								break;
							case "gray":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Glow = null;
								}
								else
								{
									target.Glow = ReadGrayscaleTransform(reader, handler);
								}

								break;
							case "alpha":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.OutlineCopy = null;
								}
								else
								{
									target.OutlineCopy = ReadPositiveFixedPercentage(reader, handler);
								}

								break;
							case "alphaOff":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.SoftEdge = null;
								}
								else
								{
									target.SoftEdge = ReadFixedPercentage(reader, handler);
								}

								break;
							case "alphaMod":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Reflection = null;
								}
								else
								{
									target.Reflection = ReadPositivePercentage(reader, handler);
								}

								break;
							// "hue" is read as a positive fixed angle and "hueOff" as a plain
							// angle, into Theme and Scene.
							case "hue":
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
									target.Theme = ReadPositiveFixedAngle(reader, handler);
								}

								break;
							case "hueOff":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Scene = null;
								}
								else
								{
									target.Scene = ReadAngle(reader, handler);
								}

								break;
							case "hueMod":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.ReflectionCopy = null;
								}
								else
								{
									target.ReflectionCopy = ReadPositivePercentage(reader, handler);
								}

								break;
							// The six saturation and luminance keys all use ReadPercentage, one
							// member each: sat→Shape3D, satOff→Shape3DAlt, satMod→Shape3DTop,
							// lum→Shape3DBottom, lumOff→Shape3DSide, lumMod→Shape3DDepth.
							case "sat":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shape3D = null;
								}
								else
								{
									target.Shape3D = ReadPercentage(reader, handler);
								}

								break;
							case "satOff":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shape3DAlt = null;
								}
								else
								{
									target.Shape3DAlt = ReadPercentage(reader, handler);
								}

								break;
							case "satMod":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shape3DTop = null;
								}
								else
								{
									target.Shape3DTop = ReadPercentage(reader, handler);
								}

								break;
							case "lum":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shape3DBottom = null;
								}
								else
								{
									target.Shape3DBottom = ReadPercentage(reader, handler);
								}

								break;
							case "lumOff":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shape3DSide = null;
								}
								else
								{
									target.Shape3DSide = ReadPercentage(reader, handler);
								}

								break;
							case "lumMod":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shape3DDepth = null;
								}
								else
								{
									target.Shape3DDepth = ReadPercentage(reader, handler);
								}

								break;
							default:
								// Unknown keys are passed with an empty type label. The handler
								// has to consume the value so that the loop's next Read lands on
								// the following key or EndObject.
								handler.SkipUnknownProperty("", propertyName, reader);
								break;
						}

						break;
					// Returns without reading, so the caller sees this object's EndObject. The
					// Read wrappers' depth check relies on this.
					case Newtonsoft.Json.JsonToken.EndObject:
						return;
					default:
						// Any other token where a key was expected, such as a bare value or
						// StartArray, means the reader is out of step with the object structure,
						// so parsing stops with an exception.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Example for {"val":"x"} with StartObject at depth d: Read moves to PropertyName "val",
		/// the Fill method stores the converted "x" in Text, the next Read reaches EndObject at
		/// depth d and Fill returns, so the depth check passes and the result is returned.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.ChartEx.LabelText ReadChartExDataValue(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			// None means the reader has not been advanced yet, so one Read moves it onto the first
			// token. On empty input it stays None and falls into the skip branch below.
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}

			// A value that is not an object (a string, number, null or array) is not parsed. The
			// handler is given the type label and the StartObject marker, and the caller gets the
			// type's default value.
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType293", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(GrapeCity.Documents.Excel.AutoIo.ChartEx.LabelText);
			}

			var result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.LabelText();
			// Json.NET reports the same Depth for a StartObject and its matching EndObject.
			// Recording it here lets the check after the Fill call confirm that the reader stopped
			// on this object's closing token.
			var depth = reader.Depth;
			// Steps inside the object. Input that ends right after the opening brace is reported
			// as truncated.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillChartExDataValue(reader, result, handler);
			// Fails if the Fill method stopped anywhere other than this object's own EndObject,
			// for example inside a nested value.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Only the key "val" is recognised, and it is written to Text. All other keys go to the
		/// handler. The reader must start inside the object and is left on its EndObject.
		/// </summary>
		private static void FillChartExDataValue(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.LabelText target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
						var propertyName = (string) reader.Value;
						if (propertyName == "val")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}

							// JSON null sets Text to null.
							if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
							{
								target.Text = null;
							}
							else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
							         reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
							{
								// An object or array where a string was expected is handed to the
								// handler with the key as the marker, and Text keeps its earlier
								// value.
								handler.SkipUnknownValue("SjsJsonAnonymousType293", propertyName, reader);
							}
							else
							{
								// A scalar of any kind is turned into a string with
								// Convert.ToString and then passed through the ValueConverter
								// instance that uses XmlEntityEscaper. A number token 5, for
								// instance, is stored as the text "5".
								target.Text = GrapeCity.Documents.Excel.AutoIo.ValueConverter<System.String, System.String, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
							}
						}
						else
						{
							// Every key other than "val" is skipped through the handler, which
							// must consume that key's value.
							handler.SkipUnknownProperty("", propertyName, reader);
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
		/// Same wrapper pattern as ReadChartExDataValue: it accepts only a StartObject, hands a
		/// fresh TextStyleSet to FillSrgbColor and checks that the reader ends at the starting
		/// depth. Any other token is skipped through the handler under the label "SjsCtSrgbColor".
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyleSet ReadSrgbColor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtSrgbColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyleSet);
			}

			var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyleSet();
			var depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillSrgbColor(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Handles "val" as text in Caption plus the same sixteen transform keys as
		/// ReadColorTransformProperties, with identical member and reader choices. There are no
		/// "r"/"g"/"b" keys here, so those go to the handler.
		/// </summary>
		private static void FillSrgbColor(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyleSet target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
						var propertyName = (string) reader.Value;
						switch (propertyName)
						{
							// "val" is kept as converted text; it is not parsed as a number here.
							case "val":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Caption = null;
								}
								else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
								         reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
								{
									// A structured value for "val" is skipped with the key as the
									// marker, and Caption keeps its earlier value.
									handler.SkipUnknownValue("SjsCtSrgbColor", propertyName, reader);
								}
								else
								{
									target.Caption = GrapeCity.Documents.Excel.AutoIo.ValueConverter<System.String, System.String, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
								}

								break;
							// From here on, each transform case mirrors
							// ReadColorTransformProperties key for key, so a change to one mapping
							// usually needs the same change in both methods.
							case "tint":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Outline = null;
								}
								else
								{
									target.Outline = ReadPositiveFixedPercentage(reader, handler);
								}

								break;
							case "shade":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.OutlineAlt = null;
								}
								else
								{
									target.OutlineAlt = ReadPositiveFixedPercentage(reader, handler);
								}

								break;
							case "inv":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shadow = null;
								}
								else
								{
									target.Shadow = ReadInverseTransform(reader, handler);
								}

								break;
							case "gray":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Glow = null;
								}
								else
								{
									target.Glow = ReadGrayscaleTransform(reader, handler);
								}

								break;
							case "alpha":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.OutlineCopy = null;
								}
								else
								{
									target.OutlineCopy = ReadPositiveFixedPercentage(reader, handler);
								}

								break;
							case "alphaOff":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.SoftEdge = null;
								}
								else
								{
									target.SoftEdge = ReadFixedPercentage(reader, handler);
								}

								break;
							case "alphaMod":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Reflection = null;
								}
								else
								{
									target.Reflection = ReadPositivePercentage(reader, handler);
								}

								break;
							case "hue":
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
									target.Theme = ReadPositiveFixedAngle(reader, handler);
								}

								break;
							case "hueOff":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Scene = null;
								}
								else
								{
									target.Scene = ReadAngle(reader, handler);
								}

								break;
							case "hueMod":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.ReflectionCopy = null;
								}
								else
								{
									target.ReflectionCopy = ReadPositivePercentage(reader, handler);
								}

								break;
							case "sat":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shape3D = null;
								}
								else
								{
									target.Shape3D = ReadPercentage(reader, handler);
								}

								break;
							case "satOff":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shape3DAlt = null;
								}
								else
								{
									target.Shape3DAlt = ReadPercentage(reader, handler);
								}

								break;
							case "satMod":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shape3DTop = null;
								}
								else
								{
									target.Shape3DTop = ReadPercentage(reader, handler);
								}

								break;
							case "lum":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shape3DBottom = null;
								}
								else
								{
									target.Shape3DBottom = ReadPercentage(reader, handler);
								}

								break;
							case "lumOff":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shape3DSide = null;
								}
								else
								{
									target.Shape3DSide = ReadPercentage(reader, handler);
								}

								break;
							case "lumMod":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shape3DDepth = null;
								}
								else
								{
									target.Shape3DDepth = ReadPercentage(reader, handler);
								}

								break;
							default:
								// Unknown keys go to the handler with an empty type label, as in
								// the other Fill methods.
								handler.SkipUnknownProperty("", propertyName, reader);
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
		/// Wrapper for a three-key object: it builds an AxisGroup2 through FillChartExHslColor and
		/// uses the label "SjsChartExJsonAnonymousType300" when the value is not an object.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.ChartEx.AxisGroup2 ReadChartExHslColor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsChartExJsonAnonymousType300", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(GrapeCity.Documents.Excel.AutoIo.ChartEx.AxisGroup2);
			}

			var result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.AxisGroup2();
			var depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillChartExHslColor(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Recognises only "hue", "sat" and "lum". Transform keys such as "tint" or "alpha" are not
		/// handled here and go to the handler as unknown.
		/// </summary>
		private static void FillChartExHslColor(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.AxisGroup2 target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
						var propertyName = (string) reader.Value;
						switch (propertyName)
						{
							// "hue" is read with ReadIntegerValue into Source, while "sat" and
							// "lum" below use ReadPercentageValue for Primary and Secondary.
							case "hue":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Source = null;
								}
								else
								{
									target.Source = ReadIntegerValue(reader, handler);
								}

								break;
							case "sat":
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
									target.Primary = ReadPercentageValue(reader, handler);
								}

								break;
							case "lum":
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
									target.Secondary = ReadPercentageValue(reader, handler);
								}

								break;
							default:
								handler.SkipUnknownProperty("", propertyName, reader);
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
		/// Wrapper that builds a ChartFormat through FillHslColor and uses the label
		/// "SjsCtHslColor" when the value is not an object.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.ChartFormat ReadHslColor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtHslColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(GrapeCity.Documents.Excel.AutoIo.Drawing.ChartFormat);
			}

			var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ChartFormat();
			var depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillHslColor(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Mixes the value keys "hue"/"sat"/"lum" with transform keys. The members are not the ones
		/// ReadColorTransformProperties uses for the same keys: satOff→Shape3D, satMod→Shape3DAlt,
		/// lumOff→Shape3DTop and lumMod→Shape3DBottom. Because "hue" is taken by the value key, no
		/// case here writes Theme.
		/// </summary>
		private static void FillHslColor(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ChartFormat target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
						var propertyName = (string) reader.Value;
						switch (propertyName)
						{
							case "tint":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Outline = null;
								}
								else
								{
									target.Outline = ReadPositiveFixedPercentage(reader, handler);
								}

								break;
							case "shade":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.OutlineAlt = null;
								}
								else
								{
									target.OutlineAlt = ReadPositiveFixedPercentage(reader, handler);
								}

								break;
							case "inv":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shadow = null;
								}
								else
								{
									target.Shadow = ReadInverseTransform(reader, handler);
								}

								break;
							case "gray":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Glow = null;
								}
								else
								{
									target.Glow = ReadGrayscaleTransform(reader, handler);
								}

								break;
							case "alpha":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.OutlineCopy = null;
								}
								else
								{
									target.OutlineCopy = ReadPositiveFixedPercentage(reader, handler);
								}

								break;
							case "alphaOff":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.SoftEdge = null;
								}
								else
								{
									target.SoftEdge = ReadFixedPercentage(reader, handler);
								}

								break;
							case "alphaMod":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Reflection = null;
								}
								else
								{
									target.Reflection = ReadPositivePercentage(reader, handler);
								}

								break;
							// "hueOff" and "hueMod" keep the same members and readers (Scene,
							// ReflectionCopy) as in the sRGB reader.
							case "hueOff":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Scene = null;
								}
								else
								{
									target.Scene = ReadAngle(reader, handler);
								}

								break;
							case "hueMod":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.ReflectionCopy = null;
								}
								else
								{
									target.ReflectionCopy = ReadPositivePercentage(reader, handler);
								}

								break;
							// The saturation and luminance transforms use ReadPercentage into
							// members shifted one place from FillSrgbColor's mapping, so copying
							// cases between the two methods would change which member receives
							// each key.
							case "satOff":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shape3D = null;
								}
								else
								{
									target.Shape3D = ReadPercentage(reader, handler);
								}

								break;
							case "satMod":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shape3DAlt = null;
								}
								else
								{
									target.Shape3DAlt = ReadPercentage(reader, handler);
								}

								break;
							case "lumOff":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shape3DTop = null;
								}
								else
								{
									target.Shape3DTop = ReadPercentage(reader, handler);
								}

								break;
							case "lumMod":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Shape3DBottom = null;
								}
								else
								{
									target.Shape3DBottom = ReadPercentage(reader, handler);
								}

								break;
							// In this method "hue" is the color's own hue, read with
							// ReadPositiveFixedAngleValue into TextBody, rather than the transform
							// that sets Theme elsewhere.
							case "hue":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.TextBody = null;
								}
								else
								{
									target.TextBody = ReadPositiveFixedAngleValue(reader, handler);
								}

								break;
							// "sat" and "lum" are read with ReadPercentageOrDoubleValue into Nodes
							// and EffectNodes, not with the plain ReadPercentage used for their
							// Off/Mod variants.
							case "sat":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Nodes = null;
								}
								else
								{
									target.Nodes = ReadPercentageOrDoubleValue(reader, handler);
								}

								break;
							case "lum":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.EffectNodes = null;
								}
								else
								{
									target.EffectNodes = ReadPercentageOrDoubleValue(reader, handler);
								}

								break;
							default:
								handler.SkipUnknownProperty("", propertyName, reader);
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
		/// Wrapper that builds a NamePair through FillChartExSystemColorValue and uses the label
		/// "SjsJsonAnonymousType305" when the value is not an object.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.ChartEx.NamePair ReadChartExSystemColorValue(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType305", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(GrapeCity.Documents.Excel.AutoIo.ChartEx.NamePair);
			}

			var result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.NamePair();
			var depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillChartExSystemColorValue(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Two string keys: "val" goes to Key and "lastClr" goes to Value. Both are converted the
		/// same way as Text in FillChartExDataValue.
		/// </summary>
		private static void FillChartExSystemColorValue(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.NamePair target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
						var propertyName = (string) reader.Value;
						switch (propertyName)
						{
							case "val":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									// JSON null clears Key. A structured value leaves it untouched
									// and is skipped through the handler.
									target.Key = null;
								}
								else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
								         reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsJsonAnonymousType305", propertyName, reader);
								}
								else
								{
									// Scalars are stringified with Convert.ToString and then
									// passed through the XmlEntityEscaper converter, so non-string
									// tokens also end up as text.
									target.Key = GrapeCity.Documents.Excel.AutoIo.ValueConverter<System.String, System.String,
										GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
								}

								break;
							case "lastClr":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
								{
									target.Value = null;
								}
								else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
								         reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
								{
									// An object or array for "lastClr" is skipped under the key
									// name, and Value keeps its earlier value.
									handler.SkipUnknownValue("SjsJsonAnonymousType305", propertyName, reader);
								}
								else
								{
									target.Value = GrapeCity.Documents.Excel.AutoIo.ValueConverter<System.String, System.String,
										GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
								}

								break;
							default:
								// Unknown keys go to the handler, which must consume their values
								// so the loop stays aligned on property names.
								handler.SkipUnknownProperty("", propertyName, reader);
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
		/// Wrapper that builds a ChartStyle and uses the label "SjsCtSystemColor" for non-object
		/// values, following the same None, StartObject and depth steps as the other Read methods.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.ChartStyle ReadSystemColor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtSystemColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(GrapeCity.Documents.Excel.AutoIo.Drawing.ChartStyle);
			}

			var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ChartStyle();
			var depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			// PopulateSystemColor is entered on the first token inside the object. The depth check
			// below requires it to finish on this object's EndObject.
			PopulateSystemColor(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}
	}
}
