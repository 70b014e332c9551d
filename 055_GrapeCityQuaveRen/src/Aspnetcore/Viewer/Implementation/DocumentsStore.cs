/*
 * Registry of rendered documents, their export settings and their HTML views, held in concurrent
 * dictionaries. Documents are handed to a KillTimer whose callback is RemoveDocument, and
 * KeepAlive forwards ids to it. Removal cascades from the document to each view it registered
 * before the document's own buffer is released.
 */
using System;
using System.Collections.Concurrent;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation.Extensions;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal class DocumentsStore : IDisposable
    {
        readonly ConcurrentDictionary<Id<DocumentTask>, DocumentTask> _documents = new ConcurrentDictionary<Id<DocumentTask>, DocumentTask>();
        public readonly ConcurrentDictionary<Id<ExportSettings>, ExportSettings> Exports = new ConcurrentDictionary<Id<ExportSettings>, ExportSettings>();
        public readonly ConcurrentDictionary<ViewId, ViewTask> Views = new ConcurrentDictionary<ViewId, ViewTask>();
        readonly KillTimer<Id<DocumentTask>> _documentsKiller;

        public DocumentsStore()
        {
            _documentsKiller = new KillTimer<Id<DocumentTask>>(RemoveDocument, 120);
        }

        public void KeepAlive(Id<DocumentTask> documentId) => _documentsKiller.KeepAlive(documentId);

        public void RemoveDocument(Id<DocumentTask> documentId)
        {
            // Only the caller that wins TryRemove runs the teardown, so a document is torn down at
            // most once even if the timer and a request race.
            if (_documents.TryRemove(documentId, out var task))
            {
                task.Cancel.Cancel();
                foreach (var viewId in task.Views)
                {
                    if (Views.TryRemove(viewId, out var view))
                    {
                        view.Cancel.Cancel();
                        // Waiting before disposing lets the export finish writing, since a
                        // FilesStreamBuffer deletes its directory on dispose; faults and
                        // cancellation arrive as AggregateException and are ignored.
                        try { view.ExportHtmlTask.Wait(); } catch (AggregateException) { }
                        (view.StreamBuffer as IDisposable)?.Dispose();
                    }
                }

                // Result blocks until the document task ends and throws AggregateException if it
                // failed or was cancelled; for an RdlDocument the buffer save is awaited before
                // task.Dispose releases the buffer.
                try { (task.Task.Result as RdlDocument)?.SaveToStreamBuffer.Wait(); } catch (AggregateException) { }
                task.Dispose();
            }
        }

        /// <summary>
        /// Only detaches the entry; cancelling and disposing become the caller's job.
        /// </summary>
        public bool TryRemoveDocument(Id<DocumentTask> documentId, out DocumentTask task) => _documents.TryRemove(documentId, out task);

        public void AddDocument(Id<DocumentTask> documentId, DocumentTask documentTask)
        {
            // A duplicate id keeps the existing document and does not refresh its timer.
            if (_documents.TryAdd(documentId, documentTask))
                KeepAlive(documentId);
        }

        public bool TryGetDocument(Id<DocumentTask> documentId, out DocumentTask documentTask) => _documents.TryGetValue(documentId, out documentTask);
        public void Dispose() => _documentsKiller.Dispose();
    }
}
