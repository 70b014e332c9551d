/*
 * Gathers constants for the text and OpenType code: Unicode code points, combinations of
 * CodePointFlags, manifest resource names for binary data tables, a 1904 base date, and small
 * lookup arrays. The class holds no methods, only constants and static readonly fields, which are
 * set up once when the type is first used.
 */
using System;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType;

internal static class UnicodeData
{
    /// <summary>
    /// Equals 2^16.
    /// </summary>
    internal const uint SixtyFourK = 65536u;

    internal const uint TagAlpha = 1953658213u;

    internal const uint TagBeta = 1330926671u;

    internal const uint TagGamma = 1953784678u;

    internal const uint TagDelta = 2001684038u;

    internal const uint TagEpsilon = 2001684018u;

    internal const float DefaultSize = 12f;

    internal const float NegativeOffset = -15f;

    internal const float Tolerance = 0.017f;

    internal const int SmallCount = 12;

    /// <summary>
    /// U+2026; SoftHyphenCodePoint is U+00AD and ZeroWidthSpaceCodePoint is U+200B.
    /// </summary>
    internal const int EllipsisCodePoint = 8230;

    internal const int SoftHyphenCodePoint = 173;

    internal const int ZeroWidthSpaceCodePoint = 8203;

    /// <summary>
    /// Each flag set below is a bitwise OR, so a test against it matches a code point that carries
    /// any one of the listed flags.
    /// </summary>
    internal const CodePointFlags VerticalFlags = CodePointFlags.Sideways | CodePointFlags.UprightIfTransformed;

    internal const CodePointFlags WhitespaceFlags = CodePointFlags.Whitespace | CodePointFlags.Tabulation;

    internal const CodePointFlags BreakFlags = CodePointFlags.CanBreak | CodePointFlags.MustBreak;

    internal const CodePointFlags NeutralFlags = CodePointFlags.NeutralWidth;

    internal const CodePointFlags TabFlags = CodePointFlags.Tabulation | CodePointFlags.InlineObject | CodePointFlags.HiddenWhitespace;

    internal const CodePointFlags HiddenTabFlags = CodePointFlags.Tabulation | CodePointFlags.HiddenWhitespace;

    internal const int Shift12 = 12;

    internal const int Shift16 = 16;

    internal const int Limit44 = 44;

    internal const int Limit20 = 20;

    internal const int Limit700 = 700;

    internal const int Limit225 = 225;

    internal const int Limit450 = 450;

    internal const int Mask63 = 63;

    internal const int Mask125 = 125;

    /// <summary>
    /// Manifest resource names of binary tables. Most are named after Unicode Character Database
    /// properties; ShiftJisData is named after the Shift JIS encoding.
    /// </summary>
    internal static readonly string DecompositionMappingData = "GrapeCity.Documents.Imaging.Text.UCD.BinaryData.DecompositionMapping.dat";

    internal static readonly string DecompositionStrictMapData = "GrapeCity.Documents.Imaging.Text.UCD.BinaryData.DecompositionStrictMap.dat";

    internal static readonly string DerivedBidiClassData = "GrapeCity.Documents.Imaging.Text.UCD.BinaryData.DerivedBidiClass.dat";

    internal static readonly string DerivedCombiningClassData = "GrapeCity.Documents.Imaging.Text.UCD.BinaryData.DerivedCombiningClass.dat";

    internal static readonly string DerivedJoiningGroupData = "GrapeCity.Documents.Imaging.Text.UCD.BinaryData.DerivedJoiningGroup.dat";

    internal static readonly string DerivedJoiningTypeData = "GrapeCity.Documents.Imaging.Text.UCD.BinaryData.DerivedJoiningType.dat";

    internal static readonly string EastAsianWidthData = "GrapeCity.Documents.Imaging.Text.UCD.BinaryData.EastAsianWidth.dat";

    internal static readonly string ExtendedPictographicData = "GrapeCity.Documents.Imaging.Text.UCD.BinaryData.ExtendedPictographic.dat";

    internal static readonly string GeneralCategoryData = "GrapeCity.Documents.Imaging.Text.UCD.BinaryData.GeneralCategory.dat";

    internal static readonly string GraphemeBreakData = "GrapeCity.Documents.Imaging.Text.UCD.BinaryData.GraphemeBreak.dat";

    internal static readonly string LineBreakData = "GrapeCity.Documents.Imaging.Text.UCD.BinaryData.LineBreak.dat";

    internal static readonly string PrimaryCompositeData = "GrapeCity.Documents.Imaging.Text.UCD.BinaryData.PrimaryComposite.dat";

    internal static readonly string ScriptExtensionsData = "GrapeCity.Documents.Imaging.Text.UCD.BinaryData.ScriptExtensions.dat";

    internal static readonly string ScriptsData = "GrapeCity.Documents.Imaging.Text.UCD.BinaryData.Scripts.dat";

    internal static readonly string ShiftJisData = "GrapeCity.Documents.Imaging.Text.UCD.BinaryData.ShiftJis.dat";

    internal static readonly string VerticalOrientationData = "GrapeCity.Documents.Imaging.Text.UCD.BinaryData.VerticalOrientation.dat";

    internal static readonly string WordBreaksData = "GrapeCity.Documents.Imaging.Text.UCD.BinaryData.WordBreaks.dat";

    /// <summary>
    /// Midnight on 1 January 1904 with an unspecified DateTimeKind. This is the base date from
    /// which OpenType LONGDATETIME values count seconds.
    /// </summary>
    internal static readonly DateTime Epoch1904 = new DateTime(1904, 1, 1, 0, 0, 0);

    /// <summary>
    /// The value at index i is i read as a signed 2-bit number, so indexes 2 and 3 give -2 and -1.
    /// </summary>
    internal static readonly sbyte[] SmallDeltas = new sbyte[4]
    {
        0,
        1,
        -2,
        -1
    };

    /// <summary>
    /// The value at index i is i read as a signed 4-bit number; for example, index 9 gives -7.
    /// </summary>
    internal static readonly sbyte[] Deltas16 = new sbyte[16]
    {
        0,
        1,
        2,
        3,
        4,
        5,
        6,
        7,
        -8,
        -7,
        -6,
        -5,
        -4,
        -3,
        -2,
        -1
    };

    /// <summary>
    /// A shared zero-length array that callers can use instead of allocating a new empty one.
    /// </summary>
    internal static readonly byte[] EmptyBytes = new byte[0];

    /// <summary>
    /// For i from 1 to 32, the entry is the position of the highest set bit of i, and index 0 gives
    /// 0. For example, index 20 gives 4 and index 32 gives 5.
    /// </summary>
    internal static readonly int[] CodePointClassTable = new int[33]
    {
        0,
        0,
        1,
        1,
        2,
        2,
        2,
        2,
        3,
        3,
        3,
        3,
        3,
        3,
        3,
        3,
        4,
        4,
        4,
        4,
        4,
        4,
        4,
        4,
        4,
        4,
        4,
        4,
        4,
        4,
        4,
        4,
        5
    };
}
