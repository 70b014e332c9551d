/*
 * Exposes an item's fixed width and height as Length values.
 */
using GrapeCity.QuaveRen.Extensibility.Definition.Components;


namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IFixedSizeItem
    {
        Length FixedWidth { get; }

        Length FixedHeight { get; }
    }
}
