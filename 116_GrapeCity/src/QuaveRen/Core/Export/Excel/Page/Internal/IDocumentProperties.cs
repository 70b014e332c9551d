/*
 * Extends IWorkbookProtection with a compression flag and Author, Title and Categories strings.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    interface IDocumentProperties : IWorkbookProtection
    {
        bool UseCompression { get; }
        string Author { get; }
        string Title { get; }
        string Categories { get; }
    }
}
