/*
 * An error handler that also holds a document model and a wait-message flag.
 */
using GrapeCity.QuaveRen;

namespace GrapeCity.Viewer.Common.Model
{
	public interface IDocumentConsumer:IErrorHandler
	{
		DocumentModel Document { get; set; }

		bool ShowWaitMessage { get; set; }
	}
}
