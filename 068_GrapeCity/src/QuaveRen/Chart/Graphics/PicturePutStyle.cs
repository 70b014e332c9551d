/*
 * Where or how a picture fills its area, from Stretched (0) through Right (6).
 */
namespace GrapeCity.QuaveRen.Chart.Graphics {
    public enum PicturePutStyle {
        Stretched,
        Tiled,
        Centered,
        Top,
        Left,
        Bottom,
        Right
    }
}
