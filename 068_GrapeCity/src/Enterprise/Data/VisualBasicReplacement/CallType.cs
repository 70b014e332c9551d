namespace GrapeCity.Enterprise.Data.VisualBasicReplacement
{
    /// <summary>
    /// Specifies the type of procedure
    /// being called.
    /// </summary>
    public enum CallType
    {
        /// <summary>
        /// Indicates a method being called.
        /// </summary>
        Method = 0x1,
        /// <summary>
        /// Indicates a Get prtocedure.
        /// </summary>
        Get = 0x2,
        /// <summary>
        /// Indicates a Let procedure.
        /// </summary>
        Let = 0x4,
        /// <summary>
        /// Indicates a Set procedure.
        /// </summary>
        Set = 0x8
    }

    /// <summary>
    /// Not a bool: True is -1 as in Visual Basic, and UseDefault (-2) defers to the default.
    /// </summary>
    public enum TriState
    {
        False = 0,
        True = -1,
        UseDefault = -2
    }

    public enum CompareMethod
    {
        Binary = 0,
        Text = 1
    }

    public enum DueDate
    {
        EndOfPeriod = 0,
        BegOfPeriod = 1
    }

    /// <summary>
    /// System is 0, so an unset value selects System.
    /// </summary>
    public enum FirstWeekOfYear
    {
        System = 0,
        Jan1 = 1,
        FirstFourDays = 2,
        FirstFullWeek = 3
    }

    /// <summary>
    /// Implicit values 0 to 4; GeneralDate is the default.
    /// </summary>
    public enum DateFormat
    {
        GeneralDate,
        LongDate,
        ShortDate,
        LongTime,
        ShortTime,
    }
}
