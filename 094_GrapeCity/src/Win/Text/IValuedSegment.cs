namespace GrapeCity.Win.Text
{
    /// <summary>
    /// Segment that can be set from its value form, not only from raw text.
    /// </summary>
    internal interface IValuedSegment
    {
        /// <summary>
        /// Assign a value for segment.
        /// </summary>
        /// <param name="value">The new value.</param>
        OperationResult SetValue(ref string value);
    }
}
