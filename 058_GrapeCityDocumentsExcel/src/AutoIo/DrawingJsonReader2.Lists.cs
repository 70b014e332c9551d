/*
 * Reads drawing-related JSON from a Newtonsoft JsonReader into typed lists and small holder
 * objects. Each array reader checks that the reader is on StartArray and records that depth. It
 * then steps onto the first element and hands off to a matching Append loop, which dispatches on
 * each element's token until EndArray. The depth is compared again afterwards, so a reader left
 * anywhere other than the array's closing token makes the read throw. Single-value readers choose
 * which field of a new result object to fill based on the current token. In both kinds, unexpected
 * tokens go to UnknownValueHandler.SkipUnknownValue with a type name and marker, and structural
 * failures become exceptions from serializer.CreateException.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
	internal partial class DrawingJsonReader2
	{
		/// <summary>
		/// Fills a list from an array that is already open, starting at the token the reader sits
		/// on. That token must be the first element, or the EndArray of an empty array. Object
		/// elements are read by DrawingJsonReader.ReadColorChoice, while nulls and unrecognised
		/// tokens both add a null entry. The list therefore gets one entry per array element, and
		/// its indexes match the JSON positions. It returns with the reader on EndArray, which the
		/// callers' depth check relies on.
		/// </summary>
		private static void AppendColorChoices(JsonReader reader, List<PartFormats> list, UnknownValueHandler serializer)
		{
			do
			{
				PartFormats item;
				switch (reader.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = DrawingJsonReader.ReadColorChoice(reader, serializer);
						break;
					}

				case JsonToken.Null:
					{
						item = null;
						break;
					}

				case JsonToken.EndArray:
					{
						return;
					}

				default:
					{
						// The unexpected element is handed to SkipUnknownValue with the
						// array-element marker. A null placeholder is still added below, so later
						// elements keep their positions.
						serializer.SkipUnknownValue("IReadOnlyListOfSjsEgColorChoice", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (reader.Read());
		}

		/// <summary>
		/// Returns null when the value is not an array, after passing it to SkipUnknownValue. It
		/// returns an empty list for [], and otherwise one entry per element. Example: [{...},
		/// null, 5] yields three entries: a parsed dash stop, null, and null for the skipped
		/// number.
		/// </summary>
		private static IReadOnlyList<DataRange> ReadDashStops(JsonReader reader, UnknownValueHandler serializer)
		{
			// A reader that has not produced a token yet is advanced once. If no token at all is
			// available, the input is reported as truncated.
			if (reader.TokenType == JsonToken.None && !reader.Read())
			{
				throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (reader.TokenType != JsonToken.StartArray)
			{
				// The start-array marker tells the handler that the whole value had the wrong
				// shape, not just one element of it.
				serializer.SkipUnknownValue("IReadOnlyListOfSjsCtDashStop", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			List<DataRange> list = new List<DataRange>();
			// This is the depth of the StartArray token. In Json.NET the matching EndArray reports
			// the same depth, so an array held by a property at depth 1 has elements at depth 2
			// and its EndArray back at 1.
			int depth = reader.Depth;
			// Moves onto the first element, or onto EndArray for [], which is where the Append
			// loop expects to start. A missing token right after StartArray means the input ended
			// mid-array.
			if (!reader.Read())
			{
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			}
			AppendDashStops(reader, (list), serializer);
			// If input ran out before EndArray, or an element reader stopped inside nested
			// content, the depth differs. The read then fails instead of returning a partial list.
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return list;
		}

		/// <summary>
		/// Same loop shape as AppendColorChoices, with ReadDashStop handling object elements. The
		/// trailing Read assumes each element reader leaves the reader on that element's own last
		/// token, so one Read reaches the next element.
		/// </summary>
		private static void AppendDashStops(JsonReader reader, List<DataRange> list, UnknownValueHandler serializer)
		{
			do
			{
				DataRange item;
				switch (reader.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = ReadDashStop(reader, serializer);
						break;
					}

				case JsonToken.Null:
					{
						item = null;
						break;
					}

				case JsonToken.EndArray:
					{
						return;
					}

				default:
					{
						// The skipped element still gets a null entry, keeping list indexes
						// aligned with the JSON array.
						serializer.SkipUnknownValue("IReadOnlyListOfSjsCtDashStop", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (reader.Read());
		}

		/// <summary>
		/// Paragraph-content version of ReadDashStops. Object elements are read by
		/// ChartJsonReader.ReadTextParagraphContent, and it has the same outcomes: null for a
		/// non-array, empty for [], and a throw on truncation or misplacement.
		/// </summary>
		private static IReadOnlyList<FillSettings> ReadParagraphContents(JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == JsonToken.None && !reader.Read())
			{
				throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (reader.TokenType != JsonToken.StartArray)
			{
				serializer.SkipUnknownValue("IReadOnlyListOfSjsTextParagraphContent", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			List<FillSettings> list = new List<FillSettings>();
			int depth = reader.Depth;
			// Stepping past StartArray here is required, because AppendParagraphContents inspects
			// the current token before reading anything.
			if (!reader.Read())
			{
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			}
			AppendParagraphContents(reader, (list), serializer);
			// After AppendParagraphContents returns on EndArray, the depth must match the
			// StartArray depth recorded above.
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return list;
		}

		/// <summary>
		/// Object elements go to ChartJsonReader.ReadTextParagraphContent. Null and unknown tokens
		/// become null entries, and EndArray ends the loop without adding anything.
		/// </summary>
		private static void AppendParagraphContents(JsonReader reader, List<FillSettings> list, UnknownValueHandler serializer)
		{
			do
			{
				FillSettings item;
				switch (reader.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = ChartJsonReader.ReadTextParagraphContent(reader, serializer);
						break;
					}

				case JsonToken.Null:
					{
						item = null;
						break;
					}

				case JsonToken.EndArray:
					{
						return;
					}

				default:
					{
						serializer.SkipUnknownValue("IReadOnlyListOfSjsTextParagraphContent", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads an array of text paragraphs. ReadTextParagraphsValue also calls it when that value
		/// is given in array form.
		/// </summary>
		private static IReadOnlyList<StyleGroup> ReadTextParagraphs(JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == JsonToken.None && !reader.Read())
			{
				throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (reader.TokenType != JsonToken.StartArray)
			{
				serializer.SkipUnknownValue("IReadOnlyListOfSjsCtTextParagraph", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			List<StyleGroup> list = new List<StyleGroup>();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Each object element is read by ChartJsonReader.ReadTextParagraph, the same reader
			// used for the single-paragraph form.
			AppendTextParagraphs(reader, (list), serializer);
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return list;
		}

		/// <summary>
		/// The loop ends either on EndArray or when Read reports no more tokens. In the second case
		/// the caller's depth check decides whether the result is accepted.
		/// </summary>
		private static void AppendTextParagraphs(JsonReader reader, List<StyleGroup> list, UnknownValueHandler serializer)
		{
			do
			{
				StyleGroup item;
				switch (reader.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = ChartJsonReader.ReadTextParagraph(reader, serializer);
						break;
					}

				case JsonToken.Null:
					{
						item = null;
						break;
					}

				case JsonToken.EndArray:
					{
						return;
					}

				default:
					{
						serializer.SkipUnknownValue("IReadOnlyListOfSjsCtTextParagraph", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (reader.Read());
		}

		/// <summary>
		/// The only list reader here with internal access, so other classes in the assembly can
		/// call it. ReadOfficeArtExtensionsValue uses it for its array form.
		/// </summary>
		internal static IReadOnlyList<OptionItem> ReadOfficeArtExtensions(JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == JsonToken.None && !reader.Read())
			{
				throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (reader.TokenType != JsonToken.StartArray)
			{
				serializer.SkipUnknownValue("IReadOnlyListOfSjsCtOfficeArtExtension", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			List<OptionItem> list = new List<OptionItem>();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Elements are read by ReadArtExtension, which is also used directly for the
			// single-object form in ReadOfficeArtExtensionsValue.
			AppendOfficeArtExtensions(reader, (list), serializer);
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return list;
		}

		/// <summary>
		/// Object elements go to ReadArtExtension. Any other token except EndArray adds a null
		/// entry, so the count equals the number of array elements.
		/// </summary>
		private static void AppendOfficeArtExtensions(JsonReader reader, List<OptionItem> list, UnknownValueHandler serializer)
		{
			do
			{
				OptionItem item;
				switch (reader.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = ReadArtExtension(reader, serializer);
						break;
					}

				case JsonToken.Null:
					{
						item = null;
						break;
					}

				case JsonToken.EndArray:
					{
						return;
					}

				default:
					{
						serializer.SkipUnknownValue("IReadOnlyListOfSjsCtOfficeArtExtension", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (reader.Read());
		}

		/// <summary>
		/// Like the other list readers, it throws on truncated input or a misplaced reader. It
		/// returns null rather than an empty list when the value is not an array.
		/// </summary>
		private static IReadOnlyList<MetadataItem> ReadRelationships2(JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == JsonToken.None && !reader.Read())
			{
				throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (reader.TokenType != JsonToken.StartArray)
			{
				serializer.SkipUnknownValue("IReadOnlyListOfSjsCtRelationship", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			List<MetadataItem> list = new List<MetadataItem>();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			}
			AppendRelationships(reader, (list), serializer);
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return list;
		}

		/// <summary>
		/// Object elements are read by ReadRelationship, with the same null-placeholder rule for
		/// null and unrecognised elements.
		/// </summary>
		private static void AppendRelationships(JsonReader reader, List<MetadataItem> list, UnknownValueHandler serializer)
		{
			do
			{
				MetadataItem item;
				switch (reader.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = ReadRelationship(reader, serializer);
						break;
					}

				case JsonToken.Null:
					{
						item = null;
						break;
					}

				case JsonToken.EndArray:
					{
						return;
					}

				default:
					{
						serializer.SkipUnknownValue("IReadOnlyListOfSjsCtRelationship", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (reader.Read());
		}

		/// <summary>
		/// Path list reader; object elements are read by ReadPath2d into ChartSeriesEntry items.
		/// </summary>
		private static IReadOnlyList<ChartSeriesEntry> ReadPath2ds(JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == JsonToken.None && !reader.Read())
			{
				throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (reader.TokenType != JsonToken.StartArray)
			{
				serializer.SkipUnknownValue("IReadOnlyListOfSjsCtPath2d", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			List<ChartSeriesEntry> list = new List<ChartSeriesEntry>();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Reader is now on the first element or on EndArray. An empty array gives an empty
			// list, not null.
			AppendPath2ds(reader, (list), serializer);
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return list;
		}

		/// <summary>
		/// Each object element goes to ReadPath2d. A JSON null element is kept as a null entry
		/// rather than dropped.
		/// </summary>
		private static void AppendPath2ds(JsonReader reader, List<ChartSeriesEntry> list, UnknownValueHandler serializer)
		{
			do
			{
				ChartSeriesEntry item;
				switch (reader.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = ReadPath2d(reader, serializer);
						break;
					}

				case JsonToken.Null:
					{
						item = null;
						break;
					}

				case JsonToken.EndArray:
					{
						return;
					}

				default:
					{
						serializer.SkipUnknownValue("IReadOnlyListOfSjsCtPath2d", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (reader.Read());
		}

		/// <summary>
		/// Adjust-point list reader; object elements are read by ReadAdjPoint2d into DataPoint2
		/// items.
		/// </summary>
		private static IReadOnlyList<DataPoint2> ReadAdjustPoints(JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == JsonToken.None && !reader.Read())
			{
				throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (reader.TokenType != JsonToken.StartArray)
			{
				serializer.SkipUnknownValue("IReadOnlyListOfSjsCtAdjPoint2d", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			List<DataPoint2> list = new List<DataPoint2>();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			}
			AppendAdjustPoints(reader, (list), serializer);
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return list;
		}

		/// <summary>
		/// The do/while checks the first token before any Read, which is why the caller must
		/// already have stepped past StartArray.
		/// </summary>
		private static void AppendAdjustPoints(JsonReader reader, List<DataPoint2> list, UnknownValueHandler serializer)
		{
			do
			{
				DataPoint2 item;
				switch (reader.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = ReadAdjPoint2d(reader, serializer);
						break;
					}

				case JsonToken.Null:
					{
						item = null;
						break;
					}

				case JsonToken.EndArray:
					{
						return;
					}

				default:
					{
						serializer.SkipUnknownValue("IReadOnlyListOfSjsCtAdjPoint2d", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (reader.Read());
		}

		/// <summary>
		/// Connection-site list reader; it produces DataLabel items using ReadPointAdjust for each
		/// object element.
		/// </summary>
		private static IReadOnlyList<DataLabel> ReadConnectionSites(JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == JsonToken.None && !reader.Read())
			{
				throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (reader.TokenType != JsonToken.StartArray)
			{
				serializer.SkipUnknownValue("IReadOnlyListOfSjsCtConnectionSite", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			List<DataLabel> list = new List<DataLabel>();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			}
			AppendConnectionSites(reader, (list), serializer);
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return list;
		}

		/// <summary>
		/// Object elements go to ReadPointAdjust. Null and unrecognised elements add null entries,
		/// and EndArray returns with the reader on the closing token.
		/// </summary>
		private static void AppendConnectionSites(JsonReader reader, List<DataLabel> list, UnknownValueHandler serializer)
		{
			do
			{
				DataLabel item;
				switch (reader.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = ReadPointAdjust(reader, serializer);
						break;
					}

				case JsonToken.Null:
					{
						item = null;
						break;
					}

				case JsonToken.EndArray:
					{
						return;
					}

				default:
					{
						serializer.SkipUnknownValue("IReadOnlyListOfSjsCtConnectionSite", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a value that may be an integer or a string. It always returns a new IntegerValue:
		/// an integer sets LongValue and a string sets TextValue. Null or an unrecognised token
		/// leaves both at their defaults, so the result alone does not separate JSON null from a
		/// skipped value.
		/// </summary>
		private static IntegerValue ReadIntegerValue(JsonReader reader, UnknownValueHandler serializer)
		{
			// Lets the method work on a fresh reader as well as on one already positioned on the
			// value.
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			// For scalar tokens no Read happens, so the final depth check passes trivially. It
			// only matters for branches that consume an object or array.
			int depth = reader.Depth;
			IntegerValue result = new IntegerValue();
			switch (reader.TokenType)
			{
			case JsonToken.Integer:
				{
					// The boxed integer is converted with Convert.ToInt64; for example, 42 gives
					// LongValue 42.
					result.LongValue = System.Convert.ToInt64(reader.Value);
					break;
				}

			case JsonToken.String:
				{
					// The string form passes through the XmlEntityEscaper string converter before
					// it is stored.
					result.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsInteger", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
				}
			}
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Union reader: an object becomes Root via ReadExtensionEntry, and an array becomes
		/// Children via ReadEffectChoices. At most one of the two is set, and neither for null or
		/// unknown tokens.
		/// </summary>
		private static ShapeGroup ReadEffectContainer4(JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			int depth = reader.Depth;
			ShapeGroup result = new ShapeGroup();
			switch (reader.TokenType)
			{
			case JsonToken.StartObject:
				{
					result.Root = ReadExtensionEntry(reader, serializer);
					break;
				}

			case JsonToken.StartArray:
				{
					result.Children = ReadEffectChoices(reader, serializer);
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsCtEffectContainer", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
				}
			}
			// The object and array branches must finish on their closing token at the recorded
			// depth; otherwise the read throws.
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Float and Integer tokens both land in DoubleValue, so 50 becomes 50.0 and 12.5 stays
		/// 12.5. Strings go to TextValue, and null leaves both unset.
		/// </summary>
		private static PercentValue ReadPercentageValue(JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			int depth = reader.Depth;
			PercentValue result = new PercentValue();
			switch (reader.TokenType)
			{
			case JsonToken.Float:
			case JsonToken.Integer:
				{
					result.DoubleValue = System.Convert.ToDouble(reader.Value);
					break;
				}

			case JsonToken.String:
				{
					result.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					// The type name passed here identifies the union being read, so the handler
					// can report which value had an unexpected shape.
					serializer.SkipUnknownValue("SjsStPercentage", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
				}
			}
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Object form goes to TabStops through ReadDuotone, and array form goes to Paragraphs
		/// through ReadColorChoices. Null or an unknown token leaves both unset.
		/// </summary>
		private static SpacingInfo ReadDuotone2(JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			int depth = reader.Depth;
			SpacingInfo result = new SpacingInfo();
			switch (reader.TokenType)
			{
			case JsonToken.StartObject:
				{
					result.TabStops = ReadDuotone(reader, serializer);
					break;
				}

			case JsonToken.StartArray:
				{
					result.Paragraphs = ReadColorChoices(reader, serializer);
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsDuotone", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
				}
			}
			// Either nested reader must stop on the closing token of the value it consumed for
			// this check to pass.
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Accepts either an array of paragraphs, stored in ItemList via ReadTextParagraphs, or one
		/// paragraph object, stored in SingleItem. The same JSON field can therefore hold one
		/// paragraph or many.
		/// </summary>
		private static StyleCollection ReadTextParagraphsValue(JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			int depth = reader.Depth;
			StyleCollection result = new StyleCollection();
			switch (reader.TokenType)
			{
			case JsonToken.StartArray:
				{
					result.ItemList = ReadTextParagraphs(reader, serializer);
					break;
				}

			case JsonToken.StartObject:
				{
					result.SingleItem = ChartJsonReader.ReadTextParagraph(reader, serializer);
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsCtTextParagraphs", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
				}
			}
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Single-object form sets Current via ReadArtExtension, and array form sets Items via
		/// ReadOfficeArtExtensions. Null leaves both unset.
		/// </summary>
		private static OptionList ReadOfficeArtExtensionsValue(JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			int depth = reader.Depth;
			OptionList result = new OptionList();
			switch (reader.TokenType)
			{
			case JsonToken.StartObject:
				{
					result.Current = ReadArtExtension(reader, serializer);
					break;
				}

			case JsonToken.StartArray:
				{
					result.Items = ReadOfficeArtExtensions(reader, serializer);
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsEgOfficeArtExtension", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
				}
			}
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// A Boolean token sets Flag and an Integer token sets Count. Other tokens, including
		/// floats and strings, are passed to SkipUnknownValue.
		/// </summary>
		private static FlagSet ReadInt32OrBoolean(JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			int depth = reader.Depth;
			FlagSet result = new FlagSet();
			switch (reader.TokenType)
			{
			case JsonToken.Boolean:
				{
					result.Flag = System.Convert.ToBoolean(reader.Value);
					break;
				}

			case JsonToken.Integer:
				{
					// Convert.ToInt32 throws OverflowException for integers outside the Int32
					// range, such as 3000000000, so such values are not stored.
					result.Count = System.Convert.ToInt32(reader.Value);
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsInt32OrBoolean", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
				}
			}
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// An object is read into Run via ReadStringReference. A plain string is escaped and stored
		/// in Position.
		/// </summary>
		private static GradientStop2 ReadTextRunString(JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			int depth = reader.Depth;
			GradientStop2 result = new GradientStop2();
			switch (reader.TokenType)
			{
			case JsonToken.StartObject:
				{
					result.Run = ReadStringReference(reader, serializer);
					break;
				}

			case JsonToken.String:
				{
					result.Position = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsTextRunString", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
				}
			}
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Accepts three forms: an integer into Value, a string into Text, or an object into
		/// Reference via ReadPositiveFixedAngle. For example, 90 sets Value to 90, while "90" sets
		/// Text.
		/// </summary>
		private static IntValueSource ReadAngle2(JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			int depth = reader.Depth;
			IntValueSource result = new IntValueSource();
			switch (reader.TokenType)
			{
			case JsonToken.Integer:
				{
					// As in ReadInt32OrBoolean, integers beyond the Int32 range make
					// Convert.ToInt32 throw rather than being truncated.
					result.Value = System.Convert.ToInt32(reader.Value);
					break;
				}

			case JsonToken.String:
				{
					result.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
					break;
				}

			case JsonToken.StartObject:
				{
					result.Reference = ReadPositiveFixedAngle(reader, serializer);
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsInt32StringCtPositiveFixedAngle", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
				}
			}
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Like ReadAngle2, except that numeric tokens, integer or float, become a double in Value,
		/// and an object is read by ReadPercentage into Reference.
		/// </summary>
		private static DoubleValueSource ReadPercentageString(JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			int depth = reader.Depth;
			DoubleValueSource result = new DoubleValueSource();
			switch (reader.TokenType)
			{
			case JsonToken.Float:
			case JsonToken.Integer:
				{
					result.Value = System.Convert.ToDouble(reader.Value);
					break;
				}

			case JsonToken.String:
				{
					result.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
					break;
				}

			case JsonToken.StartObject:
				{
					result.Reference = ReadPercentage(reader, serializer);
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsDoubleStringCtPercentage", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
					break;
				}
			}
			// Only the object branch can move the reader; ReadPercentage must leave it on the
			// object's EndObject at this depth.
			if (reader.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}
	}
}
