/*
 * Fits a polynomial trendline by ordinary least squares. When no intercept is fixed, x and y are
 * first min-max normalized, and the fitted function composes the X normalizer, the normalized
 * equation and the inverse Y normalizer. Its displayed expression comes from a copy of the
 * equation rescaled back into the original units. When an intercept is fixed, the raw values are
 * fitted directly.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 当成 x -> (x - minX) / (maxX - minX)，y -> (y - minY) / (maxY - minY) 的线性变换
    /// 所有的 x, y 都在 [0, 1] 区间内
    /// </summary>
    public class _PolynomialTrendline : _FunctionalTrendline
    {
        private _Polynomial _polynomial;
        private double? _intercept;
        private LinearNormalizer _linearNormalizerX;
        private LinearNormalizer _linearNormalizerY;

        public _PolynomialTrendline(double? order = null, double? intercept = null)
        {
            _polynomial = new _Polynomial(order, intercept);
            _intercept = intercept;
        }

        protected override void _internalFit(List<double?> xs, List<double?> ys)
        {
            if (_intercept == null)
            {
                _linearNormalizerX = LinearNormalizer.from(xs);
                xs = xs.map(_normalizeX);

                _linearNormalizerY = LinearNormalizer.from(ys);
                ys = ys.map(_normalizeY);

                // Regression runs on the normalized values, so r-squared is measured in that
                // space.
                var regression = new _OLSMultipleLinearRegression<_Polynomial>(_polynomial, xs, ys);
                var equation = regression.equation();

                // 如果多项式部分存在（不是常数）
                if (equation != null)
                {
                    var function = equation.clone();
                    // Example: for x in [10, 20], shifting by -10 and scaling by 1/10 maps x = 15
                    // to 0.5; for y in [2, 6], scaling by 4 and then shifting by 2 maps 0.5 back
                    // to 4.
                    function.translateX(-_linearNormalizerX.min);
                    function.scaleX(1 / (_linearNormalizerX.max - _linearNormalizerX.min));
                    function.scaleY(_linearNormalizerY.max - _linearNormalizerY.min);
                    function.translateY(_linearNormalizerY.min);

                    var compositeFunction = new _CompositeFunction(new List<IFunction>()
                    {
                        _linearNormalizerY.inv(), equation, _linearNormalizerX
                    });
                    // Evaluation goes through the composite chain, while only the displayed text
                    // comes from the rescaled clone.
                    compositeFunction.setExpression(function.expression());

                    _function = compositeFunction;

                    _rSquare = regression.rSquare();
                }
                else
                {
                    _function = null;
                    _rSquare = null;
                }

                return;
            }

            // 有常数
            var regression1 = new _OLSMultipleLinearRegression<_Polynomial>(_polynomial, xs, ys);
            _function = regression1.equation();
            _rSquare = regression1.rSquare();
        }

        private double? _normalizeX(double? x)
        {
            // This depends on `_linearNormalizerX` having been set earlier in `_internalFit`.
            return _linearNormalizerX.y(x);
        }

        private double? _normalizeY(double? y)
        {
            return _linearNormalizerY.y(y);
        }
    }
}
