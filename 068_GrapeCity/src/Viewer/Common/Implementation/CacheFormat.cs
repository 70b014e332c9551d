/*
 * Chooses whether cached content is held as a bitmap or a metafile.
 */
namespace GrapeCity.Viewer.Common.Implementation
{
    public enum CacheFormat
    {
        Bitmap,
        Metafile
    }
}
