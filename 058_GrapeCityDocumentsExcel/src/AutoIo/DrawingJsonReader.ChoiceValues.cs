/*
 * Converts Newtonsoft JSON tokens into drawing and chart model values. Two list readers check for
 * a StartArray, note its depth and step inside. A shared fill loop then adds one entry per element
 * until EndArray, and the caller checks that the reader is back at the starting depth. Each choice
 * reader looks at the current token's kind and fills exactly one property of a fresh result
 * object. A JSON null leaves that object empty, and any other token kind goes to the handler's
 * SkipUnknownValue. Callers must place the reader on the value's first token, or on None before
 * reading starts, and every reader leaves it on the value's last token.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.AutoIo.ChartEx;
    using GrapeCity.Documents.Excel.AutoIo.Drawing;
    using Newtonsoft.Json;
	internal partial class DrawingJsonReader
	{
		private static IReadOnlyList<DataPoint2> ReadAdjustPointList(JsonReader reader, UnknownValueHandler handler)
		{
			// A reader that has produced no token yet is advanced once here, and an input with no
			// tokens at all is reported as truncated.
			if (reader.TokenType == JsonToken.None && !reader.Read()) throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
			if (reader.TokenType != JsonToken.StartArray)
			{
				// For a non-array value the handler skips it and null is returned, so callers can
				// tell a wrong-shaped value from an empty array, which yields an empty list.
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtAdjPoint2d", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			var list = new List<DataPoint2>();
			// This is the depth of the StartArray token. The elements sit one level deeper, and
			// the matching EndArray comes back to this depth.
			int depth = reader.Depth;
			// This moves onto the first element, or straight onto EndArray when the array is
			// empty.
			if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			FillAdjustPointList(reader, list, handler);
			// The fill loop also stops when Read returns false. This check accepts only a stop on
			// the array's own closing token.
			if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return list;
		}

		/// <summary>
		/// Each element reader must leave the reader on its element's last token, so that the Read
		/// at the bottom of the loop lands on the next element or on EndArray.
		/// </summary>
		private static void FillAdjustPointList(JsonReader reader, List<DataPoint2> items, UnknownValueHandler handler)
		{
			do
			{
				DataPoint2 item;
				switch (reader.TokenType)
				{
					case JsonToken.StartObject:
						item = ReadAdjustPoint2d(reader, handler);
						break;
					case JsonToken.Null:
						item = null;
						break;
					case JsonToken.EndArray:
						// The loop returns before Add, so the closing token never becomes an
						// entry.
						return;
					default:
						// Unreadable elements still add a null entry, which keeps positions
						// aligned. For example, [{...}, null, 5] gives three entries: a point,
						// null and null.
						handler.SkipUnknownValue("IReadOnlyListOfSjsCtAdjPoint2d", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
						item = null;
						break;
				}

				items.Add(item);
			} while (reader.Read());
		}

		/// <summary>
		/// Follows the same array protocol as ReadAdjustPointList, but each object element becomes
		/// a DataLabel through ReadConnectionSite.
		/// </summary>
		private static IReadOnlyList<DataLabel> ReadConnectionSiteList2(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None && !reader.Read()) throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
			if (reader.TokenType != JsonToken.StartArray)
			{
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtConnectionSite", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			var list = new List<DataLabel>();
			int depth = reader.Depth;
			if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			FillConnectionSiteList(reader, list, handler);
			if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return list;
		}

		/// <summary>
		/// This is the fill loop for ReadConnectionSiteList2. Null and unrecognised elements keep
		/// their slots as null entries, and the loop returns on EndArray without adding it.
		/// </summary>
		private static void FillConnectionSiteList(JsonReader reader, List<DataLabel> items, UnknownValueHandler handler)
		{
			do
			{
				DataLabel item;
				switch (reader.TokenType)
				{
					case JsonToken.StartObject:
						item = ReadConnectionSite(reader, handler);
						break;
					case JsonToken.Null:
						item = null;
						break;
					case JsonToken.EndArray:
						return;
					default:
						handler.SkipUnknownValue("IReadOnlyListOfSjsCtConnectionSite", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
						item = null;
						break;
				}

				items.Add(item);
			} while (reader.Read());
		}

		private static IntegerValue ReadIntegerValue(JsonReader reader, UnknownValueHandler handler)
		{
			// Unlike the list readers, this ignores the result of Read. An empty input leaves the
			// token as None, which falls through to the default branch.
			if (reader.TokenType == JsonToken.None) reader.Read();
			// The depth is taken at the value's own token. The final check therefore works for
			// scalars, which do not move the reader, and for any nested reader that must end on
			// the matching end token.
			var depth = reader.Depth;
			var result = new IntegerValue();
			switch (reader.TokenType)
			{
				case JsonToken.Integer:
					// An integer token sets only LongValue. For example, 42 gives LongValue 42 and
					// leaves TextValue unset.
					result.LongValue = System.Convert.ToInt64(reader.Value);
					break;
				case JsonToken.String:
					// String values go through the XmlEntityEscaper converter instead of being
					// stored as read.
					result.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
					break;
				case JsonToken.Null:
					break;
				default:
					handler.SkipUnknownValue("SjsInteger", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
			}

			// This check catches any branch, including the handler's skip, that leaves the reader
			// deeper or shallower than where the value began.
			if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Integer and Float tokens both end up in DoubleValue, so 3 and 3.0 give the same result.
		/// Strings go to TextValue.
		/// </summary>
		private static DoubleOrTextValue ReadNumberValue(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None) reader.Read();
			var depth = reader.Depth;
			var result = new DoubleOrTextValue();
			switch (reader.TokenType)
			{
				case JsonToken.Integer:
					result.DoubleValue = System.Convert.ToDouble(reader.Value);
					break;
				case JsonToken.Float:
					result.DoubleValue = System.Convert.ToDouble(reader.Value);
					break;
				case JsonToken.String:
					result.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
					break;
				case JsonToken.Null:
					break;
				default:
					handler.SkipUnknownValue("SjsNumber", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
			}

			if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// A paragraph value can come as a single object, stored in SingleItem through the chart
		/// reader, or as an array, stored in ItemList. Only one of the two is set.
		/// </summary>
		private static StyleCollection ReadTextParagraphs2(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None) reader.Read();
			var depth = reader.Depth;
			var result = new StyleCollection();
			switch (reader.TokenType)
			{
				case JsonToken.StartArray:
					// ReadTextParagraphs reads the whole array, so the depth check below needs it
					// to stop on the matching EndArray.
					result.ItemList = ReadTextParagraphs(reader, handler);
					break;
				case JsonToken.StartObject:
					result.SingleItem = ChartJsonReader.ReadTextParagraph(reader, handler);
					break;
				case JsonToken.Null:
					break;
				default:
					handler.SkipUnknownValue("SjsCtTextParagraphs", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
			}

			if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// An object is read as a text block into Run, and a plain string is stored in Position. A
		/// result holds one or the other, never both.
		/// </summary>
		private static GradientStop2 ReadTextRunValue(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None) reader.Read();
			var depth = reader.Depth;
			var result = new GradientStop2();
			switch (reader.TokenType)
			{
				case JsonToken.StartObject:
					result.Run = ReadTextBlock(reader, handler);
					break;
				case JsonToken.String:
					result.Position = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
					break;
				case JsonToken.Null:
					break;
				default:
					handler.SkipUnknownValue("SjsTextRunString", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
			}

			if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Numbers of either token kind become DoubleValue, and strings become TextValue. For
		/// example, 50 gives DoubleValue 50.0.
		/// </summary>
		private static PercentValue ReadPercentageValue(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None) reader.Read();
			var depth = reader.Depth;
			var result = new PercentValue();
			switch (reader.TokenType)
			{
				case JsonToken.Integer:
					result.DoubleValue = System.Convert.ToDouble(reader.Value);
					break;
				case JsonToken.Float:
					result.DoubleValue = System.Convert.ToDouble(reader.Value);
					break;
				case JsonToken.String:
					result.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
					break;
				case JsonToken.Null:
					break;
				default:
					handler.SkipUnknownValue("SjsStPercentage", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
			}

			if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// An object becomes Root through ReadNamedValue, and an array becomes Children through
		/// ReadEffects. A null leaves both unset.
		/// </summary>
		private static ShapeGroup ReadEffectContainerChoice(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None) reader.Read();
			var depth = reader.Depth;
			var result = new ShapeGroup();
			switch (reader.TokenType)
			{
				case JsonToken.StartObject:
					result.Root = ReadNamedValue(reader, handler);
					break;
				case JsonToken.StartArray:
					result.Children = ReadEffects(reader, handler);
					break;
				case JsonToken.Null:
					break;
				default:
					handler.SkipUnknownValue("SjsCtEffectContainer", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
			}

			if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// An object is read by ReadDuotoneObject into TabStops, and an array of color choices goes
		/// into Paragraphs.
		/// </summary>
		private static SpacingInfo ReadDuotoneChoice(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None) reader.Read();
			var depth = reader.Depth;
			var result = new SpacingInfo();
			switch (reader.TokenType)
			{
				case JsonToken.StartObject:
					result.TabStops = ReadDuotoneObject(reader, handler);
					break;
				case JsonToken.StartArray:
					result.Paragraphs = ReadColorChoices(reader, handler);
					break;
				case JsonToken.Null:
					break;
				default:
					handler.SkipUnknownValue("SjsDuotone", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
			}

			if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Accepts either one extension object, stored in Current, or an array of them, stored in
		/// Items. Only the branch matching the token kind runs.
		/// </summary>
		private static OptionList ReadOfficeArtExtensionChoice(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None) reader.Read();
			var depth = reader.Depth;
			var result = new OptionList();
			switch (reader.TokenType)
			{
				case JsonToken.StartObject:
					result.Current = ReadOfficeArtExtension(reader, handler);
					break;
				case JsonToken.StartArray:
					result.Items = ReadOfficeArtExtensions(reader, handler);
					break;
				case JsonToken.Null:
					break;
				default:
					handler.SkipUnknownValue("SjsEgOfficeArtExtension", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
			}

			if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// This is a three-way choice: an integer goes to Value, a string to Text, and an object to
		/// Reference through ReadPositiveFixedAngle.
		/// </summary>
		private static IntValueSource ReadPositiveFixedAngleValue(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None) reader.Read();
			var depth = reader.Depth;
			var result = new IntValueSource();
			switch (reader.TokenType)
			{
				case JsonToken.Integer:
					// Convert.ToInt32 narrows the parsed integer. A number above 2147483647 throws
					// OverflowException instead of being clipped.
					result.Value = System.Convert.ToInt32(reader.Value);
					break;
				case JsonToken.String:
					result.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
					break;
				case JsonToken.StartObject:
					result.Reference = ReadPositiveFixedAngle(reader, handler);
					break;
				case JsonToken.Null:
					break;
				default:
					handler.SkipUnknownValue("SjsInt32StringCtPositiveFixedAngle", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
			}

			if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Like ReadPositiveFixedAngleValue, this has three branches. Integer and Float tokens both
		/// become a double in Value, and an object is read by ReadPercentage into Reference.
		/// </summary>
		private static DoubleValueSource ReadPercentageOrDoubleValue(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None) reader.Read();
			var depth = reader.Depth;
			var result = new DoubleValueSource();
			switch (reader.TokenType)
			{
				case JsonToken.Integer:
					result.Value = System.Convert.ToDouble(reader.Value);
					break;
				case JsonToken.Float:
					result.Value = System.Convert.ToDouble(reader.Value);
					break;
				case JsonToken.String:
					result.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
					break;
				case JsonToken.StartObject:
					result.Reference = ReadPercentage(reader, handler);
					break;
				case JsonToken.Null:
					break;
				default:
					handler.SkipUnknownValue("SjsDoubleStringCtPercentage", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
			}

			if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Numbers of either token kind become NumericValue as a double, and strings go through the
		/// escaper into TextValue. No range is checked here.
		/// </summary>
		private static NumericValueSource ReadGapWidthRatioValue(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None) reader.Read();
			var depth = reader.Depth;
			var result = new NumericValueSource();
			switch (reader.TokenType)
			{
				case JsonToken.Integer:
					result.NumericValue = System.Convert.ToDouble(reader.Value);
					break;
				case JsonToken.Float:
					result.NumericValue = System.Convert.ToDouble(reader.Value);
					break;
				case JsonToken.String:
					result.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
					break;
				case JsonToken.Null:
					break;
				default:
					handler.SkipUnknownValue("SjsStGapWidthRatio", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
			}

			if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Uses the same number-or-string pattern as ReadGapWidthRatioValue, with its own type name
		/// passed to the handler when it skips an unexpected token.
		/// </summary>
		private static NumberOrTextValue ReadDoubleOrAutomaticValue(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None) reader.Read();
			var depth = reader.Depth;
			var result = new NumberOrTextValue();
			switch (reader.TokenType)
			{
				case JsonToken.Integer:
					result.NumericValue = System.Convert.ToDouble(reader.Value);
					break;
				case JsonToken.Float:
					result.NumericValue = System.Convert.ToDouble(reader.Value);
					break;
				case JsonToken.String:
					result.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
					break;
				case JsonToken.Null:
					break;
				default:
					handler.SkipUnknownValue("SjsStDoubleOrAutomatic", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
			}

			if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// The last number-or-string reader follows the same steps. A number fills NumericValue, a
		/// string fills TextValue, and a null leaves both unset.
		/// </summary>
		private static NumericTextValue ReadValueAxisUnitValue(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None) reader.Read();
			var depth = reader.Depth;
			var result = new NumericTextValue();
			switch (reader.TokenType)
			{
				case JsonToken.Integer:
					result.NumericValue = System.Convert.ToDouble(reader.Value);
					break;
				case JsonToken.Float:
					result.NumericValue = System.Convert.ToDouble(reader.Value);
					break;
				case JsonToken.String:
					result.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
					break;
				case JsonToken.Null:
					break;
				default:
					handler.SkipUnknownValue("SjsStValueAxisUnit", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
			}

			if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}
	}
}
