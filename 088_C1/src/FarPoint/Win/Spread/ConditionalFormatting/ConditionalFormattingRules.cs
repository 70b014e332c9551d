using System.Collections.Generic;
using System.Linq;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange; // not 154's global CellRange

    /// <summary>
    /// A conditional format rule of the grid. The rule is handed to the sheet's worksheet (SheetView.AsWorksheet()),
    /// which holds and evaluates it; the grid does not paint it.
    /// </summary>
    public interface IConditionalFormattingRule
    {
        /// <summary>Adds the rule to the format conditions of a worksheet range.</summary>
        void AddTo(IFormatConditions conditions);
    }

    /// <summary>A data bar: solid or gradient fill, with or without a border.</summary>
    public class DatabarConditionalFormattingRule : IConditionalFormattingRule
    {
        public bool Gradient { get; set; }
        public System.Drawing.Color FillColor { get; set; }
        public System.Drawing.Color BorderColor { get; set; }
        public bool ShowBorder { get; set; }

        public void AddTo(IFormatConditions conditions)
        {
            IDatabar databar = conditions.AddDatabar();
            databar.BarFillType = Gradient ? DatabarFillType.Gradient : DatabarFillType.Solid;
            if (!FillColor.IsEmpty)
                databar.BarColor = Color.FromArgb(FillColor.ToArgb());
            databar.BarBorder.Type = ShowBorder ? DatabarBorderType.Solid : DatabarBorderType.None;
            if (ShowBorder)
                databar.BarBorder.Color = Color.FromArgb(BorderColor.ToArgb());
        }
    }

    /// <summary>
    /// A colour scale from the lowest value's colour to the highest's (the ribbon's "WhiteRed" passes red, then
    /// white: names read from the highest value down). Without colours the worksheet's default scale is kept.
    /// </summary>
    public class TwoColorScaleConditionalFormattingRule : IConditionalFormattingRule
    {
        private readonly System.Drawing.Color[] colors;

        public TwoColorScaleConditionalFormattingRule()
        {
        }

        public TwoColorScaleConditionalFormattingRule(System.Drawing.Color minimumColor, System.Drawing.Color maximumColor)
        {
            colors = new[] { minimumColor, maximumColor };
        }

        internal static void AddScale(IFormatConditions conditions, int count, System.Drawing.Color[] colors)
        {
            IColorScale scale = conditions.AddColorScale(count);
            if (colors != null)
                for (int index = 0; index < colors.Length; index++)
                    scale.ColorScaleCriteria[index].FormatColor = Color.FromArgb(colors[index].ToArgb());
        }

        public void AddTo(IFormatConditions conditions) => AddScale(conditions, 2, colors);
    }

    /// <summary>A colour scale through a middle colour (arguments from the lowest value's colour up).</summary>
    public class ThreeColorScaleConditionalFormattingRule : IConditionalFormattingRule
    {
        private readonly System.Drawing.Color[] colors;

        public ThreeColorScaleConditionalFormattingRule(System.Drawing.Color minimumColor, System.Drawing.Color midpointColor, System.Drawing.Color maximumColor)
        {
            colors = new[] { minimumColor, midpointColor, maximumColor };
        }

        public void AddTo(IFormatConditions conditions) => TwoColorScaleConditionalFormattingRule.AddScale(conditions, 3, colors);
    }

    /// <summary>An icon set rule (the style is numbered as the worksheet's IconSetType).</summary>
    public class IconSetConditionalFormattingRule : IConditionalFormattingRule
    {
        public IconSetConditionalFormattingRule(ConditionalFormattingIconSetStyle iconSetStyle)
        {
            IconSetStyle = iconSetStyle;
        }

        public ConditionalFormattingIconSetStyle IconSetStyle { get; }

        public void AddTo(IFormatConditions conditions) => conditions.AddIconSetCondition().IconSet = (IconSetType)(int)IconSetStyle;
    }

    /// <summary>How a cell's value is compared with the rule's value.</summary>
    public enum UnaryComparisonOperator
    {
        EqualTo,
        GreaterThan,
        LessThan
    }

    /// <summary>
    /// Cells whose value compares so with the value. No caller shows what the third argument means (the ribbon passes
    /// false); it is not used.
    /// </summary>
    public class UnaryComparisonConditionalFormattingRule : IConditionalFormattingRule
    {
        public UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator comparisonOperator, object value, bool flag)
        {
            Operator = comparisonOperator;
            Value = value;
        }

        public UnaryComparisonOperator Operator { get; set; }

        public object Value { get; set; }

        public void AddTo(IFormatConditions conditions)
        {
            FormatConditionOperator op = Operator == UnaryComparisonOperator.GreaterThan ? FormatConditionOperator.Greater
                : Operator == UnaryComparisonOperator.LessThan ? FormatConditionOperator.Less : FormatConditionOperator.Equal;
            conditions.Add(FormatConditionType.CellValue, op, System.Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    /// <summary>The top ranked values: the worksheet's default top 10 items.</summary>
    public class TopRankedValuesConditionalFormattingRule : IConditionalFormattingRule
    {
        public void AddTo(IFormatConditions conditions) => conditions.AddTop10();
    }

    /// <summary>The cell ranges rules are added over, and the rules.</summary>
    public class ConditionalFormatting : IEnumerable<IConditionalFormattingRule>
    {
        private readonly List<IConditionalFormattingRule> rules = new List<IConditionalFormattingRule>();

        public ConditionalFormatting(IEnumerable<CellRange> ranges)
        {
            Ranges = ranges.ToArray();
        }

        public CellRange[] Ranges { get; }

        public int Count => rules.Count;

        public void Add(IConditionalFormattingRule rule) => rules.Add(rule);

        public IEnumerator<IConditionalFormattingRule> GetEnumerator() => rules.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A sheet's rules with the ranges they were added over, in the order they were added (the worksheet's format conditions paint them).</summary>
    public interface IConditionalFormattingModel : ICollection<ConditionalFormatting>
    {
    }

    internal sealed class ConditionalFormattingModel : List<ConditionalFormatting>, IConditionalFormattingModel
    {
    }

    public partial class SheetView
    {
        internal readonly ConditionalFormattingModel conditionalFormattings = new ConditionalFormattingModel();

        /// <summary>Adds each rule over the ranges.</summary>
        public void SetConditionalFormatting(CellRange[] ranges, IConditionalFormattingRule[] rules)
        {
            var formatting = new ConditionalFormatting(ranges);
            foreach (IConditionalFormattingRule rule in rules)
            {
                foreach (CellRange range in ranges)
                    rule.AddTo(ConditionalFormattingUtils.GetRange(this, range).FormatConditions);
                formatting.Add(rule);
            }
            conditionalFormattings.Add(formatting);
        }

        public void ClearConditionalFormatings()
        {
            ((Worksheet)AsWorksheet()).FormatConditions.Clear();
            conditionalFormattings.Clear();
        }
    }

    /// <summary>Adds rules over ranges of the active sheet as undoable actions.</summary>
    public static partial class ConditionalFormattingUtils
    {
        public static bool AddConditionalFormattingRuleWithUndoAction(RalraNo spread, ConditionalFormatting formatting, IConditionalFormattingRule rule)
        {
            return spread.UndoManager.Perform(new AddConditionalFormattingRuleUndoAction(spread.ActiveSheet, formatting.Ranges, rule));
        }

        /// <summary>The worksheet range of a grid range; -1 (all rows or columns) spans the sheet.</summary>
        internal static IRange GetRange(SheetView sheet, CellRange range)
        {
            int row = range.Row < 0 ? 0 : range.Row;
            int column = range.Column < 0 ? 0 : range.Column;
            int row2 = range.Row < 0 || range.RowCount < 0 ? sheet.RowCount - 1 : range.Row + range.RowCount - 1;
            int column2 = range.Column < 0 || range.ColumnCount < 0 ? sheet.ColumnCount - 1 : range.Column + range.ColumnCount - 1;
            return sheet.AsWorksheet().Cells[row, column, row2, column2];
        }
    }

    /// <summary>
    /// A change of a sheet's format conditions: the worksheet's rules are copied before the change, and undo puts
    /// the copy back.
    /// </summary>
    public abstract class ConditionalFormattingUndoAction : UndoAction
    {
        private readonly SheetView sheet;
        private FormatConditions saved;
        private ConditionalFormatting[] savedFormattings;

        protected ConditionalFormattingUndoAction(SheetView sheet)
        {
            this.sheet = sheet;
        }

        protected SheetView Sheet => sheet;

        protected abstract void Change();

        public override void PerformAction(object sender)
        {
            var worksheet = (Worksheet)sheet.AsWorksheet();
            saved = new FormatConditions(worksheet);
            worksheet.FormatConditions.CopyTo(saved, null, null);
            savedFormattings = sheet.conditionalFormattings.ToArray();
            Change();
        }

        public override bool Undo(object sender)
        {
            if (saved == null)
                return false;
            var worksheet = (Worksheet)sheet.AsWorksheet();
            worksheet.FormatConditions.Clear();
            saved.CopyTo(worksheet.FormatConditions, null, null);
            saved = null;
            sheet.conditionalFormattings.Clear();
            sheet.conditionalFormattings.AddRange(savedFormattings);
            return true;
        }
    }

    /// <summary>Adds a rule over ranges of a sheet.</summary>
    public class AddConditionalFormattingRuleUndoAction : ConditionalFormattingUndoAction
    {
        private readonly CellRange[] ranges;
        private readonly IConditionalFormattingRule rule;

        public AddConditionalFormattingRuleUndoAction(SheetView sheet, CellRange[] ranges, IConditionalFormattingRule rule) : base(sheet)
        {
            this.ranges = ranges;
            this.rule = rule;
        }

        protected override void Change()
        {
            foreach (CellRange range in ranges)
                rule.AddTo(ConditionalFormattingUtils.GetRange(Sheet, range).FormatConditions);
            Sheet.conditionalFormattings.Add(new ConditionalFormatting(ranges) { rule });
        }
    }

    /// <summary>Clears the rules over the ranges of a sheet; null ranges clear the whole sheet.</summary>
    public class ClearConditionalFormattingUndoAction : ConditionalFormattingUndoAction
    {
        private readonly CellRange[] ranges;

        public ClearConditionalFormattingUndoAction(SheetView sheet, CellRange[] ranges) : base(sheet)
        {
            this.ranges = ranges;
        }

        protected override void Change()
        {
            var worksheet = (Worksheet)Sheet.AsWorksheet();
            if (ranges == null)
            {
                worksheet.FormatConditions.Clear();
                Sheet.conditionalFormattings.Clear();
            }
            else
            {
                foreach (CellRange range in ranges)
                    ConditionalFormattingUtils.GetRange(Sheet, range).FormatConditions.Delete();
                Sheet.conditionalFormattings.RemoveAll(f => f.Ranges.Any(r => ranges.Any(c => c.Row == r.Row && c.Column == r.Column && c.RowCount == r.RowCount && c.ColumnCount == r.ColumnCount)));
            }
        }
    }
}
