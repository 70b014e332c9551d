/*
 * Pairs an X and a Y value of one type.
 */
namespace GrapeCity.Win.Drawing
{
    internal struct Coordinate2D<T>
    {
        public T X;
        public T Y;

        public Coordinate2D(T x, T y)
        {
            Y = y;
            X = x;
        }
    }
}
