/*
 * Color scale entry: untyped start, middle and end values, style, scalar flag.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    public interface IMapColorScaleElement
    {
        object Start { get;}
        object Middle { get; }
        object End { get;}
        IStyle Style { get; }
        bool IsScalar { get; }
    }
}
