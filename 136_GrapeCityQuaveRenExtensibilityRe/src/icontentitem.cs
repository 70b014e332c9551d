/*
 * Exposes settable nullable content width and height, so readers must handle null.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IContentItem
    {
        float? ContentWidth { get; set; }

        float? ContentHeight { get; set; }
    }
}
