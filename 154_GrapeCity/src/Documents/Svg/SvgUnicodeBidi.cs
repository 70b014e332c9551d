/*
 * Unicode bidi modes for text; Normal is zero, the default.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgUnicodeBidi
    {
        Normal = 0,
        Embed = 1,
        Isolate = 2,
        BidiOverride = 3,
        IsolateOverride = 4,
        Plaintext = 5,
    }
}
