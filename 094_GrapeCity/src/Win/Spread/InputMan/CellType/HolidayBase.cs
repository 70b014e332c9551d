using System.Runtime.CompilerServices;
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Represents the base class of the holiday.
    /// </summary>
    [Serializable]
    public abstract class HolidayBase : INotifyPropertyChanged, IHoliday, ICloneable
    {
        #region event

        /// <summary>
        /// Subscribers are not serialized; a deserialized holiday starts with no handlers, so
        /// listeners must subscribe again.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Handlers are combined on the field; removing one that was never added leaves the
            // list unchanged.
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        #endregion
        #region IHoliday members

        /// <summary>
        /// Gets whether the date is a holiday.
        /// </summary>
        /// <param name="date">Date to examine.</param>
        /// <returns>True if the date is a holiday, false otherwise.</returns>
        public abstract bool IsHoliday(DateTime date);

        /// <summary>
        /// Gets the type of the day.
        /// </summary>
        /// <param name="date">Date to get day type.</param>
        /// <returns>Type of the day.</returns>
        public abstract DayType TypeOfDay(DateTime date);
                
        /// <summary>
        /// Gets whether the holiday occurs every year on the same day.
        /// </summary>
        /// <value>True if the holiday occurs every year on the same day, false otherwise.</value>
        public abstract bool IsYearly { get;}
        #endregion

        #region public members

        /// <summary>
        /// Gets or sets the name of the holiday.
        /// </summary>
        /// <value>Name of the holiday.</value>
        [SRDescription("HolidayBase.Name")]
        public abstract string Name {get;set;}

        /// <summary>
        /// Creates other object that is a copy of current.
        /// </summary>
        /// <returns>Copy of the current instance.</returns>
        public abstract object Clone();
        #endregion
        #region protected members

        /// <summary>
        /// Called when a property value changes.
        /// </summary>
        /// <param name="e">Information about the event.</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Null when nothing is subscribed, including right after deserialization.
            if (_propertyChanged != null)
            {
                // Handlers run synchronously on the caller's thread with this instance as sender.
                _propertyChanged(this, e);
            }
        }
        #endregion
    }
}
