/*
 * A drawable shape template. It has a bounding box and a junction point computed from a matrix and
 * attach info, plus refresh and render-refresh steps, drawing, and hit tests for its fill and
 * stroke.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public interface IShapePrototype
	{
    IRectangle _box();

    // 联系点的信息

    IPoint _junction(IMatrix matrix, PointAttachInfo info);

    // 转换 - 内部

    void _refresh(IRender render);

    void _renderRefresh(IRender render);

    // 绘图 - 渲染

    void _draw(IRender render);

    // 其他功能

    bool _containStroke(IPoint p);

    bool _contain(IPoint p);
  }
}
