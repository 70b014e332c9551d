/*
 * One fixed page content entry: its label and the pages it holds.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IFixedPageContent
    {
        IFixedPagesCollection Pages { get; }

        string Label { get; }
    }
}
