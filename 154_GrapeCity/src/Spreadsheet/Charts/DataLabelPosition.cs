namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the position of a data label.
    /// </summary>
    public enum DataLabelPosition
    {
        /// <summary>
        /// The label is located below or at the bottom of the data point.
        /// </summary>
        Bottom,
        /// <summary>
        /// The bestfit position of the label.
        /// </summary>
        BestFit,
        /// <summary>
        /// The label centered on the data point.
        /// </summary>
        Center,
        /// <summary>
        /// Inside at the base of the data point.
        /// </summary>
        InsideBase,
        /// <summary>
        /// The label inside the end of the data point.
        /// </summary>
        InsideEnd,
        /// <summary>
        /// The label is left of the data point.
        /// </summary>
        Left,
        /// <summary>
        /// The label is drawn at the outside end of the data point.
        /// </summary>
        OutsideEnd,
        /// <summary>
        /// The label is right of the data point.
        /// </summary>
        Right,
        /// <summary>
        /// The label is above or at the top of the data point.
        /// </summary>
        Top,
        /// <summary>
        /// Sets use of the default label position behavior.
        /// </summary>
        Unspecified = -1,
    }
}
