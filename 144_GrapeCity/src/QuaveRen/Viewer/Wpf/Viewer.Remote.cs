namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    // The viewer's report-server load: ViewerApi loads a remote report through the Ars loaders (Viewer/Win/Ars).
    public partial class Viewer
    {
        public void LoadDocument(GrapeCity.QuaveRen.ArsClient.RemoteReportDescriptor report)
        {
            _api.LoadDocument(report);
        }
    }
}
