/*
 * Tab stop alignments in one byte; Left is the zero default.
 */
namespace GrapeCity.Drawing{
    enum TabAlignment : byte
    {
        Left,
        Center,
        Right,
        Decimal
    }
}
