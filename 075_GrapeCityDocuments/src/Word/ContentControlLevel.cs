/*
 * Codes the level of a content control. Zero, the default, is Block.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum ContentControlLevel
    {
        Block = 0,
        Row = 1,
        Cell = 2,
        Inline = 3,
    }
#pragma warning restore 1591
}
