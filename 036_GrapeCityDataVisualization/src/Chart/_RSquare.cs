/*
 * Holds a possibly null r-square value and renders it as an expression of r raised to 2 equals the
 * value; with no value, expression returns null.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _RSquare
    {
        private double? _rSquare;
        public _RSquare(double? rSqaure)
        {
            this._rSquare=rSqaure;
		}
        public double? value()
        {
            return this._rSquare;
        }
        public Expression expression()
        {
            if(this._rSquare != null)
            {
                Expression result = Expression._var("r").raise(Expression._multiplyNum(2));
                result.append(Expression._eq()).append(Expression._multiplyNum((double)this._rSquare,0.4428464006188214));
                return result;
            }
            return null;
        }
    }
}
