/*
 * State of one HTML view render: its document, buffer, export task, count of ready pages and a
 * signal raised per page. DocumentsStore.RemoveDocument cancels it, waits on ExportHtmlTask and
 * disposes its buffer.
 */
using System.Threading;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal class ViewTask
    {
        public readonly Id<DocumentTask> DocumentId;
        public Task ExportHtmlTask;
        public int ReadyPagesCount;
        public readonly IStreamBuffer StreamBuffer;
        public readonly ManualResetEventSlim PageReadySignal = new ManualResetEventSlim(false);
        public readonly CancellationTokenSource Cancel = new CancellationTokenSource();
        public ViewTask(Id<DocumentTask> documentId, IStreamBuffer streamBuffer)
        {
            DocumentId = documentId;
            StreamBuffer = streamBuffer;
        }

        public void PageReady()
        {
            // After cancellation the exception surfaces in whatever reports the page; the signal
            // is manual-reset, so it stays set after the first page.
            if (Cancel.IsCancellationRequested)
                throw new System.OperationCanceledException();

            ReadyPagesCount++;

            PageReadySignal.Set();
        }
    }
}
