/*
 * Five blend modes; over is value 0 and the default.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum BlendMode
    {
        over,
        mult,
        screen,
        darken,
        lighten
    }
}
