/*
 * ActionKind lists None, Toggle and Sort, and AsynchronousLoadStates orders the load stages from
 * Start (0) to Finish (10).
 */
namespace GrapeCity.QuaveRen.Document
{
    internal enum ActionKind
    {
        None,
        Toggle,
        Sort
    }

    /// <summary>
    /// Stages of loading a document asynchronously.
    /// </summary>
    internal enum AsynchronousLoadStates
    {
        Start,
        PagesGuid,
        PagesFileVersion,
        PagesCount,
        PagesFontPool,
        PagesPassword,
        PageSize,
        Page,
        TocFlag,
        TocEntry,
        Finish
    }
}
