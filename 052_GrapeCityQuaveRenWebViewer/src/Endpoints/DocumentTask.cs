/*
 * Holds a running document task together with its cancellation source and stream buffer. It also
 * records the id of the interactive view task and of each export task started for the document,
 * which RenderTaskManager uses to cancel and dispose them together.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.PageReportModel;
namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	/// <summary>
	/// Provides information linking all interactive view or export requests to cancel them
	/// </summary>
	internal class DocumentTask : IDisposable
	{
		public IStreamBuffer StreamBuffer { get => _StreamBuffer; }
		private readonly CancellationTokenSource _CancellationToken;
		private bool _documentCancelRequested = false;
		private readonly IStreamBuffer _StreamBuffer;
		private readonly Task<object> _task;
		private TypedId<ExportTask> _view;
		volatile bool disposed;

		public Task<object> Task { get => _task; }
		/// <summary>
		/// Interactive view data
		/// </summary>
		public TypedId<ExportTask> View
		{
			get => _view;
			set => _view = value;
		}
		/// <summary>
		/// Non-interactive view data
		/// </summary>
		public List<TypedId<ExportTask>> Exports { get => _exports; }
		private readonly List<TypedId<ExportTask>> _exports = new List<TypedId<ExportTask>>(1);
		public DocumentTask(System.Threading.Tasks.Task<object> task, CancellationTokenSource cancellationToken, IStreamBuffer streamBuffer)
		{
			_CancellationToken = cancellationToken;
			_StreamBuffer = streamBuffer;
			_task = task;
		}
		/// <summary>
		/// Cancels underlying document task
		/// </summary>
		public void Cancel()
		{
			// These two flags make Cancel act only once and never after Dispose.
			if(_documentCancelRequested)
				return;

			if (disposed)
				return;

			_documentCancelRequested = true;
			_CancellationToken.Cancel();

			// Reading Task.Result waits for the document task to finish. A save step that was
			// never started is skipped, because waiting on an unstarted task would not return. For
			// a started one, WaitAndHandle receives a filter that treats
			// OperationCanceledException as expected.
			if (Task.Result is ReportRenderContext dr && dr.SaveToStreamBuffer != null && dr.SaveToStreamBuffer.Status != TaskStatus.Created)
			{

				dr.SaveToStreamBuffer.WaitAndHandle(e => e is OperationCanceledException);
			}
		}

		public void Dispose()
		{
			if (disposed)
				return;
			// The task itself is neither awaited nor disposed here.
			disposed = true;
			(StreamBuffer as IDisposable)?.Dispose();
			_CancellationToken?.Dispose();
		}
	}
}
