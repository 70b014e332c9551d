using DataVisualization.models;
using DataVisualization.options;
namespace DataVisualization
{
    class tLegendViews
    {
        /// <summary>
        /// 左侧悬垂的图例视图
        /// </summary>
        public _LegendsView left { get; set; }
        /// <summary>
        /// 右侧悬垂的图例视图
        /// </summary>
        public _LegendsView right { get; set; }
        /// <summary>
        /// 顶部悬垂的图例视图
        /// </summary>
        public _LegendsView top { get; set; }
        /// <summary>
        /// 底部悬垂的图例视图
        /// </summary>
        public _LegendsView bottom { get; set; }
    }
}
