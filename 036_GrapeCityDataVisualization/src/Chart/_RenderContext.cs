using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RenderContext : IRenderContext
    {
        readonly List<IQueryInterface> _contextQueryInterfaceList;

        /// <summary>
        /// Initializes a new instance of the <see cref="_RenderContext"/> class.
        /// </summary>
        public _RenderContext()
        {
            _contextQueryInterfaceList = new List<IQueryInterface>();
            _labels = new List<_RectangleShape>();
            _axisLabels = new List<_RectangleShape>();
            _legendsLabels = new List<IRectangle>();
            _headerLabels = new List<IRectangle>();
            _footerLabels = new List<IRectangle>();
            _tmpAxisLabels = new List<_RectangleShape>();
            _zLevels = new List<int>();
        }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._labels"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._labels"/> property.
        /// </value>
        public List<_RectangleShape> _labels { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._axisLabels"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._axisLabels"/> property.
        /// </value>
        public List<_RectangleShape> _axisLabels { get; set; }


        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._legendsLabels"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._legendsLabels"/> property.
        /// </value>
        public List<IRectangle> _legendsLabels { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._headerLabels"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._headerLabels"/> property.
        /// </value>
        public List<IRectangle> _headerLabels { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._footerLabels"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._footerLabels"/> property.
        /// </value>
        public List<IRectangle> _footerLabels { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._tmpAxisLabels"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._tmpAxisLabels"/> property.
        /// </value>
        public List<_RectangleShape> _tmpAxisLabels { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext.apiSelectedStyle"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext.apiSelectedStyle"/> property.
        /// </value>
        public ISelectionStyleOption apiSelectedStyle { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._dataLabelClipRectangle"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._dataLabelClipRectangle"/> property.
        /// </value>
        public IRectangle _dataLabelClipRectangle { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._innerPlotAreaRect"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._innerPlotAreaRect"/> property.
        /// </value> 
        public IRectangle _innerPlotAreaRect { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._plotsMarginRectangle"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._plotsMarginRectangle"/> property.
        /// </value> 
        public IRectangle _plotsMarginRectangle { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._textAnnotationSymbolRect"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._textAnnotationSymbolRect"/> property.
        /// </value> 
        public IRectangle _textAnnotationSymbolRect { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._originalLegendSize"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._originalLegendSize"/> property.
        /// </value>
        public ISize _originalLegendSize { get; set; }
        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._legendSymbolSize"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._legendSymbolSize"/> property.
        /// </value>
        public ISize _legendSymbolSize { get; set; }
        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._lineCartesianCoordinateSystemContent"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._lineCartesianCoordinateSystemContent"/> property.
        /// </value>
        public IRectangle _lineCartesianCoordinateSystemContent { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._otherSideRect"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._otherSideRect"/> property.
        /// </value>
        public IRectangle _otherSideRect { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._radialAngle"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._radialAngle"/> property.
        /// </value>
        public double? _radialAngle { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._ignored"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._ignored"/> property.
        /// </value>
        public bool _ignored { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._renderLabel"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._renderLabel"/> property.
        /// </value>
        public bool _renderLabel { get; set; }

        /// <summary>
        /// Gets or sets the hasSelectionInPlotArea.
        /// </summary>
        /// <value>
        /// The hasSelectionInPlotArea.
        /// </value>
        public bool hasSelectionInPlotArea { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._checkOverlap"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._checkOverlap"/> property.
        /// </value>
        public bool _checkOverlap { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._hovered"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._hovered"/> property.
        /// </value>
        public bool _hovered { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext.selected"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext.selected"/> property.
        /// </value>
        public bool selected { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._altStyle"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._altStyle"/> property.
        /// </value>
        public bool _altStyle { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._fTextOverlay"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._fTextOverlay"/> property.
        /// </value>
        public bool _fTextOverlay { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._ignoreWrap"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._ignoreWrap"/> property.
        /// </value>
        public bool _ignoreWrap { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._scrollableViewZIndex"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._scrollableViewZIndex"/> property.
        /// </value>
        public double _scrollableViewZIndex { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._currentZLevel"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._currentZLevel"/> property.
        /// </value>
        public int _currentZLevel { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._zLevels"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._zLevels"/> property.
        /// </value>
        public List<int> _zLevels { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._interactionStyle"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._interactionStyle"/> property.
        /// </value>
        public IStyle _interactionStyle { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._strokeWidth"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._strokeWidth"/> property.
        /// </value>
        public IStrokeWidthOption _strokeWidth { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="_RenderContext._isLowerSame"/> property.
        /// </summary>
        /// <value>
        /// The <see cref="_RenderContext._isLowerSame"/> property.
        /// </value>
        public bool _isLowerSame { get; set; }

        /// <summary>
        /// _pushes the context.
        /// </summary>
        /// <param name="context">The context.</param>
        public void _pushContext(IQueryInterface context)
        {
            this._contextQueryInterfaceList.push(context);
        }

        /// <summary>
        /// _pops the context.
        /// </summary>
        /// <returns>IQueryInterface.</returns>
        public IQueryInterface _popContext()
        {
            return this._contextQueryInterfaceList.pop();
        }

        /// <summary>
        /// queries the interface.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>IQueryInterface.</returns>
        public IQueryInterface queryInterface(string name)
        {
            foreach (IQueryInterface context in this._contextQueryInterfaceList.reverse())
            {
                if (context.queryInterface(name) != null)
                {
                    return context;
                }
            }
            return null;
        }
    }
}
