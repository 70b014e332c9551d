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

		// sqref addresses (attribute or x14 sqref element) kept as text; they are resolved on the sheet at commit.
		internal static void PopulateRegions(ConditionalFormatInfo info, List<string> addresses)
		{
			if (info != null && addresses != null)
				info.Regions.AddRange(addresses);
		}

		// Makes the sheet's conditional formats from the rules read, lowest priority first (each add goes
		// on top). Colour scales, data bars and icon sets are not made yet (their cfvo/colour mapping is
		// still to write); rules of unknown type are skipped.
		internal void Commit()
		{
			var rules = new List<CfRuleInfo>(Rules);
			rules.Sort((a, b) => b.Priority.CompareTo(a.Priority));
			ConditionalFormatCollection formats = Worksheet.ConditionalFormats;
			foreach (CfRuleInfo r in rules)
			{
				if (r.Regions.Count == 0)
					continue;
				string where = string.Join(",", r.Regions);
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
						FormatConditionTimePeriod period;
						if (!System.Enum.TryParse(r.TimePeriod, true, out period)) continue;
						cf = formats.AddDateTimeCondition(where, period); break;
					default: continue;
				}
				cf.StopIfTrue = r.StopIfTrue;
				if (r.DxfId.HasValue && r.DxfId.Value < LoadManager.Dxfs.Count)
					cf.CellFormat.SetFormatting(LoadManager.Dxfs[(int)r.DxfId.Value]);
			}
			Rules.Clear();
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
		internal bool AboveAverage;
		internal bool Percent;
		internal bool Bottom;
		internal bool EqualAverage;
		internal uint? Rank;
		internal int? StdDev;
		internal readonly bool IsX14;

		private CfRuleInfo(bool isX14) { IsX14 = isX14; }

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
