/*
 * Mutable integer X,Y offset; a default instance is (0, 0).
 */
namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Adapters {
    internal struct Offset2D {
        public int X;
        public int Y;
    }
}
