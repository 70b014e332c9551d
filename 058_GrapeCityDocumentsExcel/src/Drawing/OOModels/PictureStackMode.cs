/*
 * stretch is 0 and the default, stack is 1, and stackScale is 2.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum PictureStackMode
    {
        stretch,
        stack,
        stackScale
    }
}
