/*
 * Streams JSON objects from a Newtonsoft JsonReader into style-related model objects without
 * building a JObject first. Each Read* method checks that the reader sits on a StartObject,
 * creates a fresh result, steps to the first property, hands off to a matching Populate* method
 * and then checks that the reader came back to the object's starting depth. The Populate* loops
 * match property names by string equality, turn scalar values into typed nullable fields, call
 * other readers for nested objects, and pass values they do not expect to the shared
 * UnknownValueHandler, which also builds every exception. All methods share one forward-only
 * reader, so each one is expected to leave it on the last token of what it consumed.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using GrapeCity.Documents.Excel.AutoIo.Styles;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
	internal partial class StyleJsonReader2
	{
		/// <summary>
		/// Fills an existing CombinedStyle from the properties of a button, drop-down or decoration
		/// object. The caller must already have stepped past StartObject, so the reader starts on
		/// the first PropertyName or on EndObject. JSON keys are stored in CombinedStyle members
		/// whose names differ from the keys; for example, buttonBackColor goes to FontName and
		/// captionAlign goes to FontSize. Because target is not freshly created, an explicit JSON
		/// null overwrites any earlier value, while an absent key leaves that value as it was.
		/// </summary>
		private static void ReadButtonOrDecorationProperties(JsonReader reader, CombinedStyle target, UnknownValueHandler handler)
		{
			// Each pass handles one property. The reader enters on a PropertyName, reads the
			// value, and the Read in the while condition moves on to the next PropertyName or to
			// EndObject. If that Read returns false at the end of input, the loop ends without
			// reaching EndObject and the method returns normally.
			do
			{
				JsonToken tokenType = reader.TokenType;
				if (tokenType != JsonToken.PropertyName)
				{
					if (tokenType == JsonToken.EndObject)
					{
						return;
					}
					// Any token other than a property name or the closing brace, such as a stray
					// value, means the stream is out of step. Parsing therefore stops with an
					// exception built by the handler instead of guessing.
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				// Keys are matched by exact, case-sensitive string equality. If a key appears
				// twice, the later value overwrites the earlier one.
				string text = (string)reader.Value;
				if (text == "buttonBackColor")
				{
					// The property name has already been consumed, so a Read that returns false
					// here means the input ended between a key and its value.
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					// A JSON null explicitly clears the field. This differs from an absent key,
					// which leaves the field untouched.
					if (reader.TokenType == JsonToken.Null)
					{
						target.FontName = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						// A scalar field cannot hold an object or array, so the whole value goes
						// to the handler under this property name instead of failing. The loop's
						// next Read expects the reader to sit on that value's last token
						// afterwards.
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						// Convert.ToString formats non-string tokens with the current culture. A
						// number token 1.5 can become "1,5" under some cultures, and a boolean
						// token becomes "True".
						target.FontName = Convert.ToString(reader.Value);
					}
				}
				else if (text == "caption")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.FontColor = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						target.FontColor = Convert.ToString(reader.Value);
					}
				}
				else if (text == "command")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.FontFamily = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						target.FontFamily = Convert.ToString(reader.Value);
					}
				}
				else if (text == "captionAlign")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.FontSize = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						// Json.NET gives integer tokens as long, and Convert.ToInt32 throws
						// OverflowException outside the int range. A float token is rounded to the
						// nearest integer with ties to even, so 2.5 becomes 2 and 3.5 becomes 4. A
						// string token is parsed, and a non-numeric string throws FormatException.
						target.FontSize = new int?(Convert.ToInt32(reader.Value));
					}
				}
				else if (text == "enabled")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.IsBold = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						// Convert.ToBoolean accepts a bool token, a number (0 is false, any other
						// value is true) or the strings true and false in any letter case. Other
						// strings throw FormatException.
						target.IsBold = new bool?(Convert.ToBoolean(reader.Value));
					}
				}
				else if (text == "hoverBackColor")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.Pattern = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						target.Pattern = Convert.ToString(reader.Value);
					}
				}
				else if (text == "imageSize")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.Fill = null;
					}
					else
					{
						// imageSize has no object or array guard. The nested reader receives
						// whatever token follows and decides itself how to treat a scalar; its
						// result is stored in Fill.
						target.Fill = StyleJsonReader.ReadImageSize(reader, handler);
					}
				}
				else if (text == "imageType")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.IndentLevel = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						target.IndentLevel = new int?(Convert.ToInt32(reader.Value));
					}
				}
				else if (text == "imageSrc")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.NumberFormat = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						target.NumberFormat = Convert.ToString(reader.Value);
					}
				}
				else if (text == "position")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.Rotation = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						target.Rotation = new int?(Convert.ToInt32(reader.Value));
					}
				}
				else if (text == "useButtonStyle")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.WrapText = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						target.WrapText = new bool?(Convert.ToBoolean(reader.Value));
					}
				}
				else if (text == "visibility")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.BorderWeight = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						// visibility is stored in BorderWeight as an int, so a float token such as
						// 1.0 converts to 1.
						target.BorderWeight = new int?(Convert.ToInt32(reader.Value));
					}
				}
				else if (text == "width")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.Opacity = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						// width is read as a double into Opacity. An integer token such as 40
						// becomes 40.0, and no range check is applied here.
						target.Opacity = new double?(Convert.ToDouble(reader.Value));
					}
				}
				else if (text == "hasOverLay")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.IsItalic = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						target.IsItalic = new bool?(Convert.ToBoolean(reader.Value));
					}
				}
				else if (text == "type")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.Indent = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						// type is stored in Indent as an int, so a string token must hold digits
						// or Convert.ToInt32 throws FormatException.
						target.Indent = new int?(Convert.ToInt32(reader.Value));
					}
				}
				else if (text == "submitCommand")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.Text = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						target.Text = Convert.ToString(reader.Value);
					}
				}
				else if (text == "option")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.Alignment = null;
					}
					else
					{
						// option is parsed by the drop-down option reader and stored in Alignment.
						// As with the other nested readers, it is called without checking the
						// token type first.
						target.Alignment = StyleJsonReader2.ReadDropDownOption(reader, handler);
					}
				}
				else if (text == "cornerFold")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.Border = null;
					}
					else
					{
						// cornerFold is passed to the decoration item reader in StyleJsonReader,
						// and the result is stored in Border.
						target.Border = StyleJsonReader.ReadDecorationItem(reader, handler);
					}
				}
				else if (text == "icons")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.Borders = null;
					}
					else
					{
						// icons is passed to ReadLosslessIcons and stored in Borders. Only a JSON
						// null clears Borders without calling that reader.
						target.Borders = StyleJsonReader2.ReadLosslessIcons(reader, handler);
					}
				}
				else if (text == "pattern")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.FillColor = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						target.FillColor = Convert.ToString(reader.Value);
					}
				}
				else if (text == "placeholder")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.PatternColor = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						target.PatternColor = Convert.ToString(reader.Value);
					}
				}
				else if (text == "excludeLiteral")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.IsEnabled = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						target.IsEnabled = new bool?(Convert.ToBoolean(reader.Value));
					}
				}
				else if (text == "excludePlaceholder")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						target.IsHidden = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", text, reader);
					}
					else
					{
						target.IsHidden = new bool?(Convert.ToBoolean(reader.Value));
					}
				}
				else
				{
					// Keys with no case above are passed to the handler under the
					// SjsCellButtonOrDropDownOrDecoration label, so unknown keys in the input do
					// not stop loading. As with SkipUnknownValue, the loop expects the reader to
					// be left on the last token of the skipped value.
					handler.SkipUnknownProperty("SjsCellButtonOrDropDownOrDecoration", text, reader);
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads one template layout object into a new ShapeData, or returns null after handing a
		/// non-object value to the handler.
		/// </summary>
		private static ShapeData ReadTemplateLayout(JsonReader reader, UnknownValueHandler handler)
		{
			// TokenType None occurs only before the first Read. This step lets the method start on
			// a freshly created reader as well as in mid-stream.
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			// Anything other than StartObject, for example a number or an array, is skipped under
			// the StartObjectMarker reference and yields null. Callers must therefore treat a null
			// result as an absent layout.
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsTemplateLayoutBuilder", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			ShapeData result = new ShapeData();
			// Json.NET reports EndObject at the same depth as its StartObject. Remembering the
			// depth here lets the check after populating confirm that the loop stopped on this
			// object's own closing brace. For {"rowCount":2}, the StartObject and EndObject sit at
			// depth d and the property sits at d+1.
			int depth = reader.Depth;
			// Steps past StartObject so that PopulateTemplateLayout starts on the first
			// PropertyName. For an empty object {}, it starts on EndObject and the ShapeData gets
			// no field assigned by this method.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			StyleJsonReader2.PopulateTemplateLayout(reader, result, handler);
			// A different depth means the populate loop ended somewhere else, for instance because
			// the input ran out. The partial result is then discarded with an exception.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Maps template layout keys onto ShapeData. rowCount and colCount become Rows and Columns,
		/// rowSize and colSize become Headers and Footers, cellStyleList becomes Cells, sparklines
		/// becomes a raw JToken in Data, and totalWidth and totalHeight become MinValue and
		/// MaxValue. The loop contract is the same as in the button reader: enter on the first
		/// PropertyName or EndObject, and return on EndObject.
		/// </summary>
		private static void PopulateTemplateLayout(JsonReader reader, ShapeData layout, UnknownValueHandler handler)
		{
			do
			{
				JsonToken tokenType = reader.TokenType;
				if (tokenType != JsonToken.PropertyName)
				{
					if (tokenType == JsonToken.EndObject)
					{
						return;
					}
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				string text = (string)reader.Value;
				if (text == "rowCount")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						layout.Rows = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsTemplateLayoutBuilder", text, reader);
					}
					else
					{
						// Any int value, including 0 or a negative count, is stored as given.
						layout.Rows = new int?(Convert.ToInt32(reader.Value));
					}
				}
				else if (text == "colCount")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						layout.Columns = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsTemplateLayoutBuilder", text, reader);
					}
					else
					{
						layout.Columns = new int?(Convert.ToInt32(reader.Value));
					}
				}
				else if (text == "rowSize")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						layout.Headers = null;
					}
					else
					{
						// rowSize and colSize both go through ReadCellLayoutInfos, so they share
						// one element format. The results are stored in Headers and Footers
						// respectively.
						layout.Headers = StyleJsonReader2.ReadCellLayoutInfos(reader, handler);
					}
				}
				else if (text == "colSize")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						layout.Footers = null;
					}
					else
					{
						layout.Footers = StyleJsonReader2.ReadCellLayoutInfos(reader, handler);
					}
				}
				else if (text == "cellStyleList")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						layout.Cells = null;
					}
					else
					{
						// cellStyleList is a nested structure read by ReadCellStyleListLists and
						// kept in Cells. A JSON null clears Cells without calling that reader.
						layout.Cells = StyleJsonReader2.ReadCellStyleListLists(reader, handler);
					}
				}
				else if (text == "sparklines")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						layout.Data = null;
					}
					else
					{
						// sparklines is not interpreted: any JSON shape is loaded into a JToken
						// and kept in Data. Deserialize consumes the whole value and leaves the
						// reader on its last token, which is what the loop's next Read needs.
						// JsonSerializer.CreateDefault applies JsonConvert.DefaultSettings if the
						// application has set them.
						layout.Data = JsonSerializer.CreateDefault().Deserialize<JToken>(reader);
					}
				}
				else if (text == "totalWidth")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						layout.MinValue = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsTemplateLayoutBuilder", text, reader);
					}
					else
					{
						// totalWidth and totalHeight are stored as doubles in MinValue and
						// MaxValue. No relation between the two is enforced here.
						layout.MinValue = new double?(Convert.ToDouble(reader.Value));
					}
				}
				else if (text == "totalHeight")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						layout.MaxValue = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsTemplateLayoutBuilder", text, reader);
					}
					else
					{
						layout.MaxValue = new double?(Convert.ToDouble(reader.Value));
					}
				}
				else
				{
					handler.SkipUnknownProperty("SjsTemplateLayoutBuilder", text, reader);
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Builds one CellPadding from a layout-info object using the same start, depth and
		/// populate steps as ReadTemplateLayout. A non-object value is skipped and produces null.
		/// </summary>
		private static CellPadding ReadCellLayoutInfo(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCellLayoutInfo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			CellPadding result = new CellPadding();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			StyleJsonReader2.PopulateCellLayoutInfo(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Recognizes only two keys: start fills Horizontal and size fills Vertical, both as
		/// doubles. For {"start":10,"size":20.5}, the result has Horizontal 10.0 and Vertical 20.5.
		/// Every other key goes to SkipUnknownProperty under SjsCellLayoutInfo.
		/// </summary>
		private static void PopulateCellLayoutInfo(JsonReader reader, CellPadding info, UnknownValueHandler handler)
		{
			do
			{
				JsonToken tokenType = reader.TokenType;
				if (tokenType != JsonToken.PropertyName)
				{
					if (tokenType == JsonToken.EndObject)
					{
						return;
					}
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				string text = (string)reader.Value;
				if (text == "start")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						info.Horizontal = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellLayoutInfo", text, reader);
					}
					else
					{
						info.Horizontal = new double?(Convert.ToDouble(reader.Value));
					}
				}
				else if (text == "size")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						info.Vertical = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellLayoutInfo", text, reader);
					}
					else
					{
						info.Vertical = new double?(Convert.ToDouble(reader.Value));
					}
				}
				else
				{
					handler.SkipUnknownProperty("SjsCellLayoutInfo", text, reader);
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Builds one CellAppearance from a cell style entry. Because of the shared wrapper
		/// pattern, a non-object entry is skipped and callers receive null.
		/// </summary>
		private static CellAppearance ReadCellStyleList(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCellStyleList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			CellAppearance result = new CellAppearance();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			StyleJsonReader2.PopulateCellStyleList(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills a fresh CellAppearance. isSpan sets Bold, and span is a nested rectangle offset
		/// read into Border. spanHeight and spanWidth set Spacing and Size as doubles, and style is
		/// a full style object read into Font by StyleJsonReader.ReadLosslessStyle.
		/// </summary>
		private static void PopulateCellStyleList(JsonReader reader, CellAppearance styleList, UnknownValueHandler handler)
		{
			do
			{
				JsonToken tokenType = reader.TokenType;
				if (tokenType != JsonToken.PropertyName)
				{
					if (tokenType == JsonToken.EndObject)
					{
						return;
					}
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				string text = (string)reader.Value;
				if (text == "isSpan")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						styleList.Bold = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellStyleList", text, reader);
					}
					else
					{
						// A number token 1 converts to true and 0 converts to false, so flags
						// written as integers are accepted here.
						styleList.Bold = new bool?(Convert.ToBoolean(reader.Value));
					}
				}
				else if (text == "span")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						styleList.Border = null;
					}
					else
					{
						// span calls ReadTemplateRectOffset, which skips any non-object value and
						// returns null. A scalar span therefore ends up as a null Border.
						styleList.Border = StyleJsonReader2.ReadTemplateRectOffset(reader, handler);
					}
				}
				else if (text == "spanHeight")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						styleList.Spacing = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellStyleList", text, reader);
					}
					else
					{
						styleList.Spacing = new double?(Convert.ToDouble(reader.Value));
					}
				}
				else if (text == "spanWidth")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						styleList.Size = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsCellStyleList", text, reader);
					}
					else
					{
						styleList.Size = new double?(Convert.ToDouble(reader.Value));
					}
				}
				else if (text == "style")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						styleList.Font = null;
					}
					else
					{
						// style goes to the lossless style reader in StyleJsonReader without a
						// token check here; that reader receives the value token directly.
						styleList.Font = StyleJsonReader.ReadLosslessStyle(reader, handler);
					}
				}
				else
				{
					handler.SkipUnknownProperty("SjsCellStyleList", text, reader);
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a rectangle offset object into a new Insets using the shared wrapper steps.
		/// PopulateCellStyleList calls it for the span key.
		/// </summary>
		private static Insets ReadTemplateRectOffset(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsTemplateRectOffset", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			Insets result = new Insets();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			StyleJsonReader2.PopulateTemplateRectOffset(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Maps the four keys onto Insets sides, each as a double: rowCount to Upper, colCount to
		/// Lower, rowOffset to Leading and colOffset to Trailing. Key order in the JSON does not
		/// matter. For {"rowOffset":1,"colOffset":2}, only Leading 1.0 and Trailing 2.0 are
		/// assigned, and Upper and Lower are left as the constructor set them.
		/// </summary>
		private static void PopulateTemplateRectOffset(JsonReader reader, Insets offset, UnknownValueHandler handler)
		{
			do
			{
				JsonToken tokenType = reader.TokenType;
				if (tokenType != JsonToken.PropertyName)
				{
					if (tokenType == JsonToken.EndObject)
					{
						return;
					}
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				string text = (string)reader.Value;
				if (text == "colCount")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						offset.Lower = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsTemplateRectOffset", text, reader);
					}
					else
					{
						offset.Lower = new double?(Convert.ToDouble(reader.Value));
					}
				}
				else if (text == "colOffset")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						offset.Trailing = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsTemplateRectOffset", text, reader);
					}
					else
					{
						offset.Trailing = new double?(Convert.ToDouble(reader.Value));
					}
				}
				else if (text == "rowCount")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						offset.Upper = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsTemplateRectOffset", text, reader);
					}
					else
					{
						offset.Upper = new double?(Convert.ToDouble(reader.Value));
					}
				}
				else if (text == "rowOffset")
				{
					if (!reader.Read())
					{
						throw handler.CreateException("Error reading from JsonReader. File was truncated.");
					}
					if (reader.TokenType == JsonToken.Null)
					{
						offset.Leading = null;
					}
					else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
					{
						handler.SkipUnknownValue("SjsTemplateRectOffset", text, reader);
					}
					else
					{
						offset.Leading = new double?(Convert.ToDouble(reader.Value));
					}
				}
				else
				{
					handler.SkipUnknownProperty("SjsTemplateRectOffset", text, reader);
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a template data resolver object into a new ListGroup using the same None,
		/// StartObject and depth steps as the other readers. The properties themselves are handled
		/// by ReadTemplateDataProperties.
		/// </summary>
		private static ListGroup ReadTemplateDataResolver(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsTemplateDataResolver", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			ListGroup result = new ListGroup();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// ReadTemplateDataProperties is expected to follow the same loop contract and return
			// on this object's EndObject; otherwise the depth check below throws.
			StyleJsonReader2.ReadTemplateDataProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}
	}
}
