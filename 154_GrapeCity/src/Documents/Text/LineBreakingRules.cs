namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Specifies line breaking rules.
    /// </summary>
    /// <seealso cref="ITextLayoutManager.LineBreakingRules"/>
    public enum LineBreakingRules
    {
        /// <summary>
        /// Line breaking is based on Unicode data and rules.
        /// </summary>
        Unicode,

        /// <summary>
        /// Specifies simplified line breaking rules based on Unicode data provided by official Unicode sources.
        /// </summary>
        Simplified,
    }
}
