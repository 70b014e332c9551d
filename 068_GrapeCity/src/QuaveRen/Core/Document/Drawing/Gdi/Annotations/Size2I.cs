/*
 * Mutable integer width and height pair, both zero by default.
 */
namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations {
    internal struct Size2I {
        public int Width;
        public int Height;
    }
}
