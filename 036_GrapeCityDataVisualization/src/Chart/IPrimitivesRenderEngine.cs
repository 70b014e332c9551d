/*
 * A render engine that can also create a reference group with a class name, clipping, transform,
 * viewport and size. It opens such a group with startReferenceGroup and closes it with
 * endReferenceGroup.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IPrimitivesRenderEngine : IRenderEngine, IStyle
    {
        IReferenceGroupRenderEngineElement createGroup(string className, IRegion clipping, IMatrix transform, IRectangle viewport,
            double width, double height);
        void startReferenceGroup(IReferenceGroupRenderEngineElement referenceGroupElement);
        void endReferenceGroup();
    }
}
