/*
 * Keeps one registry of document tasks and another of view and export tasks. Document ids go to a
 * KeepAliveCache, which receives DocumentRequested and RemoveDocument as callbacks. RemoveDocument
 * cancels and disposes a document together with its view and every export task recorded for it.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal class RenderTaskManager : IDisposable
	{
		private readonly KeepAliveCache<TypedId<DocumentTask>> _idleDocuments;
		private readonly ConcurrentDictionary<TypedId<DocumentTask>, DocumentTask> _documentTasksRegistry = new ConcurrentDictionary<TypedId<DocumentTask>, DocumentTask>();
		public readonly ConcurrentDictionary<TypedId<ExportTask>, ExportTask> RenderTasks = new ConcurrentDictionary<TypedId<ExportTask>, ExportTask>();
		public RenderTaskManager()
		{
			_idleDocuments = new KeepAliveCache<TypedId<DocumentTask>>(DocumentRequested, RemoveDocument, 120);
		}

		public void KeepAlive(TypedId<DocumentTask> documentId)
		{
			_idleDocuments.KeepAlive(documentId);
		}

		private bool DocumentRequested(TypedId<DocumentTask> documentId)
		{
			// Returns true only when the document is registered and its current view task is
			// registered and not completed. IsCompleted is also true for faulted and canceled
			// tasks.
			return _documentTasksRegistry.TryGetValue(documentId, out var docData) &&
						   (RenderTasks.TryGetValue(docData.View, out var activeTask) && //view was created an exists
						   !(activeTask.Task.IsFaulted || activeTask.Task.IsCanceled || activeTask.Task.IsCompleted));
		}

		public void RemoveDocument(TypedId<DocumentTask> documentId)
		{
			// TryRemove lets only one caller do the cleanup for a given document, even when calls
			// overlap.
			if (_documentTasksRegistry.TryRemove(documentId, out var document))
			{
				#region Cancel ongoing tasks
				if (!(document.Task.IsFaulted || document.Task.IsCanceled || document.Task.IsCompleted))
					document.Cancel();

				if (RenderTasks.TryRemove(document.View, out var viewTask))
				{
					if (!viewTask.Task.IsFaulted && !viewTask.Task.IsCanceled && !viewTask.Task.IsCompleted)
						viewTask.Cancel();
					viewTask.Dispose();
				}

				foreach (var exportId in document.Exports)
				{
					if (RenderTasks.TryRemove(exportId, out var expTask))
					{
						if (!expTask.Task.IsFaulted && !expTask.Task.IsCanceled && !expTask.Task.IsCompleted)
							expTask.Cancel();
						expTask.Dispose();
					}
				}

				// The document, and with it its stream buffer, is disposed last, after every task
				// tied to it.
				document.Dispose();
				#endregion
			}
		}

		public void AddDocument(TypedId<DocumentTask> documentId, DocumentTask documentTask)
		{
			// A duplicate id leaves the already registered document in place and skips KeepAlive.
			if (_documentTasksRegistry.TryAdd(documentId, documentTask))
				KeepAlive(documentId);
		}

		public void AddExportTask(DocumentTask documentTask, TypedId<ExportTask> exportTaskId, ExportTask exportTask)
		{
			if (RenderTasks.TryGetValue(exportTaskId, out var existingTask))
				existingTask.Dispose();
			// Recording the id on the document lets RemoveDocument find this task and dispose it
			// later.
			documentTask.Exports.Add(exportTaskId);
			RenderTasks.TryAdd(exportTaskId, exportTask);
		}

		public void AddViewTask(DocumentTask documentTask, TypedId<ExportTask> viewId, ExportTask viewTask)
		{
			// The view task the document pointed to before is disposed before the document
			// switches to the new view id.
			if (RenderTasks.TryGetValue(documentTask.View, out var existingView))
				existingView.Dispose();

			documentTask.View = viewId;
			RenderTasks.TryAdd(viewId, viewTask);
		}

		public bool TryGetDocument(TypedId<DocumentTask> documentId, out DocumentTask documentTask)
		{
			return _documentTasksRegistry.TryGetValue(documentId, out documentTask);
		}

		public void Dispose()
		{
			_idleDocuments.Dispose();
		}
	}
}
