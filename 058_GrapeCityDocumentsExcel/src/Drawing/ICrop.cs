/*
 * Crop geometry as two rectangles: the picture by offset and size, and the shape by left, top and
 * size.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface ICrop
    {
        double PictureHeight { get; set; }
        double PictureOffsetX { get; set; }
        double PictureOffsetY { get; set; }
        double PictureWidth { get; set; }
        double ShapeHeight { get; set; }
        double ShapeLeft { get; set; }
        double ShapeTop { get; set; }
        double ShapeWidth { get; set; }
    }
}
