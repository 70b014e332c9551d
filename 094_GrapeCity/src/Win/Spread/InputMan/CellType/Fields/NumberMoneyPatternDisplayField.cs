using System.Drawing.Design;
using System.ComponentModel;
using System.Threading;
using GrapeCity.Win.Spread.InputMan;

#pragma warning disable 1587
/// <summary>
/// Displays number with money format based on <see cref="NumberMoneyPatternField"/> class.
/// </summary>
#pragma warning restore 1587
namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	#pragma warning disable 1587
    /// <summary>
    /// Displays number with money format based on <see cref="NumberMoneyPatternField"/> class.
    /// </summary>
	#pragma warning restore 1587

    public class NumberMoneyPatternDisplayField : NumberDisplayField
    {
        #region Constructor
        /// <summary>
        /// Constructs a new instance of the <see cref="NumberMoneyPatternDisplayField"/> class.
        /// </summary>
#pragma warning disable 1587
        public NumberMoneyPatternDisplayField()
#pragma warning restore 1587
        {
            // The pattern starts from the view field's initial value. The DefaultValue attribute
            // on Pattern must match it, or the designer will save or skip the wrong value.
            this.DisplayFieldImp = new GrapeCity.Win.Views.NumberMoneyPatternDisplayField();
        }

        /// <summary>
        /// Constructs a new instance of the <see cref="NumberMoneyPatternDisplayField"/> class.
        /// </summary>
        /// <param name="pattern">
        /// Format string specifying the pattern for the value of the field.
        /// </param>
#pragma warning disable 1587
        public NumberMoneyPatternDisplayField(string pattern)
#pragma warning restore 1587
        {
            // The pattern string is passed to the view field unchanged.
            this.DisplayFieldImp = new GrapeCity.Win.Views.NumberMoneyPatternDisplayField(pattern);
        }
        #endregion

        /// <summary>
        /// Gets or sets the string specifying pattern for the field.
        /// </summary>
        [
        SRDescription("NumberMoneyPatternDisplayField.Pattern"),
        DefaultValue("###[####:万]"),
        TypeConverter(typeof(NumberMoneyPatternDisplayFieldTypeConverter)),
        ]
        public string Pattern
        {
            // The type converter supplies designer choices. The string is interpreted by the view
            // field.
            get => this.DisplayFieldImp.Pattern;
            set => this.DisplayFieldImp.Pattern = value;
        }

        /// <summary>
        /// Gets or sets the decimal separator character to the specified value.
        /// </summary>
        [
        SRDescription("NumberMoneyPatternDisplayField.DecimalSeparator"),
        ]
        public char DecimalSeparator
        {
            // This separator has no DefaultValue attribute because its default follows the current
            // culture through the helpers below.
            get => this.DisplayFieldImp.DecimalSeparator;
            set => this.DisplayFieldImp.DecimalSeparator = value;
        }

        /// <summary>
        /// Gets or sets the group separator character to the specified value.
        /// </summary>
        [
        SRDescription("NumberMoneyPatternDisplayField.GroupSeparator"),
        ]
        public char GroupSeparator
        {
            // The group separator's default also follows the culture, through the helpers below.
            get => this.DisplayFieldImp.GroupSeparator;
            set => this.DisplayFieldImp.GroupSeparator = value;
        }

        internal new GrapeCity.Win.Views.NumberMoneyPatternDisplayField DisplayFieldImp
        {
            // The 'as' cast yields null for any other display field type.
            get => base.DisplayFieldImp as GrapeCity.Win.Views.NumberMoneyPatternDisplayField;
            set => base.DisplayFieldImp = value;
        }

        #region Util
        internal bool ShouldSerializeDecimalSeparator()
        {
            // Only the first character of the culture's decimal separator counts as the default.
            return this.DecimalSeparator != Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
        }
        internal void ResetDecimalSeparator()
        {
            this.DecimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
        }
        internal bool ShouldSerializeGroupSeparator()
        {
            // Only the first character of the culture's group separator counts as the default.
            return this.GroupSeparator != Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator[0];
        }
        internal void ResetGroupSeparator()
        {
            // This uses the culture that is current at the moment of reset.
            this.GroupSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator[0];
        }
        #endregion
    }
}
