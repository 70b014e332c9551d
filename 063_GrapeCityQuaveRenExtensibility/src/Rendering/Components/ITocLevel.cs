namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents a TocLevel items for rendering.
    /// </summary>
    public interface ITocLevel
    {
        #region public
        #region properties
        /// <summary>
        /// Name.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Style.
        /// </summary>
        IStyle Style { get; }
                /// <summary>
        /// DataElementName.
        /// </summary>
        string DataElementName { get; }
        
        /// <summary>
        /// LeadingChar.
        /// </summary>
        [System.Obsolete("Use IStyle.LeadingChar")]
        string LeadingChar { get; }
        /// <summary>
        /// LabelExpression.
        /// </summary>
        [System.Obsolete("Use IStyle.LabelExpression")]
		string LabelExpression { get; }
        /// <summary>
        /// DisplayPageNumber.
        /// </summary>
        [System.Obsolete("Use IStyle.DisplayPageNumber")]
        bool DisplayPageNumber { get; }
        /// <summary>
        /// TextIndent.
        /// </summary>
        [System.Obsolete("Use IStyle.TextIndent")]
        GrapeCity.QuaveRen.PageReportModel.Length TextIndent { get; }
        #endregion
        #endregion
    }
}
