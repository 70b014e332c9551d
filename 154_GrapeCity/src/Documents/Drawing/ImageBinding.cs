/*
 * Where image data comes from: a file path, a stream, or memory.
 */
namespace GrapeCity.Documents.Drawing
{
    public enum ImageBinding
    {
        FilePath,
        Stream,
        InMemoryData
    }
}
