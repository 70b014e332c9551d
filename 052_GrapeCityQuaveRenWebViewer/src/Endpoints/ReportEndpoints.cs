/*
 * Static HTTP handlers for a report viewer that render reports in the background and serve the
 * results through a shared documents store. Render and the export entry points register a document
 * task in the store that renders the report on the thread pool. They then attach view or export
 * tasks that continue from that document task and write into stream buffers. RenderView answers
 * once the page-ready wait or the view task passed to WaitAnyAndHandle has ended. Later calls find
 * tasks by id to report progress, serve pages, the table of contents, resources and exported
 * files, cancel work, or drop and keep alive documents.
 */
using GrapeCity.QuaveRen.Aspnetcore.Viewer;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Web.Viewer.Licensing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    internal static class ReportEndpoints
	{
        /// <summary>
        /// Fetches the report's metadata and shapes it for the client, using reportId as the name
        /// when the metadata has none. Only ReportNotFoundException maps to NotFound, and every
        /// other failure becomes an error result.
        /// </summary>
        public static HttpResult GetReportInfo( string reportId, ViewerContext config )
		{
			try
			{
				// A null id throws here, but the general catch below turns it into an error result
				// rather than NotFound.
				if( reportId == null )
					throw new ArgumentNullException( nameof( reportId ) );

				var report = config.ReportsService.GetReport( reportId );

				var info = config.Renderings.GetReportInfo( report );
				// For example, reportId "Sales" whose info has a null Name is returned with name
				// "Sales".
				string name = info.Name ?? reportId;

				return HttpResult.Ok( new
				{
					name = name,
					galleyModeAllowed = info.GalleyModeAllowed,
					parameters = info.Parameters,
					parametersView = info.ParametersView,
					exports = info.Exports,
					displayType = info.DisplayType,
					sizeType = info.SizeType,
					type = info.Type
				} );
			}
			catch( ReportNotFoundException )
			{
				return HttpResult.NotFound;
			}
			catch( Exception ex )
			{
				return HttpResult.Error( ex );
			}
		}

		/// <summary>
		/// Request body for ReportParameterValues; both properties go unchanged to
		/// Renderings.ParameterValues.
		/// </summary>
		public class ParameterValuesQuery
		{
			public Dictionary<string, object[]> Values { get; set; }
			public string[] Request { get; set; }
		}

		public static HttpResult ReportParameterValues( string reportId, ParameterValuesQuery payload, ViewerContext config )
		{
			try
			{
				// A null payload or an unknown report ends in the single catch, so both give an
				// error result and never NotFound.
				return HttpResult.Ok( config.Renderings.ParameterValues( config.ReportsService.GetReport( reportId ), payload.Request, payload.Values ) );
			}
			catch( Exception ex )
			{
				return HttpResult.Error( ex );
			}
		}

		/// <summary>
		/// Polls a view or export task by id, returning Accepted with "Running" while it runs and
		/// Ok with a final status once it has completed.
		/// </summary>
		public static HttpResult Progress( TypedId<ExportTask> renderTaskId, ViewerContext config )
		{
			if( config.DocumentsStore.RenderTasks.TryGetValue( renderTaskId, out var renderTask ) )
			{
				// The one-second sleep blocks this request so that a task close to finishing can
				// report its final status in this poll rather than the next.
				if( !renderTask.Task.IsCompleted )
					Thread.Sleep( 1000 );

				if( !renderTask.Task.IsCompleted ) 
					return HttpResult.Accepted( new
					{
						IsCanceled = false,
						ProgressCounter = renderTask.ProgressCounter,
						Status = "Running",
					} );

				// Cancellation is checked before faulting, so a canceled task reports "Cancelled"
				// even if its task also faulted.
				return HttpResult.Ok( new
				{
					IsCanceled = true,
					ProgressCounter = renderTask.ProgressCounter,
					Status = renderTask.IsCanceled ? "Cancelled" : renderTask.Task.IsFaulted ? "Failed" : "Complete"
				} );
			}

			return HttpResult.NotFound;
		}

		/// <summary>
		/// Cancels a task by id and returns Success even when the id is unknown.
		/// </summary>
		public static HttpResult Cancel( TypedId<ExportTask> renderTaskId, ViewerContext config )
		{
			if( config.DocumentsStore.RenderTasks.TryGetValue( renderTaskId, out var renderTask ) )
			{
				// A task tied to its document is cancelled and disposed together with that
				// document, but only when the document is still in the store; otherwise nothing is
				// cancelled for it.
				if( renderTask.DisposeWithDocument )
				{
					if( config.DocumentsStore.TryGetDocument( renderTask.DocumentId, out var documentTask ) )
					{
						documentTask.Cancel();
						renderTask.Cancel();
						renderTask.Dispose();
						documentTask.Dispose();
					}
				}
				else
				{
					renderTask.Cancel();
					renderTask.Dispose();
				}
			}
			return HttpResult.Success;
		}

		/// <summary>
		/// HttpResult.FileStream gets two stream factories; the first gives null unless the buffer
		/// is a CompressingStreamBuffer, and the second reads the plain stream.
		/// </summary>
		public static HttpResult GetToc( TypedId<ExportTask> viewId, ViewerContext config )
		{
			if( !config.DocumentsStore.RenderTasks.TryGetValue( viewId, out var view ) )
				return HttpResult.NotFound;

			return HttpResult.FileStream(
				() => ( view.StreamBuffer as CompressingStreamBuffer )?.OpenReadDeflate( ".toc.json" ),
				() => view.StreamBuffer.OpenRead( ".toc.json" ) ?? new MemoryStream( emptyTocJson ),
				"application/json"
			);
		}

		public static HttpResult GetPage( TypedId<ExportTask> viewId, int pageIndex, ViewerContext config )
		{
			// pageIndex is zero-based while page stream names are one-based, so index 0 reads
			// "_page1.html".
			var streamName = $"_page{pageIndex + 1}.html";
			if( !config.DocumentsStore.RenderTasks.TryGetValue( viewId, out var view ) )
				return HttpResult.NotFound;

			return HttpResult.FileStream(
				() => ( view.StreamBuffer as CompressingStreamBuffer )?.OpenReadDeflate( streamName ),
				() => view.StreamBuffer.OpenRead( streamName ),
				"text/html"
			);
		}

		public static HttpResult RenderedDelayed( TypedId<ExportTask> viewId, int pageIndex, ViewerContext config )
		{
			// Unlike GetPage, the index is used as is: index 0 reads "PageDef_0.json", and a
			// missing stream falls back to "{}".
			var streamName = $"PageDef_{pageIndex}.json";
			if( !config.DocumentsStore.RenderTasks.TryGetValue( viewId, out var view ) )
				return HttpResult.NotFound;

			return HttpResult.FileStream(
				() => ( view.StreamBuffer as CompressingStreamBuffer )?.OpenReadDeflate( streamName ),
				() => view.StreamBuffer.OpenRead( streamName ) ?? new MemoryStream( emptyJson ),
				"application/json"
			);
		}

		/// <summary>
		/// Fallback bodies shared by GetToc and RenderedDelayed.
		/// </summary>
		private static byte[] emptyTocJson = Encoding.UTF8.GetBytes( @"{""name"":""$root"",""kids"":[]}" );
		private static byte[] emptyJson = Encoding.UTF8.GetBytes( "{}" );

		/// <summary>
		/// Starts rendering a report as a new document and hands it to RenderView, which waits for
		/// the first output.
		/// </summary>
		public static HttpResult Render( string reportId, RenderSettings renderSettings, ViewerContext config )
		{
			try
			{
				// One token source both cancels the rendering and stops Task.Run from starting it
				// if cancellation comes first.
				var cancel = new System.Threading.CancellationTokenSource();
				var documentId = TypedId<DocumentTask>.New();
				var documentStreamBuffer = config.StreamBuffer( documentId.ToString() );

				config.DocumentsStore.AddDocument(
					documentId,
					new DocumentTask(
						Task.Run( () => config.Renderings.RenderDocument(
								config.ReportsService.GetReport( reportId ),
								renderSettings,
								cancel.Token,
								documentStreamBuffer
							), cancel.Token ),
						cancel,
						documentStreamBuffer
					)
				);

				return RenderView( documentId, renderSettings, config );
			}
			catch( WebViewerLicenseException licEx )
			{
				// License failures, including those thrown by RenderView, are returned as a
				// formatted "Failed" payload rather than an error result.
				return FormatException( licEx );
			}
			catch( Exception ex )
			{
				return HttpResult.Error( ex );
			}
		}

		/// <summary>
		/// Renders a report and queues its export in one call, returning the export id for a later
		/// ExportResult request and the file name to use. Nothing here catches exceptions, so a
		/// missing report throws out of this method.
		/// </summary>
		public static HttpResult ExportReport( string reportId, string exportType, RenderSettings renderSettings, ViewerContext config )
		{
			var cancel = new System.Threading.CancellationTokenSource();
			var documentId = TypedId<DocumentTask>.New();
			var documentStreamBuffer = config.StreamBuffer( documentId.ToString() );

			object report = config.ReportsService.GetReport( reportId );
			// The report info comes from a second GetReport call and is used only for the fallback
			// file name.
			var info = config.Renderings.GetReportInfo( config.ReportsService.GetReport( reportId ) );
			var documentTask = new DocumentTask(
				Task.Run( () => config.Renderings.RenderDocument(
						report ,
						renderSettings,
						cancel.Token,
						documentStreamBuffer
					), cancel.Token ),
				cancel,
				documentStreamBuffer
			);

			config.DocumentsStore.AddDocument( documentId, documentTask );

			// A null InteractiveActions becomes an empty array; each string is cast to ActionKey.
			var exportSettings = new ExportRequest( documentId, renderSettings.Settings, exportType,
				( renderSettings.InteractiveActions ?? Enumerable.Empty<string>() ).Select( a=> ( ActionKey ) a ).ToArray(),
				inline: true );

			var exportId = TypedId<ExportTask>.New();

			// The document was added just above, so NotFound here only happens if the store has
			// already dropped it.
			if( !config.DocumentsStore.TryGetDocument( exportSettings.DocumentId, out var documentTask1 ) )
				return HttpResult.NotFound;

			var exportTask = new ExportTask( documentId, documentTask1.StreamBuffer, exportSettings );
			config.DocumentsStore.AddExportTask( documentTask1, exportId, exportTask );

			// OnlyOnRanToCompletion means a faulted or canceled rendering never runs Export;
			// ExportResult then sees the faulted document. Output is written into the document's
			// buffer under the export id string, which ExportResult reads back.
			exportTask.Task = documentTask1.Task.ContinueWith( task => config.Renderings.Export(
				documentTask1.Task.Result,
				documentTask1.StreamBuffer.OpenWrite( exportId.ToString() ),
				exportSettings,
				exportTask.CancellationToken.Token
			), exportTask.CancellationToken.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Current );

			// File name precedence is request FileName, then report info name, then reportId; e.g.
			// no FileName and info name "Invoice" gives "Invoice".
			var fileName = reportId;
			if (!string.IsNullOrEmpty(exportSettings.FileName))
				fileName = exportSettings.FileName;
			else if (!string.IsNullOrEmpty(info.Name))
				fileName = info.Name;

			return HttpResult.Ok( new
			{
				contentLocation = $"{exportId}",
				fileName = fileName
			} );
		}
		/// <summary>
		/// Attaches an HTML view task to an already registered document and blocks until it has
		/// output or fails. The license check throws before anything is registered, and a missing
		/// document throws a plain Exception to the caller.
		/// </summary>
		public static HttpResult RenderView( TypedId<DocumentTask> documentId, RenderSettings renderPayload, ViewerContext config )
		{
			// The presence of the "RawHtml" setting only changes the response shape chosen at the
			// end.
			bool inlineResourses = renderPayload.Settings.ContainsKey("RawHtml");
			bool licensed = config.IsWebForms;
			License.CheckLicense( licensed );
			Exception exception = null;
			var interactionActions = ( renderPayload.InteractiveActions ?? Enumerable.Empty<string>() ).Select( a => ( ActionKey )a ).ToArray();

			var viewId = TypedId<ExportTask>.New();
			// The view gets its own stream buffer keyed by the view id, separate from the
			// document's buffer, and page, TOC and resource requests read from it.
			var streamBuffer = config.StreamBuffer( viewId.ToString() );

			if( !config.DocumentsStore.TryGetDocument( documentId, out var documentTask ) )
				throw new Exception( "Document not found" );

			var exportSettings = new ExportRequest( documentId, renderPayload.Settings, "View_Html", interactionActions );
			var viewTask = new ExportTask( documentId, streamBuffer, exportSettings, true );

			config.DocumentsStore.AddViewTask( documentTask, viewId, viewTask );
			viewTask.Task = documentTask.Task.ContinueWith( task =>
			{
				try
				{
					// counter is only handed to the RDL render stream, and the lambda increments
					// it on each call.
					int counter = 0;
					var stream = task.Result is ReportRenderContext ?
						StreamBufferExtensions.GetRenderStreamRdl(streamBuffer, () => counter++) :
						StreamBufferExtensions.GetRenderStreamRpx(streamBuffer );
					config.Renderings.RenderHtmlView( task.Result, stream, exportSettings, viewTask.PageReady  );
					// SaveToStreamBuffer is started only while still in the Created state, because
					// calling Start on a task that has already started throws.
					if (task.Result is ReportRenderContext document && document.SaveToStreamBuffer.Status == TaskStatus.Created)
						document.SaveToStreamBuffer.Start();
				}
				catch( Exception ex )
				{
					// Errors inside the continuation are kept in a local, so the request can still
					// reply with a formatted "Failed" result, and are rethrown so the view task
					// faults when the request has already answered.
					exception = ex;
					throw;
				}

			}, viewTask.CancellationToken.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Current );

			try
			{
				// The page-ready signal is wrapped in Task.Run so it can be awaited alongside the
				// view task.
				var required = new[]
				{
					Task.Run( () => viewTask.PageReadySignal.Wait() ),
					viewTask.Task
				};

				TaskWaitExtensions.WaitAnyAndHandle( required, e => e is OperationCanceledException );
			}
			catch( Exception t )
			{
				exception = t;
			}

			// A faulted rendering overrides any earlier exception and removes the document from
			// the store.
			if( documentTask.Task.IsFaulted )
			{
				exception = documentTask.Task.Exception;
				config.DocumentsStore.RemoveDocument( documentId );
			}

			// Errors are answered with an Ok status carrying a "Failed" payload built by
			// FormatException.
			if( exception != null )
				return FormatException( exception );

			if( inlineResourses )
			{
				var result = new
				{
					viewId = viewId.ToString(),
					documentId = documentId.ToString()
				};

				return HttpResult.Ok( result );
			}
			else
			{
				// This always reports "Running" with readyPages false; the client follows up
				// through Progress and GetPage using the returned ids.
				var result = new
				{
					status = "Running",
					readyPages = false,
					viewInfo = new
					{
						progressCounter = viewTask.ProgressCounter,
						viewId = viewId.ToString(),
						documentId = documentId.ToString()
					}
				};

				return HttpResult.Accepted( result );
			}
		}

		/// <summary>
		/// Builds the "Failed" payload with an Ok status. An AggregateException with exactly one
		/// inner exception is unwrapped, so one wrapped InvalidOperationException is reported with
		/// its own message and type name; with several inner exceptions the aggregate itself is
		/// reported.
		/// </summary>
		static HttpResult FormatException(  Exception exception )
		{
			if( exception is AggregateException aggregateException && aggregateException.InnerExceptions.Count == 1 )
				exception = aggregateException.InnerExceptions[0];

			string message = exception.Message;
			var errorCode = exception.Data["ErrorCode"];

			// Removing ErrorCode keeps it out of the data list, but it changes the exception, so
			// formatting it again finds no ErrorCode.
			exception.Data.Remove("ErrorCode");
			var data = exception.Data.Values;
			var error = new
			{
				status = "Failed",
				readyPages = false,
				errorInfo = new
				{
					message = message,
					errorCode = errorCode,
					data = data,
					exceptionType = exception.GetType().Name,
					stackTrace = ( string )null
				}
			};

			return HttpResult.Ok( error );
		}

		/// <summary>
		/// Queues an export of a document that is already registered, using the same continuation
		/// as ExportReport but without inline content, and returns its id as ContentLocation.
		/// </summary>
		public static HttpResult ExportDocument( TypedId<DocumentTask> documentId, string exportType, ViewerContext config, RenderSettings renderSettings )
		{
			try
			{
				License.CheckLicense( config.IsWebForms );

				var exportSettings = new ExportRequest( documentId, renderSettings.Settings, exportType,
					( renderSettings.InteractiveActions ?? Enumerable.Empty<string>() ).Select( a => ( ActionKey )a ).ToArray()
				);

				var exportId = TypedId<ExportTask>.New();

				if( !config.DocumentsStore.TryGetDocument( exportSettings.DocumentId, out var documentTask ) )
					return HttpResult.NotFound;

				var exportTask = new ExportTask( documentId, documentTask.StreamBuffer, exportSettings );
				config.DocumentsStore.AddExportTask( documentTask, exportId, exportTask );

				exportTask.Task = documentTask.Task.ContinueWith( task => config.Renderings.Export(
					documentTask.Task.Result,
					documentTask.StreamBuffer.OpenWrite( exportId.ToString() ),
					exportSettings,
					exportTask.CancellationToken.Token
				), exportTask.CancellationToken.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Current );

				return HttpResult.Ok( new
				{
					ContentLocation = exportId.ToString()
				} );
			}
			catch( WebViewerLicenseException licEx )
			{
				return FormatException( licEx );
			}
			catch( Exception ex )
			{
				return HttpResult.Error( ex );
			}
		}

		/// <summary>
		/// Returns an exported file by export id, blocking on the export's Result until it
		/// finishes. The document-removal step in finally only runs once the try is entered; the
		/// earlier NotFound and faulted-document returns keep the document in the store.
		/// </summary>
		public static HttpResult ExportResult( TypedId<ExportTask> exportSessionId, ViewerContext config )
		{

			if( !config.DocumentsStore.RenderTasks.TryGetValue( exportSessionId, out var renderTask ) )
				return HttpResult.NotFound;

			if( !config.DocumentsStore.TryGetDocument( renderTask.DocumentId, out var documentTask ) )
				return HttpResult.NotFound;

			if( documentTask.Task.IsFaulted )
			{
				var exception = documentTask.Task.Exception?.InnerException ?? documentTask.Task.Exception;
				return HttpResult.Error( exception );
			}

			try
			{
				License.CheckLicense( config.IsWebForms );

				// A view id also passes the lookups, but its task comes from a continuation that
				// returns nothing, so this cast throws and ends in the general catch.
				var exportTask = ( Task<OutputFormat> )renderTask.Task;

				var id = exportSessionId.ToString();
				var mime = exportTask.Result.MimeType;
				// For example, no request FileName, a document named "Sales" and an extension
				// ".pdf" give "Sales.pdf".
				var filename = $"{( renderTask.ExportSettings.FileName ?? GetDocumentName( renderTask, config ) )}{exportTask.Result.FileExtension}";

				return HttpResult.Write( renderTask.StreamBuffer.OpenRead( id ), mime, filename, renderTask.ExportSettings.ContentInline);
			}
			catch( AggregateException ex )
			{
				// A canceled export continuation surfaces here as an AggregateException, and only
				// its first inner exception is reported.
				return HttpResult.Error( ex.InnerExceptions.First() );
			}
			catch( Exception ex )
			{
				return HttpResult.Error( ex );
			}
			finally
			{
				if( renderTask.ExportSettings.DisposeDocumentAfterExport )
				{
					config.DocumentsStore.RemoveDocument( renderTask.DocumentId );
				}
			}
		}

		/// <summary>
		/// Derives the download name from the rendered document: RDL contexts use the root report
		/// name without extension, section documents use their Name, and "report" fills any gap.
		/// Other result types throw, which ExportResult reports as an error.
		/// </summary>
		private static string GetDocumentName( ExportTask renderTask, ViewerContext config )
		{
			if( !config.DocumentsStore.TryGetDocument( renderTask.DocumentId, out var documentTask ) )
				return "report";


			return documentTask.Task.Result switch
			{
				ReportRenderContext dc => Path.GetFileNameWithoutExtension( string.IsNullOrEmpty( dc.ReportStore.RootReport.Name )
					? "report"
					: dc.ReportStore.RootReport.Name ),
				GrapeCity.QuaveRen.Document.SectionDocument sd => sd.Name ?? "report",

				_ => throw new InvalidOperationException( "Unknown document type." )
			};
		}

		/// <summary>
		/// Serves a named stream from a view's buffer, choosing the MIME type from the lower-cased
		/// extension, so "logo.PNG" is looked up as ".png".
		/// </summary>
		public static HttpResult Resource( TypedId<ExportTask> viewId, string resourceId, ViewerContext config )
		{
			if( !config.DocumentsStore.RenderTasks.TryGetValue( viewId, out var renderTask ) )
				return HttpResult.NotFound;

			var stream = renderTask.StreamBuffer.OpenRead( resourceId );
			if( stream is null )
				return HttpResult.NotFound;

			return HttpResult.FileStream( stream, MimeTypes.Ext2Mime( Path.GetExtension( resourceId )?.ToLower() ) );
		}

		/// <summary>
		/// Actually removes the cached document from the session, so we don't have to wait when cache is expired
		/// </summary>
		/// <param name="documentId">Document id</param>
		/// <param name="config">The configuration.</param>
		/// <returns></returns>
		public static HttpResult ClearSession( TypedId<DocumentTask> documentId, ViewerContext config )
		{
			// Success is returned without checking whether the id was stored.
			config.DocumentsStore.RemoveDocument( documentId );
			return HttpResult.Success;
		}

		/// <summary>
		/// Updates last access time for document prolonging its lifetime in the session. 
		/// </summary>
		/// <param name="documentId">Document id</param>
		/// <param name="config">The configuration.</param>
		/// <returns></returns>
		public static HttpResult KeepAlive( TypedId<DocumentTask> documentId, ViewerContext config )
		{
			config.DocumentsStore.KeepAlive( documentId );
			return HttpResult.Success;
		}
	}
}
