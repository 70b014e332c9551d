/*
 * Holds a DocumentModel, toggles a wait message and handles errors.
 */
namespace GrapeCity.Viewer.Common.Model
{
    public interface IDocumentConsumer : IErrorHandler
    {
        DocumentModel Document { get; set; }
        bool ShowWaitMessage { get; set; }
    }
}
