/*
 * Turns JSON objects that describe spreadsheet cell types (check box, check box list, column
 * header, combo box, corner, hyperlink, radio button list) into settings objects, one Newtonsoft
 * token at a time. Each cell type except the single check box has a wrapper that checks for a
 * StartObject token, creates the result, saves the depth and calls a property loop. The property
 * loop walks the property names until the matching EndObject. Each known name reads its value into
 * a fixed member of the target. Unknown names and unexpected nested values go to the
 * UnknownValueHandler, and structural errors become exceptions created by that handler. The check
 * box list and radio button list readers share ReadCheckBoxListItems and ReadItemSpacing.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using Newtonsoft.Json;
    using GrapeCity.Documents.Excel.AutoIo.Styles;
	internal partial class StyleJsonReader
	{
		/// <summary>
		/// Fills a ConditionalRule from a check box cell-type object, where the caller has already
		/// read past the StartObject so the reader sits on the first property name or on EndObject.
		/// It returns with the reader on that object's EndObject. If a property appears twice with
		/// scalar values, the later one overwrites the earlier. For example, "textTrue":"A"
		/// followed by "textTrue":"B" leaves TextTrue as "B". An empty object leaves every member
		/// of target as it was.
		/// </summary>
		private static void ReadCheckBoxCellProperties(JsonReader reader, ConditionalRule target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					// A PropertyName token always carries its name as a string, so this cast
					// cannot fail on this branch.
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
					case "typeName":
						// Moves from the name to its value. A false return means the input ended
						// right after a property name, so the loop would otherwise have no value
						// to read.
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						// An explicit JSON null clears the member rather than leaving an earlier
						// value in place.
						if (reader.TokenType == JsonToken.Null)
						{
							target.TypeName = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							// A nested object or array cannot become a string, so it is handed to
							// the handler and TypeName keeps its previous value. The loop's next
							// Read expects the reader to sit on the value's last token after this
							// call.
							handler.SkipUnknownValue("SjsCheckBoxCellType", propertyName, reader);
						}
						else
						{
							// Convert.ToString accepts any scalar, so a number or boolean is
							// stored as its text. For example, true becomes "True" and 12 becomes
							// "12".
							target.TypeName = System.Convert.ToString(reader.Value);
						}
						break;
					case "caption":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Caption = null;
						}
						else
						{
							// Unlike the string members, caption passes arrays and objects
							// straight to ReadStringOrAnyArray instead of skipping them, so that
							// helper decides how a non-string caption is read.
							target.Caption = ReadStringOrAnyArray(reader, handler);
						}
						break;
					case "textTrue":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.TextTrue = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCheckBoxCellType", propertyName, reader);
						}
						else
						{
							target.TextTrue = System.Convert.ToString(reader.Value);
						}
						break;
					case "textIndeterminate":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.TextIndeterminate = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCheckBoxCellType", propertyName, reader);
						}
						else
						{
							target.TextIndeterminate = System.Convert.ToString(reader.Value);
						}
						break;
					case "textFalse":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.TextFalse = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCheckBoxCellType", propertyName, reader);
						}
						else
						{
							target.TextFalse = System.Convert.ToString(reader.Value);
						}
						break;
					case "textAlign":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.TextAlign = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCheckBoxCellType", propertyName, reader);
						}
						else
						{
							// Json.NET gives integers as Int64 and fractions as Double.
							// Convert.ToInt32 rounds a fraction to the nearest even whole number
							// (2.5 becomes 2, 3.5 becomes 4) and throws on values outside the
							// Int32 range or on non-numeric text.
							target.TextAlign = System.Convert.ToInt32(reader.Value);
						}
						break;
					case "isThreeState":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.IsThreeState = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCheckBoxCellType", propertyName, reader);
						}
						else
						{
							// Convert.ToBoolean maps any non-zero number to true and parses only
							// "true" or "false" text, ignoring case. Any other string throws a
							// FormatException.
							target.IsThreeState = System.Convert.ToBoolean(reader.Value);
						}
						break;
					case "boxSize":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.BoxSize = null;
						}
						else
						{
							// boxSize is delegated to ReadNumber without the object/array test, so
							// any non-null token is passed to that helper.
							target.BoxSize = ReadNumber(reader, handler);
						}
						break;
					default:
						// Names not listed above are given to the handler together with the type
						// label, and the loop continues after the skipped value.
						handler.SkipUnknownProperty("SjsCheckBoxCellType", propertyName, reader);
						break;
					}
					// Leaves the outer switch so the do-while Read can fetch the next property
					// name or the closing EndObject.
					break;
				}
				case JsonToken.EndObject:
					// Returns with the reader still on EndObject. The wrapper's depth check
					// depends on stopping exactly here.
					return;
				default:
					// Any other token where a property name or EndObject should be (such as a
					// Comment token or a stray value) aborts the whole read.
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}
		/// <summary>
		/// Reads a check box list cell-type object into a new StyleSettings. It returns null after
		/// handing any non-object value, including JSON null, to the handler. On success the reader
		/// is left on the object's EndObject.
		/// </summary>
		private static StyleSettings ReadCheckBoxListCellType(JsonReader reader, UnknownValueHandler handler)
		{
			// None means nothing has been read yet, so one Read moves to the first token when this
			// is called on a fresh reader.
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				// The Expected marker stands in for a property name because the whole value, not a
				// single property, has the wrong shape.
				handler.SkipUnknownValue("SjsCheckBoxListCellType", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			StyleSettings result = new StyleSettings();
			// In Json.NET a StartObject and its matching EndObject report the same Depth. For root
			// input {"boxSize":4}, StartObject and EndObject are both at depth 0, while the
			// property and value are at depth 1.
			int depth = reader.Depth;
			// Steps inside the object so the property loop starts on a property name, or on
			// EndObject when the object is empty.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadCheckBoxListCellProperties(reader, result, handler);
			// If the loop stopped because input ran out, or returned on some other EndObject, the
			// depth differs and the read fails instead of returning a half-filled result.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}
		/// <summary>
		/// Property loop for the check box list. Its JSON names are stored in StyleSettings
		/// members: typeName in Title, boxSize in Fill, direction in Count, isFlowLayout in
		/// Enabled, items in Items, itemSpacing in Margin, maxColumnCount in Width, maxRowCount in
		/// Height and textAlign in Index.
		/// </summary>
		private static void ReadCheckBoxListCellProperties(JsonReader reader, StyleSettings target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
					case "typeName":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Title = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCheckBoxListCellType", propertyName, reader);
						}
						else
						{
							target.Title = System.Convert.ToString(reader.Value);
						}
						break;
					case "boxSize":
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
							// As with the single check box, boxSize goes to ReadNumber, here
							// stored in Fill.
							target.Fill = ReadNumber(reader, handler);
						}
						break;
					case "direction":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Count = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCheckBoxListCellType", propertyName, reader);
						}
						else
						{
							// direction is read as a whole number with Convert.ToInt32, so text
							// such as "1" parses, while text that is not a number throws.
							target.Count = System.Convert.ToInt32(reader.Value);
						}
						break;
					case "isFlowLayout":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Enabled = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCheckBoxListCellType", propertyName, reader);
						}
						else
						{
							target.Enabled = System.Convert.ToBoolean(reader.Value);
						}
						break;
					case "items":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Items = null;
						}
						else
						{
							// The item list is read by the same ReadCheckBoxListItems helper that
							// the radio button list uses.
							target.Items = ReadCheckBoxListItems(reader, handler);
						}
						break;
					case "itemSpacing":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Margin = null;
						}
						else
						{
							// itemSpacing goes to ReadItemSpacing for any non-null token, so its
							// shape is checked there rather than here.
							target.Margin = ReadItemSpacing(reader, handler);
						}
						break;
					case "maxColumnCount":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Width = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCheckBoxListCellType", propertyName, reader);
						}
						else
						{
							target.Width = System.Convert.ToDouble(reader.Value);
						}
						break;
					case "maxRowCount":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Height = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCheckBoxListCellType", propertyName, reader);
						}
						else
						{
							target.Height = System.Convert.ToDouble(reader.Value);
						}
						break;
					case "textAlign":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Index = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCheckBoxListCellType", propertyName, reader);
						}
						else
						{
							target.Index = System.Convert.ToInt32(reader.Value);
						}
						break;
					default:
						handler.SkipUnknownProperty("SjsCheckBoxListCellType", propertyName, reader);
						break;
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
		/// <summary>
		/// Reads a column header cell-type object into a new LabelInfo. It follows the same None,
		/// non-object and depth rules as the other wrappers.
		/// </summary>
		private static LabelInfo ReadColumnHeaderCellType(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsColumnHeaderCellType", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			LabelInfo result = new LabelInfo();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadColumnHeaderCellProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}
		/// <summary>
		/// The column header type has only one known property, so a plain if replaces the switch.
		/// typeName goes to Label, and every other name is skipped through the handler.
		/// </summary>
		private static void ReadColumnHeaderCellProperties(JsonReader reader, LabelInfo target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "typeName")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Label = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsColumnHeaderCellType", propertyName, reader);
						}
						else
						{
							target.Label = System.Convert.ToString(reader.Value);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsColumnHeaderCellType", propertyName, reader);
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
		/// <summary>
		/// Reads a combo box cell-type object into a new AxisOptions using the same wrapper
		/// pattern: initial Read on None, null for non-objects, and a depth check after the
		/// property loop.
		/// </summary>
		private static AxisOptions ReadComboBoxCellType(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsComboBoxCellType", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			AxisOptions result = new AxisOptions();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadComboBoxCellProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}
		/// <summary>
		/// Combo box property loop. Its JSON names are stored in AxisOptions members: typeName in
		/// Code, editorValueType in Size, items in Rules, itemHeight in Weight, editable in Bold,
		/// maxDropDownItems in Spacing and allowFloat in Italic.
		/// </summary>
		private static void ReadComboBoxCellProperties(JsonReader reader, AxisOptions target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
					case "typeName":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Code = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsComboBoxCellType", propertyName, reader);
						}
						else
						{
							target.Code = System.Convert.ToString(reader.Value);
						}
						break;
					case "editorValueType":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Size = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsComboBoxCellType", propertyName, reader);
						}
						else
						{
							target.Size = System.Convert.ToInt32(reader.Value);
						}
						break;
					case "items":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Rules = null;
						}
						else
						{
							// Combo box items use ReadAnyCellTypeItemChoices rather than the
							// list-item reader shared by the check box and radio button lists.
							target.Rules = ReadAnyCellTypeItemChoices(reader, handler);
						}
						break;
					case "itemHeight":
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
							handler.SkipUnknownValue("SjsComboBoxCellType", propertyName, reader);
						}
						else
						{
							// itemHeight is truncated to an Int32 by rounding, so 20.5 becomes 20.
							target.Weight = System.Convert.ToInt32(reader.Value);
						}
						break;
					case "editable":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Bold = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsComboBoxCellType", propertyName, reader);
						}
						else
						{
							target.Bold = System.Convert.ToBoolean(reader.Value);
						}
						break;
					case "maxDropDownItems":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Spacing = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsComboBoxCellType", propertyName, reader);
						}
						else
						{
							target.Spacing = System.Convert.ToInt32(reader.Value);
						}
						break;
					case "allowFloat":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Italic = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsComboBoxCellType", propertyName, reader);
						}
						else
						{
							target.Italic = System.Convert.ToBoolean(reader.Value);
						}
						break;
					default:
						handler.SkipUnknownProperty("SjsComboBoxCellType", propertyName, reader);
						break;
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
		/// <summary>
		/// Reads a corner cell-type object into a new NameHolder2 using the shared wrapper pattern.
		/// </summary>
		private static NameHolder2 ReadCornerCellType(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCornerCellType", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			NameHolder2 result = new NameHolder2();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadCornerCellProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}
		/// <summary>
		/// Like the column header loop, this loop knows only typeName, stored in Description. Every
		/// other name is passed to SkipUnknownProperty.
		/// </summary>
		private static void ReadCornerCellProperties(JsonReader reader, NameHolder2 target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "typeName")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Description = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCornerCellType", propertyName, reader);
						}
						else
						{
							target.Description = System.Convert.ToString(reader.Value);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCornerCellType", propertyName, reader);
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
		/// <summary>
		/// Reads a hyperlink cell-type object into a new DocumentProperties2 using the shared
		/// wrapper pattern.
		/// </summary>
		private static DocumentProperties2 ReadHyperLinkCellType(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsHyperLinkCellType", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			DocumentProperties2 result = new DocumentProperties2();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadHyperLinkCellProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}
		/// <summary>
		/// Hyperlink property loop. Its JSON names are stored in DocumentProperties2 members:
		/// typeName in Family, linkColor in Face, visitedLinkColor in Script, text in Locale,
		/// linkToolTip in Language, target in Points, link in Anchor and activeOnClick in Wrap.
		/// </summary>
		private static void ReadHyperLinkCellProperties(JsonReader reader, DocumentProperties2 target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
					case "typeName":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Family = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsHyperLinkCellType", propertyName, reader);
						}
						else
						{
							target.Family = System.Convert.ToString(reader.Value);
						}
						break;
					case "linkColor":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Face = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsHyperLinkCellType", propertyName, reader);
						}
						else
						{
							// A color given as a number instead of text is still accepted, because
							// Convert.ToString turns it into its decimal digits.
							target.Face = System.Convert.ToString(reader.Value);
						}
						break;
					case "visitedLinkColor":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Script = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsHyperLinkCellType", propertyName, reader);
						}
						else
						{
							target.Script = System.Convert.ToString(reader.Value);
						}
						break;
					case "text":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Locale = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsHyperLinkCellType", propertyName, reader);
						}
						else
						{
							target.Locale = System.Convert.ToString(reader.Value);
						}
						break;
					case "linkToolTip":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Language = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsHyperLinkCellType", propertyName, reader);
						}
						else
						{
							target.Language = System.Convert.ToString(reader.Value);
						}
						break;
					case "target":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Points = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsHyperLinkCellType", propertyName, reader);
						}
						else
						{
							// target is converted with Convert.ToInt32, so it must be numeric or
							// numeric text. A string value that does not parse as a number throws
							// here.
							target.Points = System.Convert.ToInt32(reader.Value);
						}
						break;
					case "link":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Anchor = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsHyperLinkCellType", propertyName, reader);
						}
						else
						{
							target.Anchor = System.Convert.ToString(reader.Value);
						}
						break;
					case "activeOnClick":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Wrap = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsHyperLinkCellType", propertyName, reader);
						}
						else
						{
							// activeOnClick accepts true/false literals, numbers (zero is false)
							// or "true"/"false" text.
							target.Wrap = System.Convert.ToBoolean(reader.Value);
						}
						break;
					default:
						handler.SkipUnknownProperty("SjsHyperLinkCellType", propertyName, reader);
						break;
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
		/// <summary>
		/// Reads a radio button list cell-type object into a new StyleOverrides using the shared
		/// wrapper pattern.
		/// </summary>
		private static StyleOverrides ReadRadioButtonListCellType(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsRadioButtonListCellType", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			StyleOverrides result = new StyleOverrides();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadRadioButtonListCellProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}
		/// <summary>
		/// Radio button list property loop. It accepts the same JSON names as the check box list
		/// loop, but stores them in StyleOverrides: typeName in Text, boxSize in Font, direction in
		/// Size, isFlowLayout in Bold, items in Runs, itemSpacing in Padding, maxColumnCount in
		/// Scale, maxRowCount in Offset and textAlign in Limit.
		/// </summary>
		private static void ReadRadioButtonListCellProperties(JsonReader reader, StyleOverrides target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
					case "typeName":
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
							handler.SkipUnknownValue("SjsRadioButtonListCellType", propertyName, reader);
						}
						else
						{
							target.Text = System.Convert.ToString(reader.Value);
						}
						break;
					case "boxSize":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Font = null;
						}
						else
						{
							// boxSize goes through ReadNumber for every non-null token, as in the
							// other list and check box readers.
							target.Font = ReadNumber(reader, handler);
						}
						break;
					case "direction":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Size = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsRadioButtonListCellType", propertyName, reader);
						}
						else
						{
							target.Size = System.Convert.ToInt32(reader.Value);
						}
						break;
					case "isFlowLayout":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Bold = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsRadioButtonListCellType", propertyName, reader);
						}
						else
						{
							target.Bold = System.Convert.ToBoolean(reader.Value);
						}
						break;
					case "items":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Runs = null;
						}
						else
						{
							// Reuses ReadCheckBoxListItems, so check box list and radio button
							// list items are parsed the same way.
							target.Runs = ReadCheckBoxListItems(reader, handler);
						}
						break;
					case "itemSpacing":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Padding = null;
						}
						else
						{
							// Shares ReadItemSpacing with the check box list, so both accept the
							// same spacing forms.
							target.Padding = ReadItemSpacing(reader, handler);
						}
						break;
					case "maxColumnCount":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Scale = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsRadioButtonListCellType", propertyName, reader);
						}
						else
						{
							// maxColumnCount becomes a Double, unlike direction and textAlign,
							// which become Int32.
							target.Scale = System.Convert.ToDouble(reader.Value);
						}
						break;
					case "maxRowCount":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Offset = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsRadioButtonListCellType", propertyName, reader);
						}
						else
						{
							target.Offset = System.Convert.ToDouble(reader.Value);
						}
						break;
					case "textAlign":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Limit = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsRadioButtonListCellType", propertyName, reader);
						}
						else
						{
							// textAlign is rounded to an Int32 here, as it is for the single check
							// box and the check box list.
							target.Limit = System.Convert.ToInt32(reader.Value);
						}
						break;
					default:
						handler.SkipUnknownProperty("SjsRadioButtonListCellType", propertyName, reader);
						break;
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					// As in every loop in this class, a token other than a property name or
					// EndObject stops the read with an exception instead of being skipped.
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}
	}
}
