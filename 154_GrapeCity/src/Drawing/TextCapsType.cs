/*
 * Capitalisation modes for text; None is the zero default.
 */
namespace GrapeCity.Drawing{
    enum TextCapsType
    {
        None,
        Small,
        All
    }
}
