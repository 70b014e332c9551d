/*
 * Zoom settings: a mode string, nullable mouse wheel and double-click switches that can each stay
 * unset, and the zoom buttons.
 */
using System;

namespace GrapeCity.DataVisualization.Options
{
    public interface IZoomConfigOption : IOption
    {
        string zoomMode { get; set; }
        Boolean? enableMouseWheel { get; set; }
        Boolean? enableMouseDoubleClick { get; set; }
        IZoomButtonOption zoomButtons { get; set; }
    }
}
