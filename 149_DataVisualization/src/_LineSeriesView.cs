/*
 * Draws one polyline of a line series and hit-tests it. The constructor takes already-converted
 * pixel coordinates. The Shape property resolves the effective stroke width from the series style,
 * the selection state and the hover state, and _renderContent applies those style layers before
 * drawing. refresh picks four points along the line as selection anchors. onHitted reports a hit
 * when the event is within ___PADDING pixels of any segment.
 */
using DataVisualization.models;
using System;
using DataVisualization.options;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization
{
    internal class _LineSeriesView : _CartesianSeriesView
    {
        DataVisualization.models._CartesianSeries _model;

		// Constructors

        public _LineSeriesView(_LinePlotView plotView, DataVisualization.models._CartesianSeries model, List<double> xs, List<double> ys):base(plotView, model)
        {
            // The lists are stored by reference, so later changes made through _xs or _ys, or by
            // the caller to these lists, change what is drawn.
            ___xs = xs;
            ___ys = ys;

            if (model != null)
            {
                this._model = model;
                // The model's Shape is set at construction and set again after each render, so it
                // follows the current selection and hover state.
                model.Shape = this.Shape;
            }
        }

		// Properties

        private static readonly int ___PADDING = 10;
        public override IShape Shape
        {
            get
            {
                double strokeWidth = double.NaN;
                // Stroke width precedence: series style, then the selected or unselected style,
                // then the hover style. A later layer overrides an earlier one only when its width
                // is not NaN, and a final NaN becomes 1.
                strokeWidth = _getStorkeWidth(_data().style);
                if (_data()._selected())
                {
                    double selectionStrokeWidth = _getStorkeWidth(_data()._plot()._plotView()._plotAreaView()._dvView()._option().selectedStyle);
                    strokeWidth = !double.IsNaN(selectionStrokeWidth) ? selectionStrokeWidth : strokeWidth;
                }
                else
                {
                    double unselectionStrokeWidth = _getStorkeWidth(_data()._plot()._plotView()._plotAreaView()._dvView()._option().unselectedStyle);
                    strokeWidth = !double.IsNaN(unselectionStrokeWidth) ? unselectionStrokeWidth : strokeWidth;
                }

                if (_hover())
                {
                    double hoverStrokeWidth = _getStorkeWidth(_data()._plot()._option().config.hoverStyle);
                    strokeWidth = !double.IsNaN(hoverStrokeWidth) ? hoverStrokeWidth : strokeWidth;
                }

                return new LineShape(___xs.ToArray(), ___ys.ToArray(), double.IsNaN(strokeWidth)?1:strokeWidth);
            }
        }


        /// <summary>
        /// A null argument leaves the stored list unchanged, so calling it with no argument is a
        /// plain read.
        /// </summary>
        public List<double> _xs(List<double> xs = null)
        {
            if (xs != null)
            {
                ___xs = xs;
            }

            return ___xs;
        }

        public List<double> _ys(List<double> ys = null)
        {
            if (ys != null)
            {
                ___ys = ys;
            }

            return ___ys;
        }

		// Methods
        protected DataVisualization.options._LineStyleOption _defaultStyle()
        {
            // Opacity NaN means unset; _renderContent applies opacity only when it is not NaN.
            return new _LineStyleOption()
            {
                opacity = double.NaN,
                stroke = _plotView()._plotAreaView()._dvView()._colorProvider().getColor(0),
                strokeWidth = 1,
                strokeDasharray = null
            };
        }

protected override void _renderContent(_RenderContext context)
{
    IRender render = context._render();
    render.beginTransform();
    // Style layers are applied in order: default, series color, series style, selected or
    // unselected style, and finally hover, each on top of the one before.
    Utils._applyStyle(render, _defaultStyle());
    if (_data().color != null)
        render.stroke = _data().color;
    _applyStyle(render, _data().style);
    // Selected and unselected styles apply only when something in the plot area is selected, so a
    // plot with no selection draws with its normal style.
    if (context._hasSelectionInPlotArea())
    {
        if (_data()._selected())
        {
            _applyStyle(render, _data()._plot()._plotView()._plotAreaView()._dvView()._option().selectedStyle);
        }
        else
        {
            _applyStyle(render, _data()._plot()._plotView()._plotAreaView()._dvView()._option().unselectedStyle);
        }
    }
    if (_hover())
    {
        _applyStyle(render, _data()._plot()._option().config.hoverStyle);
    }
    if (!double.IsNaN(opacity))
        render.opacity = opacity;

    render.drawLines(_xs(),_ys());
    render.restoreTransform();
    if (_model != null)
    {
        _model.Shape = this.Shape;
    }
}

private void _applyStyle(IRender engine,IDataPointStyleOption  style)
{
    Utils._applyStyle(engine, style);
}


// Helper methods
private double _getStorkeWidth(IDataPointStyleOption style)
{
    // NaN stands for "no width set", which is how the Shape property's fallbacks recognise a
    // missing value.
    if (style == null)
    {
        return double.NaN;
    }

    return style.strokeWidth;
  }

        public override void refresh()
        {
            _selection.points = new List<PointF>();
            // With fewer than four points the anchor list stays empty. For ten points the anchors
            // are at indices 0, floor(9·0.33) = 2, floor(9·0.66) = 5 and 9.
            if (this._xs().Count >= 4 && this._ys().Count >= 4)
            {
                this._selection.points.Add(new PointF((float)this._xs()[0], (float)this._ys()[0]));
                this._selection.points.Add(new PointF((float)this._xs()[(int)Math.Floor((this._xs().Count - 1) * 0.33)], (float)this._ys()[(int)Math.Floor((this._ys().Count - 1) * 0.33)]));
                this._selection.points.Add(new PointF((float)this._xs()[(int)Math.Floor((this._xs().Count - 1) * 0.66)], (float)this._ys()[(int)Math.Floor((this._ys().Count - 1) * 0.66)]));
                this._selection.points.Add(new PointF((float)this._xs()[this._xs().Count - 1], (float)this._ys()[this._ys().Count - 1]));
            }
        }


        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            // Segments are tested only when the event falls inside the view's rectangle.
            if (mEvent.contains(_rectangle()))
            {
                _selection.rect = _rectangle();
                for (int i = 0; i < Math.Min(_xs().Count, _ys().Count) - 1; i++)
                {
                    // The first segment whose distance to the event is under 10 pixels produces
                    // the hit; later segments are not checked.
                    if (_Util.pointToLine(___xs[i], ___ys[i], ___xs[i + 1], ___ys[i + 1], mEvent.x, mEvent.y) < ___PADDING)
                    {
                        return new HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y), _data(), null,
                            this, new List<ElementType>() { ElementType.Series },_selection);
                    }
                }
            }
            return null;
        }
    }
}
