using System.Collections.Generic;
using System.Linq;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>How a cell's value is compared with a conditional format's condition(s).</summary>
    public enum ComparisonOperator
    {
        EqualTo, NotEqualTo, GreaterThan, GreaterThanOrEqualTo, LessThan, LessThanOrEqualTo, Between, NotBetween, IsTrue, IsFalse, IsEmpty
    }

    /// <summary>A cell's style while its value compares so with the condition(s) (the last one for Between and NotBetween).</summary>
    public class ConditionalFormat
    {
        public ConditionalFormat(string firstCondition, string lastCondition, NamedStyle style, ComparisonOperator comparisonOperator)
        {
            FirstCondition = firstCondition;
            LastCondition = lastCondition;
            Style = style;
            ComparisonOperator = comparisonOperator;
        }

        public string FirstCondition { get; }

        public string LastCondition { get; }

        public NamedStyle Style { get; }

        public ComparisonOperator ComparisonOperator { get; }
    }

    public partial class SheetView
    {
        /// <summary>The cells' conditional formats, in the order the cells got them (kept; the grid paints by the worksheet's format conditions).</summary>
        internal readonly Dictionary<(int, int), List<ConditionalFormat>> conditionalFormats = new Dictionary<(int, int), List<ConditionalFormat>>();

        /// <summary>Sets the cell's conditional formats; none clears them.</summary>
        public void SetConditionalFormat(int row, int column, ConditionalFormat[] formats)
        {
            CheckCell(row, column);
            if (formats == null || formats.Length == 0)
                conditionalFormats.Remove((row, column));
            else
                conditionalFormats[(row, column)] = new List<ConditionalFormat>(formats);
        }
    }
}

namespace FarPoint.Win.Spread.Model
{
    /// <summary>The conditional formats of one cell.</summary>
    public class ConditionalFormatInfo
    {
        internal ConditionalFormatInfo(int row, int column, List<ConditionalFormat> formats)
        {
            Row = row;
            Column = column;
            ConditionalFormat = formats;
        }

        public int Row { get; }

        public int Column { get; }

        public List<ConditionalFormat> ConditionalFormat { get; }
    }

    /// <summary>A style model whose cells hold conditional formats.</summary>
    public interface IConditionalFormatSupport2
    {
        /// <summary>Each cell's conditional formats, or null when no cell has any.</summary>
        ConditionalFormatInfo[] GetConditionalFormats();
    }

    internal sealed partial class SheetStyleModel : IConditionalFormatSupport2
    {
        public ConditionalFormatInfo[] GetConditionalFormats()
            => sheet.conditionalFormats.Count == 0 ? null : sheet.conditionalFormats.Select(f => new ConditionalFormatInfo(f.Key.Item1, f.Key.Item2, f.Value)).ToArray();
    }
}
