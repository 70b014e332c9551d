/*
 * Converts a worksheet's conditional formatting rules to and from a JSON form. Writing walks the
 * sheet's rule collection and emits each rule's ranges, stopIfTrue, priority and optional style.
 * It then switches on the rule kind to a helper that writes an integer "ruleType" code plus the
 * fields for that kind, turning internal enums into integer codes. Reading parses the JSON with
 * Newtonsoft into nested dictionaries, and CreateRule picks a builder by ruleType that fills a new
 * rule object; styles are registered in the workbook layout and referenced by index. The integer
 * tables used for writing and reading are kept in step, so a change on one side needs the same
 * change on the other.
 */
namespace GrapeCity.Documents.Excel {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using GrapeCity.Documents.Excel.Resources;

	using Microsoft.Extensions.Logging;

	/// <summary>
	/// Stateless apart from the static logger, so one instance can serve any number of sheets; the
	/// write helpers and most read helpers are static.
	/// </summary>
	internal class ConditionalFormatSerializer {

		/// <summary>
		/// JSON property names shared by the writer and reader; several read builders match the
		/// same names as string literals in their switch cases, so a renamed key has to be changed
		/// there too.
		/// </summary>
		const string arrayName = "rules";
		const string ruleType = "ruleType";
		const string ranges = "ranges";
		const string stopIfTrue = "stopIfTrue";
		const string priority = "priority";
		const string opertor = "operator";
		const string value1 = "value1";
		const string value2 = "value2";
		const string row = "row";
		const string col = "col";
		const string rowCnt = "rowCount";
		const string colCnt = "colCount";
		const string text = "text";
		const string formula = "formula";
		const string type = "type";
		const string rank = "rank";
		const string minType = "minType";
		const string minValue = "minValue";
		const string minColor = "minColor";
		const string midType = "midType";
		const string midValue = "midValue";
		const string midColor = "midColor";
		const string maxType = "maxType";
		const string maxValue = "maxValue";
		const string maxColor = "maxColor";
		const string gradient = "gradient";
		const string showBorder = "showBorder";
		const string showBorderColor = "borderColor";
		const string dataBarDirection = "dataBarDirection";
		const string useNegative = "useNegativeFillColor";
		const string negativeFillColor = "negativeFillColor";
		const string useNegativeBorderColor = "useNegativeBorderColor";
		const string negativeBorderColor = "negativeBorderColor";
		const string axisPosition = "axisPosition";
		const string axisColor = "axisColor";
		const string showBarOnly = "showBarOnly";
		const string iconSetType = "iconSetType";
		const string icons = "icons";
		const string iconIndex = "iconIndex";
		const string iconCriteries = "iconCriteria";
		const string showIconOnly = "showIconOnly";
		const string reverseIconOrder = "reverseIconOrder";
		const string isGreaterThanOrEqualTo = "isGreaterThanOrEqualTo";
		const string iconValueType = "iconValueType";
		const string iconValue = "iconValue";
		const string state = "state";

		/// <summary>
		/// Used only to log a color scale whose threshold count cannot be written, just before the
		/// exception is thrown.
		/// </summary>
		static readonly ILogger _logger = LogHelper.GetLogger<ConditionalFormatSerializer>();

		/// <summary>
		/// Produces an object of the form { "rules": [ ... ] } with one element per rule, in
		/// collection order; ReadRulesFromReader looks for exactly this "rules" property.
		/// </summary>
		internal void WriteRules(Worksheet3 context, JsonStreamWriter2 writer) {
			writer.StartObject();
			writer.WritePropertyName(arrayName);
			writer.StartArray();
			foreach (ConditionalFormatRule2 rule in context.Cells2.Rules) {
				WriteRule(context, rule, writer);
			}

			writer.EndArray();
			writer.EndProperty();
			writer.EndObject();
		}

