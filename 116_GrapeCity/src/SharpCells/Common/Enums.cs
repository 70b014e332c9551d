/*
 * Internal enumerations for borders, chart pictures, markers, blank-cell plotting, gradients, fill
 * patterns, textures and trendlines. Each has no access modifier, so it is internal to the
 * assembly. Members without explicit values are numbered from 0 in declaration order, so the first
 * listed member is also the enum's default value.
 */
using System.Collections.Generic;

namespace GrapeCity.SharpCells.Common
{
    /// <summary>
    /// Numbering starts at 1, so default(BorderIndex) is 0 and matches no named side.
    /// </summary>
    enum BorderIndex
    {
        LeftBorder = 1,
        RightBorder = 2,
        TopBorder = 3,
        BottomBorder = 4
    }

    enum ChartPictureType
    {
        Stack,
        StackScale,
        Stretch
    }

    enum DisplayBlanksAs
    {
        NotPlotted,
        Zero,
        Interpolated
    }

    enum GradientColorType
    {
        ColorMixed,
        OneColor,
        PresetColors,
        TwoColors
    }

    /// <summary>
    /// Implicit values run from 0 to 11, so None is the default, Circle is 8 and Picture is 11.
    /// </summary>
    enum MarkerStyle
    {
        None,
        Square,
        Diamond,
        Triangle,
        X,
        Star,
        Dash,
        Automatic,
        Circle,
        Plus,
        Dot,
        Picture
    }

    enum PatternType
    {
        /// <summary>
        /// Undefined sits at -1, just below the consecutive run of fills that starts at 0 and ends
        /// with ZigZag at 48.
        /// </summary>
        Undefined = -1,
        Fill5Percent = 0,
        Fill10Percent = 1,
        Fill20Percent = 2,
        Fill25Percent = 3,
        Fill30Percent = 4,
        Fill40Percent = 5,
        Fill50Percent = 6,
        Fill60Percent = 7,
        Fill70Percent = 8,
        Fill75Percent = 9,
        Fill80Percent = 10,
        Fill90Percent = 11,
        DarkDownwardDiagonal = 12,
        DarkHorizontal = 13,
        DarkUpwardDiagonal = 14,
        DarkVertical = 15,
        DashedDownwardDiagonal = 16,
        DashedHorizontal = 17,
        DashedUpwardDiagonal = 18,
        DashedVertical = 19,
        DiagonalBrick = 20,
        Divot = 21,
        DottedDiamond = 22,
        DottedGrid = 23,
        HorizontalBrick = 24,
        LargeCheckerBoard = 25,
        LargeConfetti = 26,
        LargeGrid = 27,
        LightDownwardDiagonal = 28,
        LightHorizontal = 29,
        LightUpwardDiagonal = 30,
        LightVertical = 31,
        Mixed = 32,
        NarrowHorizontal = 33,
        NarrowVertical = 34,
        OutlinedDiamond = 35,
        Plaid = 36,
        Shingle = 37,
        SmallCheckerBoard = 38,
        SmallConfetti = 39,
        SmallGrid = 40,
        SolidDiamond = 41,
        Sphere = 42,
        Trellis = 43,
        Wave = 44,
        Weave = 45,
        WideDownwardDiagonal = 46,
        WideUpwardDiagonal = 47,
        ZigZag = 48
    }

    enum TextureType
    {
        Preset = 0,
        Mixed = 1,
        UserDefined = 2
    }

    enum Trendline
    {
        Exponential,
        Linear,
        Logarithmic,
        MovingAvg,
        Polynomial,
        Power
    }
}
