namespace GrapeCity.Documents.Pdf.Spec
{
    /// <summary>Coefficients and switches of the content map built from a page (text, images, paths).</summary>
    internal interface IContentMapSettings
    {
        float CoefDuplicateTokens { get; }
        float CoefVertOverlay { get; }
        float CoefHorzOverlay { get; }
        float CoefPrecision { get; }
        float CoefTokenization { get; }
        bool ExtractImages { get; }
        bool ExtractPaths { get; }
        bool IncludeInvisibleText { get; }
        bool DetectOverlays { get; }
        bool RemoveDuplicates { get; }
    }
}
