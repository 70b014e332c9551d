/*
 * Matrix transform info extended with an anchored box of left, top, width and height, plus a
 * connection point and a junction point. Each point is set from separate x and y values but is
 * read back as an IPoint, and translate takes an x and y offset.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAnchoredTransformInfo : IMatrixTransformInfo
    {
        double _getLeft();
        void _setLeft(double value);

        double _getTop();
        void _setTop(double value);

        double _getWidth();
        void _setWidth(double value);

        double _getHeight();
        void _setHeight(double value);

        IPoint _getConnectionPoint();
        void _setConnectionPoint(double x, double y);

        IPoint _getJunctionPoint();
        void _setJunctionPoint(double x, double y);

        void translate(double dx, double dy);
    }
}
