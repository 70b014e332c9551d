/*
 * Shows, in a number field panel, the editor's current decimal value turned into text by
 * DecimalGeneralFormatTranslator with the chosen DecimalGeneralFormat pattern. The field is
 * display-only and is empty when there is no editor or no value. The culture is taken from the
 * creating thread and supplies the decimal separator.
 */
using System.Globalization;
using System.Threading;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    internal class NumberDecimalGeneralFormatDisplayField:NumberDisplayField
    {
        /// <summary>
        /// Captured once, when the field is created; later culture changes on the thread do not
        /// affect this field.
        /// </summary>
        private CultureInfo _culture = System.Threading.Thread.CurrentThread.CurrentCulture;

        public NumberDecimalGeneralFormatDisplayField()
            : this(DecimalGeneralFormat.DBNum1_G)
        {
        }

        /// <summary>
        /// The constructor stores the pattern without the IsDefined check that the setter performs.
        /// </summary>
        public NumberDecimalGeneralFormatDisplayField(DecimalGeneralFormat pattern)
        {
            _pattern = pattern;
        }

        private DecimalGeneralFormat _pattern;

        public DecimalGeneralFormat Pattern
        {
            get
            {
                return _pattern;
            }
            set
            {
                // Rejects values outside the enum, such as an arbitrary integer cast to
                // DecimalGeneralFormat.
                if (!System.Enum.IsDefined(typeof(DecimalGeneralFormat), value))
                {
                    throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(DecimalGeneralFormat));
                }

                if (_pattern != value)
                {
                    _pattern = value;
                    // Layout is redone only when the pattern actually changes.
                    PerformLayout();
                }
            }
        }

        internal CultureInfo CultureInfo
        {
            get
            {
                return _culture;
            }
        }

        public override string Text
        {
            get
            {
                // With no owner, NumberEditor is null and the text is empty, as it is for a null
                // value.
                decimal? value = this.NumberEditor == null ? null : this.NumberEditor.Value;
                if (value.HasValue)
                {
                    return DecimalGeneralFormatTranslator.Translate(value.Value, Pattern, CultureInfo, CultureInfo.NumberFormat.NumberDecimalSeparator);
                }
                return string.Empty;
            }
        }

        internal override bool IsInputable
        {
            get { return false; }
        }
    }
}
