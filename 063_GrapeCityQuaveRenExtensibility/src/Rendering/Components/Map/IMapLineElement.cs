/*
 * Spatial line element with a label and its placement, a style, a width and tooltip text.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    public interface IMapLineElement : IMapSpatialElement
    {
        string Label { get; }
        MapLineLabelPlacement LabelPlacement { get; }
        IStyle Style { get; }
        GrapeCity.QuaveRen.PageReportModel.Length Width { get; }
        string Tooltip { get; }
    }
}
