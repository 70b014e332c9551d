/*
 * Corner radii for rounded shapes: a Default length plus one for each corner, all as Length
 * values.
 */
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IRoundingRadius
    {
        Length Default { get; }

        Length TopLeft { get; }

        Length TopRight { get; }

        Length BottomLeft { get; }

        Length BottomRight { get; }
    }
}
