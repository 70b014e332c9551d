/*
 * A band with two extra footer flags: repeating on a new page and printing at the bottom.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IFooterBand:IBand
    {
        bool RepeatOnNewPage { get; }
        
        bool PrintAtBottom { get; }
    }
}
