/*
 * Whether objects are written into no object stream, a single one, or several.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum UseObjectStreams
    {
        None,
        Single,
        Multiple,
    }
}
