/*
 * Stores which WeekdayPattern a weekday display field uses and applies it to a
 * DateWeekdayDisplayField during editing-control and paint-helper setup. Each Initialize override
 * calls the base first, then casts the object and copies the pattern onto the field that
 * CreateEditingControlObject produces.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <include file='documentation.xml' path='/ClassDoc/Class[@name="DateWeekdayDisplayFieldInfo"]/*' />
	[Serializable]
    public class DateWeekdayDisplayFieldInfo : DateInputDisplayFieldInfo
    {
        /// <summary>
        /// Not initialized here, so the parameterless constructor leaves it at the zero value of
        /// WeekdayPattern.
        /// </summary>
        WeekdayPattern _pattern;
        
        /// <summary>
        /// Initializes a new instance of the DateWeekdayDisplayFieldInfo class using the default values.
        /// </summary>
		public DateWeekdayDisplayFieldInfo()
		{
		}
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="DateWeekdayDisplayFieldInfo"]/Constructor[@name="WeekdayPattern"]/*' />
        public DateWeekdayDisplayFieldInfo(WeekdayPattern pattern)
        {
            // Assigned directly with no range check, as in the property setter, so any enum value,
            // including an undefined number, is stored as given.
            _pattern = pattern;
        }

        [SRDescription("DateWeekdayDisplayField.Pattern")]
        [DefaultValue(WeekdayPattern.WeekdayName)]
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="DateWeekdayDisplayFieldInfo"]/Property[@name="Pattern"]/*' />
        public WeekdayPattern Pattern
        {
            get { return _pattern; }
            set { _pattern = value; }
        }

        internal override void InitializeEditingControl(object dateWeekdayDisplayFieldValue)
        {
            base.InitializeEditingControl(dateWeekdayDisplayFieldValue);
            DateWeekdayDisplayField df = dateWeekdayDisplayFieldValue as DateWeekdayDisplayField;	
            // Assigned after base setup, so this info object's pattern replaces whatever the field
            // held before.
            df.Pattern = _pattern;
        }

        internal override void InitializePaintHelper(object dateWeekdayDisplayFieldValue, bool forText, bool isGrayScale) 
        {
            base.InitializePaintHelper(dateWeekdayDisplayFieldValue, forText, isGrayScale);
            DateWeekdayDisplayField df = dateWeekdayDisplayFieldValue as DateWeekdayDisplayField;	
            df.Pattern = _pattern;
        }

        internal override DisplayField CreateEditingControlObject()
		{
            return new DateWeekdayDisplayField();
        }
    }
}
