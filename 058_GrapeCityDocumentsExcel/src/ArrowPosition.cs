namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Specifies a position at which the information bubble is to appear when the cell having information appendixes this bubble.
    /// </summary>
    internal enum ArrowPosition
    {
        /// <summary>
        /// None is -1, so TopLeft takes 0 and the members after it count up from there.
        /// </summary>
        None = -1,
        TopLeft,
        TopRight,
        BottomRight,
        BottomLeft,
        OutsideLeft,
        OutsideRight
    }
}
