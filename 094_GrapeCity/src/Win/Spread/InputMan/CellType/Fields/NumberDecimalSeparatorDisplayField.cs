/*
 * Wraps a view object, created in the constructor, and forwards DecimalSeparator to it. The
 * ShouldSerialize and Reset helpers treat the first character of the current thread culture's
 * decimal separator as the default value.
 */
using System.Drawing.Design;
using System.Threading;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Displays a decimal separator. Supports multiple character lengths.
    /// </summary>
    public class NumberDecimalSeparatorDisplayField : NumberDisplayField
    {
        #region コンストラクタ

        /// <summary>
        /// Constructs a new instance of the <see cref="NumberDecimalSeparatorDisplayField"/> class.
        /// </summary>
        public NumberDecimalSeparatorDisplayField()
        {
            this.DisplayFieldImp = new GrapeCity.Win.Views.NumberDecimalSeparatorDisplayField();
        }

        #endregion
  
        /// <summary>
        /// Gets or sets the decimal separator character.
        /// </summary>
        [
        SRDescription("NumberDecimalSeparatorDisplayField.DecimalSeparator"),
        ]
        public char DecimalSeparator
        {
            get => this.DisplayFieldImp.DecimalSeparator;
            set => this.DisplayFieldImp.DecimalSeparator = value;
        }

        internal new GrapeCity.Win.Views.NumberDecimalSeparatorDisplayField DisplayFieldImp
        {
            // The base field is narrowed to the view type with as, so this returns null if the
            // base holds some other kind of display field.
            get => base.DisplayFieldImp as GrapeCity.Win.Views.NumberDecimalSeparatorDisplayField;
            set => base.DisplayFieldImp = value;
        }

        #region Util
        internal bool ShouldSerializeDecimalSeparator()
        {
            // Only the first character of the culture's separator is compared: under a culture
            // whose separator is ",", a field holding ',' is not serialized, while '.' is.
            return this.DecimalSeparator != Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
        }
        internal void ResetDecimalSeparator()
        {
            this.DecimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
        }
        #endregion
    }
}
