/*
 * Mutable integer X,Y pair; a new value starts at (0, 0).
 */
namespace GrapeCity.QuaveRen.Chart.Win.Support {
    internal struct Coordinates {
        public int X;
        public int Y;
    }
}
