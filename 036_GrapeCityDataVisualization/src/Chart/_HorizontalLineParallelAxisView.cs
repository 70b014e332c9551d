/*
 * Horizontal line axis for a parallel coordinate system that also holds a category value model
 * assigned to it from outside. Its factories return null for grid lines, group labels, group grid
 * lines and unit labels. It reports only a minimum-side label and position, and it has no origin.
 * Its title is a parallel-specific title view, whose rectangle is added to the clip area and which
 * can keep the axis visible on its own.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HorizontalLineParallelAxisView : _HorizontalLineAxisView<IParallelCoordinateSystemView>, ILineParallelAxisView
    {
        public _HorizontalLineParallelAxisView(IParallelCoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition) : base(coordinateSystemView, axisDefinition)
        {
            _categoryValue = null;
        }

        public override IAxisViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            // The title is measured against a fresh copy of the suggested size, before the base
            // measurement runs.
            ISize _size = new _Size(suggestedSize.width, suggestedSize.height);

            ISize _titleSize = this._measureTitle(render, _size);

            IAxisViewMetricsResult _metrics = base._measure(render, suggestedSize);

            // The height of the title measured by the base is taken out of the lines height, and
            // the result carries the separately measured title size instead.
            ISize _linesSize = new _Size(_metrics._linesSize.width, _metrics._linesSize.height - _metrics._titleSize.height);

            return new _AxisViewMetricsResult(_metrics._size, _linesSize, _metrics._lablesSize, _metrics._labelSize, _titleSize);
        }

        protected override IAxisTitleView _createTitleView()
        {
            return new _HorizontalLineParallelAxisTitleView(this);
        }

        protected override IAxisHierarchicalLabelView _createGroupLabelView(string label, double value, List<DataValueType> keys)
        {
            return null;
        }

        protected override IAxisGroupGridLineView _createGroupGridLineView(double position, double height)
        {
            return null;
        }

        protected override IGridLineView _createGridLineView(double tick, bool isMajor, IPoint startPoint, IPoint endPoint)
        {
            return null;
        }

        protected override IAxisUnitLabelView _createUnitLabelView()
        {
            return null;
        }

        protected override IRectangle _getClipRectangle()
        {
            // The clip is the union of the line area and the title rectangle, and no base clip
            // means no clip at all.
            IRectangle _lineRectangle = base._getClipRectangle();

            if (_lineRectangle == null)
            {
                return null;
            }

            IAxisTitleView _titleView = this._titleView();

            if (_titleView == null)
            {
                return _lineRectangle;
            }

            return _RectangleUtility._unionOfRectangles(_lineRectangle, _titleView._rectangle());
        }

        public override AxisPosition? _labels()
        {
            // Any label position other than Min, including none, becomes null.
            if (base._labels() == AxisPosition._Min)
            {
                return AxisPosition._Min;
            }

            return null;
        }

        public override AxisPosition _position()
        {
            // Every position other than Min is reported as Max.
            if (base._position() == AxisPosition._Min)
            {
                return AxisPosition._Min;
            }

            return AxisPosition._Max;
        }

        protected override double? _origin()
        {
            return null;
        }

        public override bool _isVisible()
        {
            IRectangle _axisRect = this._rectangle();
            // An axis rectangle with zero width or zero height hides the axis, whatever the title
            // holds.
            if (_axisRect.width == 0 || _axisRect.height == 0)//chart area is too small
            {
                return false;
            }

            //parallel title is removed from axis view.
            var _titleView = this._titleView();
            // A title with a non-empty rectangle keeps the axis visible even when the base check
            // would hide it.
            if (_titleView != null && _titleView._rectangle().width != 0 && _titleView._rectangle().height != 0)
            {
                return true;
            }

            return base._isVisible();
        }

        public IRectangle _getAxisLineRectangle()
        {
            return _lineView._rectangle();
        }

        /// <summary>
        /// Starts null and changes only through the setter below, and this class never reads it
        /// itself.
        /// </summary>
        IParallelCategoryValueModel _categoryValue = null;

        public IParallelCategoryValueModel _getCategoryValue()
        {
            return _categoryValue;
        }

        public void _setCategoryValue(IParallelCategoryValueModel value)
        {
            _categoryValue = value;
        }
    }
}
