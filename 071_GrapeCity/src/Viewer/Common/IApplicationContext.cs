/*
 * One context for viewer code: it creates report models and renderers, and it holds a service
 * container and the SynchronizationContext used to post work to its thread.
 */
using GrapeCity.Viewer.Common.Model;
using System.Threading;

namespace GrapeCity.Viewer.Common
{
	public interface IApplicationContext
	{
		ReportModelBase CreateReport(DocumentFormat format);
		IDocumentRenderer CreateRenderer(DocumentModel document);
		IDocumentRenderer CreateRenderer(DocumentModel document, DeviceKind device);
		IServiceContainer ServiceContainer { get; }
		SynchronizationContext Context { get; }
	}
}
