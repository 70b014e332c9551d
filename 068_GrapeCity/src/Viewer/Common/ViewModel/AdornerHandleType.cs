/*
 * Parts of an adorner a pointer can target: rotate, move, eight edge and corner handles, and two
 * buttons.
 */
namespace GrapeCity.Viewer.Common.ViewModel
{
    public enum AdornerHandleType
    {
        None,
        Rotate,
        Move,
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
        PropertiesButton,
        RemoveButton
    }
}
