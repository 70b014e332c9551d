/*
 * Builds one time-period DateOccurringRule from the dateOccurringRules part. The loop gathers
 * type, priority, stopIfTrue, the ranges list and a style, and the rule reaches sheet.Cells2.Rules
 * only after the loop, when a type and ranges were read and the open options include styles. The
 * style gets no DxfId here; it is stored against the rule in Workbook.ObjectStyles.
 * ApplyPendingStyles, called separately, registers the formats held in a context's ObjectStyles
 * with the layout and writes each id back to its rule.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class DateOccurringRulesReader : JsonPartReader
	{
		private readonly Worksheet3 sheet;

		public DateOccurringRulesReader(Worksheet3 sheet) : base()
		{
			this.PartName = "dateOccurringRules";
			this.sheet = sheet;
			this.Index = 2;
			return;
		}

		public override void WriteTo(JsonReaderBase reader)
		{
			DateOccurringRule rule = new DateOccurringRule()
			{
				Type = ConditionalRuleType.TimePeriod
			};
			CellFormat3 style = null;
			bool previousResolveStrings = reader.ResolveStrings;
			reader.ResolveStrings = this.PreserveRaw;
			int? timePeriod = null;
			while (reader.Read())
			{
				// The part ends at the EndArray at depth Index (2).
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && this.Index == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.PropertyName)
				{
					continue;
				}
				string name = reader.ReadRaw() as string;
				if (name == null)
				{
					continue;
				}
				if (name == "type")
				{
					timePeriod = new int?(reader.ReadInt());
				}
				else if (name == "priority")
				{
					((ConditionalFormatRule2)rule).Priority = reader.ReadInt();
				}
				else if (name == "stopIfTrue")
				{
					rule.StopIfTrue = reader.ReadBool();
				}
				else if (name == "ranges")
				{
					reader.Read();
					int depth = reader.GetDepth();
					// A non-array ranges value leaves AppliesTo null, which keeps the rule out; an
					// empty array gives an empty list and the rule is still added.
					if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
					{
						RangeList ranges = new RangeList();
						while (reader.Read())
						{
							if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && reader.GetDepth() == depth)
							{
								break;
							}
							if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
							{
								continue;
							}
							CellRange4? range = JsonModelHelper.ReadRange(reader);
							if (!range.HasValue)
							{
								continue;
							}
							ranges.Add(range.Value);
						}
						rule.AppliesTo = ranges;
					}
				}
				else
				{
					if (name != "style")
					{
						continue;
					}
					reader.Read();
					if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
					{
						continue;
					}
					Dictionary<string, object> properties = new Dictionary<string, object>();
					JsonModelHelper.ReadObjectMembers(properties, reader);
					style = new CellFormat3();
					// The style goes through the same cell-style path as sheet cells, then
					// ConditionalFormatSerializer.ClearUnusedFontFlags trims its font flags.
					SheetSerializer2.ApplyCellStyle(this.sheet, style, properties, default(CellRange4));
					ConditionalFormatSerializer.ClearUnusedFontFlags(style);
				}
			}
			// String resolution is set back to its earlier value for the parts read after this one.
			reader.ResolveStrings = previousResolveStrings;
			if (timePeriod.HasValue && rule.AppliesTo != null && this.Workbook.OpenOptions.IncludeStyles)
			{
				ConditionalFormatSerializer.ApplyTimePeriodType(rule, timePeriod.Value);
				if (style != null)
				{
					this.Workbook.ObjectStyles.Add(rule, style);
				}
				this.sheet.Cells2.Rules.Add(rule);
			}
			return;
		}

		public static void ApplyPendingStyles(WorkbookDocument workbook, WorkbookContext context)
		{
			// Pairs with a null rule or format are skipped; the rest get the layout's column-style
			// id as their DxfId.
			foreach (KeyValuePair<DateOccurringRule, CellFormat3> keyValuePair in context.ObjectStyles)
			{
				if (keyValuePair.Key == null || keyValuePair.Value == null)
				{
					continue;
				}
				DateOccurringRule rule = keyValuePair.Key;
				CellFormat3 format = keyValuePair.Value;
				rule.DxfId = workbook.RenderContext.Layout.AddColumnStyle(format);
			}
			return;
		}
	}
}
