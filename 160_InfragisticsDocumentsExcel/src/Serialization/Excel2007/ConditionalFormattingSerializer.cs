using System;
using System.Collections.Generic;
using System.Globalization;
using Infragistics.Documents.Excel.ConditionalFormatting;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;

namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
	// Writes the conditional formats of one worksheet: a conditionalFormatting element a format, and
	// the x14 rules of the sheet's extLst for what the 2007 schema can't hold (data bar settings beyond
	// the 2007 ones, custom icons, the icon sets added in 2010, references to other sheets). The rules
	// are made when the save manager prepares the sheets, before the styles part is written, so their
	// dxfs are in it. The rules are the CfRuleInfo objects the reader fills (ConditionalFormatInfo).
	internal sealed class ConditionalFormattingSerializer
	{
		// The ext of the sheet's extLst that holds x14 conditional formats, and the ext of a 2007 rule
		// that names its x14 counterpart.
		private const string X14ConditionalFormattingsUri = "{78C0D931-6437-407d-A8EE-F0AAD7539E65}";
		private const string X14IdUri = "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}";

		private static readonly string[] OperatorNames = { "between", "notBetween", "equal", "notEqual", "greaterThan", "lessThan", "greaterThanOrEqual", "lessThanOrEqual" };

		// By FormatConditionValueType: Number, LowestValue, HighestValue, Percentage, Formula, Percentile, AutomaticMinimum, AutomaticMaximum.
		private static readonly ST_CfvoType[] CfvoTypes = { ST_CfvoType.num, ST_CfvoType.min, ST_CfvoType.max, ST_CfvoType.percent, ST_CfvoType.formula, ST_CfvoType.percentile, ST_CfvoType.autoMin, ST_CfvoType.autoMax };

		// By FormatConditionTimePeriod, with the formula Excel evaluates for it ({0}: the top left cell).
		internal static readonly string[] TimePeriods = { "yesterday", "today", "tomorrow", "last7Days", "lastWeek", "thisWeek", "nextWeek", "lastMonth", "thisMonth", "nextMonth" };
		private static readonly string[] TimePeriodFormulas =
		{
			"FLOOR({0},1)=TODAY()-1",
			"FLOOR({0},1)=TODAY()",
			"FLOOR({0},1)=TODAY()+1",
			"AND(TODAY()-FLOOR({0},1)<=6,FLOOR({0},1)<=TODAY())",
			"AND(TODAY()-ROUNDDOWN({0},0)>=(WEEKDAY(TODAY())),TODAY()-ROUNDDOWN({0},0)<(WEEKDAY(TODAY())+7))",
			"AND(TODAY()-ROUNDDOWN({0},0)<=WEEKDAY(TODAY())-1,ROUNDDOWN({0},0)-TODAY()<=7-WEEKDAY(TODAY()))",
			"AND(ROUNDDOWN({0},0)-TODAY()>(7-WEEKDAY(TODAY())),ROUNDDOWN({0},0)-TODAY()<(15-WEEKDAY(TODAY())))",
			"AND(MONTH({0})=MONTH(EDATE(TODAY(),0-1)),YEAR({0})=YEAR(EDATE(TODAY(),0-1)))",
			"AND(MONTH({0})=MONTH(TODAY()),YEAR({0})=YEAR(TODAY()))",
			"AND(MONTH({0})=MONTH(EDATE(TODAY(),0+1)),YEAR({0})=YEAR(EDATE(TODAY(),0+1)))",
		};

		// One conditional format: its regions, its 2007 rule and its x14 rule (either may be null).
		private sealed class Entry
		{
			internal string Sqref;
			internal bool Pivot;
			internal CfRuleInfo Rule;
			internal CfRuleInfo X14Rule;
			// The format of an x14 rule: a dxf within the rule (a 2007 rule names one of the styles part's).
			internal WorksheetCellFormatData X14Dxf;
		}

		private readonly List<Entry> entries = new List<Entry>();

		internal ConditionalFormattingSerializer(WorkbookSaveManagerExcel2007 saveManager, Worksheet worksheet)
		{
			int priority = 0;
			foreach (ConditionBase condition in worksheet.ConditionalFormats)
			{
				priority++;
				if (condition.Regions.Count == 0)
					continue;

				CfRuleInfo rule = CreateRule(saveManager, condition, priority);
				if (rule == null)
					continue;

				Entry entry = new Entry
				{
					Sqref = ConditionBase.RegionsToStringHelper(worksheet, condition.Regions, CellReferenceMode.A1, false, true, null, ' '),
					Pivot = condition.IsPivotTable,
				};
				if (rule.IsX14)
				{
					ConditionalFormatBase format = condition as ConditionalFormatBase;
					if (format != null && format.HasCellFormatData)
						entry.X14Dxf = format.CellFormatData;
					// Only the x14 rule; a data bar keeps a 2007 rule too, which names its x14 rule.
					entry.X14Rule = rule;
					if (rule.Type == "dataBar")
						entry.Rule = CreateDataBar2007Rule(rule);
				}
				else
					entry.Rule = rule;

				if (entry.X14Rule != null)
					entry.X14Rule.Id = entry.Rule != null ? (entry.Rule.ExtLstId = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}") : null;
				this.entries.Add(entry);
			}
		}

		/// <summary>True where a rule goes into the sheet's extLst.</summary>
		internal bool HasX14Content
		{
			get { return this.entries.Exists(e => e.X14Rule != null); }
		}

		/// <summary>The conditionalFormatting elements of the sheet (after mergeCells).</summary>
		internal void SaveConditionalFormatting(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer)
		{
			foreach (Entry entry in this.entries)
			{
				CfRuleInfo rule = entry.Rule;
				if (rule == null)
					continue;

				SpreadsheetMLMain.WriteConditionalFormattingElement(partManager, entry.Sqref, entry.Pivot);
				SpreadsheetMLMain.WriteCfRuleElement(partManager, rule);
				foreach (string formula in rule.Formulas)
				{
					SpreadsheetMLMain.WriteFormulaElement(partManager, formula);
					writer.WriteEndElement();
				}

				switch (rule.Type)
				{
					case "colorScale":
						SpreadsheetMLMain.WriteColorScaleElement(partManager);
						WriteCfvos(partManager, writer, rule, false);
						foreach (ColorInfo color in rule.Colors)
							WriteColor(partManager, writer, "color", color, false);
						writer.WriteEndElement();
						break;
					case "dataBar":
						SpreadsheetMLMain.WriteDatabarElement(partManager, rule.DataBar.MaxLength, rule.DataBar.MinLength, rule.DataBar.ShowValue);
						WriteCfvos(partManager, writer, rule, false);
						WriteColor(partManager, writer, "color", rule.DataBar.FillColor, false);
						writer.WriteEndElement();
						break;
					case "iconSet":
						SpreadsheetMLMain.WriteIconSetElement(partManager, rule.IconSet.Type, rule.IconSet.Percentile, rule.IconSet.Reverse, rule.IconSet.ShowValue);
						WriteCfvos(partManager, writer, rule, false);
						writer.WriteEndElement();
						break;
				}

				if (rule.ExtLstId != null)
				{
					SpreadsheetMLMain.WriteExtLstElement(partManager);
					SpreadsheetMLMain.WriteExtElement(partManager, X14IdUri, SpreadsheetML2009Main.Instance);
					SpreadsheetML2009Main.WriteIdElement(partManager, rule.ExtLstId);
					writer.WriteEndElement(); // id
					writer.WriteEndElement(); // ext
					writer.WriteEndElement(); // extLst
				}

				writer.WriteEndElement(); // cfRule
				writer.WriteEndElement(); // conditionalFormatting
			}
		}

		/// <summary>
		/// The ext of the sheet's extLst with the x14 rules; with <paramref name="writeExtLst"/> the
		/// extLst element around it too (the worksheet writes its own).
		/// </summary>
		internal void SaveConditionalFormattingX14(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer, bool writeExtLst)
		{
			if (this.HasX14Content == false)
				return;

			if (writeExtLst)
				SpreadsheetMLMain.WriteExtLstElement(partManager);
			SpreadsheetMLMain.WriteExtElement(partManager, X14ConditionalFormattingsUri, SpreadsheetML2009Main.Instance);
			SpreadsheetML2009Main.WriteConditionalFormattingsElement(partManager);
			foreach (Entry entry in this.entries)
			{
				CfRuleInfo rule = entry.X14Rule;
				if (rule == null)
					continue;

				SpreadsheetML2009Main.WriteConditionalFormattingElement(partManager, entry.Pivot);
				writer.WriteNamespaceDeclaration(Excel2006Main.Instance);
				SpreadsheetML2009Main.WriteCfRuleElement(partManager, rule);
				foreach (string formula in rule.Formulas)
				{
					Excel2006Main.WriteFElement(partManager, formula);
					writer.WriteEndElement();
				}

				CfDataBarInfo d = rule.DataBar;
				switch (rule.Type)
				{
					case "colorScale":
						SpreadsheetML2009Main.WriteColorScaleElement(partManager);
						WriteCfvos(partManager, writer, rule, true);
						foreach (ColorInfo color in rule.Colors)
							WriteColor(partManager, writer, "color", color, true);
						writer.WriteEndElement();
						break;
					case "dataBar":
						SpreadsheetML2009Main.WriteDatabarElement(partManager, d.MaxLength, d.MinLength, d.ShowValue, d.HasBorder, d.HasGradient, d.Direction, d.NegativeBarColorSameAsPositive, d.NegativeBarBorderColorSameAsPositive, d.AxisPosition);
						WriteCfvos(partManager, writer, rule, true);
						WriteColor(partManager, writer, "fillColor", d.FillColor, true);
						WriteColor(partManager, writer, "borderColor", d.BorderColor, true);
						WriteColor(partManager, writer, "negativeFillColor", d.NegativeFillColor, true);
						WriteColor(partManager, writer, "negativeBorderColor", d.NegativeBorderColor, true);
						WriteColor(partManager, writer, "axisColor", d.AxisColor, true);
						writer.WriteEndElement();
						break;
					case "iconSet":
						SpreadsheetML2009Main.WriteIconSetElement(partManager, rule.IconSet.Type, rule.IconSet.Percentile, rule.IconSet.Reverse, rule.IconSet.ShowValue, rule.IconSet.Custom);
						WriteCfvos(partManager, writer, rule, true);
						foreach (IconCriterionWrapper icon in rule.IconSet.Criteria)
						{
							SpreadsheetML2009Main.WriteCfIconElement(partManager, icon.IconSet, (uint)icon.Id);
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
						break;
				}

				if (entry.X14Dxf != null)
					XLSX.PartManagers.ObjectModelStylesPartManager.SaveDxfElementHelper(partManager, saveManager, entry.X14Dxf, SpreadsheetML2009Main.Namespace + "/dxf");
				writer.WriteEndElement(); // cfRule
				Excel2006Main.WriteSqrefElement(partManager, entry.Sqref);
				writer.WriteEndElement(); // sqref
				writer.WriteEndElement(); // conditionalFormatting
			}
			writer.WriteEndElement(); // conditionalFormattings
			writer.WriteEndElement(); // ext
			if (writeExtLst)
				writer.WriteEndElement();
		}

		private static void WriteCfvos(XmlPartManagerBase partManager, XmlWriteManager writer, CfRuleInfo rule, bool isX14)
		{
			foreach (CfvoWrapper cfvo in rule.Values)
			{
				if (isX14)
				{
					// An x14 value is a formula element of the cfvo.
					SpreadsheetML2009Main.WriteCfvoElement(partManager, cfvo.Type, cfvo.GreaterOrEqual);
					if (cfvo.Value != null)
					{
						Excel2006Main.WriteFElement(partManager, cfvo.Value);
						writer.WriteEndElement();
					}
				}
				else
				{
					// The automatic minimum and maximum are x14 types; a 2007 reader takes the lowest and highest value.
					ST_CfvoType type = cfvo.Type == ST_CfvoType.autoMin ? ST_CfvoType.min : cfvo.Type == ST_CfvoType.autoMax ? ST_CfvoType.max : cfvo.Type;
					SpreadsheetMLMain.WriteCfvoElement(partManager, type, type == ST_CfvoType.min || type == ST_CfvoType.max ? null : cfvo.Value, cfvo.GreaterOrEqual);
				}
				writer.WriteEndElement();
			}
		}

		private static void WriteColor(XmlPartManagerBase partManager, XmlWriteManager writer, string localName, ColorInfo color, bool isX14)
		{
			if (color == null)
				return;
			if (isX14)
				SpreadsheetML2009Main.WriteCT_ColorElement(partManager, localName, color.Auto, color.Indexed, color.RGB, color.Theme, color.Tint);
			else
				SpreadsheetMLMain.WriteCT_ColorElement(partManager, localName, color.Auto, color.Indexed, color.RGB, color.Theme, color.Tint);
			writer.WriteEndElement();
		}

		// The rule of a conditional format: a 2007 rule, or an x14 one (IsX14) where the 2007 schema
		// can't hold it. Null for a format of no known type.
		private static CfRuleInfo CreateRule(WorkbookSaveManagerExcel2007 saveManager, ConditionBase condition, int priority)
		{
			bool isX14 = condition.HasCrossSheetReference;
			string topLeft = GetTopLeftCell(condition);
			string type;
			CfRuleInfo rule;
			switch (condition.ConditionType)
			{
				case FormatConditionType.ColorScale:
				{
					ColorScaleConditionalFormat colorScale = (ColorScaleConditionalFormat)condition;
					rule = new CfRuleInfo(isX14) { Type = "colorScale" };
					List<ColorScaleCriterion> criteria = new List<ColorScaleCriterion> { colorScale.MinimumThreshold };
					if (colorScale.ColorScaleType == ColorScaleType.ThreeColor)
						criteria.Add(colorScale.MidpointThreshold);
					criteria.Add(colorScale.MaximumThreshold);
					foreach (ColorScaleCriterion criterion in criteria)
					{
						rule.Values.Add(CreateCfvo(saveManager, criterion.InternalConditionValue, true));
						rule.Colors.Add(ColorInfo.FromColorInfo(criterion.FormatColorResolved));
					}
					break;
				}
				case FormatConditionType.DataBar:
				{
					DataBarConditionalFormat dataBar = (DataBarConditionalFormat)condition;
					// Read before the points: reading a point makes it.
					rule = new CfRuleInfo(isX14 || dataBar.SerializeAsX14) { Type = "dataBar" };
					rule.Values.Add(CreateCfvo(saveManager, dataBar.MinPoint, true));
					rule.Values.Add(CreateCfvo(saveManager, dataBar.MaxPoint, true));
					CfDataBarInfo d = rule.DataBar;
					d.MinLength = (uint)dataBar.FillPercentMin;
					d.MaxLength = (uint)dataBar.FillPercentMax;
					d.ShowValue = dataBar.ShowValue ? (bool?)null : false;
					d.FillColor = ColorInfo.FromColorInfo(dataBar.BarColorResolved);
					if (rule.IsX14)
					{
						d.HasBorder = dataBar.ShowBorder;
						d.HasGradient = dataBar.BarFillType == DataBarFillType.Gradient;
						d.Direction = (ST_DataBarDirection)dataBar.Direction;
						d.AxisPosition = (ST_DataBarAxisPosition)dataBar.AxisPosition;
						d.BorderColor = dataBar.ShowBorder ? ColorInfo.FromColorInfo(dataBar.BarBorderColorResolved) : null;
						d.AxisColor = ColorInfo.FromColorInfo(dataBar.AxisColor);
						NegativeBarFormat negative = dataBar.NegativeBarFormat;
						d.NegativeBarColorSameAsPositive = negative.BarColorType == DataBarNegativeBarColorType.SameAsPositive;
						d.NegativeBarBorderColorSameAsPositive = negative.BarBorderColorType == DataBarNegativeBarColorType.SameAsPositive;
						d.NegativeFillColor = ColorInfo.FromColorInfo(negative.BarColorResolved);
						d.NegativeBorderColor = dataBar.ShowBorder ? ColorInfo.FromColorInfo(negative.BarBorderColorResolved) : null;
					}
					break;
				}
				case FormatConditionType.IconSets:
				{
					IconSetConditionalFormat iconSet = (IconSetConditionalFormat)condition;
					ST_IconSetType setType = Utilities.FromFormatConditionIconSet(iconSet.IconSet);
					// The sets added in 2010 and custom icons are x14 only.
					isX14 |= iconSet.IsCustom || setType == ST_IconSetType._3Stars || setType == ST_IconSetType._3Triangles || setType == ST_IconSetType._5Boxes || setType == ST_IconSetType.NoIcons;
					rule = new CfRuleInfo(isX14) { Type = "iconSet" };
					rule.IconSet.Type = setType;
					// The cfvo types say what the thresholds are; the set's percent flag keeps its default.
					rule.IconSet.Percentile = true;
					rule.IconSet.Reverse = iconSet.IsReverseOrder;
					rule.IconSet.ShowValue = iconSet.ShowValue ? (bool?)null : false;
					rule.IconSet.Custom = iconSet.IsCustom;
					for (int i = 0; i < iconSet.IconCriteria.Count; i++)
					{
						IconCriterion criterion = iconSet.IconCriteria[i];
						rule.Values.Add(CreateCfvo(saveManager, criterion.InternalConditionValue, criterion.Comparison == ThresholdComparison.GreaterThanOrEqualTo));
						if (rule.IconSet.Custom)
							rule.IconSet.Criteria.Add(new IconCriterionWrapper { IconSet = Utilities.FromFormatConditionIconSet(criterion.IconSet), Id = criterion.IndexInIconSet });
					}
					break;
				}
				case FormatConditionType.Expression:
					rule = new CfRuleInfo(isX14) { Type = "expression" };
					AddFormula(saveManager, rule, ((FormulaConditionalFormat)condition).Formula);
					break;
				case FormatConditionType.CellValue:
				{
					OperatorConditionalFormat operatorFormat = (OperatorConditionalFormat)condition;
					rule = new CfRuleInfo(isX14) { Type = "cellIs", Operator = OperatorNames[(int)operatorFormat.Operator] };
					AddFormula(saveManager, rule, operatorFormat.Operand1);
					if (operatorFormat.Operator == FormatConditionOperator.Between || operatorFormat.Operator == FormatConditionOperator.NotBetween)
						AddFormula(saveManager, rule, operatorFormat.Operand2);
					break;
				}
				case FormatConditionType.Rank:
				{
					RankConditionalFormat rank = (RankConditionalFormat)condition;
					rule = new CfRuleInfo(isX14) { Type = "top10", Rank = (uint)rank.Rank, Percent = rank.IsPercent, Bottom = rank.TopBottom == FormatConditionTopBottom.Bottom };
					break;
				}
				case FormatConditionType.Average:
				{
					FormatConditionAboveBelow aboveBelow = ((AverageConditionalFormat)condition).AboveBelow;
					rule = new CfRuleInfo(isX14) { Type = "aboveAverage" };
					rule.AboveAverage = aboveBelow == FormatConditionAboveBelow.AboveAverage || aboveBelow == FormatConditionAboveBelow.EqualAboveAverage || aboveBelow == FormatConditionAboveBelow.AboveStandardDeviation;
					rule.EqualAverage = aboveBelow == FormatConditionAboveBelow.EqualAboveAverage || aboveBelow == FormatConditionAboveBelow.EqualBelowAverage;
					if (aboveBelow == FormatConditionAboveBelow.AboveStandardDeviation || aboveBelow == FormatConditionAboveBelow.BelowStandardDeviation)
						rule.StdDev = ((AverageConditionalFormat)condition).NumericStandardDeviation;
					break;
				}
				case FormatConditionType.UniqueValues: rule = new CfRuleInfo(isX14) { Type = "uniqueValues" }; break;
				case FormatConditionType.DuplicateValues: rule = new CfRuleInfo(isX14) { Type = "duplicateValues" }; break;
				case FormatConditionType.Blanks: rule = CreateFormulaRule(isX14, "containsBlanks", "LEN(TRIM({0}))=0", topLeft); break;
				case FormatConditionType.NoBlanks: rule = CreateFormulaRule(isX14, "notContainsBlanks", "LEN(TRIM({0}))>0", topLeft); break;
				case FormatConditionType.Errors: rule = CreateFormulaRule(isX14, "containsErrors", "ISERROR({0})", topLeft); break;
				case FormatConditionType.NoErrors: rule = CreateFormulaRule(isX14, "notContainsErrors", "NOT(ISERROR({0}))", topLeft); break;
				case FormatConditionType.TextString:
				{
					TextOperatorConditionalFormat text = (TextOperatorConditionalFormat)condition;
					string quoted = "\"" + (text.Text ?? string.Empty).Replace("\"", "\"\"") + "\"";
					switch (text.TextOperator)
					{
						case FormatConditionTextOperator.Contains: type = "containsText"; rule = CreateFormulaRule(isX14, type, "NOT(ISERROR(SEARCH(" + quoted + ",{0})))", topLeft); break;
						case FormatConditionTextOperator.DoesNotContain: type = "notContainsText"; rule = CreateFormulaRule(isX14, type, "ISERROR(SEARCH(" + quoted + ",{0}))", topLeft); rule.Operator = "notContains"; break;
						case FormatConditionTextOperator.BeginsWith: type = "beginsWith"; rule = CreateFormulaRule(isX14, type, "LEFT({0},LEN(" + quoted + "))=" + quoted, topLeft); break;
						default: type = "endsWith"; rule = CreateFormulaRule(isX14, type, "RIGHT({0},LEN(" + quoted + "))=" + quoted, topLeft); break;
					}
					rule.Operator = rule.Operator ?? type;
					rule.Text = text.Text;
					break;
				}
				case FormatConditionType.TimePeriod:
				{
					int period = (int)((DateTimeConditionalFormat)condition).DateOperator;
					rule = CreateFormulaRule(isX14, "timePeriod", TimePeriodFormulas[period], topLeft);
					rule.TimePeriod = TimePeriods[period];
					break;
				}
				default:
					return null;
			}

			rule.Priority = priority;
			rule.StopIfTrue = condition.StopIfTrue;
			ConditionalFormatBase format = condition as ConditionalFormatBase;
			if (format != null && format.HasCellFormatData && rule.IsX14 == false)
				rule.DxfId = saveManager.AddDxf(format.CellFormatData);
			return rule;
		}

		// The 2007 data bar that stands beside an x14 one: the 2007 settings, the lowest and
		// highest values (a 2007 reader has no automatic ones) and the bar colour.
		private static CfRuleInfo CreateDataBar2007Rule(CfRuleInfo x14)
		{
			CfRuleInfo rule = new CfRuleInfo(false) { Type = x14.Type, Priority = x14.Priority, StopIfTrue = x14.StopIfTrue };
			rule.Values.AddRange(x14.Values);
			rule.DataBar.MinLength = x14.DataBar.MinLength;
			rule.DataBar.MaxLength = x14.DataBar.MaxLength;
			rule.DataBar.ShowValue = x14.DataBar.ShowValue;
			rule.DataBar.FillColor = x14.DataBar.FillColor;
			return rule;
		}

		private static CfRuleInfo CreateFormulaRule(bool isX14, string type, string formula, string topLeft)
		{
			CfRuleInfo rule = new CfRuleInfo(isX14) { Type = type };
			rule.Formulas.Add(string.Format(CultureInfo.InvariantCulture, formula, topLeft));
			return rule;
		}

		private static void AddFormula(WorkbookSaveManagerExcel2007 saveManager, CfRuleInfo rule, Formula formula)
		{
			if (formula != null)
				rule.Formulas.Add(saveManager.GetSerializableFormula(formula));
		}

		private static CfvoWrapper CreateCfvo(WorkbookSaveManagerExcel2007 saveManager, ConditionValue value, bool greaterOrEqual)
		{
			string text = value.Formula != null ? saveManager.GetSerializableFormula(value.Formula)
				: double.IsNaN(value.Value) ? null : value.Value.ToString("R", CultureInfo.InvariantCulture);
			return new CfvoWrapper { Type = CfvoTypes[(int)value.ValueType], Value = text, GreaterOrEqual = greaterOrEqual };
		}

		// The relative address of the top left cell of the first region: the cell the formulas of a
		// rule are written for.
		private static string GetTopLeftCell(ConditionBase condition)
		{
			WorksheetRegion region = condition.Regions[0];
			return FormulaUtilities.CellAddress.GetColumnLetters((short)region.FirstColumn) + (region.FirstRow + 1).ToString(CultureInfo.InvariantCulture);
		}
	}
}
