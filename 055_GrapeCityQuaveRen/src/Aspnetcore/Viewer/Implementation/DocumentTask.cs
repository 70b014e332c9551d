/*
 * Tracks one document render: the task producing the document, the token source that cancels it,
 * the buffer holding its output and the ids of views opened on it. DocumentsStore.RemoveDocument
 * cancels the task, tears down each registered view, then calls Dispose.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal class DocumentTask : IDisposable
    {
        public readonly Task<object> Task;
        public readonly CancellationTokenSource Cancel;
        private readonly IStreamBuffer _streamBuffer;
        private readonly ConcurrentBag<ViewId> _views = new ConcurrentBag<ViewId>();

        public DocumentTask(Task<object> task, CancellationTokenSource cancel, IStreamBuffer streamBuffer)
        {
            Cancel = cancel;
            _streamBuffer = streamBuffer;
            Task = task;
        }

        public void RegisterViewTask(ViewId viewId) => _views.Add(viewId);

        public IEnumerable<ViewId> Views => _views;

        /// <summary>
        /// Disposes only the stream buffer; the task and token source are left alone.
        /// </summary>
        public void Dispose() => (_streamBuffer as IDisposable)?.Dispose();
    }
}
