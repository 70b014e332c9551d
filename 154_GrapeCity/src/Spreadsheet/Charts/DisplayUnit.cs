namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the axis display unit type.
    /// </summary>
    public enum DisplayUnit
    {
        /// <summary>
        /// Specifies the thousands type.
        /// </summary>
        Thousands,
        /// <summary>
        /// Specifies the ten thousands type.
        /// </summary>
        TenThousands,
        /// <summary>
        /// Specifies the 100 thousands type.
        /// </summary>
        HundredThousands,
        /// <summary>
        /// Specifies the millions type.
        /// </summary>
        Millions,
        /// <summary>
        /// Specifies the 10 millions type.
        /// </summary>
        TenMillions,
        /// <summary>
        /// Specifies the 100 millions type.
        /// </summary>
        HundredMillions,
        /// <summary>
        /// Specifies the billions type.
        /// </summary>
        Billions,
        /// <summary>
        /// Specifies the trillions type.
        /// </summary>
        Trillions,
        /// <summary>
        /// Specifies the hundreds type.
        /// </summary>
        Hundreds,
        /// <summary>
        /// Specifies the percentage type.
        /// </summary>
        Percentage,
        /// <summary>
        /// Specifies the custom type.
        /// </summary>
        Custom,
        /// <summary>
        /// Specifies the none type.
        /// </summary>
        None,
    }
}
