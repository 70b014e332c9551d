/*
 * A hierarchical rectangle view for one tree map node. It links to its parent point view, keeps a
 * settable layout rectangle, may show a header, can be cloned and scaled, and draws itself into a
 * given rectangle.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITreeMapPointView : IHierarchicalPointView, IRectangleView
    {
        ITreeMapPointView _getParentPointView();

        IRectangle _getLayoutRectangle();

        void _setLayoutRectangle(IRectangle value);

        bool _showHeader();

        //实际渲染用的矩形 = 面积矩形去掉边框后的矩形
        IRectangle _calculateContentRectangle();

        //把子级元素按照自己的大小去缩放
        void _scaleByParent();

        ITreeMapPointView _clone();

        void _drawInternal(IRender render, IRenderContext context, IRectangle rect, bool applyExternalStyle);
    }
}
