namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// The common base of the parsed font tables that a font keeps per table tag.
    /// </summary>
    public abstract class TableBase
    {
    }
}
