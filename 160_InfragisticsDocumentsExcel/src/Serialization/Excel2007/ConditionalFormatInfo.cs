using System.Collections.Generic;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.Excel.ConditionalFormatting;

namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
	// What the xlsx worksheet reader gathers for the conditionalFormatting elements of a sheet
	// (2007 rules and their x14 extension rules) before they become the sheet's conditional formats.
	internal sealed partial class ConditionalFormatInfo
	{
		internal readonly Worksheet Worksheet;
		internal readonly WorkbookLoadManagerExcel2007 LoadManager;
		internal readonly List<CfRuleInfo> Rules = new List<CfRuleInfo>();
		// x14 rules of the current 2009 conditionalFormatting element, moved to Rules at its end.
		internal readonly List<CfRuleInfo> TempRules = new List<CfRuleInfo>();
		// 2007 rules waiting for the x14 rule carrying the same id.
		internal readonly Dictionary<string, CfRuleInfo> ExtLstPending = new Dictionary<string, CfRuleInfo>();
		internal CfRuleInfo CurrentRule;
		internal bool IsPivotTable;
		internal readonly List<string> Regions = new List<string>();

		internal ConditionalFormatInfo(Worksheet worksheet, WorkbookLoadManagerExcel2007 loadManager)
		{
			Worksheet = worksheet;
			LoadManager = loadManager;
		}

		// False when no conditionalFormatting element is open (a stray child element is skipped).
		internal static bool Assert(ConditionalFormatInfo info) { return info != null; }

		// The sqref addresses of a conditionalFormatting element (its attribute, or the x14 sqref element
		// after the rules) kept as text; they are resolved on the sheet at commit.
		internal static void PopulateRegions(ConditionalFormatInfo info, List<string> addresses)
		{
			if (info != null && addresses != null)
			{
				info.Regions.Clear();
				info.Regions.AddRange(addresses);
			}
		}

		// Makes the sheet's conditional formats from the rules read, lowest priority first (each add goes
		// on top); rules of unknown type are skipped.
		internal void Commit()
		{
			var rules = new List<CfRuleInfo>(Rules);
			rules.Sort((a, b) => b.Priority.CompareTo(a.Priority));
			ConditionalFormatCollection formats = Worksheet.ConditionalFormats;
			foreach (CfRuleInfo r in rules)
			{
				if (r.Regions.Count == 0)
					continue;
				// Made on the first region; the others are given to it after.
				string where = r.Regions[0];
				string f1 = r.Formulas.Count > 0 ? r.Formulas[0] : null;
				ConditionalFormatBase cf;
				switch (r.Type)
				{
					case "expression": cf = formats.AddFormulaCondition(where, "=" + f1, CellReferenceMode.A1); break;
					case "cellIs":
						var op = formats.AddOperatorCondition(where, ToOperator(r.Operator));
						if (f1 != null) op.SetOperand1Formula("=" + f1, CellReferenceMode.A1);
						if (r.Formulas.Count > 1) op.SetOperand2Formula("=" + r.Formulas[1], CellReferenceMode.A1);
						cf = op; break;
					case "top10":
						var rank = formats.AddRankCondition(where, r.Bottom ? FormatConditionTopBottom.Bottom : FormatConditionTopBottom.Top, (int)(r.Rank ?? 10));
						rank.IsPercent = r.Percent; cf = rank; break;
					case "aboveAverage":
						var avg = formats.AddAverageCondition(where, r.StdDev.HasValue
							? (r.AboveAverage ? FormatConditionAboveBelow.AboveStandardDeviation : FormatConditionAboveBelow.BelowStandardDeviation)
							: r.AboveAverage ? (r.EqualAverage ? FormatConditionAboveBelow.EqualAboveAverage : FormatConditionAboveBelow.AboveAverage)
							: (r.EqualAverage ? FormatConditionAboveBelow.EqualBelowAverage : FormatConditionAboveBelow.BelowAverage));
						if (r.StdDev.HasValue) avg.NumericStandardDeviation = r.StdDev.Value;
						cf = avg; break;
					case "uniqueValues": cf = formats.AddUniqueCondition(where); break;
					case "duplicateValues": cf = formats.AddDuplicateCondition(where); break;
					case "containsBlanks": cf = formats.AddBlanksCondition(where); break;
					case "notContainsBlanks": cf = formats.AddNoBlanksCondition(where); break;
					case "containsErrors": cf = formats.AddErrorsCondition(where); break;
					case "notContainsErrors": cf = formats.AddNoErrorsCondition(where); break;
					case "containsText": cf = formats.AddTextCondition(where, r.Text, FormatConditionTextOperator.Contains); break;
					case "notContainsText": cf = formats.AddTextCondition(where, r.Text, FormatConditionTextOperator.DoesNotContain); break;
					case "beginsWith": cf = formats.AddTextCondition(where, r.Text, FormatConditionTextOperator.BeginsWith); break;
					case "endsWith": cf = formats.AddTextCondition(where, r.Text, FormatConditionTextOperator.EndsWith); break;
					case "timePeriod":
						int period = System.Array.IndexOf(ConditionalFormattingSerializer.TimePeriods, r.TimePeriod);
						if (period < 0) continue;
						cf = formats.AddDateTimeCondition(where, (FormatConditionTimePeriod)period); break;
					case "colorScale":
						if (r.Values.Count < 2) continue;
						var scale = formats.AddColorScaleCondition(where, r.Values.Count > 2 ? ColorScaleType.ThreeColor : ColorScaleType.TwoColor);
						var criteria = r.Values.Count > 2
							? new[] { scale.MinimumThreshold, scale.MidpointThreshold, scale.MaximumThreshold }
							: new[] { scale.MinimumThreshold, scale.MaximumThreshold };
						for (int i = 0; i < criteria.Length; i++)
						{
							SetValue(criteria[i].InternalConditionValue, r.Values[i]);
							if (i < r.Colors.Count) criteria[i].FormatColor = Resolve(r.Colors[i]);
						}
						scale.StopIfTrue = r.StopIfTrue;
						SetRegions(scale, r);
						continue;
					case "dataBar":
						SetRegions(CommitDataBar(formats.AddDataBarCondition(where), r), r);
						continue;
					case "iconSet":
						SetRegions(CommitIconSet(formats.AddIconSetCondition(where, Utilities.ToFormatConditionIconSet(r.IconSet.Type)), r), r);
						continue;
					default: continue;
				}
				cf.StopIfTrue = r.StopIfTrue;
				SetRegions(cf, r);
				if (r.DxfId.HasValue && r.DxfId.Value < LoadManager.Dxfs.Count)
					cf.CellFormat.SetFormatting(LoadManager.Dxfs[(int)r.DxfId.Value]);
			}
			Rules.Clear();
		}

		// A data bar: its points, lengths and colours, and the x14 settings (schema defaults where absent).
		// All the regions of a rule (sqref lists them, separated by spaces).
		private void SetRegions(ConditionBase condition, CfRuleInfo r)
		{
			if (r.Regions.Count > 1)
				condition.ReplaceAddresses(Worksheet, r.Regions.ConvertAll(a => Worksheet.GetRegions(a, CellReferenceMode.A1)[0].Address).ToArray());
		}

		private DataBarConditionalFormat CommitDataBar(DataBarConditionalFormat bar, CfRuleInfo r)
		{
			CfDataBarInfo d = r.DataBar;
			if (r.Values.Count > 1)
			{
				SetValue(bar.MinPoint, r.Values[0]);
				SetValue(bar.MaxPoint, r.Values[1]);
			}
			bar.FillPercentMin = (int)(d.MinLength ?? 10);
			bar.FillPercentMax = (int)(d.MaxLength ?? 90);
			bar.ShowValue = d.ShowValue ?? true;
			ColorInfo fill = d.FillColor ?? (r.Colors.Count > 0 ? r.Colors[0] : null);
			if (fill != null) bar.BarColor = Resolve(fill);
			bar.ShowBorder = d.HasBorder ?? false;
			bar.BarFillType = d.HasGradient ?? true ? DataBarFillType.Gradient : DataBarFillType.SolidFill;
			bar.Direction = (DataBarDirection)(d.Direction ?? ST_DataBarDirection.context);
			bar.AxisPosition = (DataBarAxisPosition)(d.AxisPosition ?? ST_DataBarAxisPosition.automatic);
			if (d.BorderColor != null) bar.BarBorderColor = Resolve(d.BorderColor);
			if (d.AxisColor != null) bar.AxisColor = Resolve(d.AxisColor);
			NegativeBarFormat negative = bar.NegativeBarFormat;
			if (d.NegativeBarColorSameAsPositive == true) negative.BarColorType = DataBarNegativeBarColorType.SameAsPositive;
			if (d.NegativeBarBorderColorSameAsPositive == false) negative.BarBorderColorType = DataBarNegativeBarColorType.Color;
			if (d.NegativeFillColor != null) negative.BarColor = Resolve(d.NegativeFillColor);
			if (d.NegativeBorderColor != null) negative.BarBorderColor = Resolve(d.NegativeBorderColor);
			bar.StopIfTrue = r.StopIfTrue;
			return bar;
		}

		// An icon set: order, shown value, thresholds (a threshold of the first icon is not used) and custom icons.
		private IconSetConditionalFormat CommitIconSet(IconSetConditionalFormat iconSet, CfRuleInfo r)
		{
			iconSet.IsReverseOrder = r.IconSet.Reverse;
			iconSet.ShowValue = r.IconSet.ShowValue ?? true;
			for (int i = 0; i < iconSet.IconCriteria.Count && i < r.Values.Count; i++)
			{
				IconCriterion criterion = iconSet.IconCriteria[i];
				SetValue(criterion.InternalConditionValue, r.Values[i]);
				criterion.Comparison = r.Values[i].GreaterOrEqual ? ThresholdComparison.GreaterThanOrEqualTo : ThresholdComparison.GreaterThan;
				if (r.IconSet.Custom && i < r.IconSet.Criteria.Count)
				{
					IconCriterionWrapper icon = r.IconSet.Criteria[i];
					FormatConditionIcon[] icons = IconSetConditionalFormat.GetIcons(Utilities.ToFormatConditionIconSet(icon.IconSet));
					if (icons != null && icon.Id >= 0 && icon.Id < icons.Length)
						criterion.Icon = icons[icon.Id];
				}
			}
			iconSet.StopIfTrue = r.StopIfTrue;
			return iconSet;
		}

		// By ST_CfvoType: num, percent, max, min, formula, percentile, autoMin, autoMax.
		private static readonly FormatConditionValueType[] ValueTypes =
		{
			FormatConditionValueType.Number, FormatConditionValueType.Percentage, FormatConditionValueType.HighestValue, FormatConditionValueType.LowestValue,
			FormatConditionValueType.Formula, FormatConditionValueType.Percentile, FormatConditionValueType.AutomaticMinimum, FormatConditionValueType.AutomaticMaximum,
		};

		// A cfvo: a number, a formula (a value that is no number, or the formula type) or a type alone.
		private static void SetValue(ConditionValue target, CfvoWrapper cfvo)
		{
			FormatConditionValueType type = ValueTypes[(int)cfvo.Type];
			double number;
			if (type == FormatConditionValueType.LowestValue || type == FormatConditionValueType.HighestValue
				|| type == FormatConditionValueType.AutomaticMinimum || type == FormatConditionValueType.AutomaticMaximum)
				target.SetValue(type);
			else if (type != FormatConditionValueType.Formula && double.TryParse(cfvo.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
				target.SetValue(number, type);
			else if (cfvo.Value != null)
				target.SetFormula("=" + cfvo.Value, CellReferenceMode.A1, type);
		}

		private WorkbookColorInfo Resolve(ColorInfo color)
		{
			return color.ResolveColorInfo(LoadManager);
		}

		private static FormatConditionOperator ToOperator(string op)
		{
			switch (op)
			{
				case "between": return FormatConditionOperator.Between;
				case "notBetween": return FormatConditionOperator.NotBetween;
				case "notEqual": return FormatConditionOperator.NotEqual;
				case "greaterThan": return FormatConditionOperator.Greater;
				case "lessThan": return FormatConditionOperator.Less;
				case "greaterThanOrEqual": return FormatConditionOperator.GreaterEqual;
				case "lessThanOrEqual": return FormatConditionOperator.LessEqual;
				default: return FormatConditionOperator.Equal;
			}
		}

		// Clears what belongs to one conditionalFormatting element; the collected rules stay.
		internal void Reset()
		{
			CurrentRule = null;
			IsPivotTable = false;
			Regions.Clear();
		}
	}

	// One cfRule element (2007 or x14), with its cfvo values, colours, icon set, data bar, formulas and dxf.
	internal sealed partial class CfRuleInfo
	{
		internal string Id;
		internal string Type;
		internal string Operator;
		internal string Text;
		internal string TimePeriod;
		internal int Priority;
		internal bool StopIfTrue;
		internal bool AboveAverage = true;
		internal bool Percent;
		internal bool Bottom;
		internal bool EqualAverage;
		internal uint? Rank;
		internal int? StdDev;
		internal readonly bool IsX14;

		internal CfRuleInfo(bool isX14) { IsX14 = isX14; }

		// A cfRule element of the main namespace (or the x14 one, isX14) read from its attributes.
		internal static CfRuleInfo FromElement(Infragistics.Documents.OfficeOpenXml.Core.PartManagers.XmlPartManagerBase partManager, ConditionalFormatInfo info, bool isX14, string elementName)
		{
			var rule = new CfRuleInfo(isX14) { IsPivotTable = info.IsPivotTable };
			Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.ReadCfRuleElement(partManager, rule);
			rule.SetRegions(info);
			return rule;
		}

		// The x14 rule with this rule's extension id adds the 2010 parts: its cfvo values (they may be
		// formulas), the data bar's border/gradient/direction/negative/axis settings and colours, and
		// custom icons. Type, dxf, priority and regions stay this rule's.
		internal void SetX14Rule(CfRuleInfo x14)
		{
			if (x14.Values.Count > 0) { Values.Clear(); Values.AddRange(x14.Values); }
			if (x14.Colors.Count > 0) { Colors.Clear(); Colors.AddRange(x14.Colors); }
			CfDataBarInfo d = DataBar, e = x14.DataBar;
			d.MinLength = e.MinLength ?? d.MinLength;
			d.MaxLength = e.MaxLength ?? d.MaxLength;
			d.ShowValue = e.ShowValue ?? d.ShowValue;
			d.HasBorder = e.HasBorder; d.HasGradient = e.HasGradient; d.Direction = e.Direction;
			d.NegativeBarColorSameAsPositive = e.NegativeBarColorSameAsPositive;
			d.NegativeBarBorderColorSameAsPositive = e.NegativeBarBorderColorSameAsPositive;
			d.AxisPosition = e.AxisPosition;
			d.FillColor = e.FillColor ?? d.FillColor;
			d.BorderColor = e.BorderColor; d.AxisColor = e.AxisColor;
			d.NegativeFillColor = e.NegativeFillColor; d.NegativeBorderColor = e.NegativeBorderColor;
			IconSet.Custom = x14.IconSet.Custom;
			IconSet.Criteria.AddRange(x14.IconSet.Criteria);
		}

		internal static CfRuleInfo FromElement2009(ConditionalFormatInfo info, Infragistics.Documents.OfficeOpenXml.Core.PartManagers.XmlPartManagerBase partManager)
		{
			return FromElement(partManager, info, true, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/cfRule");
		}
		internal string ExtLstId;
		internal bool IsPivotTable;
		internal bool IsParsingCfvoX14;
		internal uint? DxfId;
		internal DxfInfo CurrentDxf;
		internal readonly List<CfvoWrapper> Values = new List<CfvoWrapper>();
		internal readonly List<ColorInfo> Colors = new List<ColorInfo>();
		internal readonly List<string> Formulas = new List<string>();
		internal readonly CfIconSetInfo IconSet = new CfIconSetInfo();
		internal readonly CfDataBarInfo DataBar = new CfDataBarInfo();

		internal readonly List<string> Regions = new List<string>();

		internal static bool Assert(CfRuleInfo rule) { return rule != null; }

		// The rule applies to every region of the conditionalFormatting element that holds it.
		internal void SetRegions(ConditionalFormatInfo info)
		{
			Regions.Clear();
			Regions.AddRange(info.Regions);
		}
	}

	internal sealed class CfvoWrapper
	{
		internal ST_CfvoType Type;
		internal string Value;
		internal bool GreaterOrEqual;
	}

	internal sealed class IconCriterionWrapper
	{
		internal ST_IconSetType IconSet;
		internal int Id;
	}

	internal sealed class CfIconSetInfo
	{
		internal ST_IconSetType Type = ST_IconSetType._3TrafficLights1;
		internal bool Percentile;
		internal bool Reverse;
		internal bool? ShowValue;
		internal bool Custom;
		// x14 cfIcon elements: the icon each criterion shows when the set is custom.
		internal readonly List<IconCriterionWrapper> Criteria = new List<IconCriterionWrapper>();
	}

	internal sealed class CfDataBarInfo
	{
		internal uint? MinLength;
		internal uint? MaxLength;
		internal bool? ShowValue;
		internal bool? HasBorder;
		internal bool? HasGradient;
		internal ST_DataBarDirection? Direction;
		internal bool? NegativeBarColorSameAsPositive;
		internal bool? NegativeBarBorderColorSameAsPositive;
		internal ST_DataBarAxisPosition? AxisPosition;
		internal ColorInfo FillColor;
		internal ColorInfo BorderColor;
		internal ColorInfo AxisColor;
		internal ColorInfo NegativeFillColor;
		internal ColorInfo NegativeBorderColor;
	}
}
