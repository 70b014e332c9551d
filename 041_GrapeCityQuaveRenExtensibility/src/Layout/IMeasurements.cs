namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Represents placement parameters of report element.
    /// </summary>
    public interface IMeasurements
    {
        /// <summary>
        /// Left coordinate of item inside of its parent.
        /// </summary>
        float Left { get; }

        /// <summary>
        /// Top coordinate of item inside of its parent.
        /// </summary>
        float Top { get; }

        /// <summary>
        /// Item width.
        /// </summary>
        float Width { get; }

        /// <summary>
        /// Item height.
        /// </summary>
        float Height { get; }

        /// <summary>
        /// Max item width.
        /// </summary>
        float MaxWidth { get; }

        /// <summary>
        /// Max item height.
        /// </summary>
        float MaxHeight { get; }

        /// <summary>
        /// Item is continued from another area vertically.
        /// </summary>
        bool ContinuedVertically { get; }

        /// <summary>
        /// Item is continued from another area horizontally.
        /// </summary>
        bool ContinuedHorizontally { get; }
    }
}
