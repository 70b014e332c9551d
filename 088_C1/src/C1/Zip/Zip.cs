/*
 * Compression levels from 0 to 9, -1 for the default level, and a progress-event delegate.
 */
namespace C1.Zip
{
    internal enum CompressionLevelEnum
    {
        NoCompression = 0,
        BestSpeed = 1,
        BestCompression = 9,
        DefaultCompression = -1,
    }

    internal delegate void ZipProgressEventHandler(object sender, ZipProgressEventArgs e);
}
