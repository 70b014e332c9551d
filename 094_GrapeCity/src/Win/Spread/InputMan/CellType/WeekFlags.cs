using System;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    ///<summary>
    /// Specifies the visibility of week.
    /// </summary>
    [Flags]
    public enum WeekFlags
    {
        /// <summary>
        /// Hide all Day.
        /// </summary>
        None = 0x00,
        /// <summary>
        /// Show the week of first.
        /// </summary>
        FirstWeek = 0x01,
        /// <summary>
        /// Show the week of second.
        /// </summary>
        SecondWeek = 0x02,
        /// <summary>
        /// Show the week of third.
        /// </summary>
        ThirdWeek = 0x04,
        /// <summary>
        /// Show the week of fourth.
        /// </summary>
        FourthWeek = 0x08,
        /// <summary>
        /// Show the week of fifth.
        /// </summary>
        FifthWeek = 0x10,
        /// <summary>
        /// Show the week of sixth.
        /// </summary>
        LastWeek = 0x20,
        /// <summary>
        /// Show all Day.
        /// </summary>
        All = 0x3F
    }
}
