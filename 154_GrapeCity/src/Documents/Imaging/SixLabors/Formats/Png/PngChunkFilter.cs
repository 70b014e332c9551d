/*
 * Flags for PNG chunks to leave out; ExcludeAll is ~0, so it sets every bit, including any flags
 * added later.
 */
using System;

namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Png
{
    [Flags]
    internal enum PngChunkFilter
    {
        None = 0,
        ExcludePhysicalChunk = 1 << 0,
        ExcludeGammaChunk = 1 << 1,
        ExcludeExifChunk = 1 << 2,
        ExcludeTextChunks = 1 << 3,
        ExcludeAll = ~None,
    }
}
