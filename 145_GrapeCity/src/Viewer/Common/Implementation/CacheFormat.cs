/*
 * Chooses whether cached content is stored as bitmaps or as metafiles.
 */
namespace GrapeCity.Viewer.Common.Implementation
{
    public enum CacheFormat
    {
        Bitmap,
        Metafile
    }
}
