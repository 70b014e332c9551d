/*
 * Strikethrough styles for text: none, single or double line.
 */
namespace GrapeCity.Drawing{
    enum TextStrikeType
    {
        None,
        Single,
        Double
    }
}
