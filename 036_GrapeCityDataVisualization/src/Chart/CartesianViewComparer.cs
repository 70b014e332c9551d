/*
 * Orders Cartesian series and point views: unselected before selected, then by data index. The
 * public _compare picks a typed overload from the runtime kinds of both views. Points are ranked
 * through their owning series, each series goes ahead of its own points, and any other pair of
 * kinds compares as 0.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    internal class CartesianViewComparer : IComparer<IView>
    {
        public static readonly CartesianViewComparer Instance=new CartesianViewComparer();

        public double _compare(IView a, IView b)
        {
            if (a is ISeriesView && a is ICartesianSeriesView && b is IPointView && b is ICartesianPointView)
            {
                return _compare(a as ICartesianSeriesView, b as ICartesianPointView);
            }
            if (a is IPointView && a is ICartesianPointView && b is ISeriesView && b is ICartesianSeriesView)
            {
                // Swapping the arguments and negating keeps the result consistent with the
                // series-then-point case.
                return -_compare(b as ICartesianSeriesView, a as ICartesianPointView);
            }
            if (a is ISeriesView && a is ICartesianSeriesView && b is ISeriesView && b is ICartesianSeriesView)
            {
                return _compare(a as ICartesianSeriesView, b as ICartesianSeriesView);
            }
            if (a is IPointView && a is ICartesianPointView && b is IPointView && b is ICartesianPointView)
            {
                return _compare(a as ICartesianPointView, b as ICartesianPointView);
            }
            return 0;
        }

        protected double _compare(ICartesianPointView a,ICartesianPointView b)
        {
            // Points from different series are ordered wholly by their series, so all points of
            // one series sort together.
            if(a._getCartesianSeriesView()!= b._getCartesianSeriesView())
            {
                return _compare(a._getCartesianSeriesView(), b._getCartesianSeriesView());
            }
            if(a._isSelected() && !b._isSelected())
            {
                return 1;
            }
            if (!a._isSelected() && b._isSelected())
            {
                return -1;
            }
            // Within one series and selection state the indices decide: indices 3 and 7 give -4,
            // so index 3 comes first.
            return a._index() - b._index();
        }
        protected double _compare(ICartesianSeriesView a,ICartesianSeriesView b)
        {
            if (a._isSelected() && !b._isSelected())
            {
                return 1;
            }
            if (!a._isSelected() && b._isSelected())
            {
                return -1;
            }
            // Series rank by their data model index: unselected series at 2 and 5 give -3.
            return a._getCartesianSeriesDataModel()._index() - b._getCartesianSeriesDataModel()._index();

        }
        protected double _compare(ICartesianSeriesView a,ICartesianPointView b)
        {
            // A series always precedes its own points.
            if (b._getCartesianSeriesView() == a)
            {
                return -1;
            }
            double f = _compare(a, b._getCartesianSeriesView());
            if (f != 0)
            {
                return f;
            }
            // When the series ties with the point's series but is a different object, the series
            // still goes first.
            return -1;
        }
    }
}
