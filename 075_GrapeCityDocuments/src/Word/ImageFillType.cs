/*
 * Codes image fill as Stretch 0, the default, or Tile 1.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum ImageFillType
    {
        Stretch = 0,
        Tile = 1,
    }
#pragma warning restore 1591
}
