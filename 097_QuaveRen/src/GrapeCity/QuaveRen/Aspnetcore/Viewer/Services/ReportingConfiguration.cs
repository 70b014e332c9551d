/*
 * Holds the reports service, a string-keyed stream buffer factory, the rendering service and a
 * documents store together, set once by the constructor and read-only afterwards.
 */
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Services
{
  internal class ReportingConfiguration
  {
    internal readonly IReportsService ReportsService;
    internal readonly System.Func<string, IStreamBuffer> StreamBufferFactory;
    internal readonly IRenderingService Renderings;
    internal readonly DocumentsStore DocumentsStore;

    /// <summary>
    /// Stores each argument exactly as passed, so a null argument stays null in its field.
    /// </summary>
    internal ReportingConfiguration(IReportsService reportsService, System.Func<string, IStreamBuffer> streamBuffer, IRenderingService renderings, DocumentsStore documentsStore)
    {
      ReportsService = reportsService;
      StreamBufferFactory = streamBuffer;
      Renderings = renderings;
      DocumentsStore = documentsStore;
    }
  }
}
