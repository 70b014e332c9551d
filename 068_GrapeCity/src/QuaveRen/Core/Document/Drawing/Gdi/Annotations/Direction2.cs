/*
 * Signed direction values -1, 0 and 1; casting one to int yields its sign.
 */
namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations {
    internal enum Direction2 {
        Backward = -1,
        Neutral = 0,
        Forward = 1
    }
}
