namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents a TextItem for rendering.
    /// </summary>
    public interface ITextItem : IReportItem
    {
        /// <summary>
        /// Sets how the text value is written out for data export.
        /// </summary>
        DataElementStyle DataElementStyle { get; }

        #region public
        #region properties
        /// <summary>
        /// Value.
        /// </summary>
        object Value { get; }
        /// <summary>
        /// ContentValue.
        /// </summary>
        string ContentValue { get; }
        #endregion
        #endregion
    }
}
