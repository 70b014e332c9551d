/*
 * Holds one DayOfWeekHolidayPolicy per day of the week and lets the designer recreate it in code.
 * The seven policies are stored in fields reachable through named properties, a read-only indexer
 * keyed by System.DayOfWeek, and AllDaysOfWeek, which returns them in Sunday-to-Saturday order.
 * The array constructor takes the same order, which lets Clone and WeekdaysConverter rebuild an
 * instance from AllDaysOfWeek.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [TypeConverter(typeof(WeekdaysConverter))]
    [Serializable]
    public class Weekdays : ICloneable
    {
        /// <summary>
        /// Each field holds the default policy value until a constructor or setter assigns it.
        /// </summary>
        private DayOfWeekHolidayPolicy _sun;
        private DayOfWeekHolidayPolicy _mon;
        private DayOfWeekHolidayPolicy _tue;
        private DayOfWeekHolidayPolicy _wed;
        private DayOfWeekHolidayPolicy _thu;
        private DayOfWeekHolidayPolicy _fri;
        private DayOfWeekHolidayPolicy _sat;

        public Weekdays()
        {

        }

        /// <summary>
        /// Only Saturday and Sunday are set; the other five days keep the default policy value.
        /// </summary>
        public Weekdays(DayOfWeekHolidayPolicy saturday, DayOfWeekHolidayPolicy sunday)
        {
            this._sat = saturday;
            this._sun = sunday;
        }

        public Weekdays(DayOfWeekHolidayPolicy[] daysOfWeek)
        {
            if (daysOfWeek == null)
            {
                throw new ArgumentNullException("daysOfWeek");
            }

            // Exactly seven entries are required. Index 0 is Sunday and index 6 is Saturday,
            // matching the numeric values of System.DayOfWeek.
            if (daysOfWeek.Length != 7)
            {
                throw new ArgumentException(SR.GetString("Weekdays.Weekdays"));
            }

            this._sun = daysOfWeek[0];
            this._mon = daysOfWeek[1];
            this._tue = daysOfWeek[2];
            this._wed = daysOfWeek[3];
            this._thu = daysOfWeek[4];
            this._fri = daysOfWeek[5];
            this._sat = daysOfWeek[6];
        }

        /// <summary>
        /// Read-only; callers change a day through its named property.
        /// </summary>
        public DayOfWeekHolidayPolicy this[System.DayOfWeek dayOfWeek]
        {
            get
            {
                switch (dayOfWeek)
                {
                    case System.DayOfWeek.Monday:
                        return _mon;
                    case System.DayOfWeek.Tuesday:
                        return _tue;
                    case System.DayOfWeek.Wednesday:
                        return _wed;
                    case System.DayOfWeek.Thursday:
                        return _thu;
                    case System.DayOfWeek.Friday:
                        return _fri;
                    case System.DayOfWeek.Saturday:
                        return _sat;
                    // Sunday and any value outside Monday to Saturday, such as (DayOfWeek)9,
                    // return the Sunday policy.
                    default: //Default as sun.
                        return _sun;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Sunday.
        /// </summary>
        public DayOfWeekHolidayPolicy Sunday
        {
            get { return _sun; }
            set { _sun = value; }
        }

        /// <summary>
        /// Gets or sets the Monday.
        /// </summary>
        public DayOfWeekHolidayPolicy Monday
        {
            get { return _mon; }
            set { _mon = value; }
        }

        /// <summary>
        /// Gets or sets the Tuesday.
        /// </summary>
        public DayOfWeekHolidayPolicy Tuesday
        {
            get { return _tue; }
            set { _tue = value; }
        }

        /// <summary>
        /// Gets or sets the Wednesday.
        /// </summary>
        public DayOfWeekHolidayPolicy Wednesday
        {
            get { return _wed; }
            set { _wed = value; }
        }

        /// <summary>
        /// Gets or sets the Thursday.
        /// </summary>
        public DayOfWeekHolidayPolicy Thursday
        {
            get { return _thu; }
            set { _thu = value; }
        }

        /// <summary>
        /// Gets or sets the Friday.
        /// </summary>
        public DayOfWeekHolidayPolicy Friday
        {
            get { return _fri; }
            set { _fri = value; }
        }

        /// <summary>
        /// Gets or sets the Saturday.
        /// </summary>
        public DayOfWeekHolidayPolicy Saturday
        {
            get { return _sat; }
            set { _sat = value; }
        }

        /// <summary>
        /// Builds a new array on each call, so changing its elements does not change this instance.
        /// </summary>
        [Browsable(false)]
        public DayOfWeekHolidayPolicy[] AllDaysOfWeek
        {
            get { return new DayOfWeekHolidayPolicy[] { _sun, _mon, _tue, _wed, _thu, _fri, _sat }; }
        }

        /// <summary>
        /// Because DayOfWeekHolidayPolicy is a struct, the new instance gets its own copies of all
        /// seven policies.
        /// </summary>
        public object Clone()
        {
            return new Weekdays(this.AllDaysOfWeek);
        }
    }

    /// <summary>
    /// Lets designer serialization emit a Weekdays as a call to its array constructor fed with
    /// AllDaysOfWeek. Every other conversion is left to the base TypeConverter.
    /// </summary>
    internal class WeekdaysConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if ((destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) && (value is Weekdays))
            {
                ConstructorInfo ctor = typeof(Weekdays).GetConstructor(
                    new Type[] { typeof(DayOfWeekHolidayPolicy[]) });

                // Falls back to the base conversion if the array constructor is not found.
                if (ctor != null)
                {
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(
                        ctor, new object[] { ((Weekdays)value).AllDaysOfWeek });
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
