/*
 * Hands out layout engines; both the interface method and the static one return a new
 * LayoutEngine2 on each call.
 */
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Layout
{
    public sealed class LayoutEngineFactory : ILayoutEngineFactory
    {
        ILayoutEngine ILayoutEngineFactory.GetLayoutEngine()
        {
            return GetLayoutEngine();
        }

        public static ILayoutEngine GetLayoutEngine()
        {
            return new LayoutEngine2();
        }
    }
}
