/*
 * Writes and reads the stateRules part, which holds row and column state rules kept as IconSetRule
 * objects in sheet.Cells2.Rules. Writing emits each IconSetRule's ranges, stopIfTrue, priority and
 * an optional single style, and for state types the rule-type code and state with an optional list
 * of per-state styles. Reading collects each rule object into a dictionary, builds the rule from
 * it, registers its styles with AddColumnStyle and adds the rules by ascending priority. The codes
 * 14 and 15 stand for row and column state rules on both paths.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class StateRulesSerializer
	{
		private const string StateRulesKey = "stateRules";

		private const string RuleTypeKey = "ruleType";

		private const string RangesKey = "ranges";

		private const string StopIfTrueKey = "stopIfTrue";

		private const string PriorityKey = "priority";

		private const string StateKey = "state";

		public StateRulesSerializer()
		{
		}

		internal static void WriteStateRules(Worksheet3 sheet, XmlWriterBase writer)
		{
			writer.WriteStartPart("stateRules");
			writer.WriteStartChildren();
			foreach (ConditionalFormatRule2 rule in sheet.Cells2.Rules)
			{
				// Only IconSetRule instances are written here.
				if (!(rule is IconSetRule))
				{
					continue;
				}
				StateRulesSerializer.WriteRule(sheet, rule, writer);
			}
			writer.WriteEndChildren();
			return;
		}

		internal static void WriteRule(Worksheet3 sheet, ConditionalFormatRule2 rule, XmlWriterBase writer)
		{
			writer.WriteStartElement();
			// The pivot property written here is read back by CreateRule into IsSuspended.
			if (rule.IsSuspended)
			{
				writer.WriteProperty("pivot", true);
			}
			writer.WriteStartPart("ranges");
			writer.WriteStartChildren();
			foreach (CellRange4 range in rule.AppliesTo)
			{
				JsonModelHelper.WriteRangeCompact(range, writer);
			}
			writer.WriteEndChildren();
			writer.WriteStartPart("stopIfTrue");
			writer.WriteValue2(rule.StopIfTrue);
			writer.WriteStartPart("priority");
			writer.WriteValue5(rule.Priority);
			if (rule.DxfId >= 0)
			{
				writer.WriteStartPart("style");
				FontStyle2 font = null;
				// The first range's top-left cell font is passed as the base font; with no ranges,
				// none is passed.
				if (rule.AppliesTo.Count > 0)
				{
					font = sheet.GetCellFormat(rule.AppliesTo[0].Row, rule.AppliesTo[0].Column).Font;
				}
				StateRulesSerializer.WriteStyle(sheet.Workbook2, rule.DxfId, writer, font);
			}
			// Only column and row state rules get the rule-type code and state, and on reading
			// CreateRule needs that ruleType.
			switch (rule.Type)
			{
				case ConditionalRuleType.ColumnStateRule:
				case ConditionalRuleType.RowStateRule:
				{
					StateRulesSerializer.WriteStateDetails(sheet, rule as IconSetRule, writer);
					break;
				}
			}
			writer.WriteEndElement();
			return;
		}

		internal static void WriteStyle(WorkbookDocument workbook, int styleId, XmlWriterBase writer, FontStyle2 baseFont = null)
		{
			writer.WriteStartElement();
			// The id is a column-style index in the layout, as returned by AddColumnStyle on
			// reading.
			CellFormat3 format = workbook.RenderContext.Layout.GetColumnStyle(styleId);
			if (format == null)
			{
				return;
			}
			// Each style part is written only when its AppliedFlags bit is set and the part is
			// present.
			if ((format.AppliedFlags & StyleParts.Font) == StyleParts.Font && format.Font != null)
			{
				JsonModelHelper.WriteFontProperties(workbook.RenderContext.Layout, format.Font, writer, true, true, baseFont, false);
				if ((format.Font.Flags & FontParts.Color) == FontParts.Color)
				{
					JsonModelHelper.WriteColor(workbook, "foreColor", format.Font.Color, writer, false, false, true);
				}
			}
			if ((format.AppliedFlags & StyleParts.Fill) == StyleParts.Fill && format.Fill != null)
			{
				if (format.Fill is PatternFillStyle)
				{
					PatternFillStyle fill = format.Fill as PatternFillStyle;
					if (fill != null && fill.IsEmpty)
					{
						// With a pattern type, None writes an empty backColor, a non-solid pattern
						// writes an object with type, backgroundColor and patternColor, and Solid
						// writes Background as backColor. Without one, Background is preferred
						// over Foreground.
						if ((fill.Flags & FillParts.PatterType) == FillParts.PatterType)
						{
							if (fill.PatternType == FillPattern.None)
							{
								writer.WriteAttribute("backColor", "");
							}
							else if (fill.PatternType != FillPattern.Solid)
							{
								writer.WriteStartPart("backColor");
								writer.WriteStartElement();
								writer.WriteProperty("type", System.Convert.ToInt32(StyleWriter.ToPattern(fill.PatternType)));
								JsonModelHelper.WriteColor(workbook, "backgroundColor", fill.Background, writer, false, true, false);
								JsonModelHelper.WriteColor(workbook, "patternColor", fill.Foreground, writer, false, true, false);
								writer.WriteEndElement();
							}
							else
							{
								JsonModelHelper.WriteColor(workbook, "backColor", fill.Background, writer, false, true, true);
							}
						}
						else if ((fill.Flags & FillParts.Background) == FillParts.Background)
						{
							JsonModelHelper.WriteColor(workbook, "backColor", fill.Background, writer, false, true, true);
						}
						else if ((fill.Flags & FillParts.Foreground) == FillParts.Foreground)
						{
							JsonModelHelper.WriteColor(workbook, "backColor", fill.Foreground, writer, false, true, true);
						}
					}
				}
				else if (format.Fill is GradientFillStyle)
				{
					JsonModelHelper.WriteFill(workbook, format.Fill, writer);
				}
			}
			if ((format.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode && format.FormatCode != null)
			{
				writer.WriteAttribute("formatter", format.FormatCode);
			}
			if ((format.AppliedFlags & StyleParts.Border) == StyleParts.Border && format.Border != null)
			{
				JsonModelHelper.WriteBorders(workbook, format.Border, writer);
			}
			if ((format.AppliedFlags & StyleParts.Alignment) == StyleParts.Alignment && format.Alignment != null)
			{
				JsonModelHelper.WriteAlignment(format.Alignment, writer);
			}
			writer.WriteEndElement();
			return;
		}

		private static void WriteStateDetails(Worksheet3 sheet, IconSetRule rule, XmlWriterBase writer)
		{
			writer.WriteStartPart("ruleType");
			// Row state rules are written as 14 and all others as 15, the codes CreateStateRule
			// maps back.
			if (rule.Type != ConditionalRuleType.RowStateRule)
			{
				writer.WriteValue5(15);
			}
			else
			{
				writer.WriteValue5(14);
			}
			writer.WriteStartPart("state");
			// IconSetRule's own Priority holds the state flags set on reading; the int priority
			// written by WriteRule is the base member, reached through ConditionalFormatRule2.
			writer.WriteValue5(System.Convert.ToInt32(rule.Priority));
			// Per-state styles are written only when DxfId is below zero; on reading, a style
			// array fills PriorityIndex while a single style object sets DxfId.
			if (rule.DxfId < 0)
			{
				if (rule.PriorityIndex.Count > 0)
				{
					writer.WriteStartPart("style");
					writer.WriteStartChildren();
					for (int index = 0; index < rule.PriorityIndex.Count; index++)
					{
						FontStyle2 font = null;
						int styleId = rule.PriorityIndex[index];
						if (rule.AppliesTo.Count > 0)
						{
							// The first range's top-left cell font serves as base font for every
							// per-state style.
							font = sheet.GetCellFormat(rule.AppliesTo[0].Row, rule.AppliesTo[0].Column).Font;
						}
						StateRulesSerializer.WriteStyle(sheet.Workbook2, styleId, writer, font);
					}
					writer.WriteEndChildren();
				}
			}
			return;
		}

		/// <summary>
		/// Rules are built even when skip is true, so their styles are still registered with the
		/// layout; only adding them to the sheet is skipped.
		/// </summary>
		internal static void ReadStateRules(Worksheet3 sheet, JsonReaderBase reader, bool skip)
		{
			reader.GetDepth();
			Dictionary<string, object> properties = new Dictionary<string, object>();
			List<Tuple<int, ConditionalFormatRule2>> rules = new List<Tuple<int, ConditionalFormatRule2>>();
			int depth = reader.GetDepth();
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
				{
					continue;
				}
				int objectDepth = reader.GetDepth();
				properties.Clear();
				while (reader.Read())
				{
					if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && objectDepth == reader.GetDepth())
					{
						break;
					}
					StateRulesSerializer.ReadRuleProperty(properties, reader);
				}
				ConditionalFormatRule2 rule = StateRulesSerializer.CreateRule(sheet, properties, reader);
				if (rule == null || properties == null)
				{
					continue;
				}
				// A rule with no priority property sorts as priority 1.
				if (!properties.TryGetValue("priority", out var priority))
				{
					priority = 1;
				}
				rules.Add(new Tuple<int, ConditionalFormatRule2>(System.Convert.ToInt32(priority), rule));
			}
			if (skip)
			{
				return;
			}
			// Ascending priority: priorities 3, 1, 2 are added as 1, 2, 3. List.Sort is not
			// stable, so equal priorities may be added in any order.
			rules.Sort((Tuple<int, ConditionalFormatRule2> left, Tuple<int, ConditionalFormatRule2> right) => left.Item1 - right.Item1);
			foreach (Tuple<int, ConditionalFormatRule2> item in rules)
			{
				sheet.Cells2.Rules.Add(item.Item2);
			}
			return;
		}

		/// <summary>
		/// Each property goes into the dictionary by name: an array becomes a list of member
		/// dictionaries, keeping only its object items; an object becomes one dictionary; any other
		/// value is stored raw. A repeated name makes Dictionary.Add throw ArgumentException.
		/// </summary>
		internal static void ReadRuleProperty(Dictionary<string, object> properties, JsonReaderBase reader)
		{
			if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
			{
				string name = reader.ReadRaw() as string;
				reader.Read();
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
				{
					List<object> items = new List<object>();
					int depth = reader.GetDepth();
					while (reader.Read())
					{
						if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.EndArray || depth != reader.GetDepth())
						{
							if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
							{
								continue;
							}
							Dictionary<string, object> item = new Dictionary<string, object>();
							JsonModelHelper.ReadObjectMembers(item, reader);
							items.Add(item);
						}
						else
						{
							break;
						}
					}
					properties.Add(name, items);
				}
				else if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
				{
					Dictionary<string, object> value = new Dictionary<string, object>();
					JsonModelHelper.ReadObjectMembers(value, reader);
					properties.Add(name, value);
				}
				else
				{
					properties.Add(name, reader.ReadRaw());
				}
			}
			return;
		}

		internal static ConditionalFormatRule2 CreateRule(Worksheet3 sheet, Dictionary<string, object> properties, JsonReaderBase reader)
		{
			ConditionalFormatRule2 rule = null;
			// A missing ruleType makes the indexer throw KeyNotFoundException; a ruleType other
			// than 14 or 15 returns null, and the caller drops the object.
			int ruleType = System.Convert.ToInt32(properties["ruleType"]);
			if (ruleType == 14 || ruleType == 15)
			{
				rule = StateRulesSerializer.CreateStateRule(sheet, properties);
			}
			if (rule != null && properties.ContainsKey("pivot"))
			{
				rule.IsSuspended = System.Convert.ToBoolean(properties["pivot"]);
			}
			return rule;
		}

		/// <summary>
		/// Each known key sets its own part of the rule, so their order does not matter, and
		/// unknown keys are ignored.
		/// </summary>
		internal static ConditionalFormatRule2 CreateStateRule(Worksheet3 sheet, Dictionary<string, object> properties)
		{
			IconSetRule rule = new IconSetRule();
			foreach (KeyValuePair<string, object> keyValuePair in properties)
			{
				string key = keyValuePair.Key;
				if (key != null)
				{
					switch (key)
					{
						case "ranges":
						{
							rule.AppliesTo = StateRulesSerializer.ReadRangeList(keyValuePair.Value as List<object>);
							break;
						}
						case "style":
						{
							List<object> styles = keyValuePair.Value as List<object>;
							if (styles != null)
							{
								int index = 0;
								// Each style in the array is registered with the layout and its id
								// appended to PriorityIndex, so list position matches the position
								// in the JSON.
								while (index < styles.Count)
								{
									CellFormat3 format = new CellFormat3();
									SheetSerializer2.ApplyCellStyle(sheet, format, styles[index] as Dictionary<string, object>, default(CellRange4));
									StateRulesSerializer.ClearUnusedFontFlags(format);
									rule.PriorityIndex.Add(sheet.Workbook2.RenderContext.Layout.AddColumnStyle(format));
									index++;
								}
							}
							else
							{
								CellFormat3 format = new CellFormat3();
								SheetSerializer2.ApplyCellStyle(sheet, format, keyValuePair.Value as Dictionary<string, object>, default(CellRange4));
								StateRulesSerializer.ClearUnusedFontFlags(format);
								rule.DxfId = sheet.Workbook2.RenderContext.Layout.AddColumnStyle(format);
							}
							break;
						}
						case "priority":
						{
							((ConditionalFormatRule2)rule).Priority = System.Convert.ToInt32(keyValuePair.Value);
							break;
						}
						case "state":
						{
							CellStateFlags state;
							// Enum.TryParse takes a number such as "3" or a flag name; a value it
							// rejects leaves the state as it was.
							if (!Enum.TryParse<CellStateFlags>(keyValuePair.Value.ToString(), out state))
							{
								break;
							}
							rule.Priority = state;
							break;
						}
						case "ruleType":
						{
							// The value is compared as text, so 14 given as a number or as a
							// string both give RowStateRule.
							if (!keyValuePair.Value.ToString().Equals("14"))
							{
								rule.Type = ConditionalRuleType.ColumnStateRule;
							}
							else
							{
								rule.Type = ConditionalRuleType.RowStateRule;
							}
							break;
						}
					}
				}
			}
			return rule;
		}

		/// <summary>
		/// A null item list gives a null RangeList; entries for which ReadRangeFromDictionary
		/// yields no range are skipped.
		/// </summary>
		private static RangeList ReadRangeList(List<object> items)
		{
			RangeList ranges = new RangeList();
			if (items == null)
			{
				return null;
			}
			foreach (object obj in items)
			{
				CellRange4? range = StyleWriter.ReadRangeFromDictionary(obj as Dictionary<string, object>);
				if (!range.HasValue)
				{
					continue;
				}
				ranges.Add(range.Value);
			}
			return ranges;
		}

		/// <summary>
		/// Keeps only the colour, bold, italic, underline and strike font flags; if none remain,
		/// the Font bit is cleared from AppliedFlags, so a font with only name and size set is not
		/// applied.
		/// </summary>
		internal static void ClearUnusedFontFlags(CellFormat3 format)
		{
			if ((format.AppliedFlags & StyleParts.Font) == StyleParts.Font && format.Font != null)
			{
				format.Font.Flags &= FontParts.Color | FontParts.Bold | FontParts.Italic | FontParts.Underline | FontParts.Strike;
				if (format.Font.Flags == 0)
				{
					format.AppliedFlags &= ~StyleParts.Font;
				}
			}
			return;
		}
	}
}
