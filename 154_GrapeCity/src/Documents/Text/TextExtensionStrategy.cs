namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Specifies the strategy of mixing different scripts in a text run.
    /// </summary>
    /// <seealso cref="ITextLayoutManager.ScriptMixingStrategy"/>
    public enum TextExtensionStrategy
    {
        /// <summary>
        /// The scripts are mixed in a different way depending on the <see cref="ITextLayoutManager"/> class.
        /// </summary>
        Default,

        /// <summary>
        /// The fonts of different scripts are mixed following the Unicode specification of Script_Extensions.
        /// </summary>
        Normal,

        /// <summary>
        /// The fonts of different scripts are mixed in Excel
        /// in the same way as in the Normal strategy with East Asian characters ignored.
        /// </summary>
        EastAsianExcel,

        /// <summary>
        /// The fonts of different scripts are mixed in Excel.
        /// </summary>
        Excel
    }
}
