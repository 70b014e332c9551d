using System;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal delegate void SelectedDateChangedEventHandler(object sender, SelectedDateChangedEventArgs e);

    internal delegate void FocusedDateChangedEventHandler(object sender, FocusedDateChangedEventArgs e);
}

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The selection state of a calendar panel set (the month days or the year's months): one
    /// selected date or none, the focused date, and the mouse selection in progress. Dates are
    /// compared at the panel's time unit (a day, or a month for the year panels) and kept within
    /// MinDate and MaxDate.
    /// </summary>
    internal class DateSelector
    {
        private DateTime _maxDate;
        private DateTime _minDate;
        private readonly TimeUnit _timeUnit;
        private readonly IDateSelectable _owner;

        private DateTime _focusedItem = DateTime.Today;
        private DateTime? _selectedDate;
        private Months _firstMonthInView = Months.Default;

        private bool _dragging;
        private DateTime? _originItem;
        private bool _hasSetOriginalItem;

        public event SelectedDateChangedEventHandler SelectedDateChanged;
        public event FocusedDateChangedEventHandler FocusedDateChanged;
        public event EventHandler SelectionCanceled;
        public event EventHandler InternalFocusedItemChanged;

        public DateSelector(DateTime maxDate, DateTime minDate, TimeUnit timeUnit, IDateSelectable owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }
            if (minDate > maxDate)
            {
                throw new ArgumentException(SR.GetString("ArgumentException.MinDateGreaterThanMaxDate"));
            }
            this._maxDate = maxDate;
            this._minDate = minDate;
            this._timeUnit = timeUnit;
            this._owner = owner;
            this._focusedItem = this.Clamp(DateTime.Today);
        }

        public IDateSelectable Owner
        {
            get { return this._owner; }
        }

        public TimeUnit TimeUnit
        {
            get { return this._timeUnit; }
        }

        /// <summary>The latest date that can be focused or selected; the focus and selection move inside it.</summary>
        public DateTime MaxDate
        {
            get { return this._maxDate; }
            set
            {
                this._maxDate = value;
                if (this._minDate > value)
                {
                    this._minDate = value;
                }
                this.KeepInRange();
            }
        }

        /// <summary>The earliest date that can be focused or selected.</summary>
        public DateTime MinDate
        {
            get { return this._minDate; }
            set
            {
                this._minDate = value;
                if (this._maxDate < value)
                {
                    this._maxDate = value;
                }
                this.KeepInRange();
            }
        }

        /// <summary>The first month of the year panels.</summary>
        public Months FirstMonthInView
        {
            get { return this._firstMonthInView; }
            set { this._firstMonthInView = value; }
        }

        /// <summary>The focused date; setting it (within range) raises FocusedDateChanged when it moves to another item.</summary>
        public DateTime FocusedItem
        {
            get { return this._focusedItem; }
            set
            {
                DateTime newValue = this.Clamp(value);
                DateTime old = this._focusedItem;
                this._focusedItem = newValue;
                if (!this.IsSameItem(old, newValue))
                {
                    this.OnFocusedDateChanged(new FocusedDateChangedEventArgs(old));
                }
            }
        }

        /// <summary>The focused date as the panels move it (keyboard and scrolling): raises InternalFocusedItemChanged instead.</summary>
        public DateTime InternalFocusedItem
        {
            get { return this._focusedItem; }
            set
            {
                DateTime newValue = this.Clamp(value);
                bool changed = !this.IsSameItem(this._focusedItem, newValue);
                this._focusedItem = newValue;
                if (changed)
                {
                    this.InternalFocusedItemChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>Moves the focus without raising any event (keeping two panel sets in step).</summary>
        public void InternalSetFocusedItem(DateTime value)
        {
            this._focusedItem = this.Clamp(value);
        }

        /// <summary>
        /// The selected date, or null; setting a date outside MinDate..MaxDate selects nothing.
        /// SelectedDateChanged is raised when the selected item changes.
        /// </summary>
        public DateTime? SelectedDate
        {
            get { return this._selectedDate; }
            set
            {
                DateTime? newValue = value;
                if (newValue.HasValue && !this.IsInRange(newValue.Value))
                {
                    newValue = null;
                }
                DateTime? old = this._selectedDate;
                this._selectedDate = newValue;
                if (!this.IsSameItem(old, newValue))
                {
                    this.OnSelectedDateChanged(new SelectedDateChangedEventArgs(old));
                }
            }
        }

        /// <summary>Sets the selection without raising any event.</summary>
        public void InternalSetSelectedDate(DateTime? value)
        {
            this._selectedDate = value.HasValue && this.IsInRange(value.Value) ? value : null;
        }

        /// <summary>Whether the date is the selected one, compared at the given unit.</summary>
        public bool IsSelected(DateTime date, TimeUnit timeUnit)
        {
            return this._selectedDate.HasValue && SameItem(this._selectedDate.Value, date, timeUnit);
        }

        /// <summary>Whether a mouse selection is in progress (between MouseDownTo and the end of the drag).</summary>
        public bool Dragging
        {
            get { return this._dragging; }
        }

        /// <summary>Where the mouse selection started.</summary>
        public DateTime? OriginItem
        {
            get { return this._originItem; }
            set { this._originItem = value; }
        }

        /// <summary>Whether OriginItem was taken for the current keyboard or mouse operation.</summary>
        public bool HasSetOriginalItem
        {
            get { return this._hasSetOriginalItem; }
            set { this._hasSetOriginalItem = value; }
        }

        /// <summary>Starts a mouse selection on the date: it is focused and remembered as the origin.</summary>
        public void MouseDownTo(DateTime date)
        {
            if (!this.IsInRange(date))
            {
                return;
            }
            this._dragging = true;
            this._originItem = date;
            this._hasSetOriginalItem = true;
            this.FocusedItem = date;
        }

        /// <summary>Follows the mouse while a selection is in progress: the date under it takes the focus.</summary>
        public void MouseMoveTo(DateTime date)
        {
            if (!this._dragging || !this.IsInRange(date))
            {
                return;
            }
            this.FocusedItem = date;
        }

        /// <summary>Ends the mouse selection: the focused date becomes the selected one.</summary>
        public void MouseUpTo(DateTime date)
        {
            if (!this._dragging)
            {
                return;
            }
            this._dragging = false;
            if (this.IsInRange(date))
            {
                this.FocusedItem = date;
                this.SelectedDate = date;
            }
        }

        /// <summary>Abandons the mouse selection in progress, leaving the selection as it was.</summary>
        public void CancelSelecting()
        {
            bool wasDragging = this._dragging;
            this._dragging = false;
            this._originItem = null;
            this._hasSetOriginalItem = false;
            if (wasDragging)
            {
                this.SelectionCanceled?.Invoke(this, EventArgs.Empty);
            }
        }

        protected virtual void OnSelectedDateChanged(SelectedDateChangedEventArgs e)
        {
            this.SelectedDateChanged?.Invoke(this, e);
        }

        protected virtual void OnFocusedDateChanged(FocusedDateChangedEventArgs e)
        {
            this.FocusedDateChanged?.Invoke(this, e);
        }

        private bool IsInRange(DateTime date)
        {
            return CompareItem(date, this._minDate, this._timeUnit) >= 0 && CompareItem(date, this._maxDate, this._timeUnit) <= 0;
        }

        private DateTime Clamp(DateTime date)
        {
            if (date < this._minDate)
            {
                return this._minDate;
            }
            if (date > this._maxDate)
            {
                return this._maxDate;
            }
            return date;
        }

        private void KeepInRange()
        {
            this._focusedItem = this.Clamp(this._focusedItem);
            if (this._selectedDate.HasValue && !this.IsInRange(this._selectedDate.Value))
            {
                this.SelectedDate = null;
            }
        }

        private bool IsSameItem(DateTime a, DateTime b)
        {
            return SameItem(a, b, this._timeUnit);
        }

        private bool IsSameItem(DateTime? a, DateTime? b)
        {
            if (a.HasValue != b.HasValue)
            {
                return false;
            }
            return !a.HasValue || SameItem(a.Value, b.Value, this._timeUnit);
        }

        private static bool SameItem(DateTime a, DateTime b, TimeUnit timeUnit)
        {
            return CompareItem(a, b, timeUnit) == 0;
        }

        /// <summary>Compares two dates at the unit: by year and month for months, by year for years, by day otherwise.</summary>
        private static int CompareItem(DateTime a, DateTime b, TimeUnit timeUnit)
        {
            switch (timeUnit)
            {
                case TimeUnit.Year:
                    return a.Year.CompareTo(b.Year);
                case TimeUnit.Month:
                    int byYear = a.Year.CompareTo(b.Year);
                    return byYear != 0 ? byYear : a.Month.CompareTo(b.Month);
                default:
                    return a.Date.CompareTo(b.Date);
            }
        }
    }
}
