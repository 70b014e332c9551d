namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents an automatic view for Map visualization based on the query fields.
    /// </summary>
    public sealed class MapDataBoundView : MapView
    {
    }
}
