/*
 * A band with one extra flag, RepeatOnNewPage; footer bands also have PrintAtBottom.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IHeaderBand : IBand
    {
        bool RepeatOnNewPage { get; }
    }
}
