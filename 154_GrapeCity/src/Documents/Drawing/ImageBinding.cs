namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// Where the image data comes from.
    /// </summary>
    internal enum ImageBinding
    {
        FilePath,
        Stream,
        InMemoryData
    }
}
