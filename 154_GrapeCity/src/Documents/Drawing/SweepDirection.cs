namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// Specifies whether the arc sweep is counterclockwise or clockwise.
    /// </summary>
    public enum SweepDirection
    {
        /// <summary>
        /// The arc is drawn counterclockwise, which is in the negative-angle direction.
        /// </summary>
        CounterClockwise,

        /// <summary>
        /// The arc is drawn clockwise, which is in the positive-angle direction.
        /// </summary>
        Clockwise,
        // Other names of the members above, as their callers write them.
        Counterclockwise = CounterClockwise,
    }
}
