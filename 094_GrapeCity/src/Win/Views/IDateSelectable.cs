using System;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Decides which dates can be selected or focused, down to the given time unit.
    /// </summary>
    internal interface IDateSelectable
    {
        /// <summary>
        /// Gets the selectable dates under a month.
        /// </summary>
        /// <param name="item">The base date to search.</param>
        /// <param name="minTimeUnit">The minimum time unit to search.</param>
        DateTime[] GetSelectableDatesInTimeUnit(DateTime item, TimeUnit minTimeUnit);

        /// <summary>
        /// Checks whether the specified date is able select.
        /// </summary>
        /// <param name="item">The date to check.</param>
        /// <param name="minTimeUnit">The minimum time unit to check.</param>
        bool CanSelect(DateTime item, TimeUnit minTimeUnit);

        /// <summary>
        /// A date may be focusable even where it is not selectable.
        /// </summary>
        bool CanFocus(DateTime item, TimeUnit minTimeUnit);
    }
}
