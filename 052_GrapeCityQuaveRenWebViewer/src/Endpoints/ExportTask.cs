/*
 * Tracks one view or export rendering of a document. It holds a cancellation source, a signal set
 * whenever a page becomes ready, a count of ready pages, its own stream buffer, the id of the
 * owning document and the export settings.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	/// <summary>
	/// Provides information linking all view or export requests to cancel them
	/// </summary>
	internal class ExportTask : IDisposable
	{
		public readonly CancellationTokenSource CancellationToken = new CancellationTokenSource();
		public readonly ManualResetEventSlim PageReadySignal = new ManualResetEventSlim(false);

		private Task _task;
		private bool _isCanceled = false;
		private int _progressCounter = 0;
		public readonly IStreamBuffer StreamBuffer;
		public readonly TypedId<DocumentTask> DocumentId;
		public readonly bool DisposeWithDocument;
		public readonly ExportRequest ExportSettings;
		public Task Task { get => _task; set => _task = value; }
		volatile bool disposed;

		public bool IsCanceled { get => _isCanceled; private set => _isCanceled = value; }

		//http request is created every time when pages are loaded, so should differentiate it;
		public int ProgressCounter { get => _progressCounter; private set => _progressCounter = value; }

		public ExportTask(TypedId<DocumentTask> documentId, IStreamBuffer streamBuffer, ExportRequest exportSettings, bool disposeWithDocument = false)
		{
			DocumentId = documentId;
			StreamBuffer = streamBuffer;
			ExportSettings = exportSettings;
			DisposeWithDocument = disposeWithDocument;
		}

		public void PageReady()
		{
			// Throwing here once cancellation has been requested stops any renderer that reports
			// its pages through this method.
			if(CancellationToken.IsCancellationRequested)
				throw new OperationCanceledException();
			
			ProgressCounter += 1;
			// This is a manual-reset signal, so it stays set after this call until something
			// resets it.
			PageReadySignal.Set();
		}

		public void Cancel()
		{
			if (IsCanceled)
				return;

			if (disposed)
				return;

			IsCanceled = true;
			CancellationToken.Cancel();
			// Task must be assigned before Cancel is called. A task that was never started is not
			// waited on, because that wait would not return.
			if (Task.Status != TaskStatus.Created)
			{
				Task.WaitAndHandle(e => e is OperationCanceledException);
			}
		}

		public void Dispose()
		{
			if (disposed)
				return;
			disposed = true;
			(StreamBuffer as IDisposable)?.Dispose();
			PageReadySignal?.Dispose();
			CancellationToken?.Dispose();

		}
	}
}
