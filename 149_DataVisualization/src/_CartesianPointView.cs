using System.Linq;
using System.Runtime.CompilerServices;
using DataVisualization.models;

namespace DataVisualization
{
    class _CartesianPointView : _PointView
    {
        /// <summary>
        /// 用点模型 <see cref="_CartesianPoint"/> 和视图宿主初始化一个 <see cref="_CartesianPointView"/> 类型的新实例
        /// </summary>
        /// <param name="model">点模型。</param>
        /// <param name="plotview">视图的宿主对象。</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public _CartesianPointView(_CartesianPoint model, _PlotView plotview) : base(model, plotview) { }
        /// <summary>
        /// 获取或设置数据点是否可见
        /// </summary>
        /// <param name="value">是否可见</param>
        /// <returns>
        /// 当参数未指定时，返回数据点是否可见。
        /// 否则返回设置后的数据点是否可见。
        /// </returns>
        public override bool _visible(params bool[] value)
        {
            // With no argument this is a read; a filtered point reports hidden whatever the stored
            // flag says.
            if (value.Length == 0)
            {
                if (_filtered()) return false;
                return base._visible();
            }
            // On write only the first argument is used, and the value passed in is echoed back,
            // not re-read through the filter check.
            base._visible(value.FirstOrDefault());
            return value.FirstOrDefault();
        }

        public override MultiType _data()
        {
            return base._data();
        }
        /// <summary>
        /// 获取点模型。
        /// </summary>
        /// <returns>
        /// 返回数据点的模型。
        /// </returns>
        public _CartesianPoint Data()
        {
            return _data().GetValue<_CartesianPoint>();
        }

        /// <summary>
        /// 判断点是否被过滤。
        /// </summary>
        /// <returns>
        /// 点被过滤返回 true ,否则返回 false 。
        /// </returns>
        protected bool _filtered()
        {
            // Any positive filter count marks the point as filtered; zero or negative counts leave
            // it unfiltered.
            return Data().filtered > 0;
        }

    }
}
