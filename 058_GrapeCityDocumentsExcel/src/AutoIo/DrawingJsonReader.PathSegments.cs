using GrapeCity.Documents.Excel.AutoIo.Drawing;
using Newtonsoft.Json;
using System;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class DrawingJsonReader
	{
		private static ParagraphData ReadShapePath(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsJsonAnonymousType633", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var @do = new ParagraphData();
			int @if = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillShapePath(a, @do, b);
			if (a.Depth != @if)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillShapePath(JsonReader a, ParagraphData b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)a.Value);
					switch (@do)
					{
					case "w":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Color = null;
							}
							else
							{
								b.Color = ReadIntegerValue(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "h":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Background = null;
							}
							else
							{
								b.Background = ReadIntegerValue(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "fill":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Font = null;
							}
							else if (a.TokenType == JsonToken.StartObject || a.TokenType == JsonToken.StartArray)
							{
								c.SkipUnknownValue("", @do, a);
							}
							else
							{
								b.Font = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(a.Value));
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "stroke":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Language = null;
							}
							else if (a.TokenType == JsonToken.StartObject || a.TokenType == JsonToken.StartArray)
							{
								c.SkipUnknownValue("", @do, a);
							}
							else
							{
								b.Language = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(a.Value));
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "extrusionOk":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Alignment = null;
							}
							else if (a.TokenType == JsonToken.StartObject || a.TokenType == JsonToken.StartArray)
							{
								c.SkipUnknownValue("", @do, a);
							}
							else
							{
								b.Alignment = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(a.Value));
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					}
					c.SkipUnknownProperty("SjsJsonAnonymousType633", @do, a);
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (a.Read());
		}

		private static AxisHolder ReadCloseWrapper(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsJsonAnonymousType635", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var @do = new AxisHolder();
			int @if = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillCloseWrapper(a, @do, b);
			if (a.Depth != @if)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillCloseWrapper(JsonReader a, AxisHolder b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)a.Value);
					if (@do == "close")
					{
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Axis = null;
							}
							else
							{
								b.Axis = ReadClosePath(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						c.SkipUnknownProperty("SjsJsonAnonymousType635", @do, a);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (a.Read());
		}

		private static LegendHolder ReadMoveToWrapper(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsJsonAnonymousType637", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var @do = new LegendHolder();
			int @if = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillMoveToWrapper(a, @do, b);
			if (a.Depth != @if)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillMoveToWrapper(JsonReader a, LegendHolder b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)a.Value);
					if (@do == "moveTo")
					{
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Legend = null;
							}
							else
							{
								b.Legend = ReadMoveToSegment(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						c.SkipUnknownProperty("SjsJsonAnonymousType637", @do, a);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (a.Read());
		}

		private static TitleHolder ReadLineToWrapper(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsJsonAnonymousType639", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var @do = new TitleHolder();
			int @if = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillLineToWrapper(a, @do, b);
			if (a.Depth != @if)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillLineToWrapper(JsonReader a, TitleHolder b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)a.Value);
					if (@do == "lnTo")
					{
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Title = null;
							}
							else
							{
								b.Title = ReadLineToSegment(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						c.SkipUnknownProperty("SjsJsonAnonymousType639", @do, a);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (a.Read());
		}

		private static MarkerHolder ReadArcToWrapper(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsJsonAnonymousType641", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var @do = new MarkerHolder();
			int @if = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillArcToWrapper(a, @do, b);
			if (a.Depth != @if)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillArcToWrapper(JsonReader a, MarkerHolder b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)a.Value);
					if (@do == "arcTo")
					{
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Marker = null;
							}
							else
							{
								b.Marker = ReadArcToSegment(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						c.SkipUnknownProperty("SjsJsonAnonymousType641", @do, a);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (a.Read());
		}

		private static ErrorBarHolder ReadQuadBezierWrapper(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsJsonAnonymousType643", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var @do = new ErrorBarHolder();
			int @if = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillQuadBezierWrapper(a, @do, b);
			if (a.Depth != @if)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillQuadBezierWrapper(JsonReader a, ErrorBarHolder b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)a.Value);
					if (@do == "quadBezTo")
					{
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.ErrorBar = null;
							}
							else
							{
								b.ErrorBar = ReadQuadBezierToSegment(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						c.SkipUnknownProperty("SjsJsonAnonymousType643", @do, a);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (a.Read());
		}

		private static TrendlineHolder ReadCubicBezierWrapper(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsJsonAnonymousType645", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var @do = new TrendlineHolder();
			int @if = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillCubicBezierWrapper(a, @do, b);
			if (a.Depth != @if)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillCubicBezierWrapper(JsonReader a, TrendlineHolder b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)a.Value);
					if (@do == "cubicBezTo")
					{
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Trendline = null;
							}
							else
							{
								b.Trendline = ReadCubicBezierToSegment(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						c.SkipUnknownProperty("SjsJsonAnonymousType645", @do, a);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (a.Read());
		}

		private static ChartSeriesEntry ReadPathGeometry(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtPath2d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var @do = new ChartSeriesEntry();
			int @if = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillPathGeometry(a, @do, b);
			if (a.Depth != @if)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillPathGeometry(JsonReader a, ChartSeriesEntry b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)a.Value);
					switch (@do)
					{
					case "w":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Color = null;
							}
							else
							{
								b.Color = ReadIntegerValue(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "h":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Background = null;
							}
							else
							{
								b.Background = ReadIntegerValue(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "fill":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Font = null;
							}
							else if (a.TokenType == JsonToken.StartObject || a.TokenType == JsonToken.StartArray)
							{
								c.SkipUnknownValue("", @do, a);
							}
							else
							{
								b.Font = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(a.Value));
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "stroke":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Language = null;
							}
							else if (a.TokenType == JsonToken.StartObject || a.TokenType == JsonToken.StartArray)
							{
								c.SkipUnknownValue("", @do, a);
							}
							else
							{
								b.Language = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(a.Value));
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "extrusionOk":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Alignment = null;
							}
							else if (a.TokenType == JsonToken.StartObject || a.TokenType == JsonToken.StartArray)
							{
								c.SkipUnknownValue("", @do, a);
							}
							else
							{
								b.Alignment = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(a.Value));
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "close":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Axis = null;
							}
							else
							{
								b.Axis = ReadClosePath(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "moveTo":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Legend = null;
							}
							else
							{
								b.Legend = ReadMoveToSegment(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "lnTo":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Title = null;
							}
							else
							{
								b.Title = ReadLineToSegment(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "arcTo":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Marker = null;
							}
							else
							{
								b.Marker = ReadArcToSegment(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "quadBezTo":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.ErrorBar = null;
							}
							else
							{
								b.ErrorBar = ReadQuadBezierToSegment(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "cubicBezTo":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Trendline = null;
							}
							else
							{
								b.Trendline = ReadCubicBezierToSegment(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					}
					c.SkipUnknownProperty("SjsCtPath2d", @do, a);
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (a.Read());
		}

		private static AxisData ReadClosePath(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtPath2dclose", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var @do = new AxisData();
			int @if = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillClosePath(a, @do, b);
			if (a.Depth != @if)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillClosePath(JsonReader a, AxisData b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)a.Value);
					c.SkipUnknownProperty("SjsCtPath2dclose", @do, a);
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (a.Read());
		}

		private static ErrorBarData ReadQuadBezierToSegment(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtPath2dquadBezierTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var @do = new ErrorBarData();
			int @if = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillQuadBezierToSegment(a, @do, b);
			if (a.Depth != @if)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillQuadBezierToSegment(JsonReader a, ErrorBarData b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)a.Value);
					if (@do == "pt")
					{
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Points = null;
							}
							else
							{
								b.Points = ReadAdjustPointList(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						c.SkipUnknownProperty("SjsCtPath2dquadBezierTo", @do, a);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (a.Read());
		}

		private static DataPoint2 ReadAdjustPoint2d(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtAdjPoint2d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var @do = new DataPoint2();
			int @if = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillAdjustPoint2d(a, @do, b);
			if (a.Depth != @if)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillAdjustPoint2d(JsonReader a, DataPoint2 b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)a.Value);
					switch (@do)
					{
					case "x":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.XValue = null;
							}
							else
							{
								b.XValue = ReadIntegerValue(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "y":
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.YValue = null;
							}
							else
							{
								b.YValue = ReadIntegerValue(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					}
					c.SkipUnknownProperty("SjsCtAdjPoint2d", @do, a);
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (a.Read());
		}

		private static TrendlineData ReadCubicBezierToSegment(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtPath2dcubicBezierTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var @do = new TrendlineData();
			int @if = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillCubicBezierToSegment(a, @do, b);
			if (a.Depth != @if)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillCubicBezierToSegment(JsonReader a, TrendlineData b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)a.Value);
					if (@do == "pt")
					{
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Points = null;
							}
							else
							{
								b.Points = ReadAdjustPointList(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						c.SkipUnknownProperty("SjsCtPath2dcubicBezierTo", @do, a);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (a.Read());
		}

		private static LegendData ReadMoveToSegment(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtPath2dmoveTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var @do = new LegendData();
			int @if = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillMoveToSegment(a, @do, b);
			if (a.Depth != @if)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillMoveToSegment(JsonReader a, LegendData b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)a.Value);
					if (@do == "pt")
					{
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Anchor = null;
							}
							else
							{
								b.Anchor = ReadAdjustPoint2d(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						c.SkipUnknownProperty("SjsCtPath2dmoveTo", @do, a);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (a.Read());
		}

		private static TitleData ReadLineToSegment(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtPath2dlineTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var @do = new TitleData();
			int @if = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillLineToSegment(a, @do, b);
			if (a.Depth != @if)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillLineToSegment(JsonReader a, TitleData b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)a.Value);
					if (@do == "pt")
					{
						if (a.Read())
						{
							if (a.TokenType == JsonToken.Null)
							{
								b.Anchor = null;
							}
							else
							{
								b.Anchor = ReadAdjustPoint2d(a, c);
							}
						}
						else
						{
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						c.SkipUnknownProperty("SjsCtPath2dlineTo", @do, a);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (a.Read());
		}

		private static MarkerData ReadArcToSegment(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtPath2darcTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var @do = new MarkerData();
			int @if = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateArcTo(a, @do, b);
			if (a.Depth != @if)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}
	}
}
