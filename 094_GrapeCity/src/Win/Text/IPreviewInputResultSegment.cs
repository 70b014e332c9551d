/*
 * Returns a preview of the result a segment would produce from the given input.
 */
namespace GrapeCity.Win.Text
{
    internal interface IPreviewInputResultSegment
    {
        string GetInputConversionResultPreview(string inputStream);
    }
}
