namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents a Subreport for rendering
    /// </summary>
    public interface ISubreport : IReportItem
    {
        #region public
        #region properties
        /// <summary>
        /// NoRowsMessage
        /// </summary>
        string NoRowsMessage { get; }
        /// <summary>
        /// ProcessedWithError
        /// </summary>
        bool ProcessedWithError { get; }
        /// <summary>
        /// Report
        /// </summary>
        IReport Report { get; }
        #endregion
        #endregion
        #region internal
        #region properties
        /// <summary>
        /// Flag set when the subreport returned no rows.
        /// </summary>
        bool NoRows { get; }
        /// <summary>
        /// Text box shown when there are no rows; it sits next to the NoRowsMessage string.
        /// </summary>
        ITextBox NoRowsTextBox { get; }
        /// <summary>
        /// Text box used to show an error, next to the ProcessedWithError flag.
        /// </summary>
        ITextBox ErrorTextBox { get; }

        #endregion
        #endregion
    }
}