		/// <summary>
		/// Writes one rule object: the optional "pivot" flag, then ranges, stopIfTrue, priority, an
		/// optional style, then the kind-specific fields. CreateRule reads "pivot" back into
		/// IsSuspended, so it is written only when the rule is suspended.
		/// </summary>
		internal static void WriteRule(Worksheet3 context, ConditionalFormatRule2 rule, JsonStreamWriter2 writer) {
			writer.StartObject();
			if (rule.IsSuspended) {
				writer.WriteProperty("pivot", true);
			}
			writer.WritePropertyName(ranges);
			writer.StartArray();
			foreach (CellRange4 range in rule.AppliesTo) {
				StyleWriter.WriteRangeRecord(range, writer);
			}
			writer.EndArray();
			writer.EndProperty();
			writer.WritePropertyName(stopIfTrue);
			writer.WriteValue(rule.StopIfTrue);
			writer.EndProperty();
			writer.WritePropertyName(priority);
			writer.WriteValue(rule.Priority);
			writer.EndProperty();
			// A negative DxfId means the rule has no style of its own. The font of the cell at the
			// first range's Row and Column is handed to WriteStyle as a reference font; with no
			// ranges the reference stays null.
			if (rule.DxfId >= 0) {
				writer.WritePropertyName("style");
				FontStyle2 reStyle = null;
				if (rule.AppliesTo.Count > 0) {
					reStyle = context.GetCellFormat(rule.AppliesTo[0].Row, rule.AppliesTo[0].Column).Font;
				}
				WriteStyle(context.Workbook2, rule.DxfId, writer, reStyle);
				writer.EndProperty();
			}
			// Rule kinds with no case here get no "ruleType" property, and CreateRule needs that
			// key to rebuild a rule.
			switch (rule.Type) {
			case ConditionalRuleType.AboveAverage:
				WriteAboveAverageProperty(rule as AboveAverageRule, writer);
				break;
			case ConditionalRuleType.BeginsWith:
			case ConditionalRuleType.ContainsText:
			case ConditionalRuleType.EndsWith:
			case ConditionalRuleType.NotContainsText:
				WriteTextProperty(rule as ExpressionRule, writer);
				break;
			case ConditionalRuleType.CellIs:
				WriteCellIsProperty(rule as CellValueRule, writer);
				break;
			case ConditionalRuleType.ColorScale:
				WriteColorScaleProperty(context.Workbook2, rule as ColorScaleRule, writer);
				break;
			case ConditionalRuleType.ContainsBlanks:
			case ConditionalRuleType.ContainsErrors:
			case ConditionalRuleType.Expression:
			case ConditionalRuleType.NotContainsBlanks:
			case ConditionalRuleType.NotContainsErrors:
				WriteConditionProperty(rule as BlankOrErrorRule, writer);
				break;
			case ConditionalRuleType.DataBar:
				WriteDataBarProperty(context.Workbook2, rule as DataBarRule2, writer);
				break;
			case ConditionalRuleType.DuplicateValues:
			case ConditionalRuleType.UniqueValues:
				WriteValuesProperty(rule as DuplicateValuesRule, writer);
				break;
			case ConditionalRuleType.IconSet:
				WriteIconSetProperty(rule as IconSetRule2, writer);
				break;
			case ConditionalRuleType.TimePeriod:
				WriteTimePeriodProperty(rule as DateOccurringRule, writer);
				break;
			case ConditionalRuleType.Top10:
				WriteTop10Property(context, rule as TopBottomRule, writer);
				break;
			case ConditionalRuleType.RowStateRule:
			case ConditionalRuleType.ColumnStateRule:
				// Row and column state rules are carried by the IconSetRule class, not
				// IconSetRule2.
				WriteSerFromFormatCondition(context, rule as IconSetRule, writer);
				break;
			}
			writer.EndObject();
		}
		/// <summary>
		/// Writes ruleType 1, the operator code and both operands. Each operand is the DisplayValue
		/// of the matching formula turned into an invariant-culture string; a missing formula
		/// becomes "". For example, a rule with one formula writes that formula's text as value1
		/// and "" as value2.
		/// </summary>
		static void WriteCellIsProperty(CellValueRule rule, JsonStreamWriter2 writer) {
			writer.WritePropertyName(ruleType);
			writer.WriteValue(1);
			writer.EndProperty();

			writer.WritePropertyName(opertor);
			WriteOperator(rule.Operator, writer);
			writer.EndProperty();

			writer.WritePropertyName(value1);

			string formula1 = "";
			if (rule.Formulas.Count > 0) {
				formula1 = Convert.ToString(rule.Formulas[0].DisplayValue, InvariantFormats.Instance);
			}
			writer.WriteValue(formula1);
			writer.EndProperty();

			writer.WritePropertyName(value2);
			string formula2 = "";
			if (rule.Formulas.Count > 1) {
				formula2 = Convert.ToString(rule.Formulas[1].DisplayValue, InvariantFormats.Instance);
			}
			writer.WriteValue(formula2);
			writer.EndProperty();
		}
		/// <summary>
		/// Encodes the operator as Equal 0, NotEqual 1, GreaterThan 2, GreaterThanOrEqual 3,
		/// LessThan 4, LessThanOrEqual 5, Between 6, NotBetween 7. ConvertToOperator reverses this
		/// table. An operator not listed writes no value after the property name.
		/// </summary>
		static void WriteOperator(CellIsOperator op, JsonStreamWriter2 writer) {
			switch (op) {
			case CellIsOperator.GreaterThan:
				writer.WriteValue(2);
				break;
			case CellIsOperator.GreaterThanOrEqual:
				writer.WriteValue(3);
				break;
			case CellIsOperator.LessThan:
				writer.WriteValue(4);
				break;
			case CellIsOperator.LessThanOrEqual:
				writer.WriteValue(5);
				break;
			case CellIsOperator.Between:
				writer.WriteValue(6);
				break;
			case CellIsOperator.NotBetween:
				writer.WriteValue(7);
				break;
			case CellIsOperator.Equal:
				writer.WriteValue(0);
				break;
			case CellIsOperator.NotEqual:
				writer.WriteValue(1);
				break;
			}
		}
		/// <summary>
		/// Looks up the style stored at index with Layout.GetColumnStyle, which is the same store
		/// that AddColumnStyle fills when rules are read. Only the parts whose bit is set in
		/// AppliedFlags are written: font and foreColor, fill, formatter, border and alignment.
		/// </summary>
		static void WriteStyle(WorkbookDocument context, int index, JsonStreamWriter2 writer, FontStyle2 reStyle = null) {
			writer.StartObject();
			CellFormat3 style = context.RenderContext.Layout.GetColumnStyle(index);
			if (style == null) {
				return;
			}

			// The font body goes through StyleWriter together with the reference font; the font
			// color is written on its own as "foreColor", and only when its Color flag is set.
			if ((style.AppliedFlags & StyleParts.Font) == StyleParts.Font && style.Font != null) {
				StyleWriter.WriteFontProperties(context.RenderContext.Layout, style.Font, writer, true
					, true, reStyle, false, false);
				if ((style.Font.Flags & FontParts.Color) == FontParts.Color) {
					StyleWriter.WriteColorProperty(
						context,
						"foreColor",
						style.Font.Color,
						writer,
						false,
						false,
						true);
				}
			}
			if ((style.AppliedFlags & StyleParts.Fill) == StyleParts.Fill && style.Fill != null) {
				if (style.Fill is PatternFillStyle) {
					PatternFillStyle fill = style.Fill as PatternFillStyle;
					if (fill != null && fill.IsEmpty) {
						// An explicit pattern type decides the output. None writes backColor as
						// null, Solid writes backColor as a plain color, and any other pattern
						// writes backColor as an object holding the pattern type, backgroundColor
						// and patternColor.
						if ((fill.Flags & FillParts.PatterType) == FillParts.PatterType) {
							if (fill.PatternType == FillPattern.None) {
								writer.WriteProperty("backColor", (string)null);
							}
							else if (fill.PatternType == FillPattern.Solid) {
								StyleWriter.WriteColorProperty(
									context,
									"backColor",
									fill.Background,
									writer,
									false,
									true,
									true);
							}
							else {
								writer.WritePropertyName("backColor");
								writer.StartObject();
								writer.WriteProperty("type", Convert.ToInt32(
									StyleWriter.ToPattern(fill.PatternType)));
								StyleWriter.WriteColorProperty(
									context,
									"backgroundColor",
									fill.Background,
									writer,
									false,
									true,
									false);
								StyleWriter.WriteColorProperty(
									context,
									"patternColor",
									fill.Foreground,
									writer,
									false,
									true,
									false);
								writer.EndObject();
							}
						}
						else if ((fill.Flags & FillParts.Background)
							== FillParts.Background) {
							StyleWriter.WriteColorProperty(
									context,
									"backColor",
									fill.Background,
									writer,
									false,
									true,
									true);
						}
						else if ((fill.Flags & FillParts.Foreground)
							== FillParts.Foreground) {
							StyleWriter.WriteColorProperty(
									context,
									"backColor",
									fill.Foreground,
									writer,
									false,
									true,
									true);
						}
					}
				}
				else if (style.Fill is GradientFillStyle) {
					// Gradient fills are passed whole to StyleWriter.WriteFill.
					StyleWriter.WriteFill(context, style.Fill, writer);
				}
			}
			// The number format goes out as "formatter" only when its flag is set and the code is
			// not null.
			if ((style.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode
				&& style.FormatCode != null) {
				writer.WriteProperty("formatter", style.FormatCode);
			}
			if ((style.AppliedFlags & StyleParts.Border) == StyleParts.Border
				&& style.Border != null) {
				StyleWriter.WriteBorderBlock(context, style.Border, writer);
			}
			if ((style.AppliedFlags & StyleParts.Alignment) == StyleParts.Alignment
				&& style.Alignment != null) {
				StyleWriter.WriteAlignment(style.Alignment, writer);
			}
			writer.EndObject();
		}
		/// <summary>
		/// Writes ruleType 2 for all four text rule kinds. The operator comes from rule.Priority
		/// and the search text from rule.PriorityIndex, the same members CreateContainsTextRule
		/// fills on read.
		/// </summary>
		static void WriteTextProperty(ExpressionRule rule, JsonStreamWriter2 writer) {
			writer.WritePropertyName(ruleType);
			writer.WriteValue(2);
			writer.EndProperty();

			writer.WritePropertyName(opertor);
			WriteTextOperator(rule.Priority, writer);
			writer.EndProperty();

			writer.WritePropertyName("text");
			writer.WriteValue(rule.PriorityIndex);
			writer.EndProperty();
		}
		/// <summary>
		/// ContainsText 0, NotContains 1, BeginsWith 2, EndsWith 3; ConvertToTextOperator reverses
		/// this table and turns unknown codes into ContainsText.
		/// </summary>
		static void WriteTextOperator(TextRuleOperator op, JsonStreamWriter2 writer) {
			switch (op) {
			case TextRuleOperator.ContainsText:
				writer.WriteValue(0);
				break;
			case TextRuleOperator.NotContains:
				writer.WriteValue(1);
				break;
			case TextRuleOperator.BeginsWith:
				writer.WriteValue(2);
				break;
			case TextRuleOperator.EndsWith:
				writer.WriteValue(3);
				break;
			}
		}
		/// <summary>
		/// ruleType 3 covers expression, blank and error rules. The formula's display text is
		/// written without its leading "=". On read, CreateExpressionRule adds the "=" back and
		/// always sets the Expression type.
		/// </summary>
		static void WriteConditionProperty(BlankOrErrorRule rule, JsonStreamWriter2 writer) {
			writer.WritePropertyName(ruleType);
			writer.WriteValue(3);
			writer.EndProperty();
			writer.WritePropertyName("formula");
			// For example, a display text of "=ISBLANK(A1)" is written as "ISBLANK(A1)".
			string a = ResolveFormula(rule.PriorityIndex.GetDisplayText(FormulaFormat.General, null, null));
			writer.WriteValue(a);
			writer.EndProperty();
		}
		/// <summary>
		/// ruleType 4 with the period code under "type"; CreateTimePeriodRule reverses it through
		/// ApplyTimePeriodType.
		/// </summary>
		static void WriteTimePeriodProperty(DateOccurringRule rule, JsonStreamWriter2 writer) {
			writer.WritePropertyName(ruleType);
			writer.WriteValue(4);
			writer.EndProperty();

			writer.WritePropertyName(type);
			WriteTimePeriod(rule.PriorityIndex, writer);
			writer.EndProperty();
		}
		/// <summary>
		/// The codes do not follow enum order, for example Tomorrow 2, Last7Days 3 and ThisMonth 4,
		/// so this table and ApplyTimePeriodType have to be edited together. A period not listed
		/// writes no value.
		/// </summary>
		static void WriteTimePeriod(DateRangeType p, JsonStreamWriter2 writer) {
			switch (p) {
			case DateRangeType.Today:
				writer.WriteValue(0);
				break;
			case DateRangeType.Yesterday:
				writer.WriteValue(1);
				break;
			case DateRangeType.Last7Days:
				writer.WriteValue(3);
				break;
			case DateRangeType.ThisWeek:
				writer.WriteValue(7);
				break;
			case DateRangeType.LastWeek:
				writer.WriteValue(8);
				break;
			case DateRangeType.LastMonth:
				writer.WriteValue(5);
				break;
			case DateRangeType.Tomorrow:
				writer.WriteValue(2);
				break;
			case DateRangeType.NextWeek:
				writer.WriteValue(9);
				break;
			case DateRangeType.NextMonth:
				writer.WriteValue(6);
				break;
			case DateRangeType.ThisMonth:
				writer.WriteValue(4);
				break;
			case DateRangeType.NextQuarter:
				writer.WriteValue(10);
				break;
			case DateRangeType.ThisQuarter:
				writer.WriteValue(11);
				break;
			case DateRangeType.LastQuarter:
				writer.WriteValue(12);
				break;
			case DateRangeType.NextYear:
				writer.WriteValue(13);
				break;
			case DateRangeType.ThisYear:
				writer.WriteValue(14);
				break;
			case DateRangeType.LastYear:
				writer.WriteValue(15);
				break;
			}
		}
		/// <summary>
		/// Writes ruleType 5, with "type" 1 when rule.Priority is true and 0 otherwise.
		/// ConverttoConditionalCellTop10 reads type 1 back as Priority true.
		/// </summary>
		static void WriteTop10Property(Worksheet3 context, TopBottomRule rule, JsonStreamWriter2 writer) {
			writer.WritePropertyName(ruleType);
			writer.WriteValue(5);
			writer.EndProperty();

			writer.WritePropertyName(type);
			writer.WriteValue(rule.Priority ? 1 : 0);
			writer.EndProperty();

			// When rule.Bounds is true the rank is computed against the sheet by ComputeRank;
			// otherwise the stored PriorityIndex is written. The reader stores "rank" back into
			// PriorityIndex.
			int topRank = rule.Bounds ? rule.ComputeRank(context) : rule.PriorityIndex;
			writer.WritePropertyName(rank);
			writer.WriteValue(topRank);
			writer.EndProperty();
		}
		/// <summary>
		/// No extra fields: the kind alone is the code, 7 when rule.Priority is true and 6 when it
		/// is false. CreateDuplicateValuesRule treats 7 as duplicate values and 6 as unique values.
		/// </summary>
		static void WriteValuesProperty(DuplicateValuesRule rule, JsonStreamWriter2 writer) {
			writer.WritePropertyName(ruleType);
			writer.WriteValue(rule.Priority ? 7 : 6);
			writer.EndProperty();
		}
		/// <summary>
		/// Packs Priority, PriorityIndex and Bounds into one "type" code from 0 to 9. With Bounds 0
		/// all four flag pairs have codes 0 to 3. Bounds 1 to 3 are coded only when PriorityIndex
		/// is false, as 2 + 2 × Bounds, plus 1 when Priority is false. For example, Priority false
		/// and Bounds 2 gives 7. Any other combination writes no value.
		/// </summary>
		static void WriteAboveAverageProperty(AboveAverageRule rule, JsonStreamWriter2 Writer) {
			Writer.WritePropertyName(ruleType);
			Writer.WriteValue(8);
			Writer.EndProperty();

			Writer.WritePropertyName(type);
			if (rule.Priority && !rule.PriorityIndex && rule.Bounds == 0) {
				Writer.WriteValue(0);
			}
			else if (!rule.Priority && !rule.PriorityIndex && rule.Bounds == 0) {
				Writer.WriteValue(1);
			}
			else if (rule.Priority && rule.PriorityIndex && rule.Bounds == 0) {
				Writer.WriteValue(2);
			}
			else if (!rule.Priority && rule.PriorityIndex && rule.Bounds == 0) {
				Writer.WriteValue(3);
			}
			else if (rule.Priority && !rule.PriorityIndex && rule.Bounds == 1) {
				Writer.WriteValue(4);
			}
			else if (!rule.Priority && !rule.PriorityIndex && rule.Bounds == 1) {
				Writer.WriteValue(5);
			}
			else if (rule.Priority && !rule.PriorityIndex && rule.Bounds == 2) {
				Writer.WriteValue(6);
			}
			else if (!rule.Priority && !rule.PriorityIndex && rule.Bounds == 2) {
				Writer.WriteValue(7);
			}
			else if (rule.Priority && !rule.PriorityIndex && rule.Bounds == 3) {
				Writer.WriteValue(8);
			}
			else if (!rule.Priority && !rule.PriorityIndex && rule.Bounds == 3) {
				Writer.WriteValue(9);
			}
			Writer.EndProperty();
		}
		/// <summary>
		/// Two thresholds give ruleType 10 and three give 11. Any other count is logged and raised
		/// as ArgumentException, after the "ruleType" name has been written but before any value.
		/// </summary>
		static void WriteColorScaleProperty(WorkbookDocument context, ColorScaleRule rule, JsonStreamWriter2 writer) {
			writer.WritePropertyName(ruleType);
			if (rule.Thresholds.Count == 2) {
				writer.WriteValue(10);
			}
			else if (rule.Thresholds.Count == 3) {
				writer.WriteValue(11);
			}
			else {
				string message = ResourceStrings.ExceptionJsonWrongColorScaleCount2 + rule.Thresholds.Count.ToString();
				_logger.LogError(message);
				throw new ArgumentException(message);
			}
			writer.EndProperty();

			writer.WritePropertyName(minType);
			WriteCondValueType(rule.Thresholds[0].kind, writer);
			writer.EndProperty();

			writer.WritePropertyName(minValue);
			// A null threshold value stays JSON null; other values are written as
			// invariant-culture strings, so a number such as 0.5 becomes "0.5".
			writer.WriteValue(rule.Thresholds[0].Value == null
				? null
				: Convert.ToString(rule.Thresholds[0].Value, InvariantFormats.Instance));
			writer.EndProperty();

			StyleWriter.WriteColorProperty(context, "minColor",
				rule.Colors[0], writer, false, true, true);

			// Index of the last threshold, 1 for a two-color scale and 2 for a three-color scale.
			// The max type, value and color all use it, and the mid entries use index 1.
			int cnt = rule.Thresholds.Count - 1;
			writer.WritePropertyName(maxType);
			WriteCondValueType(rule.Thresholds[cnt].kind, writer);
			writer.EndProperty();

			writer.WritePropertyName(maxValue);
			writer.WriteValue(rule.Thresholds[cnt].Value == null
				? null
				: Convert.ToString(rule.Thresholds[cnt].Value, InvariantFormats.Instance));
			writer.EndProperty();

			StyleWriter.WriteColorProperty(context, "maxColor",
				rule.Colors[cnt], writer, false, true, true);

			if (rule.Thresholds.Count == 3) {

				writer.WritePropertyName(midType);
				WriteCondValueType(rule.Thresholds[1].kind, writer);
				writer.EndProperty();

				writer.WritePropertyName(midValue);
				writer.WriteValue(rule.Thresholds[1].Value == null
					? null
					: Convert.ToString(rule.Thresholds[1].Value, InvariantFormats.Instance));
				writer.EndProperty();

				StyleWriter.WriteColorProperty(context, "midColor",
					rule.Colors[1], writer, false, true, true);
			}
		}
		/// <summary>
		/// Threshold kinds as written for color scales and data bars: None −1, Num 0, Min 1, Max 2,
		/// Percent 3, Percentile 4, AutoMin 5, Formula 6, AutoMax 7. ConvertToCondValueType
		/// reverses this table.
		/// </summary>
		static void WriteCondValueType(ColorScaleValueType valueType, JsonStreamWriter2 writer) {
			switch (valueType) {
			case ColorScaleValueType.None:
				writer.WriteValue(-1);
				break;
			case ColorScaleValueType.Min:
				writer.WriteValue(1);
				break;
			case ColorScaleValueType.Max:
				writer.WriteValue(2);
				break;
			case ColorScaleValueType.Num:
				writer.WriteValue(0);
				break;
			case ColorScaleValueType.Percent:
				writer.WriteValue(3);
				break;
			case ColorScaleValueType.Formula:
				writer.WriteValue(6);
				break;
			case ColorScaleValueType.Percentile:
				writer.WriteValue(4);
				break;
			case ColorScaleValueType.AutoMin:
				writer.WriteValue(5);
				break;
			case ColorScaleValueType.AutoMax:
				writer.WriteValue(7);
				break;
			}
		}
		/// <summary>
		/// Writes ruleType 12, with the min and max thresholds taken from indexes 0 and 1. Several
		/// fields are written only when they differ from what ConvertToConditionalDataBar assumes
		/// when a key is absent.
		/// </summary>
		static void WriteDataBarProperty(WorkbookDocument context, DataBarRule2 rule, JsonStreamWriter2 writer) {
			writer.WritePropertyName(ruleType);
			writer.WriteValue(12);
			writer.EndProperty();

			writer.WritePropertyName(minType);
			WriteCondValueType(rule.Thresholds[0].kind, writer);
			writer.EndProperty();

			writer.WritePropertyName(minValue);
			writer.WriteValue(rule.Thresholds[0].Value == null
				? null
				: Convert.ToString(rule.Thresholds[0].Value, InvariantFormats.Instance));
			writer.EndProperty();

			writer.WritePropertyName(maxType);
			WriteCondValueType(rule.Thresholds[1].kind, writer);
			writer.EndProperty();

			writer.WritePropertyName(maxValue);
			writer.WriteValue(rule.Thresholds[1].Value == null
				? null
				: Convert.ToString(rule.Thresholds[1].Value, InvariantFormats.Instance));
			writer.EndProperty();

			// The reader defaults UseAutoRange to true, so "gradient" is written only when
			// UseAutoRange is false, and its value is then always false.
			if (!rule.UseAutoRange) {

				writer.WritePropertyName(gradient);
				writer.WriteValue(rule.UseAutoRange);
				writer.EndProperty();
			}

			StyleWriter.WriteColorProperty(context, "color",
				rule.BarFill, writer, true, false, true);

			// Border output appears only for SolidFill true. "showBorder" is then always true, and
			// the border color goes with it.
			if (rule.SolidFill) {
				writer.WritePropertyName(showBorder);
				writer.WriteValue(rule.SolidFill);
				writer.EndProperty();

				StyleWriter.WriteColorProperty(context, "borderColor",
					rule.BorderColor, writer, true, false, true);
			}

			// Context and LeftToRight share code 0. The reader turns 0 into Context, so a
			// LeftToRight bar reads back as Context.
			writer.WritePropertyName(dataBarDirection);
			switch (rule.Direction) {
			case TextDirection2.Context:
			case TextDirection2.LeftToRight:
				writer.WriteValue(0);
				break;
			case TextDirection2.RightToLeft:
				writer.WriteValue(1);
				break;
			}
			writer.EndProperty();

			// When UseNegativeFill is true, only "useNegativeFillColor": false is written.
			// Otherwise only the negative fill color is written, and the reader sets
			// UseNegativeFill to false when it sees that color. The reader negates
			// "useNegativeFillColor", so both forms read back as the same flag.
			if (rule.UseNegativeFill) {
				writer.WritePropertyName(useNegative);
				writer.WriteValue(!rule.UseNegativeFill);
				writer.EndProperty();
			}
			else {
				StyleWriter.WriteColorProperty(context, "negativeFillColor",
									rule.NegativeFill, writer, true, false, true);
			}

			// The border pair is written only when UseBaseBorder is false:
			// "useNegativeBorderColor" is then true, and the reader negates it back to false.
			if (!rule.UseBaseBorder) {
				writer.WritePropertyName(useNegativeBorderColor);
				writer.WriteValue(!rule.UseBaseBorder);
				writer.EndProperty();

				StyleWriter.WriteColorProperty(context, "negativeBorderColor",
				rule.NegativeBorderColor, writer, true, false, true);
			}

			// Automatic 0, Middle 1, None 2, the same codes the reader's axisPosition switch
			// expects; the axis color is left out when there is no axis.
			writer.WritePropertyName(axisPosition);
			switch (rule.AxisPosition) {
			case AutoOrNoneMode.Automatic:
				writer.WriteValue(0);
				break;

			case AutoOrNoneMode.None:
				writer.WriteValue(2);
				break;

			case AutoOrNoneMode.Middle:
				writer.WriteValue(1);
				break;
			}
			writer.EndProperty();

			if (rule.AxisPosition != AutoOrNoneMode.None) {
				StyleWriter.WriteColorProperty(context, "axisColor",
				rule.AxisColor, writer, true, false, true);
			}

			// "showBarOnly" is written, as true, only when HideValues is false. The reader sets
			// HideValues to the negation, and when the key is absent HideValues keeps whatever the
			// constructor gives it.
			if (!rule.HideValues) {
				writer.WritePropertyName(showBarOnly);
				writer.WriteValue(!rule.HideValues);
				writer.EndProperty();
			}
		}
		/// <summary>
		/// Writes ruleType 13. A built-in set writes its code from PriorityIndex under
		/// "iconSetType"; a custom set instead writes one object per icon state under "icons".
		/// </summary>
		static void WriteIconSetProperty(IconSetRule2 rule, JsonStreamWriter2 writer) {
			writer.WritePropertyName(ruleType);
			writer.WriteValue(13);
			writer.EndProperty();
			if (!rule.IsCustom) {
				writer.WritePropertyName(iconSetType);
				WriteIconSet(rule.PriorityIndex, writer);
				writer.EndProperty();
			}
			else if (rule.IsCustom) {
				writer.WritePropertyName(icons);
				writer.StartArray();
				foreach (IconSetSelection con in rule.IconStates) {
					WriteCustomStyleIconSet(con, writer);
				}
				writer.EndArray();
				writer.EndProperty();
			}

			// The first threshold is skipped, so an N-threshold rule writes N−1 criteria; for
			// example, three thresholds give two objects. CreateCondFormatIConSetConditions adds a
			// first threshold back when it builds the list from empty.
			writer.WritePropertyName(iconCriteries);
			writer.StartArray();
			int i = 0;
			foreach (ConditionalValue crt in rule.Thresholds) {
				i++;
				if (i != 1) {
					WriteCondFormatIconCondition(crt, writer);
				}
			}
			writer.EndArray();
			writer.EndProperty();

			// As with data bars, "showIconOnly" appears only as true when HideValues is false, and
			// the reader negates it back; "reverseIconOrder" appears only when true.
			if (!rule.HideValues) {
				writer.WritePropertyName(showIconOnly);
				writer.WriteValue(!rule.HideValues);
				writer.EndProperty();
			}

			if (rule.ReverseOrder) {
				writer.WritePropertyName(reverseIconOrder);
				writer.WriteValue(rule.ReverseOrder);
				writer.EndProperty();
			}
		}
		/// <summary>
		/// Writes ruleType 14 for a row state rule and 15 for a column state rule, followed by the
		/// integer value of rule.Priority as "state". CreateStateRule parses that value back into a
		/// CellStateFlags.
		/// </summary>
		static void WriteSerFromFormatCondition(Worksheet3 context, IconSetRule rule
			, JsonStreamWriter2 writer) {
			writer.WritePropertyName(ruleType);
			if (rule.Type == ConditionalRuleType.RowStateRule) {
				writer.WriteValue(14);
			}
			else {
				writer.WriteValue(15);
			}
			writer.WritePropertyName(state);
			writer.WriteValue((int)rule.Priority);
			writer.EndProperty();
			// A state rule either has a single style, written by WriteRule when DxfId is 0 or
			// more, or a list of style indexes in PriorityIndex, written here as an array. The
			// i-th style takes its reference font from the cell at the i-th range's Row and
			// Column.
			if (rule.DxfId < 0 && rule.PriorityIndex.Count > 0) {
				writer.WritePropertyName("style");
				writer.StartArray();
				for (int i = 0; i < rule.PriorityIndex.Count; i++) {
					FontStyle2 reStyle = null;
					int styleIndex = rule.PriorityIndex[i];
					if (rule.AppliesTo.Count > 0) {
						reStyle = context.GetCellFormat(rule.AppliesTo[i].Row, rule.AppliesTo[i].Column).Font;
					}
					WriteStyle(context.Workbook2, styleIndex, writer, reStyle);
				}
				writer.EndArray();
				writer.EndProperty();
			}
		}

		/// <summary>
		/// One custom icon is written as its set code plus the position of the icon inside that
		/// set; ConvertToIcons reads both back.
		/// </summary>
		static void WriteCustomStyleIconSet(IconSetSelection iSet, JsonStreamWriter2 writer) {
			writer.StartObject();
			writer.WritePropertyName(iconSetType);
			WriteIconSet(iSet.IconSet, writer);
			writer.EndProperty();
			writer.WritePropertyName(iconIndex);
			writer.WriteValue(iSet.IconIndex);
			writer.EndProperty();
			writer.EndObject();
		}
		/// <summary>
		/// Set codes in this table are not in enum order (Icon3Triangles 2, Icon3Stars 3,
		/// Icon3Flags 4). The read side repeats the inverse table in ConvertToConditionalIconSet
		/// and ConvertToIcons, so all three must stay aligned.
		/// </summary>
		static void WriteIconSet(IconSetType2 iType, JsonStreamWriter2 writer) {
			switch (iType) {
			case IconSetType2.Icon3Arrows:
				writer.WriteValue(0);
				break;
			case IconSetType2.Icon3ArrowsGray:
				writer.WriteValue(1);
				break;
			case IconSetType2.Icon3Flags:
				writer.WriteValue(4);
				break;
			case IconSetType2.Icon3TrafficLights1:
				writer.WriteValue(5);
				break;
			case IconSetType2.Icon3TrafficLights2:
				writer.WriteValue(6);
				break;
			case IconSetType2.Icon3Signs:
				writer.WriteValue(7);
				break;
			case IconSetType2.Icon3Symbols:
				writer.WriteValue(8);
				break;
			case IconSetType2.Icon3Symbols2:
				writer.WriteValue(9);
				break;
			case IconSetType2.Icon4Arrows:
				writer.WriteValue(10);
				break;
			case IconSetType2.Icon4ArrowsGray:
				writer.WriteValue(11);
				break;
			case IconSetType2.Icon4RedToBlack:
				writer.WriteValue(12);
				break;
			case IconSetType2.Icon4Rating:
				writer.WriteValue(13);
				break;
			case IconSetType2.Icon4TrafficLights:
				writer.WriteValue(14);
				break;
			case IconSetType2.Icon5Arrows:
				writer.WriteValue(15);
				break;
			case IconSetType2.Icon5ArrowsGray:
				writer.WriteValue(16);
				break;
			case IconSetType2.Icon5Rating:
				writer.WriteValue(17);
				break;
			case IconSetType2.Icon5Quarters:
				writer.WriteValue(18);
				break;
			case IconSetType2.Icon3Stars:
				writer.WriteValue(3);
				break;
			case IconSetType2.Icon3Triangles:
				writer.WriteValue(2);
				break;
			case IconSetType2.Icon5Boxes:
				writer.WriteValue(19);
				break;
			case IconSetType2.IconNoIcons:
				writer.WriteValue(20);
				break;
			}
		}
		/// <summary>
		/// Writes one icon criterion. A string beginning with "=" is written as formula text. A
		/// value the converter turns into a number is written as a number. Anything else is written
		/// through "as string", which is null for non-string values.
		/// </summary>
		static void WriteCondFormatIconCondition(ConditionalValue iSetCond, JsonStreamWriter2 writer) {
			writer.StartObject();
			writer.WritePropertyName(isGreaterThanOrEqualTo);
			writer.WriteValue(iSetCond.isInclusive);
			writer.EndProperty();
			writer.WritePropertyName(iconValueType);
			WriteIconSetValueType(iSetCond.kind, writer);
			writer.EndProperty();
			writer.WritePropertyName(iconValue);
			object aa = iSetCond.Value;
			if (aa is string strValue && strValue.StartsWith("=", StringComparison.Ordinal)) {
				writer.WriteString(aa as string);
			}
			else {
				double? val = ValueConverter.ToNullableDouble(aa, InvariantFormats.e);
				if (val.HasValue) {
					writer.WriteValue(val.Value);
				}
				else {
					writer.WriteString(aa as string);
				}
			}
			writer.EndProperty();
			writer.EndObject();
		}
		/// <summary>
		/// Icon criteria use their own codes, different from WriteCondValueType: Num 1, Percent 4,
		/// Percentile 5, Formula 7. Other kinds write no value. CreateCondFormatIConSetConditions
		/// reads the same four codes.
		/// </summary>
		static void WriteIconSetValueType(ColorScaleValueType cType, JsonStreamWriter2 writer) {
			switch (cType) {
			case ColorScaleValueType.Num:
				writer.WriteValue(1);
				break;
			case ColorScaleValueType.Percent:
				writer.WriteValue(4);
				break;
			case ColorScaleValueType.Formula:
				writer.WriteValue(7);
				break;
			case ColorScaleValueType.Percentile:
				writer.WriteValue(5);
				break;
			}
		}
		/// <summary>
		/// Strips one leading "=": "=A1&gt;0" becomes "A1&gt;0", a lone "=" becomes empty, and
		/// null, empty or text without "=" is returned unchanged.
		/// </summary>
		static string ResolveFormula(string formula) {
			if (string.IsNullOrEmpty(formula)) {
				return formula;
			}
			if (formula == "=") {
				return string.Empty;
			}
			if (formula.Length > 1) {
				formula = formula[0] == '=' ? formula.Substring(1) : formula;
			}
			return formula;
		}

		/// <summary>
		/// Wraps the JSON text in a UTF-8 stream and reads it as a full rules object. With isArray
		/// false, the parsed rules are also added to the sheet.
		/// </summary>
		internal List<ConditionalFormatRule2> ReadRules(Worksheet3 context, string resource) {
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(resource))) {
				Newtonsoft.Json.JsonTextReader Jreader = new Newtonsoft.Json.JsonTextReader(new StreamReader(stream));
				return ReadRulesFromReader(context, Jreader, false);
			}

		}

