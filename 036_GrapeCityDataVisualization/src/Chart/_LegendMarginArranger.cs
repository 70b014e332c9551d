/*
 * Walks the gaps around a row or column of legend items with a movable cursor, where a list of n
 * item margins yields n + 1 gaps: the leading edge of the first item, one shared gap between each
 * neighbouring pair, and the trailing edge of the last item. _record and _restore save and bring
 * back the cursor, which lets _getTotalMargin sum every gap from the start without disturbing a
 * walk already in progress.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 依次提供图例之间间隔的类
    /// </summary>
    class _LegendMarginArranger
    {
        // 图例是否从上到下排列
        private readonly bool _isTopBottom;
        // 图例间隔的集合
        private readonly List<IMarginOption> _itemMargins;
        // 当前间隔的序号
        private double _index;
        // 记录备份的序号
        private double _indexBackup;
        /// <summary>
        /// 图例间隔类的构造函数
        /// </summary>
        /// <param name="itemMargins">外部传入的图例间隔集合</param>
        /// <param name="isTopBottom">图例顺序是否从上到下排列</param>
        public _LegendMarginArranger(List<IMarginOption> itemMargins, bool isTopBottom)
        {
            this._index = 0;
            this._isTopBottom = isTopBottom;
            this._indexBackup = 0;
            this._itemMargins = itemMargins;
        }

        /// <summary>
        /// 记录当前的序号
        /// </summary>
        public void _record()
        {
            this._indexBackup = this._index;
        }

        /// <summary>
        /// 恢复原来记录的序号
        /// </summary>
        public void _restore()
        {
            this._index = this._indexBackup;
        }

        /// <summary>
        /// 重新设定序号
        /// </summary>
        public void _reset()
        {
            this._index = 0;
        }

        /// <summary>
        /// 获取当前序号处的间隔，并移动到下一个序号
        /// </summary>
        /// <returns>序号超出集合长度时返回null</returns>
        public double? _getNextMargin()
        {
            // The test allows an index equal to Count because gap Count is the last item's
            // trailing margin; the cursor only advances when a value is returned.
            if (this._index <= this._itemMargins.Count)
            {
                var index = this._index;
                this._index = this._index + 1;
                return this._getMargin(index);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 移动到前一个序号，并获取该处的间隔
        /// </summary>
        /// <returns>序号为0时返回null</returns>
        public double? _getPreviousMargin()
        {
            if (this._index == 0)
            {
                return null;
            }
            else
            {
                // 当前序号减1
                this._index = this._index - 1;
                // After _getNextMargin has returned gap k the cursor sits at k + 1, so this call
                // steps back and returns gap k again.
                return this._getMargin(this._index);
            }
        }

        /// <summary>
        /// 获取所有图例的间隔
        /// </summary>
        /// <returns>返回所有图例间隔的和</returns>
        public double _getTotalMargin()
        {
            double result = 0;
            // Saving before resetting matters: without _record the cursor would be left at Count +
            // 1 after the sum instead of where the caller had it.
            _record();
            _reset();
            // 不断获取图例间隔，直到到达最后一个图例
            while (true)
            {
                double? margin = this._getNextMargin();
                if (margin != null)
                {
                    result += (double)margin;
                    continue;
                }
                break;
            }
            _restore();
            return result;
        }

        /// <summary>
        /// 获取某个序号处的间隔，中间位置取前一个图例的后间隔与后一个图例的前间隔中的较大值
        /// </summary>
        /// <param name="index">间隔的序号</param>
        /// <returns>该处的间隔</returns>
        private double _getMargin(double index)
        {
            // Example, top to bottom with items (top 2, bottom 3) and (top 5, bottom 1): gap 0 is
            // 2, gap 1 is max(3, 5) = 5, gap 2 is 1, so the total margin is 8.
            if (index == 0)
            {
                return this._getLeadingMargin(index);
            }
            if (index == this._itemMargins.Count)
            {
                return this._getTrailingMargin(index - 1);
            }
            return Math.max(this._getTrailingMargin(index - 1), this._getLeadingMargin(index));
        }

        /// <summary>
        /// 获取图例前方的间隔
        /// </summary>
        /// <param name="index">图例的序号</param>
        /// <returns>从上到下排列时返回top，否则返回left</returns>
        private double _getLeadingMargin(double index)
        {
            // Only the edges along the stacking direction count: left and right margins are
            // ignored when stacking top to bottom, and top and bottom margins otherwise.
            if (this._isTopBottom)
            {
                return ArrayExtension.get(this._itemMargins, index).top;
            }
            return ArrayExtension.get(this._itemMargins, index).left;
        }

        /// <summary>
        /// 获取图例后方的间隔
        /// </summary>
        /// <param name="index">图例的序号</param>
        /// <returns>从上到下排列时返回bottom，否则返回right</returns>
        private double _getTrailingMargin(double index)
        {
            if (this._isTopBottom)
            {
                return ArrayExtension.get(this._itemMargins, index).bottom;
            }
            return ArrayExtension.get(this._itemMargins, index).right;
        }
    }
}
