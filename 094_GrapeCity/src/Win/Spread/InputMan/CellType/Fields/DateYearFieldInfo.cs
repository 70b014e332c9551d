/*
 * Configures a year input field: how many digits it uses and its TwoDigitYearMax cutoff. The
 * cutoff defaults to the Gregorian calendar's TwoDigitYearMax from CalendarHelper, and the
 * ShouldSerialize and Reset methods compare against that same value. When the editing control or
 * paint helper is initialized, the cutoff is pushed to the DateYearField only if it differs from
 * that default. Otherwise the field's own cutoff is reset.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using CalendarHelper = GrapeCity.Win.Views.CalendarHelper;
    /// <include file='documentation.xml' path='/ClassDoc/Class[@name="DateYearFieldInfo"]/*' />
	[Serializable]
    public class DateYearFieldInfo : DateInputFieldInfo
    {
        YearDigitType _yearDigit;
        /// <summary>
        /// Read once when the instance is created, so the int is copied into this instance at
        /// construction.
        /// </summary>
        int _twoDigitYearMax = Views.CalendarHelper.GregorianCalendar.TwoDigitYearMax;

        /// <summary>
        /// Initializes a new instance of the DateYearFieldInfo class using the default values.
        /// </summary>
		public DateYearFieldInfo()
		{
		}
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="DateYearFieldInfo"]/Constructor[@name="YearDigitType"]/*' />
        public DateYearFieldInfo(YearDigitType yearDigit)
        {
            _yearDigit = yearDigit;
        }

        [SRDescription("DateYearField.TwoDigitYearMax")]
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="DateYearFieldInfo"]/Property[@name="TwoDigitYearMax"]/*' />
        public int TwoDigitYearMax
        { 
            get 
            {
                return _twoDigitYearMax;
            }
            set 
            {
                // Accepts 99 through 9999 inclusive; for example 2049 is stored, while 98 or 10000
                // throws ArgumentOutOfRangeException and leaves the old value in place.
                if (value < 99 || value > 9999)
                    throw new ArgumentOutOfRangeException("TwoDigitYearMax", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "TwoDigitYearMax", value.ToString(), 99, 9999));
                _twoDigitYearMax = value; 
            }
        }
        internal bool ShouldSerializeTwoDigitYearMax()
        {
            // True only when the cutoff differs from the calendar default. Besides designer
            // serialization, this also decides, in both Initialize overrides, whether the value is
            // pushed to the field.
            return (TwoDigitYearMax != Views.CalendarHelper.GregorianCalendar.TwoDigitYearMax);
        }
        internal void ResetTwoDigitYearMax()
        {
            TwoDigitYearMax = Views.CalendarHelper.GregorianCalendar.TwoDigitYearMax;
        }

        [SRDescription("DateYearField.YearDigit")]
        [DefaultValue(YearDigitType.FourDigitYear)]
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="DateYearFieldInfo"]/Property[@name="YearDigit"]/*' />
        public YearDigitType YearDigit
        {
            get { return _yearDigit; }
            set { _yearDigit = value; }
        }

        internal override void InitializeEditingControl(object dateYearFieldValue)
        {
            base.InitializeEditingControl(dateYearFieldValue);
            DateYearField yf = dateYearFieldValue as DateYearField;
            // With a default or zero cutoff the field is reset instead, so it does not keep a
            // cutoff from an earlier setup.
            if (ShouldSerializeTwoDigitYearMax() && _twoDigitYearMax != 0)
            {
                yf.TwoDigitYearMax = _twoDigitYearMax;
            }
            else
            {
                yf.ResetTwoDigitYearMax();
            }
            yf.YearDigit = _yearDigit;
        }

        internal override void InitializePaintHelper(object dateYearFieldValue, bool forText, bool isGrayScale) 
        {
            base.InitializePaintHelper(dateYearFieldValue, forText, isGrayScale);
            DateYearField yf = dateYearFieldValue as DateYearField;
            if (ShouldSerializeTwoDigitYearMax() && _twoDigitYearMax != 0)
            {
                yf.TwoDigitYearMax = _twoDigitYearMax;
            }
            else if (yf.ShouldSerializeTwoDigitYearMax())
            {
                yf.ResetTwoDigitYearMax();
            }
            yf.YearDigit = _yearDigit;
        }

        internal override Field CreateEditingControlObject()
		{
            return new DateYearField();
        }

    }
}
