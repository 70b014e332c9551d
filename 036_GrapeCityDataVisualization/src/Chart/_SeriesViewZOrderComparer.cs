/*
 * Orders views through a chain of comparers, where the first non-zero result decides and later
 * comparers only break ties. The chain is fixed when the object is constructed, from the
 * definition's hover policy comparer, its selection mode and its stacking state.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;

    /// <summary>
    /// 依次使用多个比较器比较系列视图的 Z 次序。
    /// </summary>
    internal class _SeriesViewZOrderComparer : IComparer<IView>
    {
        /// <summary>
        /// 初始化 <see cref="_SeriesViewZOrderComparer"/> 类的新实例。
        /// </summary>
        /// <param name="definition">绘图的定义。</param>
        public _SeriesViewZOrderComparer(ICartesianPlotDefinition definition)
        {
            this._compares = new List<IComparer<IView>>();
            // The hover policy's comparer, when present, goes first, so it outranks the selection
            // comparers.
            IComparer<IView> _hoverBehaviorPolicyVisualViewOrderComparer = definition._hoverBehaviorPolicy._visualViewOrderComparer;
            if (_hoverBehaviorPolicyVisualViewOrderComparer != null)
            {
                this._compares.push(_hoverBehaviorPolicyVisualViewOrderComparer);
            }
            // With no selection mode and no stacking, only the pre-selected comparer is added; in
            // every other case the combined comparer is used, so the chain ends with exactly one
            // of the two.
            if ((definition._dvConfigOption.selectionMode == SelectionMode.None) && (!definition._isStack()))
            {
                this._compares.push(_preSelectedZOrderComparer.Default);
                return;
            }
            this._compares.push(_preAndIsSelectedZOrderComparer.Default);
        }

        /// <summary>
        /// 比较两个视图的先后次顺。
        /// </summary>
        /// <param name="a">第一个视图。</param>
        /// <param name="b">第二个视图。</param>
        /// <returns>返回小于 0、等于 0 或大于 0 的数值，以指示 <paramref name="a"/> 小于、等于或大于 <paramref name="b"/>。</returns>
        public double _compare(IView a, IView b)
        {
            double _v = 0;
            // Example: if the hover comparer returns 0 and the next returns -1, the result is -1;
            // if every comparer returns 0, the views tie.
            foreach (var _compare in this._compares)
            {
                _v = _compare._compare(a, b);
                if (_v != 0)
                {
                    return _v;
                }
            }
            return 0;
        }

        private readonly List<IComparer<IView>> _compares;
    }
}
