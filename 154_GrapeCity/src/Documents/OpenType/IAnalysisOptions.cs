namespace GrapeCity.Documents.OpenType
{
    /// <summary>Coefficients and switches of text layout analysis (line and paragraph recognition).</summary>
    internal interface IAnalysisOptions
    {
        float CoefDuplicateTokens { get; }
        float CoefVertOverlay { get; }
        float CoefHorzOverlay { get; }
        float CoefPrecision { get; }
        float CoefTokenization { get; }
        /// <summary>Whether images are taken into the analysis.</summary>
        bool DetectRotation { get; }
        /// <summary>Whether stroked and filled paths are taken into the analysis.</summary>
        bool DetectPaths { get; }
        bool IncludeInvisibleText { get; }
        bool DetectOverlaysEnabled { get; }
        bool RemoveDuplicatesEnabled { get; }
    }
}
