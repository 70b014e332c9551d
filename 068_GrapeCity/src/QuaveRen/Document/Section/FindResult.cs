/*
 * Outcome of a search: found, or reached the beginning or the end of the pages.
 */
namespace GrapeCity.QuaveRen.Document.Section
{
    public enum FindResult
    {
        Found,
        BeginningOfPages,
        EndOfPages
    }
}
