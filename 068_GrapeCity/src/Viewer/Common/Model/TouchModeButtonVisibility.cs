/*
 * Whether the touch-mode button is hidden or shown automatically.
 */
namespace GrapeCity.Viewer.Common.Model
{
    public enum TouchModeButtonVisibility
    {
        Hidden,
        Auto
    }
}
