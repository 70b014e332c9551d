/*
 * PDF page transition effects, with Split at value 0 and Unknown as the last value.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum TransitionStyle
    {
        Split,
        Blinds,
        Box,
        Wipe,
        Dissolve,
        Glitter,
        Replace,
        Fly,
        Push,
        Cover,
        Uncover,
        Fade,
        Unknown,
    }
}
