/*
 * How a picture is placed in its area: stretched, tiled, centered, or set against one side.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics
{
    public enum PicturePutStyle
    {
        Stretched,
        Tiled,
        Centered,
        Top,
        Left,
        Bottom,
        Right
    }
}
