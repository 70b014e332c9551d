/*
 * Empty abstract root of the render element types.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal abstract class ElementBase
    {
        protected ElementBase ()
        {
        }
    }
}