		/// <summary>
		/// Reads one rule object, the shape WriteRule produces, into a dictionary and builds it
		/// with CreateRule. The result is returned without being added to the sheet.
		/// </summary>
		internal ConditionalFormatRule2 ReadRule(Worksheet3 context, string resource) {
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(resource))) {
				Newtonsoft.Json.JsonTextReader Jreader = new Newtonsoft.Json.JsonTextReader(new StreamReader(stream));
				// The depth is 0 before the first Read, which matches the root object's EndObject,
				// so the loop ends when the root object closes.
				var startdepth = Jreader.Depth;
				var obj = new Dictionary<string, object>();
				while (Jreader.Read()) {
					if (Jreader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startdepth == Jreader.Depth) {
						break;
					}
					ReadProperty(obj, Jreader);
				}
				return CreateRule(context, obj, Jreader);
			}
		}

		/// <summary>
		/// Reads from the reader's current position until the object that started at that depth
		/// closes. Rules found under "rules" are collected with their priority. With isArray false
		/// they are sorted and added to the sheet; with isArray true the method returns at that
		/// closing point and skips that step.
		/// </summary>
		internal List<ConditionalFormatRule2> ReadRulesFromReader(Worksheet3 context, Newtonsoft.Json.JsonTextReader Jreader, bool isArray) {
			var startdepth = Jreader.Depth;
			var obj = new Dictionary<string, object>();
			var objList = new List<Tuple<int, ConditionalFormatRule2>>();
			var riList = new List<ConditionalFormatRule2>();

			while (Jreader.Read()) {
				if (Jreader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startdepth == Jreader.Depth) {
					if (isArray) {
						return riList;
					}
					else {
						// Orders rules by ascending priority before they are added to the sheet,
						// so priorities 3, 1, 2 are added as 1, 2, 3. List.Sort is not stable, so
						// rules with equal priority may change order.
						objList.Sort((a, b) => a.Item1 - b.Item1);
						foreach (var item in objList) {
							riList.Add(item.Item2);
							context.Cells2.Rules.Add(item.Item2);
						}
						break;
					}

				}

				if (Jreader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && Jreader.Value as string == arrayName) {
					var startlevel = Jreader.Depth;
					while (Jreader.Read()) {
						if (Jreader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startlevel == Jreader.Depth) {
							break;
						}
						if (Jreader.TokenType == Newtonsoft.Json.JsonToken.StartObject) {
							var startArray = Jreader.Depth;
							// The same dictionary is reused for every rule and cleared first;
							// CreateRule copies what it needs right away.
							obj.Clear();
							while (Jreader.Read()) {
								if (Jreader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startArray == Jreader.Depth) {
									break;
								}
								ReadProperty(obj, Jreader);
							}
							var item = CreateRule(context, obj, Jreader);
							// Rules that CreateRule cannot build (null) are dropped. A rule
							// without "priority" is sorted as priority 1.
							if (item != null && obj != null) {
								if (!obj.TryGetValue(priority, out var priorityValue)) {
									priorityValue = 1;
								}
								objList.Add(new Tuple<int, ConditionalFormatRule2>(Convert.ToInt32(priorityValue), item));
							}

						}
					}
				}
			}
			return riList;
		}
		/// <summary>
		/// Handles one property token: arrays become a list holding only their object elements,
		/// each as a dictionary; objects become a dictionary; anything else is stored as the raw
		/// token value. Scalar array items are ignored. A repeated property name makes
		/// Dictionary.Add throw.
		/// </summary>
		internal static void ReadProperty(Dictionary<string, object> dic, Newtonsoft.Json.JsonTextReader reader) {

			if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName) {
				string propertyname = reader.Value as string;
				reader.Read();
				if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
					List<object> propValues = new List<object>();
					var startdepth = reader.Depth;
					while (reader.Read()) {
						if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startdepth == reader.Depth) {
							break;
						}
						if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) {
							Dictionary<string, object> propValue = new Dictionary<string, object>();
							StyleWriter.ReadObjectProperties(propValue, reader);
							propValues.Add(propValue);
						}
					}
					dic.Add(propertyname, propValues);
				}
				else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) {
					Dictionary<string, object> propValue = new Dictionary<string, object>();
					StyleWriter.ReadObjectProperties(propValue, reader);
					dic.Add(propertyname, propValue);
				}
				else {
					dic.Add(propertyname, reader.Value);
				}
			}
		}
		/// <summary>
		/// Chooses the builder by the required "ruleType" code; a missing key throws from the
		/// indexer. Code 9 and unknown codes return null, which ReadRulesFromReader drops. "pivot"
		/// is applied after the builder, for any kind.
		/// </summary>
		internal static ConditionalFormatRule2 CreateRule(Worksheet3 context, Dictionary<string, object> dictionary, Newtonsoft.Json.JsonTextReader Jreader) {
			ConditionalFormatRule2 rule = null;
			switch (Convert.ToInt32(dictionary[ruleType])) {
			case 1:
				rule = ConvertToConditionalCellIs(context, dictionary);
				break;
			case 2:
				rule = CreateContainsTextRule(context, dictionary);
				break;
			case 3:
				rule = CreateExpressionRule(context, dictionary);
				break;
			case 4:
				rule = CreateTimePeriodRule(context, dictionary);
				break;
			case 5:
				rule = ConverttoConditionalCellTop10(context, dictionary);
				break;
			case 6:
				rule = CreateDuplicateValuesRule(context, dictionary, false);
				break;
			case 7:
				rule = CreateDuplicateValuesRule(context, dictionary, true);
				break;
			case 8:
				rule = ConvertToConditionalCellAverage(context, dictionary);
				break;
			case 10:
				rule = ConvertToConditionalCellColorScale(context, dictionary, ColorScaleType.TwoColorScale);
				break;
			case 11:
				rule = ConvertToConditionalCellColorScale(context, dictionary, ColorScaleType.ThreeColorScale);
				break;
			case 12:
				rule = ConvertToConditionalDataBar(context, dictionary);
				break;
			case 13:
				rule = ConvertToConditionalIconSet(context, dictionary);
				break;
			case 14:
			case 15:
				rule = CreateStateRule(context, dictionary);
				break;
			}

			if (rule != null && dictionary.ContainsKey("pivot")) {
				rule.IsSuspended = Convert.ToBoolean(dictionary["pivot"]);
			}
			return rule;
		}
		/// <summary>
		/// Builds an above-average rule. As in the other builders, a "style" object is turned into
		/// a new CellFormat3, trimmed by ClearUnusedFontFlags and registered with AddColumnStyle.
		/// The returned index becomes DxfId, which WriteStyle uses to find it again.
		/// </summary>
		static ConditionalFormatRule2 ConvertToConditionalCellAverage(Worksheet3 context,
			Dictionary<string, object> dictioanry) {
			var rule = new AboveAverageRule();
			rule.Type = ConditionalRuleType.AboveAverage;
			foreach (KeyValuePair<string, object> pair in dictioanry) {
				switch (pair.Key) {
				case "ranges":
					rule.AppliesTo = ConvertToRanges(pair.Value as List<object>);
					break;
				case "style":
					var format = new CellFormat3();
					SheetSerializer2.ApplyCellStyle(context, format, pair.Value as Dictionary<string, object>, default(CellRange4));
					ClearUnusedFontFlags(format);
					rule.DxfId = context.Workbook2.RenderContext.Layout.AddColumnStyle(format);
					break;
				case "stopIfTrue":
					rule.StopIfTrue = Convert.ToBoolean(pair.Value);
					break;
				case "priority":
					((ConditionalFormatRule2)rule).PriorityIndex = Convert.ToInt32(pair.Value);
					break;
				case "type":
					// The single "type" code is split back into Priority, PriorityIndex and
					// Bounds.
					ConvertToAboveAverageOptions(rule, Convert.ToInt32(pair.Value));
					break;
				}
			}
			return rule;
		}
		/// <summary>
		/// Builds a top/bottom rule; "type" 1 means Priority true, and "rank" fills PriorityIndex.
		/// </summary>
		static ConditionalFormatRule2 ConverttoConditionalCellTop10(Worksheet3 context,
			Dictionary<string, object> dictioanry) {

			if (dictioanry == null) {
				return null;
			}
			var rule = new TopBottomRule();
			rule.Type = ConditionalRuleType.Top10;

			foreach (KeyValuePair<string, object> pair in dictioanry) {
				switch (pair.Key) {
				case "ranges":
					rule.AppliesTo = ConvertToRanges(pair.Value as List<object>);
					break;
				case "style":
					var format = new CellFormat3();
					SheetSerializer2.ApplyCellStyle(context, format, pair.Value as Dictionary<string, object>, default(CellRange4));
					ClearUnusedFontFlags(format);
					rule.DxfId = context.Workbook2.RenderContext.Layout.AddColumnStyle(format);
					break;
				case "rank":
					rule.PriorityIndex = Convert.ToInt32(pair.Value);
					break;
				case "stopIfTrue":
					rule.StopIfTrue = Convert.ToBoolean(pair.Value);
					break;
				case "type":
					rule.Priority = Convert.ToInt32(pair.Value) == 1;
					break;
				case "priority":
					((ConditionalFormatRule2)rule).PriorityIndex = Convert.ToInt32(pair.Value);
					break;
				}
			}
			return rule;
		}
		/// <summary>
		/// Threshold kinds are set before the property loop, so the value cases can see the final
		/// kind whatever order the keys come in. In a three-color scale the mid entry sits at Count
		/// − 2 and the max at Count − 1.
		/// </summary>
		static ConditionalFormatRule2 ConvertToConditionalCellColorScale(Worksheet3 context, Dictionary<string, object> dictioanry,
			ColorScaleType cType) {

			if (dictioanry == null) {
				return null;
			}
			var rule = new ColorScaleRule(cType);
			rule.Type = ConditionalRuleType.ColorScale;
			object obj = null;
			if (dictioanry.TryGetValue(minType, out obj)) {
				ConvertToCondValueType(rule.Thresholds[0], Convert.ToInt32(obj));
			}
			if (cType == ColorScaleType.ThreeColorScale) {
				if (dictioanry.TryGetValue(midType, out obj)) {
					ConvertToCondValueType(rule.Thresholds[rule.Thresholds.Count - 2],
						Convert.ToInt32(obj));
				}
			}
			if (dictioanry.TryGetValue(maxType, out obj)) {
				ConvertToCondValueType(rule.Thresholds[rule.Thresholds.Count - 1],
					Convert.ToInt32(obj));
			}
			foreach (KeyValuePair<string, object> pair in dictioanry) {
				switch (pair.Key) {
				case "ranges":
					rule.AppliesTo = ConvertToRanges(pair.Value as List<object>);
					break;
				case "stopIfTrue":
					rule.StopIfTrue = Convert.ToBoolean(pair.Value);
					break;
				case "priority":
					rule.PriorityIndex = Convert.ToInt32(pair.Value);
					break;
				case "minValue":
					// Min or AutoMin kinds take no value, so any "minValue" is ignored. A null or
					// blank value becomes 0, and anything else is stored as it came from JSON.
					if (rule.Thresholds[0].kind == ColorScaleValueType.Min
						|| rule.Thresholds[0].kind == ColorScaleValueType.AutoMin) {
						continue;
					}
					if (pair.Value == null || string.IsNullOrWhiteSpace(pair.Value.ToString())) {
						rule.Thresholds[0].Value = 0;
					}
					else
						rule.Thresholds[0].Value = pair.Value;
					break;
				case "minColor":
					rule.Colors[0] = StyleWriter.ParseColorInfo(pair.Value as string);
					break;
				case "maxValue":
					if (rule.Thresholds[rule.Thresholds.Count - 1].kind == ColorScaleValueType.Max
						|| rule.Thresholds[rule.Thresholds.Count - 1].kind == ColorScaleValueType.AutoMax) {
						continue;
					}
					if (pair.Value == null || string.IsNullOrWhiteSpace(pair.Value.ToString())) {
						rule.Thresholds[rule.Thresholds.Count - 1].Value = 0;
					}
					else
						rule.Thresholds[rule.Thresholds.Count - 1].Value = pair.Value;
					break;
				case "maxColor":
					rule.Colors[rule.Thresholds.Count - 1]
						= StyleWriter.ParseColorInfo(pair.Value as string);
					break;
				// Unlike min and max, the mid value is stored as given, null included, and it is
				// ignored for two-color scales.
				case "midValue":
					if (cType != ColorScaleType.ThreeColorScale) {
						continue;
					}
					rule.Thresholds[rule.Thresholds.Count - 2].Value = pair.Value;
					break;
				case "midColor":
					if (cType == ColorScaleType.ThreeColorScale) {
						rule.Colors[rule.Thresholds.Count - 2]
							= StyleWriter.ParseColorInfo(pair.Value as string);
					}
					break;
				}
			}
			return rule;
		}
		/// <summary>
		/// Starts with UseAutoRange true, so a missing "gradient" key keeps the automatic range,
		/// which matches the writer's choice to omit it.
		/// </summary>
		static ConditionalFormatRule2 ConvertToConditionalDataBar(Worksheet3 context, Dictionary<string, object> dictionary) {

			var rule = new DataBarRule2(true);
			rule.UseAutoRange = true;
			rule.Type = ConditionalRuleType.DataBar;

			foreach (var pair in dictionary) {
				switch (pair.Key) {
				case "ranges":
					rule.AppliesTo = ConvertToRanges(pair.Value as List<object>);
					break;
				case "minType":
					ConvertToCondValueType(rule.Thresholds[0], Convert.ToInt32(pair.Value));
					break;
				case "minValue":
					if (pair.Value == null || string.IsNullOrWhiteSpace(pair.Value.ToString())) {
						rule.Thresholds[0].Value = 0;
					}
					else
						rule.Thresholds[0].Value = pair.Value;
					break;
				case "maxType":
					ConvertToCondValueType(rule.Thresholds[1], Convert.ToInt32(pair.Value));
					break;
				case "maxValue":
					if (pair.Value == null || string.IsNullOrWhiteSpace(pair.Value.ToString())) {
						rule.Thresholds[1].Value = 0;
					}
					else
						rule.Thresholds[1].Value = pair.Value;

					break;
				case "gradient":
					rule.UseAutoRange = Convert.ToBoolean(pair.Value);
					break;
				case "color":
					rule.BarFill = StyleWriter.ParseColorInfo(pair.Value as string);
					break;
				case "showBorder":
					rule.SolidFill = Convert.ToBoolean(pair.Value);
					break;
				case "borderColor":
					rule.BorderColor = StyleWriter.ParseColorInfo(pair.Value as string);
					break;
				case "dataBarDirection":
					// 0 gives Context and 1 gives RightToLeft; other codes leave the direction as
					// constructed.
					int val = Convert.ToInt32(pair.Value);
					switch (val) {
					case 0:
						rule.Direction = TextDirection2.Context;
						break;
					case 1:
						rule.Direction = TextDirection2.RightToLeft;
						break;
					default:
						break;
					}
					break;
				// Both "negativeFillColor" and "useNegativeFillColor" assign UseNegativeFill, so
				// whichever is read last wins; the border color pair works the same way for
				// UseBaseBorder.
				case "negativeFillColor":
					rule.NegativeFill
						= StyleWriter.ParseColorInfo(pair.Value as string);
					rule.UseNegativeFill = false;
					break;
				case "useNegativeFillColor":
					rule.UseNegativeFill = !Convert.ToBoolean(pair.Value);
					break;
				case "useNegativeBorderColor":
					rule.UseBaseBorder = !Convert.ToBoolean(pair.Value);
					break;
				case "negativeBorderColor":
					rule.NegativeBorderColor
						= StyleWriter.ParseColorInfo(pair.Value as string);
					rule.UseBaseBorder = false;
					break;
				case "axisPosition":
					int valu = Convert.ToInt32(pair.Value);
					switch (valu) {
					case 0:
						rule.AxisPosition = AutoOrNoneMode.Automatic;
						break;
					case 1:
						rule.AxisPosition = AutoOrNoneMode.Middle;
						break;
					case 2:
						rule.AxisPosition = AutoOrNoneMode.None;
						break;
					default:
						break;
					}
					break;
				case "axisColor":
					rule.AxisColor = StyleWriter.ParseColorInfo(pair.Value as string);
					break;
				case "showBarOnly":
					rule.HideValues = !Convert.ToBoolean(pair.Value);
					break;
				case "priority":
					((ConditionalFormatRule2)rule).PriorityIndex = Convert.ToInt32(pair.Value);
					break;
				}
			}
			return rule;
		}
		/// <summary>
		/// Builds an icon set rule starting from Icon3Arrows. "iconCriteria" is only kept during
		/// the loop and turned into thresholds after every other key has been read.
		/// </summary>
		static ConditionalFormatRule2 ConvertToConditionalIconSet(Worksheet3 context, Dictionary<string, object> dictionary) {

			var rule = new IconSetRule2(0, IconSetType2.Icon3Arrows);
			rule.Type = ConditionalRuleType.IconSet;
			List<object> iSetConds = null;
			foreach (KeyValuePair<string, object> pair in dictionary) {
				switch (pair.Key) {
				case "ranges":
					rule.AppliesTo = ConvertToRanges(pair.Value as List<object>);
					break;
				case "style":
					var format = new CellFormat3();
					SheetSerializer2.ApplyCellStyle(context, format, pair.Value as Dictionary<string, object>, default(CellRange4));
					ClearUnusedFontFlags(format);
					rule.DxfId = context.Workbook2.RenderContext.Layout.AddColumnStyle(format);
					break;
				case "stopIfTrue":
					rule.StopIfTrue = Convert.ToBoolean(pair.Value);
					break;
				case "priority":
					((ConditionalFormatRule2)rule).PriorityIndex = Convert.ToInt32(pair.Value);
					break;
				// The custom flag comes from ConvertToIcons: mixed set types or non-consecutive
				// icon indexes mark the set as custom.
				case "icons":
					var customstyle = false;
					rule.IconStates = ConvertToIcons(pair.Value as List<object>, out customstyle);
					rule.IsCustom = customstyle;
					break;
				case "iconSetType":
					switch (Convert.ToInt32(pair.Value)) {
					case 0:
						rule.PriorityIndex = IconSetType2.Icon3Arrows;
						break;
					case 1:
						rule.PriorityIndex = IconSetType2.Icon3ArrowsGray;
						break;
					case 4:
						rule.PriorityIndex = IconSetType2.Icon3Flags;
						break;
					case 5:
						rule.PriorityIndex = IconSetType2.Icon3TrafficLights1;
						break;
					case 6:
						rule.PriorityIndex = IconSetType2.Icon3TrafficLights2;
						break;
					case 7:
						rule.PriorityIndex = IconSetType2.Icon3Signs;
						break;
					case 8:
						rule.PriorityIndex = IconSetType2.Icon3Symbols;
						break;
					case 9:
						rule.PriorityIndex = IconSetType2.Icon3Symbols2;
						break;
					case 10:
						rule.PriorityIndex = IconSetType2.Icon4Arrows;
						break;
					case 11:
						rule.PriorityIndex = IconSetType2.Icon4ArrowsGray;
						break;
					case 12:
						rule.PriorityIndex = IconSetType2.Icon4RedToBlack;
						break;
					case 13:
						rule.PriorityIndex = IconSetType2.Icon4Rating;
						break;
					case 14:
						rule.PriorityIndex = IconSetType2.Icon4TrafficLights;
						break;
					case 15:
						rule.PriorityIndex = IconSetType2.Icon5Arrows;
						break;
					case 16:
						rule.PriorityIndex = IconSetType2.Icon5ArrowsGray;
						break;
					case 17:
						rule.PriorityIndex = IconSetType2.Icon5Rating;
						break;
					case 18:
						rule.PriorityIndex = IconSetType2.Icon5Quarters;
						break;
					case 3:
						rule.PriorityIndex = IconSetType2.Icon3Stars;
						break;
					case 2:
						rule.PriorityIndex = IconSetType2.Icon3Triangles;
						break;
					case 19:
						rule.PriorityIndex = IconSetType2.Icon5Boxes;
						break;
					case 20:
						rule.PriorityIndex = IconSetType2.IconNoIcons;
						break;
					}
					break;
				case "iconCriteria":
					iSetConds = pair.Value as List<object>;
					break;
				case "showIconOnly":
					rule.HideValues = !Convert.ToBoolean(pair.Value);
					break;
				case "reverseIconOrder":
					rule.ReverseOrder = Convert.ToBoolean(pair.Value);
					break;
				}
			}
			CreateCondFormatIConSetConditions(rule, iSetConds);
			return rule;
		}
		/// <summary>
		/// The "operator" key is read first with the indexer, so it must be present, and the
		/// operator is known before the value2 case is checked.
		/// </summary>
		static ConditionalFormatRule2 ConvertToConditionalCellIs(Worksheet3 context, Dictionary<string, object> dictionary) {
			if (dictionary == null) {
				return null;
			}
			var rule = new CellValueRule();
			rule.Type = ConditionalRuleType.CellIs;
			rule.Operator = ConvertToOperator(Convert.ToInt32(dictionary[opertor]));
			RangeList ranges = null;
			foreach (KeyValuePair<string, object> pair in dictionary) {
				switch (pair.Key) {
				case "ranges":
					ranges = ConvertToRanges(pair.Value as List<object>);
					break;
				case "style":
					var format = new CellFormat3();
					SheetSerializer2.ApplyCellStyle(context, format, pair.Value as Dictionary<string, object>, default(CellRange4));
					ClearUnusedFontFlags(format);
					rule.DxfId = context.Workbook2.RenderContext.Layout.AddColumnStyle(format);
					break;
				case "stopIfTrue":
					rule.StopIfTrue = Convert.ToBoolean(pair.Value);
					break;
				case "priority":
					rule.PriorityIndex = Convert.ToInt32(pair.Value);
					break;
				// value1 is always added as the first formula, even when null or empty. value2 is
				// added only for Between or NotBetween and only when not null, so other operators
				// keep a single formula.
				case "value1":
					rule.Formulas.Add(new ValidationCell(pair.Value, InvariantFormats.e,
						ValidationType.Custom));
					break;
				case "value2":
					if (rule.Operator == CellIsOperator.Between
						|| rule.Operator == CellIsOperator.NotBetween) {
						if (pair.Value != null) {
							rule.Formulas.Add(new ValidationCell(pair.Value, InvariantFormats.e,
							ValidationType.Custom));
						}
					}
					break;
				}
			}
			rule.AppliesTo = ranges;
			return rule;
		}
		/// <summary>
		/// Duplicate and unique rules share a class; rule.Priority stores which of the two it is,
		/// matching what WriteValuesProperty encodes.
		/// </summary>
		internal static ConditionalFormatRule2 CreateDuplicateValuesRule(Worksheet3 context,
			Dictionary<string, object> dictionary, bool isDuplicateValues) {
			var rule = new DuplicateValuesRule();
			rule.Type = isDuplicateValues ? ConditionalRuleType.DuplicateValues
				: ConditionalRuleType.UniqueValues;
			rule.Priority = isDuplicateValues;
			foreach (KeyValuePair<string, object> pair in dictionary) {
				switch (pair.Key) {
				case "ranges":
					rule.AppliesTo = ConvertToRanges(pair.Value as List<object>);
					break;
				case "style":
					var format = new CellFormat3();
					SheetSerializer2.ApplyCellStyle(context, format, pair.Value as Dictionary<string, object>, default(CellRange4));
					ClearUnusedFontFlags(format);
					rule.DxfId = context.Workbook2.RenderContext.Layout.AddColumnStyle(format);
					break;
				case "stopIfTrue":
					rule.StopIfTrue = Convert.ToBoolean(pair.Value);
					break;
				case "priority":
					rule.PriorityIndex = Convert.ToInt32(pair.Value);
					break;
				}
			}
			return rule;
		}
		internal static ConditionalFormatRule2 CreateTimePeriodRule(Worksheet3 context,
			Dictionary<string, object> dictionary) {
			var rule = new DateOccurringRule();
			rule.Type = ConditionalRuleType.TimePeriod;
			// The period code is collected and applied after the loop; a missing "type" stays 0,
			// which ApplyTimePeriodType reads as Today.
			var type = 0;
			RangeList ranges = null;
			foreach (KeyValuePair<string, object> pair in dictionary) {
				switch (pair.Key) {
				case "ranges":
					ranges = ConvertToRanges(pair.Value as List<object>);
					break;
				case "style":
					var format = new CellFormat3();
					SheetSerializer2.ApplyCellStyle(context, format, pair.Value as Dictionary<string, object>, default(CellRange4));
					ClearUnusedFontFlags(format);
					rule.DxfId = context.Workbook2.RenderContext.Layout.AddColumnStyle(format);
					break;
				case "stopIfTrue":
					rule.StopIfTrue = Convert.ToBoolean(pair.Value);
					break;
				case "priority":
					((ConditionalFormatRule2)rule).PriorityIndex = Convert.ToInt32(pair.Value);
					break;
				case "type":
					type = Convert.ToInt32(pair.Value);
					break;
				}
			}
			rule.AppliesTo = ranges;
			ApplyTimePeriodType(rule, type);
			return rule;
		}
		/// <summary>
		/// Builds an expression rule for code 3, whatever blank or error kind was written.
		/// </summary>
		internal static ConditionalFormatRule2 CreateExpressionRule(Worksheet3 context,
			Dictionary<string, object> dictionary) {
			var rule = new BlankOrErrorRule();
			rule.Type = ConditionalRuleType.Expression;
			RangeList ranges = null;
			foreach (KeyValuePair<string, object> pair in dictionary) {
				switch (pair.Key) {
				case "ranges":
					ranges = ConvertToRanges(pair.Value as List<object>);
					break;
				case "style":
					var format = new CellFormat3();
					SheetSerializer2.ApplyCellStyle(context, format, pair.Value as Dictionary<string, object>, default(CellRange4));
					ClearUnusedFontFlags(format);
					rule.DxfId = context.Workbook2.RenderContext.Layout.AddColumnStyle(format);
					break;
				case "stopIfTrue":
					rule.StopIfTrue = Convert.ToBoolean(pair.Value);
					break;
				case "priority":
					((ConditionalFormatRule2)rule).PriorityIndex = Convert.ToInt32(pair.Value);
					break;
				case "formula":
					// Puts back the "=" that ResolveFormula removed on write: "A1>0" becomes
					// "=A1>0", a value that already starts with "=" is kept, and null becomes "=".
					if (pair.Value != null && pair.Value.ToString().StartsWith("=", StringComparison.Ordinal)) {
						rule.PriorityIndex = new ValidationCell(pair.Value, InvariantFormats.e, ValidationType.Custom);
					}
					else {
						rule.PriorityIndex = new ValidationCell("=" + pair.Value?.ToString(), InvariantFormats.e, ValidationType.Custom);
					}
					break;
				}
			}
			rule.AppliesTo = ranges;
			return rule;
		}
		internal static ConditionalFormatRule2 CreateStateRule(Worksheet3 context,
			Dictionary<string, object> dictionary) {
			var rule = new IconSetRule();
			foreach (KeyValuePair<string, object> pair in dictionary) {
				switch (pair.Key) {
				case "ranges":
					rule.AppliesTo = ConvertToRanges(pair.Value as List<object>);
					break;
				case "style":
					// A list of styles registers each one and appends its index to PriorityIndex.
					// A single style object sets DxfId, the two shapes WriteSerFromFormatCondition
					// and WriteRule produce.
					if (pair.Value is List<object> values) {
						for (var i = 0; i < values.Count; i++) {
							var format = new CellFormat3();
							SheetSerializer2.ApplyCellStyle(context, format, values[i] as Dictionary<string, object>, default(CellRange4));
							ClearUnusedFontFlags(format);
							rule.PriorityIndex.Add(context.Workbook2.RenderContext.Layout.AddColumnStyle(format));
						}
					}
					else {
						var format = new CellFormat3();
						SheetSerializer2.ApplyCellStyle(context, format, pair.Value as Dictionary<string, object>, default(CellRange4));
						ClearUnusedFontFlags(format);
						rule.DxfId = context.Workbook2.RenderContext.Layout.AddColumnStyle(format);

					}
					break;
				case "priority":
					((ConditionalFormatRule2)rule).Priority = Convert.ToInt32(pair.Value);
					break;
				case "state":
					// Enum.TryParse accepts the written integer or a flag name; a value that fails
					// to parse leaves the state as it was.
					if(!Enum.TryParse(pair.Value.ToString(), out CellStateFlags result)) {
						continue;
					}
					rule.Priority = result;
					break;
				case "ruleType":
					// JSON integers arrive as numbers whose text is "14" for a row rule; any other
					// code makes a column rule.
					if (pair.Value.ToString().Equals("14")) {
						rule.Type = ConditionalRuleType.RowStateRule;
					}
					else {
						rule.Type = ConditionalRuleType.ColumnStateRule;
					}
					break;
				}
			}
			return rule;
		}
		/// <summary>
		/// A missing key or a null value gives 0, so an absent operator falls back to code 0.
		/// </summary>
		internal static int GetInt(Dictionary<string, object> dictionary, string name) {
			dictionary.TryGetValue(name, out object outValue);
			if (outValue == null) {
				return 0;
			}
			return Convert.ToInt32(outValue);
		}
		/// <summary>
		/// The text operator is decoded first and decides the rule Type. The search text is kept
		/// only when it is a JSON string; other value types give null.
		/// </summary>
		internal static ConditionalFormatRule2 CreateContainsTextRule(Worksheet3 context,
			Dictionary<string, object> dictionary) {
			if (dictionary == null) {
				return null;
			}
			var rule = new ExpressionRule();
			rule.Priority = ConvertToTextOperator(GetInt(dictionary, opertor));
			RangeList ranges = null;
			switch (rule.Priority) {
			case TextRuleOperator.ContainsText:
				rule.Type = ConditionalRuleType.ContainsText;
				break;
			case TextRuleOperator.NotContains:
				rule.Type = ConditionalRuleType.NotContainsText;
				break;
			case TextRuleOperator.BeginsWith:
				rule.Type = ConditionalRuleType.BeginsWith;
				break;
			case TextRuleOperator.EndsWith:
				rule.Type = ConditionalRuleType.EndsWith;
				break;
			}
			foreach (KeyValuePair<string, object> pair in dictionary) {
				switch (pair.Key) {
				case "ranges":
					ranges = ConvertToRanges(pair.Value as List<object>);
					break;
				case "style":
					var format = new CellFormat3();
					SheetSerializer2.ApplyCellStyle(context, format, pair.Value as Dictionary<string, object>, default(CellRange4));
					ClearUnusedFontFlags(format);
					rule.DxfId = context.Workbook2.RenderContext.Layout.AddColumnStyle(format);
					break;
				case "stopIfTrue":
					rule.StopIfTrue = Convert.ToBoolean(pair.Value);
					break;
				case "priority":
					((ConditionalFormatRule2)rule).PriorityIndex = Convert.ToInt32(pair.Value);
					break;
				case "text":
					rule.PriorityIndex = pair.Value as string;
					break;
				}
			}
			rule.AppliesTo = ranges;
			return rule;
		}

		/// <summary>
		/// Null input returns null rather than an empty list. Entries that StyleWriter cannot turn
		/// into a range are skipped.
		/// </summary>
		static RangeList ConvertToRanges(List<object> ranges) {
			var rangesInf = new RangeList();
			if (ranges == null) {
				return null;
			}
			foreach (var range in ranges) {
				CellRange4? rangeInf = StyleWriter.ReadRangeFromDictionary(range as Dictionary<string, object>);
				if (rangeInf.HasValue) {
					rangesInf.Add(rangeInf.Value);
				}
			}

			return rangesInf;
		}
		/// <summary>
		/// Reads custom icons in order, and each element must be a dictionary. differentIcons
		/// becomes true when any icon uses a set code different from the first one, or when the
		/// indexes do not rise by exactly one. For example, set 0 with indexes 0, 1, 2 stays false,
		/// while indexes 0, 2, 1 sets it.
		/// </summary>
		static CellList ConvertToIcons(List<object> icons, out bool differentIcons) {
			var iSet = new IconSetSelection[icons.Count];
			var i = 0;

			int setType = 0;
			int tempIndex = 0;

			differentIcons = false;

			foreach (Dictionary<string, object> icon in icons) {
				var iconSet = new IconSetSelection();
				object temp = null;
				if (icon.TryGetValue(iconSetType, out temp)) {
					var type = Convert.ToInt32(temp);
					if (i == 0) {
						setType = type;
					}
					else {
						if (!differentIcons && type != setType) {
							differentIcons = true;
						}
					}
					switch (type) {
					case 0:
						iconSet.IconSet = IconSetType2.Icon3Arrows;
						break;
					case 1:
						iconSet.IconSet = IconSetType2.Icon3ArrowsGray;
						break;
					case 4:
						iconSet.IconSet = IconSetType2.Icon3Flags;
						break;
					case 5:
						iconSet.IconSet = IconSetType2.Icon3TrafficLights1;
						break;
					case 6:
						iconSet.IconSet = IconSetType2.Icon3TrafficLights2;
						break;
					case 7:
						iconSet.IconSet = IconSetType2.Icon3Signs;
						break;
					case 8:
						iconSet.IconSet = IconSetType2.Icon3Symbols;
						break;
					case 9:
						iconSet.IconSet = IconSetType2.Icon3Symbols2;
						break;
					case 10:
						iconSet.IconSet = IconSetType2.Icon4Arrows;
						break;
					case 11:
						iconSet.IconSet = IconSetType2.Icon4ArrowsGray;
						break;
					case 12:
						iconSet.IconSet = IconSetType2.Icon4RedToBlack;
						break;
					case 13:
						iconSet.IconSet = IconSetType2.Icon4Rating;
						break;
					case 14:
						iconSet.IconSet = IconSetType2.Icon4TrafficLights;
						break;
					case 15:
						iconSet.IconSet = IconSetType2.Icon5Arrows;
						break;
					case 16:
						iconSet.IconSet = IconSetType2.Icon5ArrowsGray;
						break;
					case 17:
						iconSet.IconSet = IconSetType2.Icon5Rating;
						break;
					case 18:
						iconSet.IconSet = IconSetType2.Icon5Quarters;
						break;
					case 3:
						iconSet.IconSet = IconSetType2.Icon3Stars;
						break;
					case 2:
						iconSet.IconSet = IconSetType2.Icon3Triangles;
						break;
					case 19:
						iconSet.IconSet = IconSetType2.Icon5Boxes;
						break;
					case 20:
						iconSet.IconSet = IconSetType2.IconNoIcons;
						break;
					}
				}
				temp = null;
				if (icon.TryGetValue(iconIndex, out temp)) {
					iconSet.IconIndex = Convert.ToInt32(temp);
				}

				if (i == 0) {
					tempIndex = iconSet.IconIndex;
				}
				else {
					if (!differentIcons) {
						if (iconSet.IconIndex - tempIndex == 1) {
							tempIndex = iconSet.IconIndex;
						}
						else {
							differentIcons = true;
						}
					}
				}
				iSet[i++] = iconSet;
			}

			return new CellList(iSet);
		}
		/// <summary>
		/// Leaves thresholds alone when there are no criteria. An empty threshold list first gets
		/// an inclusive Percent "=0" entry, standing for the threshold the writer skips, and then
		/// one new entry per criterion. Existing thresholds are overwritten from index 1 on, and
		/// extra criteria are appended. Items that are not objects are skipped.
		/// </summary>
		static void CreateCondFormatIConSetConditions(IconSetRule2 rule, List<object> iconCondition) {

			List<ConditionalValue> conds = rule.Thresholds;
			if (iconCondition != null) {
				var isdefault = conds.Count == 0;
				if (isdefault) {
					conds.Add(new ConditionalValue() { isInclusive = true, kind = ColorScaleValueType.Percent, Value = "=0" });
				}
				var i = 1;
				foreach (var item in iconCondition) {
					if (item is Dictionary<string, object> condition) {
						ConditionalValue obj = null;
						if (isdefault || conds.Count <= i) {
							obj = new ConditionalValue();
							conds.Add(obj);
						}
						else {
							obj = conds[i++];
						}

						foreach (var pair in condition) {
							switch (pair.Key) {
							case "isGreaterThanOrEqualTo":
								obj.isInclusive = Convert.ToBoolean(pair.Value);
								break;
							case "iconValueType":
								// Unknown value type codes leave the threshold kind unchanged.
								switch ((Convert.ToInt32(pair.Value))) {
								case 1:
									obj.kind = ColorScaleValueType.Num;
									break;
								case 4:
									obj.kind = ColorScaleValueType.Percent;
									break;
								case 5:
									obj.kind = ColorScaleValueType.Percentile;
									break;
								case 7:
									obj.kind = ColorScaleValueType.Formula;
									break;
								}
								break;
							case "iconValue":
								obj.Value = pair.Value;
								break;
							}

						}
					}
				}
			}
		}
		/// <summary>
		/// Reverses WriteOperator; an unknown code falls back to Between.
		/// </summary>
		static CellIsOperator ConvertToOperator(int value) {
			CellIsOperator op = CellIsOperator.Between;
			switch (value) {
			case 2:
				op = CellIsOperator.GreaterThan;
				break;
			case 3:
				op = CellIsOperator.GreaterThanOrEqual;
				break;
			case 4:
				op = CellIsOperator.LessThan;
				break;
			case 5:
				op = CellIsOperator.LessThanOrEqual;
				break;
			case 6:
				op = CellIsOperator.Between;
				break;
			case 7:
				op = CellIsOperator.NotBetween;
				break;
			case 0:
				op = CellIsOperator.Equal;
				break;
			case 1:
				op = CellIsOperator.NotEqual;
				break;
			}
			return op;
		}
		static TextRuleOperator ConvertToTextOperator(int value) {
			TextRuleOperator op = TextRuleOperator.ContainsText;
			switch (value) {
			case 0:
				op = TextRuleOperator.ContainsText;
				break;
			case 1:
				op = TextRuleOperator.NotContains;
				break;
			case 2:
				op = TextRuleOperator.BeginsWith;
				break;
			case 3:
				op = TextRuleOperator.EndsWith;
				break;
			}
			return op;
		}
		/// <summary>
		/// Reverses WriteTimePeriod; an unknown code leaves the rule's period unchanged.
		/// </summary>
		public static void ApplyTimePeriodType(DateOccurringRule p, int value) {
			switch (value) {
			case 0:
				p.PriorityIndex = DateRangeType.Today;
				break;
			case 1:
				p.PriorityIndex = DateRangeType.Yesterday;
				break;
			case 3:
				p.PriorityIndex = DateRangeType.Last7Days;
				break;
			case 7:
				p.PriorityIndex = DateRangeType.ThisWeek;
				break;
			case 8:
				p.PriorityIndex = DateRangeType.LastWeek;
				break;
			case 5:
				p.PriorityIndex = DateRangeType.LastMonth;
				break;
			case 2:
				p.PriorityIndex = DateRangeType.Tomorrow;
				break;
			case 9:
				p.PriorityIndex = DateRangeType.NextWeek;
				break;
			case 6:
				p.PriorityIndex = DateRangeType.NextMonth;
				break;
			case 4:
				p.PriorityIndex = DateRangeType.ThisMonth;
				break;
			case 10:
				p.PriorityIndex = DateRangeType.NextQuarter;
				break;
			case 11:
				p.PriorityIndex = DateRangeType.ThisQuarter;
				break;
			case 12:
				p.PriorityIndex = DateRangeType.LastQuarter;
				break;
			case 13:
				p.PriorityIndex = DateRangeType.NextYear;
				break;
			case 14:
				p.PriorityIndex = DateRangeType.ThisYear;
				break;
			case 15:
				p.PriorityIndex = DateRangeType.LastYear;
				break;
			}
		}
		/// <summary>
		/// Reverses the type table in WriteAboveAverageProperty; an unknown code leaves all three
		/// fields unchanged.
		/// </summary>
		static void ConvertToAboveAverageOptions(AboveAverageRule rule, int value) {
			switch (value) {
			case 0:
				rule.Priority = true;
				rule.PriorityIndex = false;
				rule.Bounds = 0;
				break;
			case 1:
				rule.Priority = false;
				rule.PriorityIndex = false;
				rule.Bounds = 0;
				break;
			case 2:
				rule.Priority = true;
				rule.PriorityIndex = true;
				rule.Bounds = 0;
				break;
			case 3:
				rule.Priority = false;
				rule.PriorityIndex = true;
				rule.Bounds = 0;
				break;
			case 4:
				rule.Priority = true;
				rule.PriorityIndex = false;
				rule.Bounds = 1;
				break;
			case 5:
				rule.Priority = false;
				rule.PriorityIndex = false;
				rule.Bounds = 1;
				break;
			case 6:
				rule.Priority = true;
				rule.PriorityIndex = false;
				rule.Bounds = 2;
				break;
			case 7:
				rule.Priority = false;
				rule.PriorityIndex = false;
				rule.Bounds = 2;
				break;
			case 8:
				rule.Priority = true;
				rule.PriorityIndex = false;
				rule.Bounds = 3;
				break;
			case 9:
				rule.Priority = false;
				rule.PriorityIndex = false;
				rule.Bounds = 3;
				break;
			}
		}
		/// <summary>
		/// Reverses WriteCondValueType; an unknown code leaves the kind unchanged.
		/// </summary>
		static void ConvertToCondValueType(ConditionalValue iSet, int value) {
			switch (value) {
			case -1:
				iSet.kind = ColorScaleValueType.None;
				break;
			case 1:
				iSet.kind = ColorScaleValueType.Min;
				break;
			case 2:
				iSet.kind = ColorScaleValueType.Max;
				break;
			case 0:
				iSet.kind = ColorScaleValueType.Num;
				break;
			case 3:
				iSet.kind = ColorScaleValueType.Percent;
				break;
			case 6:
				iSet.kind = ColorScaleValueType.Formula;
				break;
			case 4:
				iSet.kind = ColorScaleValueType.Percentile;
				break;
			case 5:
				iSet.kind = ColorScaleValueType.AutoMin;
				break;
			case 7:
				iSet.kind = ColorScaleValueType.AutoMax;
				break;
			}
		}

		/// <summary>
		/// Finds the largest end row and end column over every range of every rule, capped at 1000
		/// rows and 200 columns; a sheet without rules gives (0, 0).
		/// </summary>
		internal static Tuple<int,int> GetMaxRowsAndColumns(Worksheet3 context) {
			IFormatConditions2 rules = context.Cells2;
			int row=0, col=0;
			foreach (ConditionalFormatRule2 rule in rules.Rules) {
				row = Math.Max(row, rule.AppliesTo.Max(r => r.EndRow));
				col = Math.Max(col, rule.AppliesTo.Max(r => r.EndColumn));
			}
			row = Math.Min(row, 1000);
			col = Math.Min(col, 200);
			return new Tuple<int, int>(row, col);
				
		}
		/// <summary>
		/// Keeps only the color, bold, italic, underline and strike font flags. If none remain, the
		/// Font part is dropped from AppliedFlags so WriteStyle skips the font. For example, a font
		/// with size and bold keeps only bold.
		/// </summary>
		internal static void ClearUnusedFontFlags(CellFormat3 format) {
			if ((format.AppliedFlags & StyleParts.Font) == StyleParts.Font && format.Font != null) {
				format.Font.Flags &= FontParts.Color | FontParts.Bold
					| FontParts.Italic | FontParts.Underline | FontParts.Strike;
				if (format.Font.Flags == 0) {
					format.AppliedFlags &= ~StyleParts.Font;
				}
			}
		}
	}
}
