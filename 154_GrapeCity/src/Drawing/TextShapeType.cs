/*
 * Text shape presets, numbered in declaration order from NoShape at 0 to CascadeDown at 40. Each
 * value follows position, so reordering or inserting members changes the value of every member
 * after the change.
 */
namespace GrapeCity.Drawing{
    enum TextShapeType
    {
        NoShape,
        Plain,
        Stop,
        Triangle,
        TriangleInverted,
        Chevron,
        ChevronInverted,
        RingInside,
        RingOutside,
        ArchUp,
        ArchDown,
        Circle,
        Button,
        ArchUpPour,
        ArchDownPour,
        CirclePour,
        ButtonPour,
        CurveUp,
        CurveDown,
        CanUp,
        CanDown,
        Wave1,
        Wave2,
        DoubleWave1,
        Wave4,
        Inflate,
        Deflate,
        InflateBottom,
        DeflateBottom,
        InflateTop,
        DeflateTop,
        DeflateInflate,
        DeflateInflateDeflate,
        FadeRight,
        FadeLeft,
        FadeUp,
        FadeDown,
        SlantUp,
        SlantDown,
        CascadeUp,
        CascadeDown
    }
}
