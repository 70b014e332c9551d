/*
 * Holds three control values of a quadratic Bezier curve and interpolates along it by parameter t.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _QuadBezierCurveLerp : ICurveLerp
    {
        public double p1 { get; private set; }
        public double p2 { get; private set; }
        public double p3 { get; private set; }

        public _QuadBezierCurveLerp(double p1, double p2, double p3)
        {
            this.p1 = p1;
            this.p2 = p2;
            this.p3 = p3;
        }

        public double _lerp(double t)
        {
            // The three control values are passed in order with t to the shared quadratic Bezier
            // helper.
            return _CurveLerp._quadBezier(p1, p2, p3, t);
        }
    }
}
