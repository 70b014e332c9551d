/*
 * Holds the 12-hour mode setting for a short-hour date field and copies it onto a
 * DateShortHourField whenever an editing control or a paint helper is set up.
 * CreateEditingControlObject supplies the field instance. Each Initialize override first lets the
 * base class apply the shared settings, then casts the object and assigns Hour12Mode.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <include file='documentation.xml' path='/ClassDoc/Class[@name="DateShortHourFieldInfo"]/*' />
	[Serializable]
    public class DateShortHourFieldInfo : DateInputFieldInfo
    {
         /// <summary>
        /// Initializes a new instance of the DateShortHourFieldInfo class using the default values.
        /// </summary>
		public DateShortHourFieldInfo()
		{
		}

		/// <summary>
		/// Matches the DefaultValue attribute on the property, so the designer treats Hour0As12 as
		/// unchanged.
		/// </summary>
		private Hour12Mode _hour12Mode = Hour12Mode.Hour0As12;
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="DateShortHourFieldInfo"]/Property[@name="Hour12Mode"]/*' />
		[SRDescription("DateShortHourField.Hour12Mode")]
		[DefaultValue(Hour12Mode.Hour0As12)]
		public Hour12Mode Hour12Mode
		{
			get{return _hour12Mode;}
			set{_hour12Mode = value;}
		}

		internal override void InitializeEditingControl(object dateShortHourFieldValue)
		{
			base.InitializeEditingControl(dateShortHourFieldValue);
			// The object must be a DateShortHourField; any other type makes tf null, and the next
			// assignment then throws.
			DateShortHourField tf = dateShortHourFieldValue as DateShortHourField;	
			tf.Hour12Mode = _hour12Mode;
		}

		internal override void InitializePaintHelper(object dateShortHourFieldValue, bool forText, bool isGrayScale) 
		{
			base.InitializePaintHelper(dateShortHourFieldValue, forText, isGrayScale);
			DateShortHourField tf = dateShortHourFieldValue as DateShortHourField;	
			tf.Hour12Mode = _hour12Mode;
		}

		internal override Field CreateEditingControlObject()
		{
            return new DateShortHourField();
        }
    }
}
