/*
 * Reads style objects from JSON through a Newtonsoft.Json JsonReader: cell button, drop-down or
 * decoration settings, a template layout with its cell layout infos, cell style lists and rect
 * offsets, and a data resolver. Each Read method checks that the reader is on a StartObject, notes
 * its depth, steps inside, hands off to a Populate method, and then checks that the reader
 * returned to that depth. A value that is not an object is skipped through the
 * UnknownValueHandler, and the method returns null. Each Populate method walks property names
 * until EndObject and maps each JSON name onto a target property, which often has a different
 * name. Nested objects go to other Read methods, null clears a property, and unknown names go to
 * the handler. The reader is shared state: each step leaves it on the last token it consumed so
 * that the loop's next Read moves on to the following property.
 */
using System;
using System.IO;
namespace GrapeCity.Documents.Excel.AutoIo
{
	internal
	partial class StyleJsonReader
	{
		/// <summary>
		/// Fills an existing CombinedStyle in place from the properties of one JSON object. The
		/// caller must already have moved the reader past the object's StartObject, so the first
		/// token seen is a PropertyName or the EndObject of an empty object. On return the reader
		/// sits on that object's EndObject. Properties absent from the JSON leave the style's
		/// current values untouched.
		/// </summary>
		internal static void PopulateCellButtonStyle(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle style, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler )
		{
			// A do-while is used because the reader is already on the first token of the body.
			// Reading first would skip that token. The loop also stops without an exception here
			// if Read returns false.
			do
			{
				switch ( reader.TokenType )
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
                        {
                            // For a PropertyName token the reader's Value holds the name as a
                            // string. The name is kept for the switch and passed to the handler
                            // when a value has to be skipped.
                            string PropDispName = (string)reader.Value;
                            switch ( PropDispName )
                            {
				// The JSON name "buttonBackColor" is stored in the style's FontName. Each case
				// maps one JSON name to one style property whose name does not match. If the same
				// name appears twice, the later value overwrites the earlier one.
				case "buttonBackColor":
				// Moves from the property name onto its value. A false result means the input
				// ended between a name and its value, which is reported as truncation through an
				// exception built by the handler.
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				// An explicit JSON null clears the property, so it can replace a value set earlier
				// on the same style object.
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.FontName = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					// An object or array where a plain value is expected is handed to the handler
					// with this type tag and the property name. FontName keeps whatever it held
					// before.
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					// Any scalar token is accepted and converted to text. For example, a JSON true
					// becomes "True" and the integer 7 becomes "7".
					style.FontName = Convert.ToString(reader.Value);
				}
				break;
							// "caption" is stored as text in FontColor, using the same null, skip
							// and convert rules as the case above.
							case "caption":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.FontColor = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					style.FontColor = Convert.ToString(reader.Value);
				}
				break;
							// "command" is stored as text in FontFamily.
							case "command":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.FontFamily = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					style.FontFamily = Convert.ToString(reader.Value);
				}
				break;
							// "captionAlign" is read as an integer into FontSize.
							case "captionAlign":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.FontSize = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					// Newtonsoft.Json gives JSON integers as Int64, so Convert.ToInt32 narrows
					// them and throws OverflowException above 2147483647. A JSON float is rounded
					// to the nearest even integer, so 2.5 becomes 2 and 3.5 becomes 4. A numeric
					// string such as "12" is parsed.
					style.FontSize = Convert.ToInt32(reader.Value);
				}
				break;
							// "enabled" is read as a boolean into IsBold.
							case "enabled":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.IsBold = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					// Convert.ToBoolean accepts several scalar kinds. A JSON true or false is kept
					// as is, the string "false" parses to false, and a number is true unless it is
					// 0.
					style.IsBold = Convert.ToBoolean(reader.Value);
				}
				break;
							// "hoverBackColor" is stored as text in Pattern.
							case "hoverBackColor":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.Pattern = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					style.Pattern = Convert.ToString(reader.Value);
				}
				break;
							// "imageSize" holds a nested value and is stored in Fill. This case
							// does not check for an object itself, so any non-null token, object
							// or not, is handed to ReadImageSize, which must consume it.
							case "imageSize":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.Fill = null;
				}
				else
				{
					style.Fill = ( StyleJsonReader.ReadImageSize(reader, handler));
				}
				break;
							// "imageType" is read as an integer into IndentLevel, with the same
							// Int32 narrowing and rounding as captionAlign.
							case "imageType":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.IndentLevel = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					style.IndentLevel = Convert.ToInt32(reader.Value);
				}
				break;
							// "imageSrc" is stored as text in NumberFormat.
							case "imageSrc":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.NumberFormat = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					style.NumberFormat = Convert.ToString(reader.Value);
				}
				break;
							// "position" is read as an integer into Rotation.
							case "position":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.Rotation = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					style.Rotation = Convert.ToInt32(reader.Value);
				}
				break;
							// "useButtonStyle" is read as a boolean into WrapText.
							case "useButtonStyle":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.WrapText = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					style.WrapText = Convert.ToBoolean(reader.Value);
				}
				break;
							// "visibility" is read as an integer into BorderWeight.
							case "visibility":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.BorderWeight = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					style.BorderWeight = Convert.ToInt32(reader.Value);
				}
				break;
							// "width" is read as a double into Opacity.
							case "width":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.Opacity = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					style.Opacity = Convert.ToDouble(reader.Value);
				}
				break;
							// "hasOverLay" is read as a boolean into IsItalic.
							case "hasOverLay":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.IsItalic = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					style.IsItalic = Convert.ToBoolean(reader.Value);
				}
				break;
							// "type" is read as an integer into Indent.
							case "type":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.Indent = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					style.Indent = Convert.ToInt32(reader.Value);
				}
				break;
							// "submitCommand" is stored as text in Text.
							case "submitCommand":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.Text = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					style.Text = Convert.ToString(reader.Value);
				}
				break;
							// "option" is stored in Alignment and parsed by
							// StyleJsonReader2.ReadDropDownOption, which receives any non-null
							// token as it stands.
							case "option":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.Alignment = null;
				}
				else
				{
					style.Alignment = ( StyleJsonReader2.ReadDropDownOption(reader, handler));
				}
				break;
							// "cornerFold" is stored in Border and parsed by ReadDecorationItem.
							case "cornerFold":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.Border = null;
				}
				else
				{
					style.Border = ( StyleJsonReader.ReadDecorationItem(reader, handler));
				}
				break;
							// "icons" is stored in Borders and parsed by ReadLosslessIcons, which
							// receives the token after the name and must leave the reader on the
							// value's last token.
							case "icons":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.Borders = null;
				}
				else
				{
					style.Borders = ( StyleJsonReader.ReadLosslessIcons(reader, handler));
				}
				break;
							// "pattern" is stored as text in FillColor, not in Pattern; Pattern is
							// filled from hoverBackColor.
							case "pattern":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.FillColor = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					style.FillColor = Convert.ToString(reader.Value);
				}
				break;
							// "placeholder" is stored as text in PatternColor.
							case "placeholder":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.PatternColor = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					style.PatternColor = Convert.ToString(reader.Value);
				}
				break;
							// "excludeLiteral" is read as a boolean into IsEnabled.
							case "excludeLiteral":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.IsEnabled = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					style.IsEnabled = Convert.ToBoolean(reader.Value);
				}
				break;
							// "excludePlaceholder" is read as a boolean into IsHidden.
							case "excludePlaceholder":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					style.IsHidden = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
				}
				else
				{
					style.IsHidden = Convert.ToBoolean(reader.Value);
				}
				break;
                                // Any name not listed above goes to the handler with this type
                                // tag. The reader must be left on the last token of that
                                // property's value. Otherwise the loop's next Read lands on the
                                // value itself, and the default branch below throws.
                                default:{
								handler.SkipUnknownProperty("SjsCellButtonOrDropDownOrDecoration", PropDispName, reader);
							}
							break;
				}
                            // Leaves the outer switch so that the loop's Read moves from the
                            // consumed value to the next property name or the closing EndObject.
                            break;
                        }
					// Returning here leaves the reader on the object's own EndObject. The Read
					// wrappers rely on this position when they compare depths.
					case Newtonsoft.Json.JsonToken.EndObject:
					{
						return;
					}
					// Any other token where a property name should be throws. An example is a bare
					// value at this level, which means a previous step consumed too much or too
					// little.
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while(reader.Read());

		}

		/// <summary>
		/// Parses one template layout object into a new ShapeData. It returns null when the current
		/// value is not an object.
		/// </summary>
		internal static GrapeCity.Documents.Excel.AutoIo.Styles.ShapeData ReadTemplateLayout(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler )
		{
			// A reader that has not yet been advanced reports None. One Read moves it onto the
			// first token, so a fresh reader can be passed in. If the input is empty the token
			// stays None and falls into the skip below.
			if ( ( reader.TokenType == Newtonsoft.Json.JsonToken.None ) )
			{
				reader.Read();
			}
			// A number, string, boolean or array here is not a layout. The handler gets the
			// start-object marker in place of a property name, and no ShapeData is built.
			if ( reader.TokenType != Newtonsoft.Json.JsonToken.StartObject )
			{
				handler.SkipUnknownValue("SjsTemplateLayoutBuilder", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Styles.ShapeData result = new GrapeCity.Documents.Excel.AutoIo.Styles.ShapeData();
			// The StartObject token and its matching EndObject report the same depth in
			// Newtonsoft.Json. For example, a layout nested one level inside a root object starts
			// at depth 1, its own properties are at depth 2, and its EndObject is back at depth 1.
			int depth = reader.Depth;
			// Steps past StartObject, because the Populate method expects to begin on the first
			// property name.
			if ( !reader.Read() )
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// When this call returns normally, the reader should be on the EndObject that matches
			// the recorded StartObject.
			StyleJsonReader.PopulateTemplateLayout(reader, result, handler);
			// A different depth means the Populate loop stopped somewhere other than this object's
			// EndObject, for example because the input ran out. The partly filled result is then
			// discarded by the exception.
			if ( reader.Depth != depth )
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Maps template layout JSON names onto ShapeData properties, using the same token walk and
		/// rules as PopulateCellButtonStyle.
		/// </summary>
		private static void PopulateTemplateLayout(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.ShapeData layout, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler )
		{
			do
			{
				switch ( reader.TokenType )
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
                        {
                            string PropDispName = (string)reader.Value;
                            switch ( PropDispName )
                            {
				// "rowCount" is read as an Int32 into Rows. A value outside the Int32 range throws
				// OverflowException from Convert.
				case "rowCount":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					layout.Rows = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsTemplateLayoutBuilder", PropDispName, reader);
				}
				else
				{
					layout.Rows = Convert.ToInt32(reader.Value);
				}
				break;
							// "colCount" is read as an Int32 into Columns.
							case "colCount":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					layout.Columns = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsTemplateLayoutBuilder", PropDispName, reader);
				}
				else
				{
					layout.Columns = Convert.ToInt32(reader.Value);
				}
				break;
							// "rowSize" is stored in Headers as the result of ReadCellLayoutInfos.
							// That method receives the token after the name as it stands, null
							// excepted.
							case "rowSize":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					layout.Headers = null;
				}
				else
				{
					layout.Headers = ( StyleJsonReader.ReadCellLayoutInfos(reader, handler));
				}
				break;
							// "colSize" uses the same ReadCellLayoutInfos parser as rowSize but is
							// stored in Footers, so row and column sizes share one JSON shape.
							case "colSize":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					layout.Footers = null;
				}
				else
				{
					layout.Footers = ( StyleJsonReader.ReadCellLayoutInfos(reader, handler));
				}
				break;
							// "cellStyleList" is stored in Cells and parsed by
							// ReadCellStyleListCollections.
							case "cellStyleList":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					layout.Cells = null;
				}
				else
				{
					layout.Cells = ( StyleJsonReader.ReadCellStyleListCollections(reader, handler));
				}
				break;
							// "sparklines" is not interpreted. It is stored as a raw JToken in
							// Data.
							case "sparklines":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					layout.Data = null;
				}
				else
				{
					// A fresh default serializer reads the whole value, whether it is an object,
					// an array or a scalar, and leaves the reader on its last token. Settings
					// configured on the reader's owner are not applied here.
					layout.Data = ( Newtonsoft.Json.JsonSerializer.CreateDefault().Deserialize<Newtonsoft.Json.Linq.JToken>(reader));
				}
				break;
							// "totalWidth" is read as a double into MinValue.
							case "totalWidth":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					layout.MinValue = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsTemplateLayoutBuilder", PropDispName, reader);
				}
				else
				{
					layout.MinValue = Convert.ToDouble(reader.Value);
				}
				break;
							// "totalHeight" is read as a double into MaxValue.
							case "totalHeight":
				if ( !reader.Read() )
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
				{
					layout.MaxValue = null;
				}
				else
				if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
				{
					handler.SkipUnknownValue("SjsTemplateLayoutBuilder", PropDispName, reader);
				}
				else
				{
					layout.MaxValue = Convert.ToDouble(reader.Value);
				}
				break;
                                // Unknown layout properties are reported under the
                                // "SjsTemplateLayoutBuilder" tag and must be fully consumed by the
                                // handler.
                                default:{
								handler.SkipUnknownProperty("SjsTemplateLayoutBuilder", PropDispName, reader);
							}
							break;
				}
                            break;
                        }
					// An empty layout object returns here on the first pass, leaving every
					// ShapeData property at its initial value.
					case Newtonsoft.Json.JsonToken.EndObject:
					{
						return;
					}
					// Any token other than a name or the closing brace aborts the whole layout
					// read.
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while(reader.Read());

		}

		/// <summary>
		/// Parses one cell layout info object into a new CellPadding, with the same None,
		/// not-object and depth handling as ReadTemplateLayout.
		/// </summary>
		internal static GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding ReadCellLayoutInfo(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler )
		{
			if ( ( reader.TokenType == Newtonsoft.Json.JsonToken.None ) )
			{
				reader.Read();
			}
			// If the value is not an object, it is skipped and null is returned, so the caller
			// receives null for that entry instead of an exception.
			if ( reader.TokenType != Newtonsoft.Json.JsonToken.StartObject )
			{
				handler.SkipUnknownValue("SjsCellLayoutInfo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding result = new GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding();
			// This depth is compared after PopulateCellLayoutInfo returns, so a nested overrun or
			// underrun is reported instead of being silently carried on to the next entry.
			int depth = reader.Depth;
			if ( !reader.Read() )
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			StyleJsonReader.PopulateCellLayoutInfo(reader, result, handler);
			if ( reader.Depth != depth )
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills a CellPadding from a cell layout info object. Only "start" and "size" are
		/// recognised; every other name goes to the handler.
		/// </summary>
		private static void PopulateCellLayoutInfo(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding info, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler )
		{
			do
			{
				switch ( reader.TokenType )
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
                    {
                        string PropDispName = (string)reader.Value;
                        switch ( PropDispName )
                        {
                                // "start" is read as a double into Horizontal. An integer such as
                                // 20 becomes 20.0.
                                case "start":
                                    if ( !reader.Read() )
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        info.Horizontal = null;
                                    }
                                    else
                                    if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
                                    {
                                        handler.SkipUnknownValue("SjsCellLayoutInfo", PropDispName, reader);
                                    }
                                    else
                                    {
                                        info.Horizontal = Convert.ToDouble(reader.Value);
                                    }
                                    break;
                                // "size" is read as a double into Vertical. An object or array
                                // here is skipped, and Vertical keeps its previous value.
                                case "size":
                                    if ( !reader.Read() )
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        info.Vertical = null;
                                    }
                                    else
                                    if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
                                    {
                                        handler.SkipUnknownValue("SjsCellLayoutInfo", PropDispName, reader);
                                    }
                                    else
                                    {
                                        info.Vertical = Convert.ToDouble(reader.Value);
                                    }
                                    break;
                                // Unknown names are reported under the "SjsCellLayoutInfo" tag.
                                default:{
                                                handler.SkipUnknownProperty("SjsCellLayoutInfo", PropDispName, reader);
                                            }
                                            break;
				}
                            break;
                        }
					case Newtonsoft.Json.JsonToken.EndObject:
					{
						return;
					}
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while(reader.Read());

		}

		/// <summary>
		/// Parses one cell style list object into a new CellAppearance, returning null when the
		/// value is not an object.
		/// </summary>
		internal static GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance ReadCellStyleList(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler )
		{
			if ( ( reader.TokenType == Newtonsoft.Json.JsonToken.None ) )
			{
				reader.Read();
			}
			if ( reader.TokenType != Newtonsoft.Json.JsonToken.StartObject )
			{
				handler.SkipUnknownValue("SjsCellStyleList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance result = new GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance();
			int depth = reader.Depth;
			if ( !reader.Read() )
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			StyleJsonReader.PopulateCellStyleList(reader, result, handler);
			if ( reader.Depth != depth )
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills a CellAppearance from a cell style list object. One nested style and one nested
		/// span offset are delegated to other readers, and three scalar properties are read
		/// directly.
		/// </summary>
		private static void PopulateCellStyleList(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance styleList, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler )
		{
			do
			{
				switch ( reader.TokenType )
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
                    {
                        string PropDispName = (string)reader.Value;
                        switch ( PropDispName )
                        {
                                // "style" is stored in Font and parsed by ReadLosslessStyle. Any
                                // non-null token is passed on without an object check.
                                case "style":
                                    if ( !reader.Read() )
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        styleList.Font = null;
                                    }
                                    else
                                    {
                                        styleList.Font = ( StyleJsonReader.ReadLosslessStyle(reader, handler));
                                    }
                                    break;
                                // "spanWidth" is read as a double into Size.
                                case "spanWidth":
                                    if ( !reader.Read() )
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        styleList.Size = null;
                                    }
                                    else
                                    if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
                                    {
                                        handler.SkipUnknownValue("SjsCellStyleList", PropDispName, reader);
                                    }
                                    else
                                    {
                                        styleList.Size = Convert.ToDouble(reader.Value);
                                    }
                                    break;
                                // "spanHeight" is read as a double into Spacing.
                                case "spanHeight":
                                    if ( !reader.Read() )
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        styleList.Spacing = null;
                                    }
                                    else
                                    if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
                                    {
                                        handler.SkipUnknownValue("SjsCellStyleList", PropDispName, reader);
                                    }
                                    else
                                    {
                                        styleList.Spacing = Convert.ToDouble(reader.Value);
                                    }
                                    break;
                                // "isSpan" is read as a boolean into Bold. For example, the number
                                // 1 becomes true.
                                case "isSpan":
                                    if ( !reader.Read() )
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        styleList.Bold = null;
                                    }
                                    else
                                    if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
                                    {
                                        handler.SkipUnknownValue("SjsCellStyleList", PropDispName, reader);
                                    }
                                    else
                                    {
                                        styleList.Bold = Convert.ToBoolean(reader.Value);
                                    }
                                    break;
                                // "span" is stored in Border and parsed by ReadTemplateRectOffset.
                                // That method skips a non-object value and returns null, so a
                                // scalar span ends up as a null Border.
                                case "span":
                                    if ( !reader.Read() )
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        styleList.Border = null;
                                    }
                                    else
                                    {
                                        styleList.Border = ( StyleJsonReader.ReadTemplateRectOffset(reader, handler));
                                    }
                                    break;
                                // Unknown names are reported under the "SjsCellStyleList" tag.
                                default:{
                                                handler.SkipUnknownProperty("SjsCellStyleList", PropDispName, reader);
                                            }
                                            break;
				}
                            break;
                        }
					case Newtonsoft.Json.JsonToken.EndObject:
					{
						return;
					}
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while(reader.Read());

		}

		/// <summary>
		/// Parses a rect offset object into a new Insets, with the same None check, not-object skip
		/// and depth check as the other Read methods.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Styles.Insets ReadTemplateRectOffset(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler )
		{
			if ( ( reader.TokenType == Newtonsoft.Json.JsonToken.None ) )
			{
				reader.Read();
			}
			if ( reader.TokenType != Newtonsoft.Json.JsonToken.StartObject )
			{
				// A non-object value returns null after the skip. This is how a malformed span
				// becomes a null Border in PopulateCellStyleList.
				handler.SkipUnknownValue("SjsTemplateRectOffset", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Styles.Insets result = new GrapeCity.Documents.Excel.AutoIo.Styles.Insets();
			int depth = reader.Depth;
			if ( !reader.Read() )
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// The reader is now on the first property name inside the offset object, or on its
			// EndObject when the object is empty.
			StyleJsonReader.PopulateTemplateRectOffset(reader, result, handler);
			if ( reader.Depth != depth )
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Maps the four numeric rect offset properties onto Insets. All four are read as doubles.
		/// </summary>
		private static void PopulateTemplateRectOffset(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.Insets offset, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler )
		{
			do
			{
				switch ( reader.TokenType )
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
                    {
                        string PropDispName = (string)reader.Value;
                        switch ( PropDispName )
                        {
                                // "rowOffset" is read into Leading.
                                case "rowOffset":
                                    if ( !reader.Read() )
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        offset.Leading = null;
                                    }
                                    else
                                    if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
                                    {
                                        handler.SkipUnknownValue("SjsTemplateRectOffset", PropDispName, reader);
                                    }
                                    else
                                    {
                                        offset.Leading = Convert.ToDouble(reader.Value);
                                    }
                                    break;
                                // "colOffset" is read into Trailing.
                                case "colOffset":
                                    if ( !reader.Read() )
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        offset.Trailing = null;
                                    }
                                    else
                                    if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
                                    {
                                        handler.SkipUnknownValue("SjsTemplateRectOffset", PropDispName, reader);
                                    }
                                    else
                                    {
                                        offset.Trailing = Convert.ToDouble(reader.Value);
                                    }
                                    break;
                                // Here "rowCount" is read as a double into Upper.
                                // PopulateTemplateLayout reads the same JSON name as an Int32 into
                                // Rows, so 2.5 is kept as 2.5 here but rounded to 2 there.
                                case "rowCount":
                                    if ( !reader.Read() )
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        offset.Upper = null;
                                    }
                                    else
                                    if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
                                    {
                                        handler.SkipUnknownValue("SjsTemplateRectOffset", PropDispName, reader);
                                    }
                                    else
                                    {
                                        offset.Upper = Convert.ToDouble(reader.Value);
                                    }
                                    break;
                                // "colCount" is read as a double into Lower, again unlike the
                                // Int32 read in PopulateTemplateLayout.
                                case "colCount":
                                    if ( !reader.Read() )
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ( reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        offset.Lower = null;
                                    }
                                    else
                                    if ( ( ( reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) || ( reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) ) )
                                    {
                                        handler.SkipUnknownValue("SjsTemplateRectOffset", PropDispName, reader);
                                    }
                                    else
                                    {
                                        offset.Lower = Convert.ToDouble(reader.Value);
                                    }
                                    break;
                                // Unknown names are reported under the "SjsTemplateRectOffset"
                                // tag.
                                default:{
                                                handler.SkipUnknownProperty("SjsTemplateRectOffset", PropDispName, reader);
                                            }
                                            break;
				}
                            break;
                        }
					case Newtonsoft.Json.JsonToken.EndObject:
					{
						return;
					}
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while(reader.Read());

		}

		/// <summary>
		/// Parses a template data resolver object into a new ListGroup. It uses the same entry
		/// checks as the other Read methods and delegates the properties to
		/// PopulateTemplateDataResolverInfo.
		/// </summary>
		internal static GrapeCity.Documents.Excel.AutoIo.Styles.ListGroup ReadTemplateDataResolver(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler )
		{
			if ( ( reader.TokenType == Newtonsoft.Json.JsonToken.None ) )
			{
				reader.Read();
			}
			if ( reader.TokenType != Newtonsoft.Json.JsonToken.StartObject )
			{
				// A value that is not an object is reported under the "SjsTemplateDataResolver"
				// tag, and null is returned.
				handler.SkipUnknownValue("SjsTemplateDataResolver", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Styles.ListGroup result = new GrapeCity.Documents.Excel.AutoIo.Styles.ListGroup();
			int depth = reader.Depth;
			if ( !reader.Read() )
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// PopulateTemplateDataResolverInfo receives the reader just past StartObject and has
			// to stop on the matching EndObject for the depth check to pass.
			StyleJsonReader.PopulateTemplateDataResolverInfo(reader, result, handler);
			// A depth different from the one recorded at StartObject raises the handler's
			// exception instead of returning a partly read ListGroup.
			if ( reader.Depth != depth )
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}
	}
}
