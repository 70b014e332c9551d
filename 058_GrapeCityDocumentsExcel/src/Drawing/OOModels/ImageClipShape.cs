/*
 * shape is 0 and the default, circle is 1, and rect is 2.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum ImageClipShape
    {
        shape,
        circle,
        rect
    }
}
