/*
 * Converts spreadsheet ranges, cell styles, data validations and pivot filter settings between a
 * token-based JSON reader and the workbook's object model, and writes styles back as JSON
 * properties through a writer. Most readers expect the reader to sit on a container's start token.
 * They record its depth and loop until the closing token at that same depth, so they return with
 * the reader on that token and the caller's own loop can go on from there. Some readers rebuild
 * raw JSON text through AppendJsonContent for later deserialization. Others build dictionary and
 * list trees through ReadObjectMembers and ReadObjectArray, which CreateGradientFill,
 * ApplyValidation and the condition helpers then consume. The writers emit the keys that the
 * readers accept, such as a fill's "type", "stops", "backgroundColor" and "patternColor" or a
 * border's "color" and "style". ReadJsonValue also depends on
 * WorkbookDocument.SharedJsonSerializer, which may be null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Excel
{
	#region InnerClass
	/// <summary>
	/// All members are static except ApplyValidation and ApplyCondition, which need an instance
	/// even though they read no instance fields.
	/// </summary>
	internal class JsonModelHelper
	{
		/// <summary>
		/// JSON property names used for style and range data. The methods below spell the same
		/// names as string literals rather than using these constants, so renaming a key here does
		/// not change what is read or written. ThemeFontKey and ThemeFontNameKey hold the same
		/// value, "themeFont".
		/// </summary>
		public const string RowKey = "row";
		public const string ColKey = "col";
		public const string RowCountKey = "rowCount";
		public const string ColCountKey = "colCount";
		public const string TextDecorationKey = "textDecoration";
		public const string FontKey = "font";
		public const string BorderStyleKey = "borderStyle";
		public const string BorderColorKey = "borderColor";
		public const string BorderWidthKey = "borderWidth";
		public const string StyleKey = "style";
		public const string BackColorKey = "backColor";
		public const string ForeColorKey = "foreColor";
		public const string HAlignKey = "hAlign";
		public const string VAlignKey = "vAlign";
		public const string ThemeFontKey = "themeFont";
		public const string QuotePrefixKey = "quotePrefix";
		public const string FormatterKey = "formatter";
		public const string BorderLeftKey = "borderLeft";
		public const string BorderTopKey = "borderTop";
		public const string BorderRightKey = "borderRight";
		public const string BorderBottomKey = "borderBottom";
		public const string BorderHorizontalKey = "borderHorizontal";
		public const string BorderVerticalKey = "borderVertical";
		public const string LockedKey = "locked";
		public const string TextIndentKey = "textIndent";
		public const string IsVerticalTextKey = "isVerticalText";
		public const string WordWrapKey = "wordWrap";
		public const string ShrinkToFitKey = "shrinkToFit";
		public const string ValidatorKey = "validator";
		public const string TabStopKey = "tabStop";
		public const string ColorKey = "color";
		public const string ThemeFontNameKey = "themeFont";
		public const string DefaultDataNodeKey = "defaultDataNode";
		public const string TextOrientationKey = "textOrientation";
		public const string NamedStylesKey = "namedStyles";
		public const string SizeKey = "size";
		public const string SpansKey = "spans";
		/// <summary>
		/// Writes the range as a single object with the four keys "row", "col", "rowCount" and
		/// "colCount", which are the keys ReadRange looks for when the object is read back.
		/// </summary>
		public static void WriteRegion(CellRange4 range, XmlWriterBase writer)
		{
			writer.WriteStartElement();
			writer.WriteProperty("row", range.Row);
			writer.WriteProperty("col", range.Column);
			writer.WriteProperty("rowCount", range.RowCount);
			writer.WriteProperty("colCount", range.ColumnCount);
			writer.WriteEndElement();
		}
		/// <summary>
		/// Expects the reader to be on an array's start token. It walks the whole array, including
		/// any nested containers, and keeps only the first String token it meets at any depth. For
		/// [1, "x", "y"] it returns "x". If the array holds no string it returns null. Either way
		/// it stops on the array's EndArray, so the array is fully consumed.
		/// </summary>
		public static string ReadFirstString(JsonReaderBase reader)
		{
			string text = null;
			int num = reader.GetDepth();
			while (reader.Read())
			{
				// Nested arrays close at a greater depth, so only the outer array's own EndArray
				// matches the depth recorded on entry.
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && num == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.String && text == null)
				{
					text = (reader.ReadRaw() as string);
				}
			}
			return text;
		}
		/// <summary>
		/// Advances one token. If that token opens an object or array, the whole container is
		/// rebuilt as JSON text, so {"a":true} comes back as {"a":true}. For a scalar it returns
		/// the empty string, and only that one token has been consumed.
		/// </summary>
		public static string ReadJsonText(JsonReaderBase reader)
		{
			var stringBuilder = new System.Text.StringBuilder();
			reader.Read();
			if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
				{
					stringBuilder.Append("{");
				}
				else
				{
					stringBuilder.Append("[");
				}
				AppendJsonContent(reader, stringBuilder);
				// AppendJsonContent leaves a comma after every closing bracket so that a parent
				// can treat the container as a finished element. At the top level that comma is
				// dropped so the text is one valid JSON value.
				if (stringBuilder.ToString().EndsWith(",", StringComparison.Ordinal))
				{
					stringBuilder.Remove(stringBuilder.Length - 1, 1);
				}
			}
			return stringBuilder.ToString();
		}
		/// <summary>
		/// Behaves like ReadJsonText for containers, but then hands the text to
		/// WorkbookDocument.SharedJsonSerializer when one is set. For a scalar token it returns the
		/// reader's raw value instead of text.
		/// </summary>
		public static object ReadJsonValue(JsonReaderBase reader)
		{
			var stringBuilder = new System.Text.StringBuilder();
			reader.Read();
			object result;
			if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
				{
					stringBuilder.Append("{");
				}
				else
				{
					stringBuilder.Append("[");
				}
				AppendJsonContent(reader, stringBuilder);
				if (stringBuilder.ToString().EndsWith(",", StringComparison.Ordinal))
				{
					stringBuilder.Remove(stringBuilder.Length - 1, 1);
				}
				if (WorkbookDocument.SharedJsonSerializer != null)
				{
					result = WorkbookDocument.SharedJsonSerializer.Deserialize(stringBuilder.ToString());
				}
				else
				{
					// With no shared serializer, the StringBuilder itself is returned rather than
					// a string, so callers may receive either a deserialized object or a
					// StringBuilder.
					result = stringBuilder;
				}
			}
			else
			{
				result = reader.ReadRaw();
			}
			return result;
		}
		/// <summary>
		/// Consumes the next value. A string is returned as a JSON string literal: it is escaped
		/// with StyleWriter.EscapeJsonString and then wrapped in double quotes. An object or array
		/// is read to its end through ReadJsonContainer, and null is returned. Any other scalar
		/// also yields null.
		/// </summary>
		public static object ReadRawValue(JsonReaderBase reader)
		{
			object result = null;
			reader.Read();
			if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
			{
				ReadJsonContainer(reader, reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray);
			}
			else if (reader.ReadRaw() is string)
			{
				result = "\"" + StyleWriter.EscapeJsonString((string)reader.ReadRaw()) + "\"";
			}
			return result;
		}
		/// <summary>
		/// Consumes the next value. An object is returned as JSON text, and the array flag passed
		/// along is always false here because the branch is only taken on StartObject. A string
		/// token is returned as it is. Any other token, including an array start, yields the empty
		/// string.
		/// </summary>
		public static string ReadStringValue(JsonReaderBase reader)
		{
			string result = "";
			reader.Read();
			if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
			{
				result = ReadJsonContainer(reader, reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray);
			}
			else if (reader.ReadRaw() is string)
			{
				result = (string)reader.ReadRaw();
			}
			return result;
		}
		/// <summary>
		/// Rebuilds the container as text, then has a JsonSerializer2 configured with that text and
		/// the isArray flag deserialize it. isArray must match the actual container, because the
		/// opening bracket comes from the flag while the closing bracket comes from the token
		/// stream.
		/// </summary>
		public static object DeserializeObject(JsonReaderBase reader, Worksheet3 worksheet, bool isArray)
		{
			string text = ReadJsonContainer(reader, isArray);
			return new JsonSerializer2().Configure(text, isArray).Deserialize(text);
		}
		/// <summary>
		/// Precondition: the reader is on the container's start token. For {"a":1},
		/// AppendJsonContent yields "a":1}, then the opening brace is inserted to give {"a":1}, and
		/// the final trailing comma is cut off to give {"a":1}. An empty object becomes }, then {},
		/// and finally {}.
		/// </summary>
		public static string ReadJsonContainer(JsonReaderBase reader, bool isArray)
		{
			var stringBuilder = new System.Text.StringBuilder();
			AppendJsonContent(reader, stringBuilder);
			char open = isArray ? '[' : '{';
			stringBuilder.Insert(0, open);
			stringBuilder.Remove(stringBuilder.Length - 1, 1);
			return stringBuilder.ToString();
		}
		/// <summary>
		/// Recursive core of the text rebuilders. It copies every token after the current start
		/// token up to the matching close token at the same depth. Each value is followed by a
		/// comma and each property name by a colon. Nested containers append their own opening
		/// bracket and then recurse. Trace for [1,[2]]: first 1, is appended; the nested part gives
		/// [2], (the inner 2, is trimmed before its bracket is closed); the outer close then trims
		/// again and gives 1,[2]],. The caller is responsible for adding the first bracket and
		/// removing the last comma.
		/// </summary>
		internal static void AppendJsonContent(JsonReaderBase reader, System.Text.StringBuilder builder)
		{
			int num = reader.GetDepth();
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && num == reader.GetDepth())
				{
					// Drops the comma left by the last element so that the output has no trailing
					// separator. An empty container has no such comma, because the last character
					// is then its opening bracket or a colon.
					if (builder.Length > 0 && builder[builder.Length - 1] == ',')
					{
						builder.Length--;
					}
					builder.Append("},");
					return;
				}
				else if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && num == reader.GetDepth())
				{
					if (builder.Length > 0 && builder[builder.Length - 1] == ',')
					{
						builder.Length--;
					}
					builder.Append("],");
					return;
				}
				else
				{
					switch (reader.GetTokenType())
					{
					case Newtonsoft.Json.JsonToken.StartObject:
						builder.Append("{");
						AppendJsonContent(reader, builder);
						break;
					case Newtonsoft.Json.JsonToken.StartArray:
						builder.Append("[");
						AppendJsonContent(reader, builder);
						break;
					case Newtonsoft.Json.JsonToken.PropertyName:
						// A property name ends in a colon rather than a comma, so the value that
						// follows is joined directly after it.
						builder.Append("\"").Append(StyleWriter.EscapeJsonString(reader.ReadRaw().ToString())).Append("\"").Append(":");
						break;
					case Newtonsoft.Json.JsonToken.String:
						builder.Append("\"").Append(StyleWriter.EscapeJsonString(reader.ReadRaw().ToString())).Append("\"").Append(",");
						break;
					case Newtonsoft.Json.JsonToken.Null:
						builder.Append("null").Append(",");
						break;
					case Newtonsoft.Json.JsonToken.Boolean:
						// bool.ToString produces "True" and "False", but JSON literals must be
						// lower case.
						builder.Append(reader.ReadRaw().ToString().ToLowerInvariant()).Append(",");
						break;
					case Newtonsoft.Json.JsonToken.Float:
						// The "G17" format keeps enough digits for the double to be read back to
						// the same value, so 0.1 is written as 0.10000000000000001. The cast
						// requires the raw value to be a boxed double.
						builder.Append(((double)reader.ReadRaw()).ToString("G17")).Append(",");
						break;
					default:
						// Integers and any other token kinds are appended using their default
						// ToString text, without quotes.
						builder.Append(reader.ReadRaw()).Append(",");
						break;
					}
				}
			}
		}
		/// <summary>
		/// Takes the file name after the last '/' and before the last '.', then adds the prefix and
		/// the JSON extension. For "docs/sheet1.xml" with prefix "p_", the start index is 5 and the
		/// length is 11 - 5 = 6, giving "p_sheet1" plus XmlNames.JsonExtension. The path must
		/// contain a '.' after its last '/'. Otherwise the length is negative and Substring throws
		/// ArgumentOutOfRangeException. Backslashes are not treated as separators here.
		/// </summary>
		public static string GetPrefixedFileName(string path, string prefix)
		{
			int num = path.LastIndexOf('/') + 1;
			int num2 = path.LastIndexOf('.') - num;
			return prefix + path.Substring(num, num2) + XmlNames.JsonExtension;
		}
		/// <summary>
		/// Accepts several encodings of a flag. "true" and "False" are parsed as booleans. Other
		/// strings count as true only when they parse to the integer 1, so "1" is true while "2"
		/// and "yes" are false. Boxed bool is used as it is, and boxed int or long is true only
		/// when it equals 1. Any other value, including null or a double 1.0, is false.
		/// </summary>
		public static bool ToBool(object value)
		{
			string text = value as string;
			bool result;
			if (text != null)
			{
				if (bool.TryParse(text, out bool flag))
				{
					result = flag;
				}
				else
				{
					int num;
					result = (int.TryParse(text, out num) && num == 1);
				}
			}
			else if (value is bool)
			{
				result = ((bool)value);
			}
			else if (value is int)
			{
				result = (((int)value) == 1);
			}
			else
			{
				result = (value is long && (long)value == 1L);
			}
			return result;
		}
		/// <summary>
		/// Reads one cached pivot item object. The caller passes a depth such that the object's
		/// EndObject is at depth + 1. "n_" holds a one-letter kind code, "v" holds the value as a
		/// string, and "f" sets IsSelected. The kind and the value are only interpreted after the
		/// whole object has been read, so the order of the keys in the JSON does not matter.
		/// </summary>
		public static PivotItem2 ReadCachedCellValue(JsonReaderBase reader, int depth)
		{
			var item = new PivotItem2();
			string s = null;
			string s2 = null;
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && reader.GetDepth() == depth + 1)
				{
					break;
				}
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (reader.ReadRawString())
					{
					case "n_":
						s = reader.ReadString();
						break;
					case "v":
						s2 = reader.ReadString();
						break;
					case "f":
						item.IsSelected = reader.ReadBool();
						break;
					}
				}
			}
			// Maps the kind code to PivotAxisCode. "m" sets only the kind and reads no value. An
			// unknown or missing code leaves both the kind and the value at their defaults.
			switch (s)
			{
			case "b":
				item.kind = PivotAxisCode.Blank;
				break;
			case "d":
				item.kind = PivotAxisCode.Data;
				break;
			case "e":
				item.kind = PivotAxisCode.Error;
				break;
			case "m":
				item.kind = PivotAxisCode.Multi;
				break;
			case "n":
				item.kind = PivotAxisCode.None;
				break;
			case "s":
				item.kind = PivotAxisCode.Sum;
				break;
			}
			switch (s)
			{
			case "b":
				item.BoolValue = ToBool(s2);
				break;
			case "d":
				item.DateValue = DateTime.Parse(s2);
				break;
			case "e":
				CalcErrorHelpers.TryParseErrorText(s2, out var calcError);
				item.ErrorValue = calcError;
				break;
			case "n":
				item.NumberValue = Convert.ToDouble(s2);
				break;
			case "s":
				item.TextValue = s2;
				break;
			}
			return item;
		}
		/// <summary>
		/// Reads a pivot field object into FilterSettings. The reader must be on its StartObject,
		/// and the loop ends at the EndObject at that same depth. Each recognised key is assigned
		/// to the settings member shown in the switch. "type" and "axis" are parsed as enum names
		/// without regard to case, so an unknown name throws ArgumentException. Keys not in the
		/// switch are skipped.
		/// </summary>
		public static FilterSettings ReadPivotField(JsonReaderBase reader)
		{
			var settings = new FilterSettings();
			int num = reader.GetDepth();
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && reader.GetDepth() == num)
				{
					break;
				}
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (reader.ReadRawString())
					{
					case "type":
						settings.Mode = (PivotViewMode)Enum.Parse(typeof(PivotViewMode), reader.ReadString(), true);
						break;
					case "dataOnly":
						settings.IsEnabled = reader.ReadBool();
						break;
					case "labelOnly":
						settings.IsHidden = reader.ReadBool();
						break;
					case "outline":
						settings.IsAutoSize = reader.ReadBool();
						break;
					case "collapsedLevelsAreSubtotals":
						settings.IsRepeated = reader.ReadBool();
						break;
					case "axis":
						settings.Kind = (PivotFieldAxis)Enum.Parse(typeof(PivotFieldAxis), reader.ReadString(), true);
						break;
					case "field":
						settings.Depth = reader.ReadInt();
						break;
					case "fieldPosition":
						settings.Index = reader.ReadInt();
						break;
					case "grandRow":
						settings.IsCollapsed = reader.ReadBool();
						break;
					case "grandCol":
						settings.IsTotal = reader.ReadBool();
						break;
					case "offset":
						settings.Caption = reader.ReadString();
						break;
					case "cacheIndex":
						settings.IsSubtotal = reader.ReadBool();
						break;
					// "c_" holds three nested levels: an array of groups, each group's "c_" array
					// of items, and each item's "c_" array of value objects.
					case "c_":
						ReadFilterItemGroups(reader, settings);
						break;
					}
				}
			}
			return settings;
		}
		/// <summary>
		/// Walks the array of group objects until its EndArray at the depth recorded on entry. Each
		/// group object closes one level deeper than that, which is how the inner loop knows where
		/// the group ends. From each group only the "c_" key is read, and it is handed to
		/// ReadFilterItems.
		/// </summary>
		private static void ReadFilterItemGroups(JsonReaderBase reader, FilterSettings settings)
		{
			int num = reader.GetDepth();
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && num == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
				{
					while (reader.Read())
					{
						if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && reader.GetDepth() == num + 1)
						{
							break;
						}
						if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName && reader.ReadRawString() == "c_")
						{
							ReadFilterItems(reader, settings);
						}
					}
				}
			}
		}
		/// <summary>
		/// Each object in the array becomes one FilterItem. The item is added to settings.Items
		/// even when it has none of the listed keys. Items keep the order in which they appear in
		/// the JSON.
		/// </summary>
		private static void ReadFilterItems(JsonReaderBase reader, FilterSettings settings)
		{
			int num = reader.GetDepth();
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && num == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
				{
					var item = new FilterItem();
					while (reader.Read())
					{
						if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && reader.GetDepth() == num + 1)
						{
							break;
						}
						if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
						{
							switch (reader.ReadRawString())
							{
							case "field":
								// "field" arrives as a string and goes through uint.Parse, so
								// negative or non-numeric text throws before the value is stored.
								item.Position = (int)uint.Parse(reader.ReadString());
								break;
							case "selected":
								item.IsVisible = reader.ReadBool();
								break;
							case "byPosition":
								item.IsTop = reader.ReadBool();
								break;
							case "relative":
								item.IsRange = reader.ReadBool();
								break;
							case "defaultSubtotal":
								item.IsLast = reader.ReadBool();
								break;
							case "sumSubtotal":
								item.IsFixed = reader.ReadBool();
								break;
							case "countASubtotal":
								item.IsBottom = reader.ReadBool();
								break;
							case "avgSubtotal":
								item.IsExcluded = reader.ReadBool();
								break;
							case "maxSubtotal":
								item.IsNullable = reader.ReadBool();
								break;
							case "minSubtotal":
								item.IsEmpty = reader.ReadBool();
								break;
							case "productSubtotal":
								item.IsSelected = reader.ReadBool();
								break;
							case "countSubtotal":
								item.IsFirst = reader.ReadBool();
								break;
							case "stdDevSubtotal":
								item.IsDefault = reader.ReadBool();
								break;
							case "stdDevPSubtotal":
								item.IsLocked = reader.ReadBool();
								break;
							case "varSubtotal":
								item.IsExpanded = reader.ReadBool();
								break;
							case "varPSubtotal":
								item.IsGrouped = reader.ReadBool();
								break;
							case "c_":
								ReadFilterItemValues(reader, item);
								break;
							}
						}
					}
					settings.Items.Add(item);
				}
			}
		}
		/// <summary>
		/// Collects every "v" in the value objects as an int into item.Values, keeping their order.
		/// All other keys are ignored.
		/// </summary>
		private static void ReadFilterItemValues(JsonReaderBase reader, FilterItem item)
		{
			int num = reader.GetDepth();
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && num == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
				{
					while (reader.Read())
					{
						if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && reader.GetDepth() == num + 1)
						{
							break;
						}
						if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName && reader.ReadRawString() == "v")
						{
							item.Values.Add(reader.ReadInt());
						}
					}
				}
			}
		}
		/// <summary>
		/// Checks the keys in a fixed order: "auto", "indexed", "rgb", then "theme". The first one
		/// whose value is non-null decides the color, so a node with both "indexed" and "rgb"
		/// becomes an Index color. "tint" is only read for theme colors. If none of the keys is
		/// set, the default ExcelColor is returned with no flags set.
		/// </summary>
		public static ExcelColor ReadColorValue(GrapeCity.Documents.Excel.Reader.TableJsonNode node)
		{
			var result = default(ExcelColor);
			object obj;
			if ((obj = node.Properties["auto"]) != null)
			{
				result.Kind = ColorKind.Auto;
				result.Flags |= (ColorParts.Value | ColorParts.ColorType);
			}
			else if ((obj = node.Properties["indexed"]) != null)
			{
				result.Kind = ColorKind.Index;
				result.Value = Convert.ToInt32(obj);
				result.Flags |= (ColorParts.Value | ColorParts.ColorType);
			}
			else if ((obj = node.Properties["rgb"]) != null)
			{
				result.Kind = ColorKind.RGB;
				result.Value = ExcelColor.ParseHex(obj as string);
				result.Flags |= (ColorParts.Value | ColorParts.ColorType);
			}
			else if ((obj = node.Properties["theme"]) != null)
			{
				result.Kind = ColorKind.Theme;
				result.Value = Convert.ToInt32(obj);
				if ((obj = node.Properties["tint"]) != null)
				{
					result.Tint = Convert.ToDouble(obj);
				}
				result.Flags |= (ColorParts.Value | ColorParts.ColorType);
			}
			return result;
		}
		/// <summary>
		/// Builds a fill from a property dictionary of the shape produced by ReadObjectMembers. It
		/// returns null for a null dictionary. The sentinel -1 marks the pattern number, the edges
		/// and the degree as not given.
		/// </summary>
		internal static StyleBase CreateGradientFill(Dictionary<string, object> properties)
		{
			if (properties == null)
			{
				return null;
			}
			StyleBase fill = null;
			int num = -1;
			string typeName = string.Empty;
			int degree = -1;
			double num2 = -1.0;
			double num3 = -1.0;
			double num4 = -1.0;
			double num5 = -1.0;
			List<GradientStop5> list = null;
			ExcelColor backColor = default(ExcelColor);
			ExcelColor foreColor = default(ExcelColor);
			foreach (var keyValuePair in properties)
			{
				if (keyValuePair.Key == "type")
				{
					// JSON integers are stored as long, so a numeric "type" selects a pattern
					// fill. A string "type" is kept as a name. A boxed int or any other type is
					// ignored.
					if (keyValuePair.Value is long)
					{
						num = Convert.ToInt32(keyValuePair.Value);
					}
					else if (keyValuePair.Value is string)
					{
						typeName = (string)keyValuePair.Value;
					}
				}
				else if (keyValuePair.Key == "stops")
				{
					list = new List<GradientStop5>();
					// The value must be a List<Dictionary<string, object>>, which is what
					// ReadObjectArray builds. Any other shape arrives as null and
					// ReadGradientStops throws NullReferenceException when it enumerates it.
					ReadGradientStops(list, keyValuePair.Value as List<Dictionary<string, object>>);
				}
				else if (keyValuePair.Key == "left")
				{
					num2 = Convert.ToDouble(keyValuePair.Value);
				}
				else if (keyValuePair.Key == "top")
				{
					num3 = Convert.ToDouble(keyValuePair.Value);
				}
				else if (keyValuePair.Key == "right")
				{
					num4 = Convert.ToDouble(keyValuePair.Value);
				}
				else if (keyValuePair.Key == "bottom")
				{
					num5 = Convert.ToDouble(keyValuePair.Value);
				}
				else if (keyValuePair.Key == "degree")
				{
					degree = Convert.ToInt32(keyValuePair.Value);
				}
				else if (keyValuePair.Key == "backgroundColor")
				{
					backColor = StyleWriter.ParseColorInfo(keyValuePair.Value as string);
				}
				else if (keyValuePair.Key == "patternColor")
				{
					foreColor = StyleWriter.ParseColorInfo(keyValuePair.Value as string);
				}
			}
			// Precedence: a numeric type gives a pattern fill with its two colors. A "path" name
			// gives a path gradient, whose edges stay at -1 when they are missing. Any stops
			// without those gives a linear gradient. Otherwise an empty PatternFillStyle is
			// returned. So {"type":"path"} with no stops still yields a path gradient whose Stops
			// is null.
			if (num != -1)
			{
				fill = new PatternFillStyle
				{
					PatternType = StyleWriter.FromPattern((Pattern)num),
					Background = backColor,
					Foreground = foreColor
				};
			}
			else if ("path".Equals(typeName))
			{
				fill = new GradientFillStyle
				{
					Stops = list,
					FillType = GradientFillType.Path,
					Left = num2,
					Right = num4,
					Top = num3,
					Bottom = num5
				};
			}
			else if (list != null)
			{
				fill = new GradientFillStyle
				{
					Stops = list,
					FillType = GradientFillType.Linear,
					Degree = degree > -1 ? degree : 0
				};
			}
			else
			{
				fill = new PatternFillStyle();
			}
			// SetAllFeatures is called on whichever fill was built, including the empty pattern
			// fallback.
			fill.SetAllFeatures();
			return fill;
		}
		/// <summary>
		/// Turns a JSON object into a dictionary tree. Nested objects become dictionaries, arrays
		/// become lists that hold only their object elements, and scalars are stored as the
		/// reader's raw value. If the current token is Null, nothing is read. Otherwise the reader
		/// must be on the StartObject, and it is left on the matching EndObject. A property name
		/// that appears twice makes Dictionary.Add throw ArgumentException.
		/// </summary>
		internal static void ReadObjectProperties(Dictionary<string, object> target, JsonReaderBase reader)
		{
			if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.Null)
			{
				return;
			}
			int num = reader.GetDepth();
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && num == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
				{
					string text = reader.ReadRaw() as string;
					reader.Read();
					if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
					{
						var dictionary = new Dictionary<string, object>();
						ReadObjectMembers(dictionary, reader);
						target.Add(text, dictionary);
					}
					else if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
					{
						var list = new List<Dictionary<string, object>>();
						ReadObjectArray(list, reader);
						target.Add(text, list);
					}
					else if (text == "ranges")
					{
						var value = ReadRanges(reader);
						target.Add(text, value);
					}
					else
					{
						target.Add(text, reader.ReadRaw());
					}
				}
			}
		}
		/// <summary>
		/// Same algorithm as ReadObjectProperties; nested objects and array elements are read
		/// through this method recursively.
		/// </summary>
		internal static void ReadObjectMembers(Dictionary<string, object> target, JsonReaderBase reader)
		{
			if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.Null)
			{
				return;
			}
			int num = reader.GetDepth();
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && num == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
				{
					string text = reader.ReadRaw() as string;
					reader.Read();
					if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
					{
						var dictionary = new Dictionary<string, object>();
						ReadObjectMembers(dictionary, reader);
						target.Add(text, dictionary);
					}
					else if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
					{
						var list = new List<Dictionary<string, object>>();
						ReadObjectArray(list, reader);
						target.Add(text, list);
					}
					else if (text == "ranges")
					{
						var value = ReadRanges(reader);
						target.Add(text, value);
					}
					else
					{
						target.Add(text, reader.ReadRaw());
					}
				}
			}
		}
		/// <summary>
		/// Adds one dictionary per object element. Non-object elements are skipped, so [{"a":1},2]
		/// yields a single dictionary. The loop stops at the first EndArray it reaches, which is
		/// the list's own end, because nested arrays inside elements are consumed by
		/// ReadObjectMembers before control returns here.
		/// </summary>
		internal static void ReadObjectArray(List<Dictionary<string, object>> target, JsonReaderBase reader)
		{
			if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.Null)
			{
				return;
			}
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray)
				{
					break;
				}
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
				{
					var dictionary = new Dictionary<string, object>();
					ReadObjectMembers(dictionary, reader);
					target.Add(dictionary);
				}
			}
		}
		/// <summary>
		/// Expects the reader to be on an array's StartArray. Each object element is handed to
		/// ReadRange, and elements that ReadRange rejects are dropped, so the list can be shorter
		/// than the array.
		/// </summary>
		public static List<CellRange4> ReadRanges(JsonReaderBase reader)
		{
			var list = new List<CellRange4>();
			int num = reader.GetDepth();
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && num == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
				{
					CellRange4? range = ReadRange(reader);
					if (range != null)
					{
						list.Add(range.Value);
					}
				}
			}
			return list;
		}
		/// <summary>
		/// Reads one range object up to its EndObject. "row" and "col" are required and must be
		/// non-null. "rowCount" and "colCount" default to -1 when absent. For {"row":2,"col":3},
		/// the result is CellRange4(2, 3, -1, -1) after Normalize runs on it. For
		/// {"row":null,"col":1}, the result is null.
		/// </summary>
		public static CellRange4? ReadRange(JsonReaderBase reader)
		{
			bool flag = false;
			bool flag2 = false;
			int row = -1;
			int col = -1;
			int rowCount = -1;
			int colCount = -1;
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject)
				{
					break;
				}
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (reader.ReadRaw() as string)
					{
					case "row":
						reader.Read();
						if (reader.ReadRaw() == null)
						{
							continue;
						}
						row = Convert.ToInt32(reader.ReadRaw(), InvariantFormats.e);
						flag = true;
						continue;
					case "col":
						reader.Read();
						if (reader.ReadRaw() == null)
						{
							continue;
						}
						col = Convert.ToInt32(reader.ReadRaw(), InvariantFormats.e);
						flag2 = true;
						continue;
					case "rowCount":
						reader.Read();
						// No null check is made for the counts, and Convert.ToInt32 turns a null
						// object into 0, so "rowCount":null gives a count of 0 rather than -1.
						rowCount = Convert.ToInt32(reader.ReadRaw(), InvariantFormats.e);
						continue;
					case "colCount":
						reader.Read();
						colCount = Convert.ToInt32(reader.ReadRaw(), InvariantFormats.e);
						continue;
					}
					continue;
				}
			}
			// A count below -1 rejects the range, as does a missing row or column.
			if (flag && flag2 && rowCount >= -1 && colCount >= -1)
			{
				var range = new CellRange4(row, col, rowCount, colCount);
				range.Normalize();
				return range;
			}
			return null;
		}
		/// <summary>
		/// With a null or empty color, the result is a PatternFillStyle left at its default
		/// pattern. Otherwise the fill is solid and both of its colors are set to the parsed color.
		/// WriteFill reads the solid color back from Background.
		/// </summary>
		internal static StyleBase CreateSolidFill(string color)
		{
			var fill = new PatternFillStyle();
			if (!string.IsNullOrEmpty(color))
			{
				fill.PatternType = FillPattern.Solid;
				fill.Foreground = StyleWriter.ParseColorInfo(color);
				fill.Background = fill.Foreground;
			}
			fill.SetAllFeatures();
			return fill;
		}
		/// <summary>
		/// A string or null token is used directly. Otherwise the reader is assumed to be on an
		/// object, which is searched for "formatCached" up to its EndObject. Apostrophes are
		/// removed in both cases, so "'0.00'" becomes 0.00. A null token gives null, and an object
		/// without the key gives the empty string.
		/// </summary>
		private static string ReadFormatCached(JsonReaderBase reader)
		{
			if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.Null || reader.GetTokenType() == Newtonsoft.Json.JsonToken.String)
			{
				var text = reader.ReadRaw() as string;
				if (text != null)
				{
					text = text.Replace("'", "");
				}
				return text;
			}
			int num = reader.GetDepth();
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && num == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName && reader.ReadRaw() as string == "formatCached")
				{
					return reader.ReadString().Replace("'", "");
				}
			}
			return "";
		}
		/// <summary>
		/// Reads one border edge object into the ref BorderEdge. A Null token returns false and
		/// leaves the border untouched. Otherwise the Style part flag is set first. It is cleared
		/// again at the end if the side turns out to be empty. The return value tells the caller
		/// whether the side has anything to apply.
		/// </summary>
		internal static bool ReadBorderSide(ref BorderEdge border, JsonReaderBase reader)
		{
			if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.Null)
			{
				return false;
			}
			border.PartFlags = border.PartFlags | BorderParts.Style;
			int num = reader.GetDepth();
			bool flag = false;
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && num == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (reader.ReadRaw() as string)
					{
					case "color":
						reader.Read();
						// The flag is set as soon as a "color" key is seen, even when its value is
						// blank. So a blank color that comes before "style" still stops the black
						// default from being applied.
						flag = true;
						string text = reader.ReadRaw() as string;
						if (string.IsNullOrWhiteSpace(text))
						{
							continue;
						}
						border.Color = StyleWriter.ParseColorInfo(text);
						border.Color.SetAllFeatures();
						continue;
					case "style":
						reader.Read();
						// The style may be an integer or a numeric string. A non-numeric string
						// makes Convert.ToInt32 throw FormatException.
						if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.Integer || reader.GetTokenType() == Newtonsoft.Json.JsonToken.String)
						{
							border.LineStyle = StyleWriter.ToBorderLineStyle(Convert.ToInt32(reader.ReadRaw()));
							// The order of keys matters. If "style" comes before "color", black is
							// set here first and then replaced by the later color. If "color"
							// comes first, black is never applied. For {"style":1} alone, the edge
							// gets line style 1 and black.
							if (!flag)
							{
								border.Color = StyleWriter.ParseColorInfo("#000000");
								border.Color.SetAllFeatures();
							}
						}
						break;
					}
				}
			}
			// An edge with neither a color kind nor a line style counts as empty. Its flags are
			// cleared and false is returned.
			if (border.Color.Kind == default(ColorKind) && border.LineStyle == BorderLineStyle.None)
			{
				border.PartFlags = BorderParts.None;
				return false;
			}
			// A color without a line style is not kept. The color is reset, although true is still
			// returned.
			if (border.LineStyle == BorderLineStyle.None)
			{
				border.Color = default(ExcelColor);
			}
			return true;
		}
		/// <summary>
		/// Each dictionary becomes one stop, taking "position" as a double and "color" through
		/// ParseColorInfo. Stops are appended in list order. A dictionary with neither key still
		/// adds a stop with default values.
		/// </summary>
		internal static void ReadGradientStops(List<GradientStop5> stops, List<Dictionary<string, object>> items)
		{
			foreach (var dictionary in items)
			{
				var item = new GradientStop5();
				foreach (var keyValuePair in dictionary)
				{
					if (keyValuePair.Key == "position")
					{
						item.Position = Convert.ToDouble(keyValuePair.Value);
					}
					else if (keyValuePair.Key == "color")
					{
						item.Color = StyleWriter.ParseColorInfo(keyValuePair.Value as string);
					}
				}
				stops.Add(item);
			}
		}
		/// <summary>
		/// Reads a validation object. The optional range seeds both Range2 and a text address. The
		/// "condition" key may then supply a list of ranges, and the "ranges" key may replace the
		/// text address. Which of these is used is decided after the loop. The method returns null
		/// when no usable range remains.
		/// </summary>
		internal static DataValidation3 ReadValidation(CellRange4? range, JsonReaderBase reader)
		{
			bool? flag = null;
			var validation = new DataValidation3();
			bool flag2 = false;
			List<CellRange4> list = null;
			string text = null;
			if (range != null)
			{
				text = range.Value.ToString();
			}
			bool? flag3 = null;
			bool? conditionIgnoreBlank = null;
			if (range != null)
			{
				validation.Range2 = new RangeList(new List<CellRange4>
				{
					range.Value
				});
			}
			int num = reader.GetDepth();
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && num == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (reader.ReadRaw() as string)
					{
					case "type":
						reader.Read();
						validation.Type = (ValidationType)Convert.ToInt32(reader.ReadRaw());
						continue;
					case "condition":
						flag2 = true;
						reader.Read();
						list = ReadCondition(validation, reader, out conditionIgnoreBlank);
						continue;
					case "ranges":
						reader.Read();
						text = (reader.ReadRaw() as string);
						continue;
					case "showInputMessage":
						reader.Read();
						validation.InCellDropdown = Convert.ToBoolean(reader.ReadRaw());
						continue;
					case "showErrorMessage":
						reader.Read();
						validation.ShowErrorMessage = Convert.ToBoolean(reader.ReadRaw());
						continue;
					case "inputTitle":
						reader.Read();
						validation.InputTitle = (reader.ReadRaw() as string);
						continue;
					case "errorTitle":
						reader.Read();
						validation.ErrorTitle = (reader.ReadRaw() as string);
						continue;
					case "inputMessage":
						reader.Read();
						validation.InputMessage = (reader.ReadRaw() as string);
						continue;
					case "errorMessage":
						reader.Read();
						validation.ErrorMessage = (reader.ReadRaw() as string);
						continue;
					case "errorStyle":
						reader.Read();
						validation.ErrorStyle = (ErrorStyle)Convert.ToInt32(reader.ReadRaw());
						continue;
					case "ignoreBlank":
						reader.Read();
						// The top-level "ignoreBlank" is kept aside so that it can take precedence
						// over any value inside the condition.
						flag3 = new bool?(Convert.ToBoolean(reader.ReadRaw()));
						continue;
					case "inCellDropdown":
						reader.Read();
						// "inCellDropdown" is stored inverted. It is applied to ShowInputMessage
						// later, and only for list validations.
						flag = new bool?(!Convert.ToBoolean(reader.ReadRaw()));
						continue;
					case "comparisonOperator":
						reader.Read();
						validation.Operator = StyleWriter.FromOperatorCode(Convert.ToInt32(reader.ReadRaw()));
						continue;
					case "highlightStyle":
						reader.Read();
						ReadHighlightStyle(validation, reader);
						continue;
					}
					continue;
				}
			}
			// With no condition and no address text, there is nothing to place the validation on,
			// so null is returned.
			if (!flag2 && string.IsNullOrEmpty(text))
			{
				return null;
			}
			try
			{
				// When the condition carried no ranges, the text address is used, with commas
				// turned into spaces. For example, "A1:B2,C3" becomes "A1:B2 C3". Any exception
				// raised while the address or ranges are applied is caught below and makes the
				// result null.
				if (list == null)
				{
					if (string.IsNullOrEmpty(text))
					{
						return null;
					}
					text = text.Replace(',', ' ');
					if (string.IsNullOrEmpty(text))
					{
						return null;
					}
					validation.RangeAddress = text;
				}
				else
				{
					// When the condition carried ranges, they replace Range2 completely, including
					// the range passed in. Only ranges with non-negative row and column and
					// positive counts are kept, so a range read with counts of -1 is dropped. If
					// none survive, the result is null.
					var ranges = new RangeList();
					foreach (var item in list)
					{
						if (item.Row >= 0 && item.Column >= 0 && item.RowCount > 0 && item.ColumnCount > 0)
						{
							ranges.Add(item);
						}
					}
					if (ranges.Count == 0)
					{
						return null;
					}
					validation.Range2 = ranges;
				}
			}
			catch (Exception)
			{
				return null;
			}
			// For list validations ShowInputMessage comes from the inverted "inCellDropdown"
			// value, and it is false when that key is absent. Other validation types keep whatever
			// value they already had.
			if (validation.Type == ValidationType.List)
			{
				if (flag != null)
				{
					validation.ShowInputMessage = flag.Value;
				}
				else
				{
					validation.ShowInputMessage = false;
				}
			}
			// The top-level "ignoreBlank" wins. The condition's value is used only when the top
			// level had none, and if neither was given IgnoreBlank is left unchanged.
			if (flag3 != null)
			{
				validation.IgnoreBlank = flag3.Value;
			}
			else if (conditionIgnoreBlank != null)
			{
				validation.IgnoreBlank = conditionIgnoreBlank.Value;
			}
			return validation;
		}
		/// <summary>
		/// Builds a validation for one range from an already parsed property dictionary and adds it
		/// to worksheet.Shapes2.Rules. A null dictionary adds nothing. The direct (bool) casts
		/// throw InvalidCastException when a value is not a boxed bool.
		/// </summary>
		internal void ApplyValidation(Worksheet3 worksheet, CellRange4 range, Dictionary<string, object> properties)
		{
			if (properties == null)
			{
				return;
			}
			var item = new DataValidation3
			{
				Range2 = new RangeList(new List<CellRange4>
				{
					range
				})
			};
			bool? flag = null;
			foreach (var keyValuePair in properties)
			{
				switch (keyValuePair.Key)
				{
				case "type":
					item.Type = (ValidationType)Convert.ToInt32(keyValuePair.Value);
					break;
				case "condition":
					// The flag passed here reflects only entries enumerated before "condition".
					// The condition's own ignoreBlank is applied only while that flag is still
					// null.
					this.ApplyCondition(item, keyValuePair.Value as Dictionary<string, object>, ref flag);
					break;
				case "showInputMessage":
					item.InCellDropdown = ((bool)keyValuePair.Value);
					break;
				case "showErrorMessage":
					item.ShowErrorMessage = ((bool)keyValuePair.Value);
					break;
				case "inputTitle":
					item.InputTitle = (keyValuePair.Value as string);
					break;
				case "errorTitle":
					item.ErrorTitle = (keyValuePair.Value as string);
					break;
				case "inputMessage":
					item.InputMessage = (keyValuePair.Value as string);
					break;
				case "errorMessage":
					item.ErrorMessage = (keyValuePair.Value as string);
					break;
				case "errorStyle":
					item.ErrorStyle = (ErrorStyle)Convert.ToInt32(keyValuePair.Value);
					break;
				case "ignoreBlank":
					flag = new bool?((bool)keyValuePair.Value);
					break;
				case "inCellDropdown":
					item.ShowInputMessage = !(bool)keyValuePair.Value;
					break;
				case "comparisonOperator":
					item.Operator = StyleWriter.FromOperatorCode(Convert.ToInt32(keyValuePair.Value));
					break;
				}
			}
			worksheet.Shapes2.Rules.Add(item);
		}
		/// <summary>
		/// Reads the condition object into a flat dictionary. "item1" and "item2" are read as
		/// nested dictionaries, "ranges" through ReadRanges, and every other key stores the raw
		/// value of the token after its name. The reader must be on the condition's StartObject.
		/// The ranges that were read, or null, are returned to ReadValidation, and a captured
		/// "ignoreBlank" is handed back through the out parameter.
		/// </summary>
		private static List<CellRange4> ReadCondition(DataValidation3 validation, JsonReaderBase reader, out bool? ignoreBlank)
		{
			List<CellRange4> result = null;
			int num = reader.GetDepth();
			ignoreBlank = null;
			var dictionary = new Dictionary<string, object>();
			var dictionary2 = new Dictionary<string, object>();
			var dictionary3 = new Dictionary<string, object>();
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && num == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
				{
					string text = reader.ReadRaw() as string;
					reader.Read();
					object obj = reader.ReadRaw();
					string key;
					if ((key = text) != null)
					{
						if (!(key == "item1"))
						{
							if (!(key == "item2"))
							{
								if (key == "ranges")
								{
									result = ReadRanges(reader);
									obj = result;
								}
							}
							else
							{
								ReadObjectMembers(dictionary3, reader);
								obj = dictionary3;
							}
						}
						else
						{
							ReadObjectMembers(dictionary2, reader);
							obj = dictionary2;
						}
					}
					dictionary.Add(text, obj);
				}
			}
			// An empty condition returns null and leaves the validation as it is, including its
			// Type.
			if (dictionary.Count == 0)
			{
				return null;
			}
			object value;
			// "conType" 0 selects the compare form and any other number selects the formula form.
			// When "conType" is missing, the validation's Type is set to None.
			if (dictionary.TryGetValue("conType", out value))
			{
				if (Convert.ToInt32(value) == 0)
				{
					ApplyCompareCondition(validation, dictionary);
				}
				else
				{
					ApplyFormulaCondition(validation, dictionary);
				}
			}
			else
			{
				validation.Type = ValidationType.None;
			}
			object obj2;
			if (dictionary.TryGetValue("ignoreBlank", out obj2))
			{
				// This (bool) cast throws InvalidCastException if "ignoreBlank" holds anything
				// other than a boxed bool.
				ignoreBlank = new bool?((bool)obj2);
			}
			return result;
		}
		/// <summary>
		/// The current token holds a JSON object encoded as a string. That string is parsed with a
		/// separate JsonStreamReader over its UTF-8 bytes. The depth is recorded before the first
		/// read, which matches the depth of the outer object's closing token. A non-string token
		/// gives null here, and Encoding.GetBytes then throws. Icon is replaced with a new
		/// ColorMarker on every call.
		/// </summary>
		private static void ReadHighlightStyle(DataValidation3 validation, JsonReaderBase reader)
		{
			string s = reader.ReadRaw() as string;
			validation.Icon = new ColorMarker();
			using (var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(s)))
			{
				using (JsonStreamReader jsonReader = new JsonStreamReader(memoryStream))
				{
					int num = jsonReader.GetDepth();
					while (jsonReader.Read())
					{
						if (jsonReader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && num == jsonReader.GetDepth())
						{
							break;
						}
						if (jsonReader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
						{
							switch (jsonReader.ReadRaw() as string)
							{
							case "position":
								jsonReader.Read();
								if (jsonReader.ReadRaw() is string)
								{
									string s2 = jsonReader.ReadRaw() as string;
									// A string position is parsed as an integer, so "2" gives 2
									// while unparseable text such as "left" gives -1. A numeric
									// position is converted directly.
									if (!int.TryParse(s2, out var position))
									{
										position = -1;
									}
									validation.IconPosition = (ArrowPosition)position;
								}
								else
								{
									validation.IconPosition = (ArrowPosition)Convert.ToInt32(jsonReader.ReadRaw());
								}
								break;
							case "type":
								jsonReader.Read();
								validation.IconShape = (HighlightType)Convert.ToInt32(jsonReader.ReadRaw());
								break;
							case "color":
								jsonReader.Read();
								validation.IconColor = (jsonReader.ReadRaw() as string);
								break;
							case "image":
								jsonReader.Read();
								validation.IconLabel = (jsonReader.ReadRaw() as string);
								break;
							}
						}
					}
				}
			}
			// When the style JSON has no "color" key, a red default color string is applied.
			if (validation.IconColor == null)
			{
				validation.IconColor = "rgb(255, 0, 0)";
			}
		}
		/// <summary>
		/// "compareType" 1 gives operator code 1, and any other value gives 0. For example, 3 gives
		/// 0. "item1" fills Formula1 and "item2" fills Formula2. A missing item passes null to
		/// SetFormula for its slot.
		/// </summary>
		private static void ApplyCompareCondition(DataValidation3 validation, Dictionary<string, object> condition)
		{
			object obj = null;
			object obj2 = null;
			foreach (var keyValuePair in condition)
			{
				string key;
				DataValidation3 target;
				int operatorCode;
				if ((key = keyValuePair.Key) != null)
				{
					if (!(key == "compareType"))
					{
						if (!(key == "item1"))
						{
							if (key == "item2")
							{
								ReadConditionItem(ref obj2, keyValuePair.Value as Dictionary<string, object>);
							}
						}
						else
						{
							ReadConditionItem(ref obj, keyValuePair.Value as Dictionary<string, object>);
						}
					}
					else
					{
						target = validation;
						if (Convert.ToInt32(keyValuePair.Value) != 1)
						{
							operatorCode = 0;
						}
						else
						{
							operatorCode = 1;
						}
						target.Operator = (ValidationOperator2)operatorCode;
					}
				}
			}
			validation.SetFormula(FormulaSlot.Formula1, obj);
			validation.SetFormula(FormulaSlot.Formula2, obj2);
		}
		/// <summary>
		/// Takes the operand from the item's "expected" or "formula" key. When both are present,
		/// whichever is enumerated last wins. A null "expected" is skipped, so a formula can still
		/// supply the operand.
		/// </summary>
		private static void ReadConditionItem(ref object value, Dictionary<string, object> item)
		{
			if (item == null)
			{
				return;
			}
			foreach (var keyValuePair in item)
			{
				switch (keyValuePair.Key)
				{
				case "expected":
					if (keyValuePair.Value == null)
					{
						continue;
					}
					// A string that contains "oadate" in any case is converted with
					// StyleWriter.ParseOADate into a date number. If the parse returns -1, the
					// original string is kept instead.
					if (keyValuePair.Value is string && ((string)keyValuePair.Value).ToLowerInvariant().Contains("oadate"))
					{
						double num = StyleWriter.ParseOADate(keyValuePair.Value as string);
						if (num != -1.0)
						{
							value = num;
							continue;
						}
					}
					value = keyValuePair.Value;
					break;
				case "formula":
					if (keyValuePair.Value != null)
					{
						// A formula is stored with a leading equals sign, so "A1*2" becomes
						// "=A1*2".
						value = "=" + Convert.ToString(keyValuePair.Value, InvariantFormats.e);
					}
					break;
				}
			}
		}
		/// <summary>
		/// The formula form has a single operand. "formula" (prefixed with '=') or "expected" fills
		/// Formula1, and the last one enumerated wins. The operator comes from FromOperatorCodeAlt
		/// rather than FromOperatorCode.
		/// </summary>
		private static void ApplyFormulaCondition(DataValidation3 validation, Dictionary<string, object> condition)
		{
			object obj = null;
			foreach (var keyValuePair in condition)
			{
				string key;
				if ((key = keyValuePair.Key) != null)
				{
					if (!(key == "compareType"))
					{
						if (key == "formula")
						{
							if (keyValuePair.Value != null)
							{
								obj = "=" + Convert.ToString(keyValuePair.Value, InvariantFormats.e);
							}
						}
						else if (key == "expected")
						{
							if (keyValuePair.Value == null)
							{
								continue;
							}
							obj = keyValuePair.Value;
						}
					}
					else
					{
						validation.Operator = StyleWriter.FromOperatorCodeAlt(Convert.ToInt32(keyValuePair.Value));
					}
				}
			}
			validation.SetFormula(FormulaSlot.Formula1, obj);
		}
		/// <summary>
		/// Dictionary-based counterpart of the condition handling in ReadCondition. Here, a missing
		/// "conType" makes the indexer throw KeyNotFoundException instead of setting Type to None.
		/// </summary>
		private void ApplyCondition(DataValidation3 validation, Dictionary<string, object> condition, ref bool? ignoreBlank)
		{
			if (condition == null)
			{
				return;
			}
			if (Convert.ToInt32(condition["conType"]) == 0)
			{
				ApplyCompareCondition(validation, condition);
			}
			else
			{
				ApplyFormulaCondition(validation, condition);
			}
			object obj;
			// The condition's ignoreBlank is applied only when the caller has not already seen a
			// top-level value. A non-bool value throws InvalidCastException.
			if (ignoreBlank == null && condition.TryGetValue("ignoreBlank", out obj))
			{
				validation.IgnoreBlank = (bool)obj;
			}
		}
		/// <summary>
		/// Returns the file name between the last '/' or '\' and the last '.' after it.
		/// "dir/file.tar.gz" gives "file.tar", "readme" gives "readme", and "a.b/c" gives "c". A
		/// null or empty path is returned unchanged.
		/// </summary>
		public static string GetFileNameWithoutExtension(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return path;
			}
			int num = path.LastIndexOfAny(new[]
			{
				'/',
				'\\'
			});
			// The count restricts the backward search to the characters after the last separator,
			// so a dot in a folder name is never taken as the extension. With no separator, the
			// index is -1 and the count covers the whole string.
			int num2 = path.LastIndexOf('.', path.Length - 1, path.Length - num - 1);
			if (num2 < 0)
			{
				num2 = path.Length;
			}
			int startIndex = num + 1;
			int length = num2 - startIndex;
			return path.Substring(startIndex, length);
		}
		/// <summary>
		/// Writes the same four range keys as WriteRegion, but through WriteStartPart and
		/// WriteValue5 for each value instead of WriteProperty.
		/// </summary>
		public static void WriteRangeCompact(CellRange4 range, XmlWriterBase writer)
		{
			writer.WriteStartElement();
			writer.WriteStartPart("row");
			writer.WriteValue5(range.Row);
			writer.WriteStartPart("col");
			writer.WriteValue5(range.Column);
			writer.WriteStartPart("rowCount");
			writer.WriteValue5(range.RowCount);
			writer.WriteStartPart("colCount");
			writer.WriteValue5(range.ColumnCount);
			writer.WriteEndElement();
		}
		/// <summary>
		/// Builds a CSS-style font shorthand from the font and writes it as "font". It then writes
		/// "textDecoration" when there is underline or strikethrough to report.
		/// </summary>
		public static void WriteFontProperties(ISheetCore sheet, FontStyle2 font, XmlWriterBase writer, bool isPartial = false, bool mergeBase = false, FontStyle2 baseFont = null, bool noDefault = false)
		{
			// The font is cloned so that merging in the base font does not change the caller's
			// font.
			FontStyle2 style = font.Clone();
			if (isPartial && mergeBase)
			{
				// Merging happens only for partial output with mergeBase set. The base font
				// defaults to the font of cell style 0 unless noDefault is set.
				FontStyle2 mergeFont = baseFont;
				if (!noDefault && mergeFont == null)
				{
					mergeFont = sheet.GetCellStyle(0).Font;
				}
				style.Merge(mergeFont, false);
			}
			string text = "";
			// Italic and bold are written only when their flags are set. A bold flag without an
			// italic flag leaves a leading space. For example, italic true, bold false, size 11,
			// name "Times New Roman" and family 1 give "italic normal 11pt 'Times New
			// Roman',serif".
			if ((style.Flags & FontParts.Italic) == FontParts.Italic)
			{
				if (style.Italic)
				{
					text += "italic";
				}
				else
				{
					text += "normal";
				}
			}
			if ((style.Flags & FontParts.Bold) == FontParts.Bold)
			{
				if (style.Bold)
				{
					text += " bold";
				}
				else
				{
					text += " normal";
				}
			}
			// Full output always includes the size. Partial output includes it only when it is
			// positive.
			if (!isPartial || style.Size > 0.0)
			{
				text = text + " " + style.Size.ToString(InvariantFormats.e) + "pt";
			}
			if (!string.IsNullOrEmpty(style.Name))
			{
				// Names are quoted only when a space appears after the first character. A name
				// with no space, such as Calibri, stays unquoted.
				text = text + " " + ((style.Name.IndexOf(" ", StringComparison.Ordinal) > 0) ? ("'" + style.Name + "'") : style.Name);
			}
			else if (!isPartial && !noDefault)
			{
				// Full output without a font name falls back to the name of the default cell
				// style's font, unless noDefault is set.
				var defaultStyle = sheet.GetCellStyle(0);
				text = text + " " + ((defaultStyle.Font.Name.IndexOf(" ", StringComparison.Ordinal) > 0) ? ("'" + defaultStyle.Font.Name + "'") : defaultStyle.Font.Name);
			}
			if ((style.Flags & FontParts.Family) == FontParts.Family)
			{
				string text2 = GetFontFamilyName(style.Family);
				if (text2 != null)
				{
					text = text + "," + text2;
				}
			}
			writer.WriteAttribute("font", text);
			// Single, single accounting and double accounting underlines all give 1, a double
			// underline gives 8, and strikethrough adds 2 by bitwise OR. So a double underline
			// with strikethrough gives 10. A value of 0 is still written when the underline flag
			// is set, so that an explicit "no underline" is emitted.
			int num = 0;
			if (style.Underline != UnderlineType.None)
			{
				if (style.Underline == UnderlineType.Single || style.Underline == UnderlineType.SingleAccounting || style.Underline == UnderlineType.DoubleAccounting)
				{
					num = 1;
				}
				else if (style.Underline == UnderlineType.Double)
				{
					num = 8;
				}
			}
			if (style.Strike)
			{
				num |= 2;
			}
			if (num > 0 || (style.Flags & FontParts.Underline) == FontParts.Underline)
			{
				writer.WriteProperty("textDecoration", num);
			}
		}
		/// <summary>
		/// Maps family codes 1 to 5 to CSS generic family names. Any other code gives null, and
		/// WriteFontProperties then appends nothing.
		/// </summary>
		public static string GetFontFamilyName(int family)
		{
			string result = null;
			switch (family)
			{
			case 1:
				result = "serif";
				break;
			case 2:
				result = "sans-serif";
				break;
			case 3:
				result = "monospace";
				break;
			case 4:
				result = "cursive";
				break;
			case 5:
				result = "fantasy";
				break;
			}
			return result;
		}
		/// <summary>
		/// Writes one color as a string attribute. A theme color is written either as its name or,
		/// when resolveTheme is set, as a concrete color from the workbook's theme color scheme.
		/// RGB and indexed colors are written through StyleWriter.ToCssRgb with their tint, and
		/// indexed colors are first looked up through the layout sheet. Any other kind writes
		/// nothing.
		/// </summary>
		public static void WriteColor(WorkbookDocument document, string name, ExcelColor color, XmlWriterBase writer, bool resolveTheme = false, bool useAutoForeground = true, bool extra = false)
		{
			ISheetCore sheet = document.RenderContext.Layout;
			if (color.Kind == ColorKind.Theme)
			{
				if (resolveTheme)
				{
					Color2 themeColor = document.RenderContext.Styles.ThemeSettings.ColorScheme[(ThemeColor)color.Value];
					writer.WriteAttribute(name, StyleWriter.ToCssRgb(themeColor, color.Tint));
					return;
				}
				writer.WriteAttribute(name, StyleWriter.GetThemeColorName(color.Value, color.Tint));
				return;
			}
			else
			{
				if (color.Kind == ColorKind.RGB)
				{
					writer.WriteAttribute(name, StyleWriter.ToCssRgb(Color2.b(color.Value), color.Tint));
					return;
				}
				if (color.Kind == ColorKind.Index)
				{
					Color2 indexedColor = sheet.GetIndexedColor(color.Value, color.Tint);
					writer.WriteAttribute(name, StyleWriter.ToCssRgb(indexedColor, color.Tint));
					return;
				}
				if (color.Kind == ColorKind.Auto)
				{
					// An auto color takes DefaultColorSource.a when useAutoForeground is true and
					// DefaultColorSource.b otherwise, and always uses a tint of 0.
					writer.WriteAttribute(name, StyleWriter.ToCssRgb(useAutoForeground ? DefaultColorSource.a : DefaultColorSource.b, 0.0));
				}
				return;
			}
		}
		/// <summary>
		/// Writes a fill under "backColor". A default pattern writes an empty string and a solid
		/// fill writes the plain background color. Any other pattern writes an object with a
		/// numeric "type", "backgroundColor" and "patternColor", which is the shape
		/// CreateGradientFill turns back into a pattern fill. Fills of any other class write
		/// nothing.
		/// </summary>
		public static void WriteFill(WorkbookDocument document, StyleBase fill, XmlWriterBase writer)
		{
			if (fill is PatternFillStyle patternFill)
			{
				if (patternFill.PatternType == default(FillPattern))
				{
					writer.WriteAttribute("backColor", "");
					return;
				}
				if (patternFill.PatternType == FillPattern.Solid)
				{
					WriteColor(document, "backColor", patternFill.Background, writer, false, true, false);
					return;
				}
				writer.WriteStartPart("backColor");
				writer.WriteStartElement();
				writer.WriteProperty("type", Convert.ToInt32(ToPattern(patternFill.PatternType)));
				WriteColor(document, "backgroundColor", patternFill.Background, writer, false, true, false);
				WriteColor(document, "patternColor", patternFill.Foreground, writer, false, true, false);
				writer.WriteEndElement();
				return;
			}
			else
			{
				if (fill is GradientFillStyle gradientFill)
				{
					// Linear gradients write "degree" and their stops. Path gradients write the
					// string type "path", their four edges and their stops, which matches the keys
					// CreateGradientFill reads.
					if (gradientFill.FillType == GradientFillType.Linear)
					{
						writer.WriteStartPart("backColor");
						writer.WriteStartElement();
						writer.WriteProperty("degree", gradientFill.Degree);
						WriteGradientStops(document, writer, gradientFill);
						writer.WriteEndElement();
						return;
					}
					if (gradientFill.FillType == GradientFillType.Path)
					{
						writer.WriteStartPart("backColor");
						writer.WriteStartElement();
						writer.WriteAttribute("type", "path");
						writer.WriteProperty("left", gradientFill.Left);
						writer.WriteProperty("top", gradientFill.Top);
						writer.WriteProperty("right", gradientFill.Right);
						writer.WriteProperty("bottom", gradientFill.Bottom);
						WriteGradientStops(document, writer, gradientFill);
						writer.WriteEndElement();
					}
				}
				return;
			}
		}
		/// <summary>
		/// Each edge is written only when its edge flag is set and its part flags are not None.
		/// Edges are written in the order left, top, right, bottom, horizontal, vertical, then the
		/// diagonals.
		/// </summary>
		public static void WriteBorders(WorkbookDocument document, CellBorders borders, XmlWriterBase writer)
		{
			if ((borders.EdgeFlags & BorderEdges.Left) == BorderEdges.Left && borders.LeftBorder.PartFlags != BorderParts.None)
			{
				writer.WriteStartPart("borderLeft");
				WriteBorderSide(document, borders.LeftBorder, writer);
			}
			if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top && borders.TopBorder.PartFlags != BorderParts.None)
			{
				writer.WriteStartPart("borderTop");
				WriteBorderSide(document, borders.TopBorder, writer);
			}
			if ((borders.EdgeFlags & BorderEdges.Right) == BorderEdges.Right && borders.RightBorder.PartFlags != BorderParts.None)
			{
				writer.WriteStartPart("borderRight");
				WriteBorderSide(document, borders.RightBorder, writer);
			}
			if ((borders.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom && borders.BottomBorder.PartFlags != BorderParts.None)
			{
				writer.WriteStartPart("borderBottom");
				WriteBorderSide(document, borders.BottomBorder, writer);
			}
			if ((borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal && borders.HorizontalBorder.PartFlags != BorderParts.None)
			{
				writer.WriteStartPart("borderHorizontal");
				WriteBorderSide(document, borders.HorizontalBorder, writer);
			}
			if ((borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical && borders.VerticalBorder.PartFlags != BorderParts.None)
			{
				writer.WriteStartPart("borderVertical");
				WriteBorderSide(document, borders.VerticalBorder, writer);
			}
			// Both diagonal keys are written from the same DiagonalBorder. Each also requires its
			// own DiagonalDown or DiagonalUp switch to be on.
			if ((borders.EdgeFlags & BorderEdges.DiagonalDown) == BorderEdges.DiagonalDown && borders.DiagonalDown && borders.DiagonalBorder.PartFlags != BorderParts.None)
			{
				writer.WriteStartPart("diagonalDown");
				WriteBorderSide(document, borders.DiagonalBorder, writer);
			}
			if ((borders.EdgeFlags & BorderEdges.DiagonalUp) == BorderEdges.DiagonalUp && borders.DiagonalUp && borders.DiagonalBorder.PartFlags != BorderParts.None)
			{
				writer.WriteStartPart("diagonalUp");
				WriteBorderSide(document, borders.DiagonalBorder, writer);
			}
		}
		/// <summary>
		/// Converts a FillPattern to the Pattern numbering that WriteFill puts in a pattern
		/// object's "type". Unlisted values map to Pattern.None.
		/// </summary>
		public static Pattern ToPattern(FillPattern pattern)
		{
			Pattern result;
			switch (pattern)
			{
			case FillPattern.None:
				result = Pattern.None;
				break;
			case FillPattern.Solid:
				result = Pattern.Solid;
				break;
			case FillPattern.MediumGray:
				result = Pattern.Gray50;
				break;
			case FillPattern.DarkGray:
				result = Pattern.Gray75;
				break;
			case FillPattern.LightGray:
				result = Pattern.Gray25;
				break;
			case FillPattern.DarkHorizontal:
				result = Pattern.Horizontal;
				break;
			case FillPattern.DarkVertical:
				result = Pattern.Vertical;
				break;
			case FillPattern.DarkDown:
				result = Pattern.Down;
				break;
			case FillPattern.DarkUp:
				result = Pattern.Up;
				break;
			case FillPattern.DarkGrid:
				result = Pattern.Checker;
				break;
			case FillPattern.DarkTrellis:
				result = Pattern.SemiGray75;
				break;
			case FillPattern.LightHorizontal:
				result = Pattern.LightHorizontal;
				break;
			case FillPattern.LightVertical:
				result = Pattern.LightVertical;
				break;
			case FillPattern.LightDown:
				result = Pattern.LightDown;
				break;
			case FillPattern.LightUp:
				result = Pattern.LightUp;
				break;
			case FillPattern.LightGrid:
				result = Pattern.Grid;
				break;
			case FillPattern.LightTrellis:
				result = Pattern.CrissCross;
				break;
			case FillPattern.Gray125:
				result = Pattern.Gray16;
				break;
			case FillPattern.Gray0625:
				result = Pattern.Gray8;
				break;
			default:
				result = Pattern.None;
				break;
			}
			return result;
		}
		/// <summary>
		/// Writes "stops" as an array of {"position", "color"} objects in list order, which is the
		/// shape ReadGradientStops reads.
		/// </summary>
		private static void WriteGradientStops(WorkbookDocument document, XmlWriterBase writer, GradientFillStyle gradient)
		{
			writer.WriteStartPart("stops");
			writer.WriteStartChildren();
			foreach (var stop in gradient.Stops)
			{
				writer.WriteStartElement();
				writer.WriteProperty("position", stop.Position);
				WriteColor(document, "color", stop.Color, writer, false, true, false);
				writer.WriteEndElement();
			}
			writer.WriteEndChildren();
		}
		/// <summary>
		/// Always writes both "color" and "style". Passing false for useAutoForeground means an
		/// auto border color is drawn from the other default source than the one fills use.
		/// </summary>
		public static void WriteBorderSide(WorkbookDocument document, BorderEdge border, XmlWriterBase writer)
		{
			writer.WriteStartElement();
			WriteColor(document, "color", border.Color, writer, false, false, false);
			writer.WriteProperty("style", StyleWriter.FromBorderLineStyle(border.LineStyle));
			writer.WriteEndElement();
		}
		public static void WriteAlignment(CellAlignment2 alignment, XmlWriterBase writer)
		{
			if ((alignment.AppliedFlags & CellAlignmentParts.HAlignment) == CellAlignmentParts.HAlignment)
			{
				writer.WriteProperty("hAlign", StyleWriter.FromHorizontalAlignment(alignment.HorizontalAlign));
			}
			if ((alignment.AppliedFlags & CellAlignmentParts.VAlignment) == CellAlignmentParts.VAlignment)
			{
				writer.WriteProperty("vAlign", StyleWriter.FromVerticalAlignment(alignment.VerticalAlign));
			}
			if ((alignment.AppliedFlags & CellAlignmentParts.Indent) == CellAlignmentParts.Indent)
			{
				writer.WriteProperty("textIndent", alignment.IndentLevel);
			}
			// Justified or distributed alignment, whether horizontal or vertical, forces
			// "wordWrap" to true regardless of the wrap flag.
			if (alignment.HorizontalAlign == HorizontalAlignment.Justify || alignment.HorizontalAlign == HorizontalAlignment.Distributed || alignment.VerticalAlign == VerticalAlignment.Justify || alignment.VerticalAlign == VerticalAlignment.Distributed)
			{
				writer.WriteProperty("wordWrap", true);
			}
			else if ((alignment.AppliedFlags & CellAlignmentParts.WrapText) == CellAlignmentParts.WrapText)
			{
				writer.WriteProperty("wordWrap", alignment.WrapText);
			}
			if ((alignment.AppliedFlags & CellAlignmentParts.ShrinkToFit) == CellAlignmentParts.ShrinkToFit)
			{
				writer.WriteProperty("shrinkToFit", alignment.ShrinkToFit);
			}
			if ((alignment.AppliedFlags & CellAlignmentParts.TextRotation) == CellAlignmentParts.TextRotation)
			{
				// A rotation of 255 is written only as isVerticalText, and the method returns
				// without writing an orientation. A rotation of 0 writes nothing.
				if (alignment.TextRotation == 255.0)
				{
					writer.WriteProperty("isVerticalText", true);
					return;
				}
				if (alignment.TextRotation != 0.0)
				{
					// Rotations above 90 are mapped to 90 minus the rotation, so 135 becomes -45.
					// Rotations up to 90 are written as they are, and fractions are cut off by the
					// int cast, so 45.7 becomes 45.
					if (alignment.TextRotation > 90.0)
					{
						writer.WriteProperty("textOrientation", (int)(-alignment.TextRotation + 90.0));
						return;
					}
					writer.WriteProperty("textOrientation", (int)alignment.TextRotation);
				}
			}
			return;
		}
	}
	#endregion
}
