/*
 * Caption text and style of a map color scale title.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    public interface IMapColorScaleTitle
    {
        string Caption { get; }
        IStyle Style { get; }
    }
}
