/*
 * Holds UnknownColorIndex, -2, the same value that Border.ColorIndex returns for RGB and theme
 * colours.
 */
namespace GrapeCity.Documents.Excel
{
    internal class InternalConstants
    {
        internal const int UnknownColorIndex = -2;

    }

}
