namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    // The viewer's report-server load, kept apart from Viewer.cs: ViewerApi loads a remote report through
    // the Ars loaders (Viewer/Win/Ars), whose report-server client ArsRestClient is not built.
    public partial class Viewer
    {
        public void LoadDocument(GrapeCity.QuaveRen.ArsClient.RemoteReportDescriptor report)
        {
            _api.LoadDocument(report);
        }
    }
}
