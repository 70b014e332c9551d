namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Displays the control of a negative value(<b>-</b>) or a zero(symbol field only).
    /// </summary>
    public enum ValueSignControl
    {
        /// <summary>The control of a negative value(<b>-</b>) or a zero(symbol field only) is not performed.</summary>
        NoControl = 0,
        /// <summary>Value of zero is displayed in positive (symbol field only)</summary>
        Positive = 1,
        /// <summary>Value of zero is displayed in negative(symbol field only)</summary>
        Negative = 2
    }
}
