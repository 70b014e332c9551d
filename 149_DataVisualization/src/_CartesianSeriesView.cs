using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using DataVisualization.models;

namespace DataVisualization
{
    /// <summary>
    /// 表示 <see cref="_Series"/> 在视图上的抽象框架，并提供属性与相关方法的实现。
    /// </summary>
    class _CartesianSeriesView : _View
    {
        /// <summary>
        /// 视图的宿主对象。
        /// </summary>
        private _CartesianPlotView ___plotView;
        /// <summary>
        /// 序列模型
        /// </summary>
        private _CartesianSeries ___data;
        /// <summary>
        /// 用于缩放的X坐标集合。
        /// </summary>
        protected List<double> ___xs;
        /// <summary>
        /// 用于缩放的Y坐标集合。
        /// </summary>
        protected List<double> ___ys;
        /// <summary>
        /// 动态外观组件。
        /// </summary>
        public _SelectionAdorners _selection;
        /// <summary>
        /// 用序列模型和视图宿主初始化一个 <see cref="_CartesianSeriesView"/> 类型的新实例
        /// </summary>
        /// <param name="plotView">视图的宿主对象。</param>
        /// <param name="model">系列模型。</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public _CartesianSeriesView(_CartesianPlotView plotView, _CartesianSeries model)
        {
            ___plotView = plotView;
            ___data = model;
            _selection = new _SelectionAdorners();
        }

        /// <summary>
        /// 获取或设置组件是否可见。
        /// </summary>
        /// <param name="value">是否可见。</param>
        /// <returns>
        /// 当参数未指定时，返回组件是否可见。
        /// 否则返回设置后的组件是否可见。
        /// </returns>
        public override bool _visible(params bool[] value)
        {
            // A read reports hidden when the series or every one of its points is filtered, before
            // the stored flag is consulted.
            if (value.Length == 0)
            {
                if (_filtered()) return false;
                return base._visible();
            }
            // Only the first argument is stored, and the value passed is returned without applying
            // the filter check.
            base._visible(value.FirstOrDefault());
            return value.FirstOrDefault();
        }

        /// <summary>
        /// 返回当前视图的宿主对象。
        /// </summary>
        /// <returns>
        /// 返回当前视图的宿主对象。
        /// </returns>        
        protected _CartesianPlotView _plotView()
        {
            return ___plotView;
        }

        /// <summary>
        /// 获取当前序列的模型
        /// </summary>
        /// <returns>
        /// 返回当前序列模型 <see cref="_Series"/> 。
        /// </returns>
        public _CartesianSeries _data()
        {
            return ___data;
        }
        /// <summary>
        /// 获取或设置序列是否被选中。
        /// </summary>
        /// <param name="value">是否被选中。</param>
        /// <returns>
        /// 当参数未指定时，返回序列是否被选中。
        /// 否则返回设置后的序列是否被选中。
        /// </returns>
        public bool _selected(params bool[] value)
        {
            // Selection state lives on the series model, so every view of the same series sees the
            // same value.
            if (value.Length == 0) return _data()._selected();
            _data()._selected(value.FirstOrDefault());
            return value.FirstOrDefault();
        }

        /// <summary>
        /// 判断序列是否被过滤。
        /// </summary>
        /// <returns>
        /// 序列被过滤返回 true ,否则返回 false 。
        /// </returns>
        protected bool _filtered()
        {
            // The series counts as filtered if it is filtered itself, or if none of its points are
            // left unfiltered.
            _CartesianSeries data = _data();
            if (data.filtered > 0) return true;
            foreach (var point in data._points())
            {
                var pointview = (_CartesianPoint)point;
                // One point with a filter count of zero or less is enough to keep the series
                // visible.
                if (pointview.filtered <= 0) return false;
            }
            // A series with no points at all falls through to here and counts as filtered.
            return true;
        }

        /// <summary>
        /// 刷新视图信息。
        /// </summary>
        public virtual void refresh()
        {
            // The selection adorner tracks the current bounds, so refresh must run again after the
            // layout changes.
            _selection.rect = _rectangle();
        }
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            // Hit testing uses the bounding rectangle only, so a click anywhere inside the bounds
            // hits the series.
            if (mEvent.contains(_rectangle()))
            {
                // The adorner rectangle is updated before it is handed to the hit result, so it
                // matches the current bounds.
                _selection.rect = _rectangle();
                return new HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y),
                    _data(), null, this,
                    (new ElementType[] { ElementType.Shape }).ToList(), _selection, null);
            }
            return null;
        }
    }
}
