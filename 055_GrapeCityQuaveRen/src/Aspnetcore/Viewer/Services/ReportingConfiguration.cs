/*
 * Holds the reports service, the stream buffer factory, the rendering service and the documents
 * store that ReportingSettings.CreateConfiguration assembles and null-checks.
 */
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation;
using System;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Services
{
    internal class ReportingConfiguration
    {
        internal readonly IReportsService ReportsService;
        /// <summary>
        /// Maps a document id to a new buffer. UseCompression is read on each call and adds a
        /// deflate wrapper when it is set.
        /// </summary>
        internal readonly Func<string, IStreamBuffer> StreamBufferFactory;
        internal readonly IRenderingService Renderings;
        internal readonly DocumentsStore DocumentsStore;

        internal ReportingConfiguration(IReportsService reportsService, Func<string, IStreamBuffer> streamBuffer, IRenderingService renderings, DocumentsStore documentsStore)
        {
            ReportsService = reportsService;
            StreamBufferFactory = streamBuffer;
            Renderings = renderings;
            DocumentsStore = documentsStore;
        }
    }
}
