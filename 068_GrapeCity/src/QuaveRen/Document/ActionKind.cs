/*
 * Interactive action on a document item: none, toggle or sort.
 */
namespace GrapeCity.QuaveRen.Document
{
    internal enum ActionKind
    {
        None,
        Toggle,
        Sort
    }
}
