/*
 * Codes how a content control is shown. Zero, the default, is BoundingBox.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum ContentControlAppearance
    {
        BoundingBox = 0,
        Tags = 1,
        Hidden = 2,
    }
#pragma warning restore 1591
}
