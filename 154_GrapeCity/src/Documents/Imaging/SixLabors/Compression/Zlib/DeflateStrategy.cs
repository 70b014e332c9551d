/*
 * Deflate compression strategies, matching zlib's default, filtered and Huffman-only modes.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Compression.Zlib
{
    internal enum DeflateStrategy
    {
        Default,
        Filtered,
        HuffmanOnly,
    }
}
