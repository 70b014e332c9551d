/*
 * Keeps a one-character system date format pattern for a system-format display field, with "G" as
 * the default. Any pattern that is not among the keywords listed by the view's
 * DateSystemFormatDisplayField is rejected. Validation runs in the Pattern setter, so both the
 * property and the string constructor throw FormatException on a bad value. The two Initialize
 * overrides run base setup first and then push the pattern onto the DateSystemFormatDisplayField
 * created by CreateEditingControlObject.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <include file='documentation.xml' path='/ClassDoc/Class[@name="DateSystemFormatDisplayFieldInfo"]/*' />
	[Serializable]
    public class DateSystemFormatDisplayFieldInfo : DateInputDisplayFieldInfo
    {
        string _pattern = "G";
        /// <summary>
        /// Initializes a new instance of the DateSystemFormatDisplayFieldInfo class using the default values.
        /// </summary>
		public DateSystemFormatDisplayFieldInfo()
		{
		}
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="DateSystemFormatDisplayFieldInfo"]/Constructor[@name="String"]/*' />
		public DateSystemFormatDisplayFieldInfo(string pattern) 
		{
			// Goes through the property setter rather than the field, so the constructor argument
			// is validated; for example "GG" fails the length check and throws FormatException.
			Pattern = pattern;
		}

        [SRDescription("DateSystemFormatDisplayField.Pattern")]
        [DefaultValue("G")]
        [TypeConverter(typeof(DateSystemFormatDisplayFieldTypeConverter))]
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="DateSystemFormatDisplayFieldInfo"]/Property[@name="Pattern"]/*' />
        public string Pattern
        {
            get { return _pattern; }
            set
            {
                if (IsValid(value))
                    _pattern = value;
                else
                    throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern",value));
            }
        }
        /// <summary>
        /// pattern(string)がシステムフォーマット表示フィールドで使用できるか
        /// </summary>
        private static bool IsValid(string pattern)
        {
            // Null, or any length other than one, is rejected before the keyword lookup, so
            // multi-character custom formats are never accepted.
            if (pattern == null || pattern.Length != 1)
                return false;
            if (Views.DateSystemFormatDisplayField.SystemFormtKeyWords.Contains(pattern))
                return true;
            return false;
        }

        internal override void InitializeEditingControl(object dateSystemFormatDisplayFieldValue)
        {
            base.InitializeEditingControl(dateSystemFormatDisplayFieldValue);
            // Requires a DateSystemFormatDisplayField; any other type makes sf null, and the
            // assignment below then throws.
            DateSystemFormatDisplayField sf = dateSystemFormatDisplayFieldValue as DateSystemFormatDisplayField;	
            sf.Pattern = _pattern;
        }

        internal override void InitializePaintHelper(object dateSystemFormatDisplayFieldValue, bool forText, bool isGrayScale) 
        {
            base.InitializePaintHelper(dateSystemFormatDisplayFieldValue, forText, isGrayScale);
            DateSystemFormatDisplayField sf = dateSystemFormatDisplayFieldValue as DateSystemFormatDisplayField;	
            sf.Pattern = _pattern;
        }

        internal override DisplayField CreateEditingControlObject()
		{
            return new DateSystemFormatDisplayField();
        }
    }
}
