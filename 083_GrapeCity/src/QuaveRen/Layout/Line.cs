/*
 * Segment between two points P1 and P2, fixed at construction because both setters are private.
 */
namespace GrapeCity.QuaveRen.Layout
{
    public class Line<T> where T : struct
    {
        public Line(Point<T> p1, Point<T> p2)
        {
            P1 = p1;
            P2 = p2;
        }

        public Point<T> P1 {get;private set;}
        public Point<T> P2 { get; private set; }
    }
}
