/*
 * Turns a parsed list of point-path expressions into a chain of list filters and applies them to a
 * list of items. PointPathBuilder walks the expressions in order and asks its subclass factory
 * methods for an index, slice or conditional filter for each one. Each filter's output then
 * becomes the next filter's input. PointViewPointPathBuilder supplies those factories for point
 * views, and PointViewConditionalFilter keeps only the elements whose parsed expression evaluates
 * to true.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;
    using GrapeCity.DataVisualization.TypeScript;

    #region PointPathBuilder
    public abstract class PointPathBuilder<T>
    {
        /// <summary>
        /// Kept as given; _build turns these into a new set of filters on every call.
        /// </summary>
        private readonly List<IDataPointPointPathExpression> _expression;
        /// <summary>
        /// Subclasses decide which concrete filter each expression kind becomes; the base class
        /// only chooses which factory to call.
        /// </summary>
        protected abstract _IndexFilter<T> _getIndexFilter(double index);
        protected abstract _SliceFilter<T> _getSliceFilter(double? start, double? end = null, double? step = null);
        protected abstract ConditionalFilter<T> _getConditionalFilter(string condition);
        public PointPathBuilder(List<IDataPointPointPathExpression> expression)
        {
            this._expression = expression;
        }
        /// <summary>
        /// With an empty expression list the input is returned as is. A null input, or any filter
        /// that returns null, yields null, because the remaining filters are skipped.
        /// </summary>
        public List<T> _build(List<T> arr)
        {
            var filters = this._createFilters(this._expression);
            var result = arr;
            foreach (var filter in filters)
            {
                if (result != null)
                {
                    result = filter._filter(result);
                }
            }
            return result;
        }
        /// <summary>
        /// Expressions that match none of the three interface kinds get no filter, so they have no
        /// effect on the result.
        /// </summary>
        protected List<IArrayFilter<T>> _createFilters(List<IDataPointPointPathExpression> pointPathExpressions)
        {
            var filters = new List<IArrayFilter<T>>();
            foreach (var pointPathExpression in pointPathExpressions)
            {
                // The checks run in this order, so an expression that implements more than one of
                // these interfaces gets only the first matching filter.
                if (pointPathExpression is IDataPointPointPathIndexExpression)
                {
                    var pointPathIndexExpression = (IDataPointPointPathIndexExpression)pointPathExpression;
                    filters.push(this._getIndexFilter(pointPathIndexExpression._index));
                }
                else if (pointPathExpression is IDataPointPointPathSliceExpression)
                {
                    var pointPathSliceExpression = (IDataPointPointPathSliceExpression)pointPathExpression;
                    filters.push(this._getSliceFilter(pointPathSliceExpression._start, pointPathSliceExpression._end, pointPathSliceExpression._step));
                }
                else if (pointPathExpression is IDataPointPointPathConditionalExpression)
                {
                    var pointPathConditionalExpression = (IDataPointPointPathConditionalExpression)pointPathExpression;
                    filters.push(this._getConditionalFilter(pointPathConditionalExpression._condition));
                }
            }
            return filters;
        }
    }

    #region PointView

    public class PointViewPointPathBuilder : PointPathBuilder<IPointView>
    {
        public PointViewPointPathBuilder(List<IDataPointPointPathExpression> expression) : base(expression)
        {
        }

        protected override _IndexFilter<IPointView> _getIndexFilter(double index)
        {
            return new _IndexFilter<IPointView>(index);
        }

        protected override _SliceFilter<IPointView> _getSliceFilter(double? start, double? end = null, double? step = null)
        {
            return new _SliceFilter<IPointView>(start, end, step);
        }

        /// <summary>
        /// The condition text is handed to PointViewConditionalFilter, which parses it once when it
        /// is constructed.
        /// </summary>
        protected override ConditionalFilter<IPointView> _getConditionalFilter(string condition)
        {
            return new PointViewConditionalFilter<IPointView>(condition);
        }
    }
    #endregion

    #endregion

    #region Filters

    public abstract class ConditionalFilter<T> : IArrayFilter<T>
    {
        public abstract List<T> _filter(List<T> arr);
    }
    public class PointViewConditionalFilter<T> : ConditionalFilter<T> where T : IPointView
    {
        private readonly IPointPathExpression _expression;
        public PointViewConditionalFilter(string jsExpression)
        {
            // Parsed once here and reused for every element of every list passed to _filter.
            this._expression = new _PointPathExpression(jsExpression);
        }
        public override List<T> _filter(List<T> arr)
        {
            // Elements that are not IPointPathExpressionAdapter are dropped. Equals(result, true)
            // passes only a boxed boolean true, so truthy values such as 1 or a non-empty string
            // fail.
            return arr.filter(ele =>
            {
                if (ele is IPointPathExpressionAdapter)
                {
                    return Equals(this._expression._evaluate((IPointPathExpressionAdapter)ele), true);
                }
                return false;
            });
        }
    }

    #endregion
}
