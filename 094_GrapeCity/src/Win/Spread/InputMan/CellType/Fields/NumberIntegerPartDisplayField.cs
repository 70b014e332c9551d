using System.Drawing.Design;
using System.ComponentModel;
using System.Threading;
using GrapeCity.Win.Spread.InputMan;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Displays the integer part of a numeric value, with commas (or another user-defined character) separating 
    /// each group of digits.
    /// </summary>
    public class NumberIntegerPartDisplayField : NumberDisplayField
    {
        #region コンストラクタ

        /// <summary>
        /// Constructs a new instance of the <see cref="NumberIntegerPartDisplayField"/> class.
        /// </summary>
        public NumberIntegerPartDisplayField()
        {
            // This type has no constructor that takes a separator or group sizes. Those start from
            // whatever the view field sets.
            this.DisplayFieldImp = new GrapeCity.Win.Views.NumberIntegerPartDisplayField();
        }

        #endregion

        /// <summary>
        /// Gets or sets the group separator character.
        /// </summary>
        [
        SRDescription("NumberIntegerPartDisplayField.GroupSeparator"),
        ]
        public char GroupSeparator
        {
            // Only a single character is kept. Culture separators longer than one character are
            // cut to their first character by the helpers below.
            get => this.DisplayFieldImp.GroupSeparator;
            set => this.DisplayFieldImp.GroupSeparator = value;
        }

        /// <summary>
        /// Gets or sets the group size integer array.
        /// </summary>
        [
        SRDescription("NumberIntegerPartDisplayField.GroupSizes"),
        ]
        public int[] GroupSizes
        {
            // These are digit counts per group, counted from the decimal point outward, following
            // .NET NumberGroupSizes. For example, {3} shows 1234567 as 1,234,567.
            get => this.DisplayFieldImp.GroupSizes;
            set => this.DisplayFieldImp.GroupSizes = value;
        }

        /// <summary>
        /// Gets or sets the minimum number of digits to display.
        /// </summary>
        [
        SRDescription("NumberIntegerPartDisplayField.MinDigits"),
        DefaultValue(1),
        ]
        public int MinDigits
        {
            // DefaultValue(1) means a value of 1 is not saved. Presumably this keeps at least one
            // integer digit, such as "0" for zero.
            get => this.DisplayFieldImp.MinDigits;
            set => this.DisplayFieldImp.MinDigits = value;
        }

        /// <summary>
        /// Gets the displayed value.
        /// </summary>
        [
        Browsable(false),
        ]
        internal decimal? Value
        {
            // This is null when there is nothing to display. It is internal and hidden from the
            // property grid.
            get => this.DisplayFieldImp.Value;
        }

        /// <summary>
        /// The 'as' cast yields null if the base holds a different display field type.
        /// </summary>
        internal new GrapeCity.Win.Views.NumberIntegerPartDisplayField DisplayFieldImp
        {
            get => base.DisplayFieldImp as GrapeCity.Win.Views.NumberIntegerPartDisplayField;
            set => base.DisplayFieldImp = value;
        }

        #region Util
        internal bool ShouldSerializeGroupSeparator()
        {
            // Only the first character of the culture's group separator is compared. For a
            // multi-character separator, the first character counts as the default.
            return this.GroupSeparator != Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator[0];
        }
        internal void ResetGroupSeparator()
        {
            this.GroupSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator[0];
        }
        internal bool ShouldSerializeGroupSizes()
        {
            // This compares the array reference, not its contents.
            return this.GroupSizes != Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSizes;
        }
        internal void ResetGroupSizes()
        {
            // This assigns the culture's own array instance.
            this.GroupSizes = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSizes;
        }
        #endregion
    }
}
