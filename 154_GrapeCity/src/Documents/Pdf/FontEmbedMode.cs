namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// NotEmbed is 0, so default(FontEmbedMode) means fonts are not embedded.
    /// </summary>
    public enum FontEmbedMode
    {
        NotEmbed,
        EmbedSubset,
        EmbedFullFont,
        EmbedSubsetNoForms,
        // Other names of the members above, as their callers write them.
        NotEmbedded = NotEmbed,
    }
}
