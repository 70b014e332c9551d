namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>A scatter chart's style (c:scatterStyle), in ST_ScatterStyle order: none, line, lineMarker, marker, smooth, smoothMarker.</summary>
    public enum ScatterStyle
    {
        None,
        Line,
        LineWithMarkers,
        Marker,
        Smooth,
        SmoothWithMarkers,
    }
}
