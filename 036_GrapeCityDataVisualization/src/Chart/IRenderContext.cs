/*
 * Carries state shared across a render pass. It holds context objects pushed and popped by
 * callers, and lists of label rectangles for data labels, axes, legends, headers and footers. It
 * also holds layout rectangles and sizes, plus flags and style settings for hover, selection,
 * overlap checking, wrapping and z-levels. Every member except the push and pop methods is a
 * read-write property.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRenderContext : IQueryInterface
    {
        /// <summary>
        /// _popContext returns an IQueryInterface, the same type that _pushContext accepts.
        /// </summary>
        void _pushContext(IQueryInterface context);

        IQueryInterface _popContext();

        /// <summary>
        /// _labels, _axisLabels and _tmpAxisLabels hold _RectangleShape items, while the legend,
        /// header and footer lists hold plain IRectangle values.
        /// </summary>
        List<_RectangleShape> _labels { get; set; }

        IRectangle _dataLabelClipRectangle { get; set; }

        bool _renderLabel { get; set; }

        List<_RectangleShape> _axisLabels { get; set; }

        List<IRectangle> _legendsLabels { get; set; }

        List<IRectangle> _headerLabels { get; set; }

        List<IRectangle> _footerLabels { get; set; }

        IRectangle _innerPlotAreaRect { get; set; }

        IRectangle _plotsMarginRectangle { get; set; }

        IRectangle _textAnnotationSymbolRect { get; set; }

        ISize _originalLegendSize { get; set; }

        List<_RectangleShape> _tmpAxisLabels { get; set; }

        ISize _legendSymbolSize { get; set; }

        IRectangle _lineCartesianCoordinateSystemContent { get; set; }

        bool _checkOverlap { get; set; }

        IRectangle _otherSideRect { get; set; }

        bool _hovered { get; set; }

        bool _altStyle { get; set; }

        bool _fTextOverlay { get; set; }

        /// <summary>
        /// _radialAngle is nullable, so it may be null rather than an angle.
        /// </summary>
        double? _radialAngle { get; set; }

        double _scrollableViewZIndex { get; set; }

        bool _ignoreWrap { get; set; }
        bool _ignored { get; set; }
        ISelectionStyleOption apiSelectedStyle { get; set; }
        bool hasSelectionInPlotArea { get; set; }
        bool selected { get; set; }

        /// <summary>
        /// _currentZLevel is a single int, kept beside the _zLevels list of ints.
        /// </summary>
        int _currentZLevel { get; set; }
        List<int> _zLevels { get; set; }

        IStyle _interactionStyle { get; set; }
        IStrokeWidthOption _strokeWidth { get; set; }
        bool _isLowerSame { get; set; }
    }
}
