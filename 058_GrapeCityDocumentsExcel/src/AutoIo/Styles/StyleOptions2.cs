/*
 * Plain option holders for styles, printing, spacing, text levels, table data, string lists, chart
 * axes, grid bounds and keyed values, mostly built from nullable properties that start as null and
 * take whatever is assigned without range checks. The classes do not call one another; the only
 * link is PrintSetup keeping a reference to a PrintOptions. Several classes override Equals and
 * GetHashCode to compare field by field, so they can serve as dictionary keys or set members.
 * JsonTableData and StringCollectionData also provide Clone methods that detach their collections
 * from the source instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
    /// <summary>
    /// Holds style settings with no validation and no Equals override, so two instances with
    /// identical settings are still unequal and compare by reference; a null property can be told
    /// apart from an explicit false, zero or empty value.
    /// </summary>
    internal class StyleOptions2
    {
        private string fontName;

        private string fontFamily;

        private string fontColor;

        private string fillColor;

        private string borderColor;

        private string numberFormat;

        private string alignment;

        private string hyperlink;

        /// <summary>
        /// Stored separately from the indent field further down; assigning one leaves the other
        /// untouched, so code reading either must be given that exact property.
        /// </summary>
        private int? indentLevel;

        private bool? bold;

        private bool? italic;

        private bool? strikethrough;

        private bool? wrap;

        private bool? shrink;

        private bool? locked;

        private bool? hidden;

        private bool? visible;

        private bool? merged;

        private double? opacity;

        private double? rotation;

        private int? indent;

        private int? priority;

        private double? scale;

        public string FontName
        {
            get { return fontName; }
            set { fontName = value; }
        }

        public string FontFamily
        {
            get { return fontFamily; }
            set { fontFamily = value; }
        }

        public string FontColor
        {
            get { return fontColor; }
            set { fontColor = value; }
        }

        public string FillColor
        {
            get { return fillColor; }
            set { fillColor = value; }
        }

        public string BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        public string NumberFormat
        {
            get { return numberFormat; }
            set { numberFormat = value; }
        }

        public string Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        public string Hyperlink
        {
            get { return hyperlink; }
            set { hyperlink = value; }
        }

        public int? IndentLevel
        {
            get { return indentLevel; }
            set { indentLevel = value; }
        }

        public bool? Bold
        {
            get { return bold; }
            set { bold = value; }
        }

        public bool? Italic
        {
            get { return italic; }
            set { italic = value; }
        }

        public bool? Strikethrough
        {
            get { return strikethrough; }
            set { strikethrough = value; }
        }

        public bool? Wrap
        {
            get { return wrap; }
            set { wrap = value; }
        }

        public bool? Shrink
        {
            get { return shrink; }
            set { shrink = value; }
        }

        public bool? Locked
        {
            get { return locked; }
            set { locked = value; }
        }

        public bool? Hidden
        {
            get { return hidden; }
            set { hidden = value; }
        }

        public bool? Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public bool? Merged
        {
            get { return merged; }
            set { merged = value; }
        }

        public double? Opacity
        {
            get { return opacity; }
            set { opacity = value; }
        }

        public double? Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public int? Indent
        {
            get { return indent; }
            set { indent = value; }
        }

        public int? Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        public double? Scale
        {
            get { return scale; }
            set { scale = value; }
        }

    }

    /// <summary>
    /// Groups copy and page settings with a nested PrintOptions; there is no Equals, GetHashCode or
    /// Clone here, so copying a PrintSetup means copying Options by hand.
    /// </summary>
    internal class PrintSetup
    {
        private int? copies;

        private int? firstPageNumber;

        private int? pageOrder;

        /// <summary>
        /// Holds a reference, not a copy: giving the same PrintOptions to two setups makes an edit
        /// through one visible through the other.
        /// </summary>
        private PrintOptions options;

        public int? Copies
        {
            get { return copies; }
            set { copies = value; }
        }

        public int? FirstPageNumber
        {
            get { return firstPageNumber; }
            set { firstPageNumber = value; }
        }

        public int? PageOrder
        {
            get { return pageOrder; }
            set { pageOrder = value; }
        }

        public PrintOptions Options
        {
            get { return options; }
            set { options = value; }
        }

    }

    /// <summary>
    /// Keeps paper, orientation, quality and resolution as raw integers exactly as assigned;
    /// nothing here maps or limits them.
    /// </summary>
    internal class PrintOptions
    {
        private int? paperSize;

        private int? orientation;

        private int? quality;

        private int? resolution;

        private string printerName;

        public int? PaperSize
        {
            get { return paperSize; }
            set { paperSize = value; }
        }

        public int? Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }

        public int? Quality
        {
            get { return quality; }
            set { quality = value; }
        }

        public int? Resolution
        {
            get { return resolution; }
            set { resolution = value; }
        }

        public string PrinterName
        {
            get { return printerName; }
            set { printerName = value; }
        }

    }

    /// <summary>
    /// Four optional side values with value equality and a space-separated text form.
    /// </summary>
    internal class Thickness
    {
        private double? left;

        private double? top;

        private double? right;

        private double? bottom;

        public double? Left
        {
            get { return left; }
            set { left = value; }
        }

        public double? Top
        {
            get { return top; }
            set { top = value; }
        }

        public double? Right
        {
            get { return right; }
            set { right = value; }
        }

        public double? Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }

        /// <summary>
        /// Uses lifted nullable ==, so a null side equals only another null side; Left 1 with Top
        /// null matches Left 1 with Top null, but not Left 1 with Top 0.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as Thickness;
            return
                other != null &&
                Left == other.Left &&
                Top == other.Top &&
                Right == other.Right &&
                Bottom == other.Bottom;
        }

        /// <summary>
        /// Folds the four sides in a fixed order by multiply-and-add, with integer arithmetic
        /// wrapping on overflow in the default unchecked context; a null side adds the hash of an
        /// empty nullable, 0. Since the inputs are mutable, changing a side while the instance sits
        /// in a dictionary or set leaves it under its old hash.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -1006658510;
            hashCode = hashCode * -1521134295 + Left.GetHashCode();
            hashCode = hashCode * -1521134295 + Top.GetHashCode();
            hashCode = hashCode * -1521134295 + Right.GetHashCode();
            hashCode = hashCode * -1521134295 + Bottom.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Emits Left, Top, Right, Bottom joined by single spaces; each boxed value is formatted
        /// with the current culture, and a null side gives an empty slot, so 1, 2.5, null, 4
        /// becomes "1 2.5  4" with two spaces.
        /// </summary>
        public override string ToString()
        {
            return $"{Convert.ToString(Left)} {Convert.ToString(Top)} {Convert.ToString(Right)} {Convert.ToString(Bottom)}";
        }
    }

    /// <summary>
    /// Same pattern as Thickness under leading, trailing, upper and lower names, without a ToString
    /// override, so printing one shows only the type name.
    /// </summary>
    internal class Insets
    {
        private double? leading;

        private double? trailing;

        private double? upper;

        private double? lower;

        public double? Leading
        {
            get { return leading; }
            set { leading = value; }
        }

        public double? Trailing
        {
            get { return trailing; }
            set { trailing = value; }
        }

        public double? Upper
        {
            get { return upper; }
            set { upper = value; }
        }

        public double? Lower
        {
            get { return lower; }
            set { lower = value; }
        }

        /// <summary>
        /// Null matches null and a value matches only an equal value, property by property, as in
        /// Thickness.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as Insets;
            return
                other != null &&
                Leading == other.Leading &&
                Trailing == other.Trailing &&
                Upper == other.Upper &&
                Lower == other.Lower;
        }

        /// <summary>
        /// Combines the four values in declaration order; keep this list in step with Equals so
        /// equal instances always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 854389260;
            hashCode = hashCode * -1521134295 + Leading.GetHashCode();
            hashCode = hashCode * -1521134295 + Trailing.GetHashCode();
            hashCode = hashCode * -1521134295 + Upper.GetHashCode();
            hashCode = hashCode * -1521134295 + Lower.GetHashCode();
            return hashCode;
        }
    }

    /// <summary>
    /// A text with an optional level number, compared by both parts.
    /// </summary>
    internal class LevelledText
    {
        private string text;

        private int? level;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public int? Level
        {
            get { return level; }
            set { level = value; }
        }

        /// <summary>
        /// String == is ordinal and case-sensitive, so "Title" and "title" at the same level are
        /// unequal; two null texts are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as LevelledText;
            return
                other != null &&
                Text == other.Text &&
                Level == other.Level;
        }

        /// <summary>
        /// The default string comparer accepts a null Text, so hashing never throws on an unset
        /// instance.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 2132359022;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Text);
            hashCode = hashCode * -1521134295 + Level.GetHashCode();
            return hashCode;
        }
    }

    /// <summary>
    /// Has no members and no Equals override, so two instances are never equal to each other.
    /// </summary>
    internal class EmptyOptions
    {
    }

    /// <summary>
    /// Pairs a JSON array of rows with a caption, and can be copied through Clone.
    /// </summary>
    internal class JsonTableData : ICopyable<JsonTableData>
    {
        private JArray rows;

        private string caption;

        public JArray Rows
        {
            get { return rows; }
            set { rows = value; }
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        /// <summary>
        /// MemberwiseClone shares the Caption string, which cannot change in place, and at first
        /// shares the Rows array too; replacing Rows with a deep clone means later edits to the
        /// clone's rows or nested tokens stay out of the source. A null Rows stays null through the
        /// ?. operator.
        /// </summary>
        public JsonTableData Clone()
        {
            var clone = (JsonTableData)MemberwiseClone();
            clone.Rows = (JArray)Rows?.DeepClone();
            return clone;
        }

        /// <summary>
        /// Rows go through EqualityComparer&lt;JArray&gt;.Default, so the result follows JArray's
        /// own Equals; the deep copy made by Clone is a separate JArray instance from the source's.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as JsonTableData;
            return
                other != null &&
                EqualityComparer<JArray>.Default.Equals(Rows, other.Rows) &&
                Caption == other.Caption;
        }

        /// <summary>
        /// Rows and Caption both pass through default comparers, so a null in either is hashed
        /// without throwing.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 1159347752;
            hashCode = hashCode * -1521134295 + EqualityComparer<JArray>.Default.GetHashCode(Rows);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Caption);
            return hashCode;
        }
    }

    /// <summary>
    /// Wraps a read-only list of strings with copying and sequence-based equality.
    /// </summary>
    internal class StringCollectionData : ICopyable<StringCollectionData>
    {
        private IReadOnlyList<string> items;

        public IReadOnlyList<string> Items
        {
            get { return items; }
            set { items = value; }
        }

        /// <summary>
        /// ToList puts the items into a new list, so replacing or reordering the source's list
        /// leaves the clone unchanged; the strings inside are shared, which is harmless since
        /// strings cannot change in place.
        /// </summary>
        public StringCollectionData Clone()
        {
            var clone = new StringCollectionData();
            clone.Items = Items?.ToList();
            return clone;
        }

        /// <summary>
        /// Content comparison is handed to SequenceComparison.SequenceEqual, which receives both
        /// lists as they are, nulls included.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as StringCollectionData;
            return
                other != null &&
                SequenceComparison.SequenceEqual(Items, other.Items);
        }

        /// <summary>
        /// Only the count feeds the hash: a null list adds -1 and a three-item list adds 3 to the
        /// base. Lists of one length but different text therefore collide, and equal objects hash
        /// alike only as long as equal lists have equal counts.
        /// </summary>
        public override int GetHashCode()
        {
            return -1937169414 + (Items == null ? -1 : Items.Count);
        }
    }

    /// <summary>
    /// Axis settings typed with the alignment enums as declared, plus optional bounds and tick
    /// counts; nothing keeps the minimum below the maximum or the counts non-negative.
    /// </summary>
    internal class ChartAxisOptions
    {
        private HorizontalAlignment2? axisType;

        private VerticalAlignment2? tickStyle;

        private double? minimumValue;

        private double? maximumValue;

        private int? majorTickCount;

        private int? minorTickCount;

        public HorizontalAlignment2? AxisType
        {
            get { return axisType; }
            set { axisType = value; }
        }

        public VerticalAlignment2? TickStyle
        {
            get { return tickStyle; }
            set { tickStyle = value; }
        }

        public double? MinimumValue
        {
            get { return minimumValue; }
            set { minimumValue = value; }
        }

        public double? MaximumValue
        {
            get { return maximumValue; }
            set { maximumValue = value; }
        }

        public int? MajorTickCount
        {
            get { return majorTickCount; }
            set { majorTickCount = value; }
        }

        public int? MinorTickCount
        {
            get { return minorTickCount; }
            set { minorTickCount = value; }
        }

        /// <summary>
        /// All six values must match under lifted ==, so an axis with only MaximumValue 10 set
        /// differs from one that also sets MinimumValue 0.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ChartAxisOptions;
            return
                other != null &&
                AxisType == other.AxisType &&
                TickStyle == other.TickStyle &&
                MinimumValue == other.MinimumValue &&
                MaximumValue == other.MaximumValue &&
                MajorTickCount == other.MajorTickCount &&
                MinorTickCount == other.MinorTickCount;
        }

        /// <summary>
        /// Hashes the same six properties in the same order as Equals; adding a property means
        /// updating both methods together.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 813077471;
            hashCode = hashCode * -1521134295 + AxisType.GetHashCode();
            hashCode = hashCode * -1521134295 + TickStyle.GetHashCode();
            hashCode = hashCode * -1521134295 + MinimumValue.GetHashCode();
            hashCode = hashCode * -1521134295 + MaximumValue.GetHashCode();
            hashCode = hashCode * -1521134295 + MajorTickCount.GetHashCode();
            hashCode = hashCode * -1521134295 + MinorTickCount.GetHashCode();
            return hashCode;
        }
    }

    /// <summary>
    /// Edge positions and size limits as optional integers, with no equality override and no check
    /// that a minimum stays below its maximum.
    /// </summary>
    internal class GridMetrics
    {
        private int? left;

        private int? top;

        private int? right;

        private int? bottom;

        private int? minWidth;

        private int? minHeight;

        private int? maxWidth;

        private int? maxHeight;

        public int? Left
        {
            get { return left; }
            set { left = value; }
        }

        public int? Top
        {
            get { return top; }
            set { top = value; }
        }

        public int? Right
        {
            get { return right; }
            set { right = value; }
        }

        public int? Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }

        public int? MinWidth
        {
            get { return minWidth; }
            set { minWidth = value; }
        }

        public int? MinHeight
        {
            get { return minHeight; }
            set { minHeight = value; }
        }

        public int? MaxWidth
        {
            get { return maxWidth; }
            set { maxWidth = value; }
        }

        public int? MaxHeight
        {
            get { return maxHeight; }
            set { maxHeight = value; }
        }

    }

    /// <summary>
    /// Key made of an optional category and index, with equality reachable both through object and
    /// through IEquatable.
    /// </summary>
    internal class ValueKey : IEquatable<ValueKey>
    {
        private BorderLineStyle2? category;

        private int? index;

        public BorderLineStyle2? Category
        {
            get { return category; }
            set { category = value; }
        }

        public int? Index
        {
            get { return index; }
            set { index = value; }
        }

        /// <summary>
        /// Null category or index matches only null, so a key with Index 0 differs from one with no
        /// index.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ValueKey;
            return
                other != null &&
                Category == other.Category &&
                Index == other.Index;
        }

        /// <summary>
        /// Mixes Category then Index; an unset part contributes 0, so two keys with both parts
        /// unset share one hash.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 1462656076;
            hashCode = hashCode * -1521134295 + Category.GetHashCode();
            hashCode = hashCode * -1521134295 + Index.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Explicit interface method, used by EqualityComparer&lt;ValueKey&gt;.Default and so by
        /// dictionaries and sets; a direct call with a ValueKey argument binds to Equals(object)
        /// instead, so both bodies must compare the same fields.
        /// </summary>
        bool IEquatable<ValueKey>.Equals(ValueKey other)
        {
            return
                other != null &&
                Category == other.Category &&
                Index == other.Index;
        }
    }
}
