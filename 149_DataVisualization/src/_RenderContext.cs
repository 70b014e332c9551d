/*
 * Carries the render engine plus flags shared during rendering: whether the plot area has a
 * selection, which starts true, and a z-index for scrollable views, which starts at 0.
 */
using System.Linq;

namespace DataVisualization {
    /**
   * 渲染上下文
   */
    internal class _RenderContext {
        private IRender ___render;
        private tRenderConext ___context = new tRenderConext() { hasSelectionInPlotArea = true,scrollableViewZIndex = 0};

        public _RenderContext(IRender render) {
            ___render = render; 
        }

        // *** 获取渲染引擎
        public IRender _render() {
            return ___render;
        }
        /// <summary>
        /// With no argument it reads the flag; otherwise it stores the first value and returns it.
        /// </summary>
        public bool _hasSelectionInPlotArea(params bool[] value) {
            if (value.Length == 0) {
                return ___context.hasSelectionInPlotArea;
            }
            if (___context.hasSelectionInPlotArea != value.FirstOrDefault()) {
                ___context.hasSelectionInPlotArea = value.FirstOrDefault();
                return value.FirstOrDefault();
            }
            return ___context.hasSelectionInPlotArea;
        }

        /// <summary>
        /// Same read-or-set pattern; always returns the stored z-index after any update.
        /// </summary>
        public double _scrollableViewZIndex(params double[] value) {
            if (value.Length == 0) {
                return ___context.scrollableViewZIndex;
            }
            if (___context.scrollableViewZIndex != value.FirstOrDefault()) {
                ___context.scrollableViewZIndex = value.FirstOrDefault();
            }
            return ___context.scrollableViewZIndex;
        }
        /**
         * 指定一个环境复制上下文
         */
        public _RenderContext _from(IRender render) {
            // Creates a context for another engine that takes this context's state object instead
            // of the defaults.
            return new _RenderContext(render) {___context = ___context };
        }
    }
}
