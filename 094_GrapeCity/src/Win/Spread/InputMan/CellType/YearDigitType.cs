namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Specifies the display type of year.
    /// </summary>
    public enum YearDigitType
    {
        /// <summary>
        /// Is wholly displayed in 4 years.
        /// </summary>
        FourDigitYear,
        /// <summary>
        /// Is displayed in 2 years.
        /// </summary>
        TwoDigitYear,
    }
}
