/*
 * Bundles the services a viewer needs: report lookup, a factory that makes a stream buffer for a
 * given id, the renderer, the render task store and a WebForms flag. Each field is set once in the
 * constructor.
 */
using System;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    internal class ViewerContext 
	{
        internal readonly IReportProvider ReportsService;
        internal readonly Func<string, IStreamBuffer> StreamBuffer;
        internal readonly IReportRenderer Renderings;
        internal readonly RenderTaskManager DocumentsStore;
        internal readonly bool IsWebForms;

        internal ViewerContext(
			IReportProvider reportsService,
			Func<string, IStreamBuffer> streamBuffer,
			IReportRenderer renderings, 
            RenderTaskManager documentsStore,
			bool isWebForms)
        {
            ReportsService = reportsService;
            this.StreamBuffer = streamBuffer;
            Renderings = renderings;
            this.DocumentsStore = documentsStore;
            IsWebForms = isWebForms;
        }
    }
}
