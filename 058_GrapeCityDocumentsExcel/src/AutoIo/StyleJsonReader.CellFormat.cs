/*
 * Decodes compact style values from a JSON style stream. Most of these readers take the current
 * token's string, which packs pairs as "k:v,k:v". They split it on commas and then on the first
 * colon, parse each value as an Int32 and set the matching property on a new style object.
 * Unrecognized keys go to the UnknownValueHandler. A null string yields null, and an empty string
 * yields an object with nothing set. ReadIntDictionary instead walks a real JSON object of integer
 * properties, and the two embedded readers parse a string value as a separate JSON document and
 * pass it to other readers of this class.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class StyleJsonReader
	{
		/// <summary>
		/// Builds a GridMetrics from a packed string such as "l:2,b:1", which sets Left to 2 and
		/// Bottom to 1 and leaves the other six nullable fields null. Keys are case-sensitive and
		/// matched whole, and a key given twice keeps its last value.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Styles.GridMetrics ReadBorder(JsonReader reader, UnknownValueHandler handler)
		{
			// The cast expects the current token to be a string or null; a boxed value of any
			// other type makes the cast throw InvalidCastException.
			string text = (string)reader.Value;
			if (text == null)
			{
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Styles.GridMetrics metrics = new GrapeCity.Documents.Excel.AutoIo.Styles.GridMetrics();
			// An empty string returns a blank object rather than null, so callers can tell an
			// empty value from a missing one.
			if (text.Length == 0)
			{
				return metrics;
			}
			// A trailing comma, as in "l:1,", leaves an empty last segment with no colon, which
			// throws below.
			string[] array = text.Split(new char[] { ',' });
			for (int i = 0; i < array.Length; i++)
			{
				string s = array[i];
				// Only the first colon splits the pair, so "l:1:2" gives the value "1:2", which
				// Convert.ToInt32 rejects with FormatException.
				int num = s.IndexOf(':');
				if (num < 0)
				{
					throw new FormatException("Bad encoded dictionary.");
				}
				string key = s.Substring(0, num);
				string value = s.Substring(num + 1);
				switch (key)
				{
				case "l":
					// Convert.ToInt32 throws FormatException for an empty or non-integer value
					// such as "l:" or "l:1.5", and OverflowException for a number beyond the Int32
					// range.
					metrics.Left = new int?(Convert.ToInt32(value));
					break;
				case "r":
					metrics.Top = new int?(Convert.ToInt32(value));
					break;
				case "t":
					metrics.Right = new int?(Convert.ToInt32(value));
					break;
				case "b":
					metrics.Bottom = new int?(Convert.ToInt32(value));
					break;
				case "v":
					metrics.MinWidth = new int?(Convert.ToInt32(value));
					break;
				case "h":
					metrics.MinHeight = new int?(Convert.ToInt32(value));
					break;
				case "u":
					metrics.MaxWidth = new int?(Convert.ToInt32(value));
					break;
				case "d":
					metrics.MaxHeight = new int?(Convert.ToInt32(value));
					break;
				default:
					// Unknown keys go to the handler under the SjsBorder tag with a null reader,
					// since the pair came from the string rather than from a JSON token. Parsing
					// then continues with the next pair.
					handler.SkipUnknownProperty("SjsBorder", key, (JsonReader)null);
					break;
				}
			}
			return metrics;
		}

		/// <summary>
		/// Decodes the packed cell-format string into StyleOptions3 in the same way as ReadBorder,
		/// over a larger key set that mixes one- and two-letter keys such as "c" and "pf". Matching
		/// is on the whole key, so "s" and "se" are separate entries.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Styles.StyleOptions3 ReadCellFormat(JsonReader reader, UnknownValueHandler handler)
		{
			string text = (string)reader.Value;
			if (text == null)
			{
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Styles.StyleOptions3 options = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleOptions3();
			if (text.Length == 0)
			{
				return options;
			}
			string[] array = text.Split(new char[] { ',' });
			for (int i = 0; i < array.Length; i++)
			{
				string s = array[i];
				int num = s.IndexOf(':');
				if (num < 0)
				{
					throw new FormatException("Bad encoded dictionary.");
				}
				string key = s.Substring(0, num);
				string value = s.Substring(num + 1);
				switch (key)
				{
				case "c":
					options.Indent = new int?(Convert.ToInt32(value));
					break;
				case "f":
					options.Rotation = new int?(Convert.ToInt32(value));
					break;
				case "a":
					options.Extent = new int?(Convert.ToInt32(value));
					break;
				case "pf":
					options.Columns = new int?(Convert.ToInt32(value));
					break;
				case "h":
					// The value is parsed as an integer first and then mapped to the enum through
					// NullableEnumConverter; for example "h:1" passes the int 1 to the converter.
					options.Pattern = ValueConverter<int?, Styles.HorizontalAlignment2?, NullableEnumConverter<Styles.HorizontalAlignment2>>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "v":
					options.HorizontalAlignment = ValueConverter<int?, Styles.VerticalAlignment2?, NullableEnumConverter<Styles.VerticalAlignment2>>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "b":
					options.Padding = new int?(Convert.ToInt32(value));
					break;
				case "l":
					// Flag keys pass the parsed integer, for example 1 from "l:1", through
					// NullableBoolConverter to get a nullable bool.
					options.Bold = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "w":
					options.Italic = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "se":
					options.Strikethrough = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "st":
					options.Underlined = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "s":
					options.WrapText = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "ts":
					options.ShrinkToFit = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "q":
					options.Locked = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "va":
					options.Hidden = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "y":
					options.Merged = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "z":
					options.Visible = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "r":
					options.Outline = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "e":
					options.Protect = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "u":
					options.Gradient = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "g":
					options.Hyperlink = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "i":
					options.Level = new int?(Convert.ToInt32(value));
					break;
				case "im":
					options.Order = new int?(Convert.ToInt32(value));
					break;
				case "o":
					// Weight is stored as a double but still parsed with Convert.ToInt32, so "o:3"
					// gives 3.0 and a fractional text throws FormatException.
					options.Weight = new double?(Convert.ToInt32(value));
					break;
				case "bl":
					options.Count = new int?(Convert.ToInt32(value));
					break;
				case "x":
					options.Scale = new double?(Convert.ToInt32(value));
					break;
				case "bi":
					options.Start = new int?(Convert.ToInt32(value));
					break;
				case "n":
					options.Gap = new int?(Convert.ToInt32(value));
					break;
				case "k":
					options.Step = new int?(Convert.ToInt32(value));
					break;
				case "p":
					options.Offset = new int?(Convert.ToInt32(value));
					break;
				case "tb":
					options.Top = new int?(Convert.ToInt32(value));
					break;
				case "lo":
					options.Bottom = new int?(Convert.ToInt32(value));
					break;
				case "ct":
					options.Left = new int?(Convert.ToInt32(value));
					break;
				case "cb":
					options.Right = new int?(Convert.ToInt32(value));
					break;
				case "dd":
					options.Width = new int?(Convert.ToInt32(value));
					break;
				case "j":
					options.Height = new int?(Convert.ToInt32(value));
					break;
				case "t":
					options.Depth = new int?(Convert.ToInt32(value));
					break;
				case "dc":
					options.Margin = new int?(Convert.ToInt32(value));
					break;
				case "ma":
					options.Spacing = new int?(Convert.ToInt32(value));
					break;
				case "d":
					options.End = new int?(Convert.ToInt32(value));
					break;
				case "hi":
					options.Enabled = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				default:
					// Unrecognized keys are reported under the SjsCellXf tag and skipped, and the
					// loop goes on.
					handler.SkipUnknownProperty("SjsCellXf", key, (JsonReader)null);
					break;
				}
			}
			return options;
		}

		/// <summary>
		/// Reads a JSON object whose properties are all integers, such as {"a":1,"b":2}, into a new
		/// dictionary. It accepts a reader that has not yet been advanced, and it leaves the reader
		/// on the object's closing token.
		/// </summary>
		private static Dictionary<string, int> ReadIntDictionary(JsonReader reader, UnknownValueHandler handler)
		{
			// A fresh reader sits before its first token, so it is advanced once to reach the
			// opening brace.
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.TokenType));
			}
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			// The object's own depth is recorded so the check after filling can detect content
			// that ended before the object closed.
			int depth = reader.Depth;
			// Moves past the opening brace onto the first property name. For {}, it moves straight
			// onto the closing brace, which yields an empty dictionary.
			if (!reader.Read())
			{
				throw new FormatException("Error reading from JsonReader. File was truncated.");
			}
			StyleJsonReader.FillIntDictionary(reader, dictionary, handler);
			// A depth greater than the object's own means the reader stopped inside the object
			// rather than on its closing brace.
			if (reader.Depth > depth)
			{
				throw new FormatException("Unexpected end of content while loading.");
			}
			return dictionary;
		}

		/// <summary>
		/// Consumes property/value pairs until the closing brace and leaves the reader on it. Any
		/// token other than a property name or end of object, for example a nested array in value
		/// position, throws FormatException.
		/// </summary>
		private static void FillIntDictionary(JsonReader reader, Dictionary<string, int> dictionary, UnknownValueHandler handler)
		{
			do
			{
				JsonToken tokenType = reader.TokenType;
				if (tokenType != JsonToken.PropertyName)
				{
					if (tokenType != JsonToken.EndObject)
					{
						throw new FormatException("Unexpected token while loading JObject.");
					}
					break;
				}
				else
				{
					string text = (string)reader.Value;
					// ReadAsInt32 advances to the value and parses it. A JSON null makes .Value
					// throw InvalidOperationException, and a non-integer value throws from the
					// reader.
					int num = reader.ReadAsInt32().Value;
					// Add throws ArgumentException on a repeated property name, so duplicates are
					// rejected rather than overwritten.
					dictionary.Add(text, num);
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Treats the current string token as a nested JSON document and parses it with
		/// ReadFormatString on a separate JsonTextReader. A null string makes the StringReader
		/// constructor throw ArgumentNullException.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Styles.BorderSettings ReadEmbeddedStyleValue(JsonReader reader, UnknownValueHandler handler)
		{
			using (StringReader stringReader = new StringReader((string)reader.Value))
			{
				using (JsonTextReader jsonTextReader = new JsonTextReader(stringReader))
				{
					// Both readers are disposed as the method returns, after the result has been
					// read from them.
					GrapeCity.Documents.Excel.AutoIo.Styles.BorderSettings result = ReadFormatString(jsonTextReader, handler);
					return result;
				}
			}
		}

		/// <summary>
		/// Uses the same nested-document approach as ReadEmbeddedStyleValue, delegating to
		/// ReadArrayOrDecoration to produce a StyleGroup2.
		/// </summary>
		private static Styles.StyleGroup2 ReadEmbeddedObjectValue(JsonReader reader, UnknownValueHandler handler)
		{
			using (StringReader stringReader = new StringReader((string)reader.Value))
			{
				using (JsonTextReader jsonTextReader = new JsonTextReader(stringReader))
				{
					Styles.StyleGroup2 result = ReadArrayOrDecoration(jsonTextReader, handler);
					return result;
				}
			}
		}

		/// <summary>
		/// Decodes a packed string into ChartAxisOptions with the same null, empty and pair rules
		/// as ReadBorder. Keys "h" and "v" go through the enum converters, and the other keys are
		/// parsed as integers.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Styles.ChartAxisOptions ReadAlignment(JsonReader reader, UnknownValueHandler handler)
		{
			string text = (string)reader.Value;
			if (text == null)
			{
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Styles.ChartAxisOptions axisOptions = new GrapeCity.Documents.Excel.AutoIo.Styles.ChartAxisOptions();
			if (text.Length == 0)
			{
				return axisOptions;
			}
			string[] array = text.Split(new char[] { ',' });
			for (int i = 0; i < array.Length; i++)
			{
				string s = array[i];
				int num = s.IndexOf(':');
				if (num < 0)
				{
					throw new FormatException("Bad encoded dictionary.");
				}
				string key = s.Substring(0, num);
				string value = s.Substring(num + 1);
				switch (key)
				{
				case "h":
					axisOptions.AxisType = ValueConverter<int?, Styles.HorizontalAlignment2?, NullableEnumConverter<Styles.HorizontalAlignment2>>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "v":
					axisOptions.TickStyle = ValueConverter<int?, Styles.VerticalAlignment2?, NullableEnumConverter<Styles.VerticalAlignment2>>.Instance.ConvertTo(new int?(Convert.ToInt32(value)));
					break;
				case "x":
					// The value is parsed as an integer and widened to double, so "x:5" yields
					// 5.0.
					axisOptions.MinimumValue = new double?(Convert.ToInt32(value));
					break;
				case "i":
					axisOptions.MaximumValue = new double?(Convert.ToInt32(value));
					break;
				case "s":
					axisOptions.MajorTickCount = new int?(Convert.ToInt32(value));
					break;
				case "w":
					axisOptions.MinorTickCount = new int?(Convert.ToInt32(value));
					break;
				default:
					// Unknown keys are reported under the SjsAlignment tag.
					handler.SkipUnknownProperty("SjsAlignment", key, (JsonReader)null);
					break;
				}
			}
			return axisOptions;
		}

		/// <summary>
		/// Decodes a packed string into a Dimension. Only key "l" is recognized, so "l:4" sets Size
		/// to 4, and any other key goes to the handler under SjsProtection.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Styles.Dimension ReadProtection(JsonReader reader, UnknownValueHandler handler)
		{
			string text = (string)reader.Value;
			if (text == null)
			{
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Styles.Dimension dimension = new GrapeCity.Documents.Excel.AutoIo.Styles.Dimension();
			if (text.Length == 0)
			{
				return dimension;
			}
			string[] array = text.Split(new char[] { ',' });
			for (int i = 0; i < array.Length; i++)
			{
				string s = array[i];
				int num = s.IndexOf(':');
				if (num < 0)
				{
					throw new FormatException("Bad encoded dictionary.");
				}
				string key = s.Substring(0, num);
				string value = s.Substring(num + 1);
				if (key == "l")
				{
					dimension.Size = new int?(Convert.ToInt32(value));
				}
				else
				{
					handler.SkipUnknownProperty("SjsProtection", key, (JsonReader)null);
				}
			}
			return dimension;
		}
	}
}
