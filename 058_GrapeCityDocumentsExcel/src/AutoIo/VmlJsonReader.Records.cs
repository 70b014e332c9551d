using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class VmlJsonReader
	{
		private static VmlDrawing.VmlDirectionSteps ReadVmlRecordA(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType150", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlDirectionSteps result = new VmlDrawing.VmlDirectionSteps();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlRecordA(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static void PopulateVmlRecordA(JsonReader reader, VmlDrawing.VmlDirectionSteps target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Direction = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType150", propertyName, reader);
						}
						else
						{
							target.Direction = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Steps = null;
						}
						else
						{
							target.Steps = VmlJsonReader.ReadIntegerList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType150", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		private static VmlDrawing.VmlWeightFactors ReadVmlRecordB(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType153", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlWeightFactors result = new VmlDrawing.VmlWeightFactors();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlRecordB(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static void PopulateVmlRecordB(JsonReader reader, VmlDrawing.VmlWeightFactors target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Weight = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType153", propertyName, reader);
						}
						else
						{
							target.Weight = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Factors = null;
						}
						else
						{
							target.Factors = VmlJsonReader.ReadStringList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType153", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		private static VmlDrawing.VmlEncodingPayload ReadVmlRecordC(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType156", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlEncodingPayload result = new VmlDrawing.VmlEncodingPayload();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlRecordC(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static void PopulateVmlRecordC(JsonReader reader, VmlDrawing.VmlEncodingPayload target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Encoding = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType156", propertyName, reader);
						}
						else
						{
							target.Encoding = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Payload = null;
						}
						else
						{
							target.Payload = JsonSerializer.CreateDefault().Deserialize<JArray>(reader);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType156", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		private static VmlDrawing.VmlModeFlags ReadVmlRecordD(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType160", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlModeFlags result = new VmlDrawing.VmlModeFlags();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlRecordD(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static void PopulateVmlRecordD(JsonReader reader, VmlDrawing.VmlModeFlags target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Mode = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType160", propertyName, reader);
						}
						else
						{
							target.Mode = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Flags = null;
						}
						else
						{
							target.Flags = VmlJsonReader.ReadStringList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType160", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		private static VmlDrawing.VmlRangeCells ReadVmlRecordE(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType164", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlRangeCells result = new VmlDrawing.VmlRangeCells();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlRecordE(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static void PopulateVmlRecordE(JsonReader reader, VmlDrawing.VmlRangeCells target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Range = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType164", propertyName, reader);
						}
						else
						{
							target.Range = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Cells = null;
						}
						else
						{
							target.Cells = VmlJsonReader.ReadIntegerList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType164", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		private static VmlDrawing.VmlSequenceFrames ReadVmlRecordF(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType168", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlSequenceFrames result = new VmlDrawing.VmlSequenceFrames();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlRecordF(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static void PopulateVmlRecordF(JsonReader reader, VmlDrawing.VmlSequenceFrames target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Sequence = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType168", propertyName, reader);
						}
						else
						{
							target.Sequence = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Frames = null;
						}
						else
						{
							target.Frames = VmlJsonReader.ReadIntegerList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType168", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		private static VmlDrawing.VmlOptionChoices ReadVmlRecordG(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType172", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlOptionChoices result = new VmlDrawing.VmlOptionChoices();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlRecordG(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static void PopulateVmlRecordG(JsonReader reader, VmlDrawing.VmlOptionChoices target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Option = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType172", propertyName, reader);
						}
						else
						{
							target.Option = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Choices = null;
						}
						else
						{
							target.Choices = VmlJsonReader.ReadIntegerList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType172", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		private static VmlDrawing.VmlKindGroups ReadVmlRecordH(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType176", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlKindGroups result = new VmlDrawing.VmlKindGroups();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlRecordH(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static void PopulateVmlRecordH(JsonReader reader, VmlDrawing.VmlKindGroups target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Kind = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType176", propertyName, reader);
						}
						else
						{
							target.Kind = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Groups = null;
						}
						else
						{
							target.Groups = VmlJsonReader.ReadIntegerList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType176", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		private static VmlDrawing.ShapeGroup ReadVmlRecordI(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType180", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.ShapeGroup result = new VmlDrawing.ShapeGroup();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlRecordI(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static void PopulateVmlRecordI(JsonReader reader, VmlDrawing.ShapeGroup target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Name = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType180", propertyName, reader);
						}
						else
						{
							target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Shapes = null;
						}
						else
						{
							target.Shapes = VmlJsonReader.ReadIntegerList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType180", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		private static VmlDrawing.StringGroup ReadVmlRecordJ(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType184", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.StringGroup result = new VmlDrawing.StringGroup();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlRecordJ(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static void PopulateVmlRecordJ(JsonReader reader, VmlDrawing.StringGroup target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Name = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType184", propertyName, reader);
						}
						else
						{
							target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Values = null;
						}
						else
						{
							target.Values = VmlJsonReader.ReadStringList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType184", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		private static VmlDrawing.ShapeCollection ReadVmlRecordK(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType188", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.ShapeCollection result = new VmlDrawing.ShapeCollection();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlRecordK(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static void PopulateVmlRecordK(JsonReader reader, VmlDrawing.ShapeCollection target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Name = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType188", propertyName, reader);
						}
						else
						{
							target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Shapes = null;
						}
						else
						{
							target.Shapes = VmlJsonReader.ReadIntegerList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType188", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		private static VmlDrawing.StringCollection ReadVmlRecordL(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType192", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.StringCollection result = new VmlDrawing.StringCollection();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlRecordL(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		private static void PopulateVmlRecordL(JsonReader reader, VmlDrawing.StringCollection target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Name = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType192", propertyName, reader);
						}
						else
						{
							target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Values = null;
						}
						else
						{
							target.Values = VmlJsonReader.ReadStringList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType192", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		private static VmlDrawing.VmlDrawingPart2 ReadVmlRecordM(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType193", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlDrawingPart2 result = new VmlDrawing.VmlDrawingPart2();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.ReadFillChildren(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}
	}
}
