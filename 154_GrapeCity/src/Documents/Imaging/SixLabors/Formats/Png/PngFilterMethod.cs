/*
 * PNG encoder filter choices: the five single filters, then Adaptive at value 5.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Png
{
    internal enum PngFilterMethod
    {
        None,
        Sub,
        Up,
        Average,
        Paeth,
        Adaptive,
    }
}
