/*
 * Chooses Bitmap (0) or Metafile (1) as the cache format.
 */
namespace GrapeCity.Viewer.Common.Implementation
{
    public enum CacheFormat
    {
        Bitmap,
        Metafile
    }
}
