/*
 * Touch mode button visibility, either Hidden or Auto; Hidden is zero and the default value.
 */
namespace GrapeCity.Viewer.Common.Model
{
    public enum TouchModeButtonVisibility
    {
        Hidden,
        Auto
    }
}
