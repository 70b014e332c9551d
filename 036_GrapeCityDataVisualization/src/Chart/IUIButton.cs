/*
 * Disposable button with color options for background, fill and stroke, an optional stroke width,
 * text, a click callback and a _refresh method.
 */
using GrapeCity.DataVisualization.Options;
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IUIButton:IDisposable
    {
        IColorOption _backgroundColor { get; set; }
        IColorOption _fill { get; set; }
        IColorOption _stroke { get; set; }
        double? _strokeWidth { get; set; }
        string _text { get; set; }

        ICallback _onClick { get; set; }

        void _refresh();
    }
}
