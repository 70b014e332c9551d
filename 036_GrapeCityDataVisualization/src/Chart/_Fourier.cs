/*
 * Models a Fourier series trend y = c0 + Σ (c(2i−1)·cos(w·i·x) + c(2i)·sin(w·i·x)), fitted as a
 * linear combination of basis rows. matrixX builds those rows: a row of ones, then a cos row and a
 * sin row for each harmonic up to order. matrixY passes the y values through unchanged, so the
 * solved coefficients come back in the order that y and expression read them. The angular factor w
 * is (_PI2 * 2) / period, which is 1 for the default period.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _Fourier : IEquation, IFunction
    {
        private List<double> _coef = null;

        /// <summary>
        /// Stays null unless a positive number is given; matrixX then uses a single harmonic.
        /// </summary>
        private double? _order = null;
        public double? order
        {
            get
            { return this._order; }
            set
            {
                if (Functions.TypeOf(value) == "number" &&
                    value > 0)
                {
                    this._order = value;
                }
            }
        }

        private double? _period;
        public double? period
        {
            get
            {
                // An unset period defaults to _PI2 * 2, which makes the angular factor exactly 1.
                if (this._period == null)
                {
                    return _Utility._PI2 * 2;
                }

                return this._period;
            }
            set
            {
                if (value != null &&
                    value > 0)
                {
                    this._period = value;
                }
            }
        }

        /// <summary>
        /// Angular factor used by y, computed once at construction from the period at that time.
        /// </summary>
        private double _w;

        public _Fourier(double? order = null, double? period = null)
        {
            this.order = order;
            this.period = period;
            this._w = _Utility._PI2 * 2 / (double)this.period;
        }//cstr

        public string type()
        {
            return "fourier";
        }

        public double? y(double? x)
        {
            if (Functions.TypeOf(x) == "number" && !Functions.isNaN(x))
            {
                double sum = this._coef.get(0);
                // Coefficients after index 0 come in cos/sin pairs; k = 1, 3, 5 map to harmonics i
                // = 1, 2, 3 through integer division of k − 1.
                for (int k = 1; k < this._coef.Count; k += 2)
                {
                    double i = (k - 1) / 2 + 1;
                    sum += this._coef.get(k) * Math.cos(this._w * i * x) +
                        this._coef.get(k + 1) * Math.sin(this._w * i * x);
                }
                return sum;
            }
            else
            {
                return null;
            }
        }

        public bool setCoefficients(List<double> coef)
        {
            // At least three coefficients are needed: the constant plus one cos term and one sin
            // term.
            if (coef != null && coef.Count > 2)
            {
                // A NaN angular factor rejects the coefficients outright.
                if (!Functions.isNaN(this._w))
                {
                    this._coef = coef.slice();
                    return true;
                }
            }

            return false;
        }

        public List<List<double>> matrixX(List<double?> xs)
        {
            List<List<double>> result = new List<List<double>>();

            double? maxOrder = this.order;

            // A missing order, or one below 1 (the setter allows values such as 0.5), falls back
            // to one harmonic; a fractional order such as 2.5 yields harmonics 1 and 2, because
            // the loop runs only while i ≤ maxOrder.
            if (maxOrder == null ||
                Math.max((double)maxOrder, 1) != maxOrder)
            {
                maxOrder = 1;
            }

            // The ones row pairs with coefficient 0, the constant term.
            result.push(
                new List<double>[1] { xs.map(_ => 1.0) });

            double w = _Utility._PI2 * 2 / (double)this.period;
            double i = 1;

            while (i <= maxOrder)
            {
                List<double> X1 = new List<double>();
                List<double> X2 = new List<double>();

                foreach (var x in xs)
                {
                    // Missing x values are treated as 0, giving cos = 1 and sin = 0 for that
                    // point.
                    var xx = x == null ? 0 : (double)x;
                    X1.push(Math.cos(w * i * xx));
                    X2.push(Math.sin(w * i * xx));
                }

                // Putting the cos row before the sin row for each harmonic matches the k, k + 1
                // pairing in y; order 2 yields five rows and so five coefficients.
                result.push(
                    new List<double>[1] { X1 });

                result.push(
                    new List<double>[1] { X2 });

                i += 1;
            }//while

            return result;
        }

        public List<List<double>> matrixY(List<double?> ys)
        {
            List<List<double>> result = new List<List<double>>();

            // Y values are fitted as given, with nulls taken as 0, since the model is already
            // linear in its coefficients.
            result.push(
                new List<double>[1] { ys.map(a => a == null ? 0 : (double)a) });

            return result;
        }

        public Expression expression()
        {
            double _w = _Utility._PI2 * 2 / (double)this.period;

            Expression exp = new Expression("")
                .append(Expression._eq());

            for (int k = 1; k < this._coef.Count; k += 2)
            {
                double i = (k - 1) / 2 + 1;

                // The first cos coefficient opens the expression; later ones are appended as added
                // terms.
                if (k == 1)
                {
                    exp.append(Expression._multiplyNum(this._coef.get(k)));
                }
                else
                {
                    exp.append(Expression._addNum(this._coef.get(k)));
                }

                exp
                    .join(Expression._cos())
                    .join(Expression._multiplyNum(i * _w))
                    .join(Expression._var("x"))
                    .append(Expression._addNum(this._coef.get(k + 1)))
                    .join(Expression._sin())
                    .join(Expression._multiplyNum(i * _w))
                    .join(Expression._var("x"));
            }

            // The constant c0 is written last, after all the harmonic terms.
            exp.append(
                Expression._addNum(this._coef.get(0))
                );

            return exp;
        }//expression


    }//class
}
