/*
 * Page orientation of a report; Portrait is zero and so the default.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public enum PaperOrientation
    {
        Portrait, Landscape
    }
}
