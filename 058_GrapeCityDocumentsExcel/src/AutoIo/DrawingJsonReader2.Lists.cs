namespace GrapeCity.Documents.Excel.AutoIo
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
	internal partial class DrawingJsonReader2
	{
		private static void AppendColorChoices(JsonReader jr, List<PartFormats> list, UnknownValueHandler serializer)
		{
			do
			{
				PartFormats item;
				switch (jr.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = DrawingJsonReader.ReadColorChoice(jr, serializer);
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
						serializer.SkipUnknownValue("IReadOnlyListOfSjsEgColorChoice", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, jr);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (jr.Read());
		}

		private static IReadOnlyList<DataRange> ReadDashStops(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None && !jr.Read())
			{
				throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (jr.TokenType != JsonToken.StartArray)
			{
				serializer.SkipUnknownValue("IReadOnlyListOfSjsCtDashStop", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, jr);
				return null;
			}
			List<DataRange> list = new List<DataRange>();
			int depth = jr.Depth;
			if (!jr.Read())
			{
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			}
			AppendDashStops(jr, (list), serializer);
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return list;
		}

		private static void AppendDashStops(JsonReader jr, List<DataRange> list, UnknownValueHandler serializer)
		{
			do
			{
				DataRange item;
				switch (jr.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = ReadDashStop(jr, serializer);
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
						serializer.SkipUnknownValue("IReadOnlyListOfSjsCtDashStop", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, jr);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (jr.Read());
		}

		private static IReadOnlyList<FillSettings> ReadParagraphContents(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None && !jr.Read())
			{
				throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (jr.TokenType != JsonToken.StartArray)
			{
				serializer.SkipUnknownValue("IReadOnlyListOfSjsTextParagraphContent", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, jr);
				return null;
			}
			List<FillSettings> list = new List<FillSettings>();
			int depth = jr.Depth;
			if (!jr.Read())
			{
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			}
			AppendParagraphContents(jr, (list), serializer);
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return list;
		}

		private static void AppendParagraphContents(JsonReader jr, List<FillSettings> list, UnknownValueHandler serializer)
		{
			do
			{
				FillSettings item;
				switch (jr.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = ChartJsonReader.ReadTextParagraphContent(jr, serializer);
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
						serializer.SkipUnknownValue("IReadOnlyListOfSjsTextParagraphContent", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, jr);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (jr.Read());
		}

		private static IReadOnlyList<StyleGroup> ReadTextParagraphs(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None && !jr.Read())
			{
				throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (jr.TokenType != JsonToken.StartArray)
			{
				serializer.SkipUnknownValue("IReadOnlyListOfSjsCtTextParagraph", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, jr);
				return null;
			}
			List<StyleGroup> list = new List<StyleGroup>();
			int depth = jr.Depth;
			if (!jr.Read())
			{
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			}
			AppendTextParagraphs(jr, (list), serializer);
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return list;
		}

		private static void AppendTextParagraphs(JsonReader jr, List<StyleGroup> list, UnknownValueHandler serializer)
		{
			do
			{
				StyleGroup item;
				switch (jr.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = ChartJsonReader.ReadTextParagraph(jr, serializer);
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
						serializer.SkipUnknownValue("IReadOnlyListOfSjsCtTextParagraph", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, jr);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (jr.Read());
		}

		internal static IReadOnlyList<OptionItem> ReadOfficeArtExtensions(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None && !jr.Read())
			{
				throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (jr.TokenType != JsonToken.StartArray)
			{
				serializer.SkipUnknownValue("IReadOnlyListOfSjsCtOfficeArtExtension", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, jr);
				return null;
			}
			List<OptionItem> list = new List<OptionItem>();
			int depth = jr.Depth;
			if (!jr.Read())
			{
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			}
			AppendOfficeArtExtensions(jr, (list), serializer);
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return list;
		}

		private static void AppendOfficeArtExtensions(JsonReader jr, List<OptionItem> list, UnknownValueHandler serializer)
		{
			do
			{
				OptionItem item;
				switch (jr.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = ReadArtExtension(jr, serializer);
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
						serializer.SkipUnknownValue("IReadOnlyListOfSjsCtOfficeArtExtension", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, jr);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (jr.Read());
		}

		private static IReadOnlyList<MetadataItem> ReadRelationships2(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None && !jr.Read())
			{
				throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (jr.TokenType != JsonToken.StartArray)
			{
				serializer.SkipUnknownValue("IReadOnlyListOfSjsCtRelationship", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, jr);
				return null;
			}
			List<MetadataItem> list = new List<MetadataItem>();
			int depth = jr.Depth;
			if (!jr.Read())
			{
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			}
			AppendRelationships(jr, (list), serializer);
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return list;
		}

		private static void AppendRelationships(JsonReader jr, List<MetadataItem> list, UnknownValueHandler serializer)
		{
			do
			{
				MetadataItem item;
				switch (jr.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = ReadRelationship(jr, serializer);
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
						serializer.SkipUnknownValue("IReadOnlyListOfSjsCtRelationship", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, jr);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (jr.Read());
		}

		private static IReadOnlyList<ChartSeriesEntry> ReadPath2ds(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None && !jr.Read())
			{
				throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (jr.TokenType != JsonToken.StartArray)
			{
				serializer.SkipUnknownValue("IReadOnlyListOfSjsCtPath2d", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, jr);
				return null;
			}
			List<ChartSeriesEntry> list = new List<ChartSeriesEntry>();
			int depth = jr.Depth;
			if (!jr.Read())
			{
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			}
			AppendPath2ds(jr, (list), serializer);
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return list;
		}

		private static void AppendPath2ds(JsonReader jr, List<ChartSeriesEntry> list, UnknownValueHandler serializer)
		{
			do
			{
				ChartSeriesEntry item;
				switch (jr.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = ReadPath2d(jr, serializer);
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
						serializer.SkipUnknownValue("IReadOnlyListOfSjsCtPath2d", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, jr);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (jr.Read());
		}

		private static IReadOnlyList<DataPoint2> ReadAdjustPoints(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None && !jr.Read())
			{
				throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (jr.TokenType != JsonToken.StartArray)
			{
				serializer.SkipUnknownValue("IReadOnlyListOfSjsCtAdjPoint2d", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, jr);
				return null;
			}
			List<DataPoint2> list = new List<DataPoint2>();
			int depth = jr.Depth;
			if (!jr.Read())
			{
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			}
			AppendAdjustPoints(jr, (list), serializer);
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return list;
		}

		private static void AppendAdjustPoints(JsonReader jr, List<DataPoint2> list, UnknownValueHandler serializer)
		{
			do
			{
				DataPoint2 item;
				switch (jr.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = ReadAdjPoint2d(jr, serializer);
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
						serializer.SkipUnknownValue("IReadOnlyListOfSjsCtAdjPoint2d", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, jr);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (jr.Read());
		}

		private static IReadOnlyList<DataLabel> ReadConnectionSites(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None && !jr.Read())
			{
				throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (jr.TokenType != JsonToken.StartArray)
			{
				serializer.SkipUnknownValue("IReadOnlyListOfSjsCtConnectionSite", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, jr);
				return null;
			}
			List<DataLabel> list = new List<DataLabel>();
			int depth = jr.Depth;
			if (!jr.Read())
			{
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			}
			AppendConnectionSites(jr, (list), serializer);
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return list;
		}

		private static void AppendConnectionSites(JsonReader jr, List<DataLabel> list, UnknownValueHandler serializer)
		{
			do
			{
				DataLabel item;
				switch (jr.TokenType)
				{
				case JsonToken.StartObject:
					{
						item = ReadPointAdjust(jr, serializer);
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
						serializer.SkipUnknownValue("IReadOnlyListOfSjsCtConnectionSite", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, jr);
						item = null;
						break;
					}
				}
				list.Add(item);
			}
			while (jr.Read());
		}

		private static IntegerValue ReadIntegerValue(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None)
			{
				jr.Read();
			}
			int depth = jr.Depth;
			IntegerValue result = new IntegerValue();
			switch (jr.TokenType)
			{
			case JsonToken.Integer:
				{
					result.LongValue = System.Convert.ToInt64(jr.Value);
					break;
				}

			case JsonToken.String:
				{
					result.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(jr.Value));
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsInteger", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, jr);
					break;
				}
			}
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static ShapeGroup ReadEffectContainer4(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None)
			{
				jr.Read();
			}
			int depth = jr.Depth;
			ShapeGroup result = new ShapeGroup();
			switch (jr.TokenType)
			{
			case JsonToken.StartObject:
				{
					result.Root = ReadExtensionEntry(jr, serializer);
					break;
				}

			case JsonToken.StartArray:
				{
					result.Children = ReadEffectChoices(jr, serializer);
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsCtEffectContainer", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, jr);
					break;
				}
			}
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static PercentValue ReadPercentageValue(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None)
			{
				jr.Read();
			}
			int depth = jr.Depth;
			PercentValue result = new PercentValue();
			switch (jr.TokenType)
			{
			case JsonToken.Float:
			case JsonToken.Integer:
				{
					result.DoubleValue = System.Convert.ToDouble(jr.Value);
					break;
				}

			case JsonToken.String:
				{
					result.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(jr.Value));
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsStPercentage", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, jr);
					break;
				}
			}
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static SpacingInfo ReadDuotone2(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None)
			{
				jr.Read();
			}
			int depth = jr.Depth;
			SpacingInfo result = new SpacingInfo();
			switch (jr.TokenType)
			{
			case JsonToken.StartObject:
				{
					result.TabStops = ReadDuotone(jr, serializer);
					break;
				}

			case JsonToken.StartArray:
				{
					result.Paragraphs = ReadColorChoices(jr, serializer);
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsDuotone", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, jr);
					break;
				}
			}
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static StyleCollection ReadTextParagraphsValue(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None)
			{
				jr.Read();
			}
			int depth = jr.Depth;
			StyleCollection result = new StyleCollection();
			switch (jr.TokenType)
			{
			case JsonToken.StartArray:
				{
					result.ItemList = ReadTextParagraphs(jr, serializer);
					break;
				}

			case JsonToken.StartObject:
				{
					result.SingleItem = ChartJsonReader.ReadTextParagraph(jr, serializer);
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsCtTextParagraphs", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, jr);
					break;
				}
			}
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static OptionList ReadOfficeArtExtensionsValue(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None)
			{
				jr.Read();
			}
			int depth = jr.Depth;
			OptionList result = new OptionList();
			switch (jr.TokenType)
			{
			case JsonToken.StartObject:
				{
					result.Current = ReadArtExtension(jr, serializer);
					break;
				}

			case JsonToken.StartArray:
				{
					result.Items = ReadOfficeArtExtensions(jr, serializer);
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsEgOfficeArtExtension", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, jr);
					break;
				}
			}
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static FlagSet ReadInt32OrBoolean(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None)
			{
				jr.Read();
			}
			int depth = jr.Depth;
			FlagSet result = new FlagSet();
			switch (jr.TokenType)
			{
			case JsonToken.Boolean:
				{
					result.Flag = System.Convert.ToBoolean(jr.Value);
					break;
				}

			case JsonToken.Integer:
				{
					result.Count = System.Convert.ToInt32(jr.Value);
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsInt32OrBoolean", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, jr);
					break;
				}
			}
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static GradientStop2 ReadTextRunString(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None)
			{
				jr.Read();
			}
			int depth = jr.Depth;
			GradientStop2 result = new GradientStop2();
			switch (jr.TokenType)
			{
			case JsonToken.StartObject:
				{
					result.Run = ReadStringReference(jr, serializer);
					break;
				}

			case JsonToken.String:
				{
					result.Position = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(jr.Value));
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsTextRunString", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, jr);
					break;
				}
			}
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static IntValueSource ReadAngle2(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None)
			{
				jr.Read();
			}
			int depth = jr.Depth;
			IntValueSource result = new IntValueSource();
			switch (jr.TokenType)
			{
			case JsonToken.Integer:
				{
					result.Value = System.Convert.ToInt32(jr.Value);
					break;
				}

			case JsonToken.String:
				{
					result.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(jr.Value));
					break;
				}

			case JsonToken.StartObject:
				{
					result.Reference = ReadPositiveFixedAngle(jr, serializer);
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsInt32StringCtPositiveFixedAngle", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, jr);
					break;
				}
			}
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static DoubleValueSource ReadPercentageString(JsonReader jr, UnknownValueHandler serializer)
		{
			if (jr.TokenType == JsonToken.None)
			{
				jr.Read();
			}
			int depth = jr.Depth;
			DoubleValueSource result = new DoubleValueSource();
			switch (jr.TokenType)
			{
			case JsonToken.Float:
			case JsonToken.Integer:
				{
					result.Value = System.Convert.ToDouble(jr.Value);
					break;
				}

			case JsonToken.String:
				{
					result.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(jr.Value));
					break;
				}

			case JsonToken.StartObject:
				{
					result.Reference = ReadPercentage(jr, serializer);
					break;
				}

			case JsonToken.Null:
				{
					break;
				}

			default:
				{
					serializer.SkipUnknownValue("SjsDoubleStringCtPercentage", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, jr);
					break;
				}
			}
			if (jr.Depth != depth)
			{
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}
	}
}
