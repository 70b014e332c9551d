/*
 * Holds the leading-zero flag and the year digit type for a year display field. Both are copied
 * onto a DateYearDisplayField when an editing control or a paint helper is initialized. The
 * constructors allow setting neither value, only the leading-zero flag, or both; any value not set
 * stays at its zero default. Both Initialize overrides follow one pattern: base setup, cast, then
 * assign ShowLeadingZero followed by YearDigit to the field from CreateEditingControlObject.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <include file='documentation.xml' path='/ClassDoc/Class[@name="DateYearDisplayFieldInfo"]/*' />
	[Serializable]
    public class DateYearDisplayFieldInfo : DateInputDisplayFieldInfo
    {
        bool _showLeadingZero;
        YearDigitType _yearDigit;

        /// <summary>
        /// Initializes a new instance of the DateYearDisplayFieldInfo class using the default values.
        /// </summary>
		public DateYearDisplayFieldInfo()
		{
		}
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="DateYearDisplayFieldInfo"]/Constructor[@name="Boolean"]/*' />
        public DateYearDisplayFieldInfo(bool showLeadingZero)
        {
            // Only the flag is set here; _yearDigit keeps the zero value of YearDigitType until
            // the property or the two-argument constructor assigns it.
            _showLeadingZero = showLeadingZero;
        }
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="DateYearDisplayFieldInfo"]/Constructor[@name="Boolean_YearDigitType"]/*' />
        public DateYearDisplayFieldInfo(bool showLeadingZero, YearDigitType yearDigit)
        {
            _showLeadingZero = showLeadingZero;
            _yearDigit = yearDigit;
        }

        [DefaultValue(false)]
        [SRDescription("DateYearDisplayField.ShowLeadingZero")]
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="DateYearDisplayFieldInfo"]/Property[@name="ShowLeadingZero"]/*' />
        public bool ShowLeadingZero
        {
            get { return _showLeadingZero; }
            set { _showLeadingZero = value; }
        }

        [SRDescription("DateYearDisplayField.YearDigit")]
        [DefaultValue(YearDigitType.FourDigitYear)]
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="DateYearDisplayFieldInfo"]/Property[@name="YearDigit"]/*' />
        public YearDigitType YearDigit
        {
            get { return _yearDigit; }
            set { _yearDigit = value; }
        }

        internal override void InitializeEditingControl(object dateYearDisplayFieldValue)
        {
            base.InitializeEditingControl(dateYearDisplayFieldValue);
            DateYearDisplayField yf = dateYearDisplayFieldValue as DateYearDisplayField;	
            // Both values are assigned unconditionally, with no comparison against defaults and no
            // Reset calls on the field.
            yf.ShowLeadingZero = _showLeadingZero;
            yf.YearDigit = _yearDigit;
        }

        internal override void InitializePaintHelper(object dateYearDisplayFieldValue, bool forText, bool isGrayScale) 
        {
            base.InitializePaintHelper(dateYearDisplayFieldValue, forText, isGrayScale);
            DateYearDisplayField yf = dateYearDisplayFieldValue as DateYearDisplayField;	
            // The same copy as in InitializeEditingControl, so painted text and the editor get
            // identical year settings.
            yf.ShowLeadingZero = _showLeadingZero;
            yf.YearDigit = _yearDigit;
        }

        internal override DisplayField CreateEditingControlObject()
		{
            return new DateYearDisplayField();
        }

    }
}
