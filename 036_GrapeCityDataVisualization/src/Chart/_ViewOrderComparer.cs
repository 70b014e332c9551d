/*
 * Orders Cartesian series views and point views, returning a negative, zero or positive value. A
 * Cartesian series view always sorts before a Cartesian point view. Within each kind, unselected
 * views come before selected ones. Series then order by their data model index, and points by
 * their series index and then by their own index. The same reference, and pairs of other view
 * types, compare as equal.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    internal class _ViewOrderComparer : IComparer<IView>
    {
        public static readonly _ViewOrderComparer _instance = new _ViewOrderComparer();

        public double _compare(IView a, IView b)
        {
            var isSeriesViewA = a is ISeriesView;

            var isSeriesViewB = b is ISeriesView;

            if (a == b)
            {
                return 0;
            }
            else if (isSeriesViewA == true && a is ICartesianSeriesView && b is IPointView && b is ICartesianPointView)
            {
                return -1;
            }
            else if (a is IPointView && a is ICartesianPointView && isSeriesViewB == true && b is ICartesianSeriesView)
            {
                return 1;
            }
            else if (isSeriesViewA == true && a is ICartesianSeriesView &&
                isSeriesViewB == true && b is ICartesianSeriesView)
            {
                var a_ = a as ICartesianSeriesView;

                var b_ = b as ICartesianSeriesView;

                // A selected view compares greater, so it comes after an unselected one.
                if (a_._isSelected() && b_._isSelected() == false)
                {
                    return 1;
                }

                if (a_._isSelected() == false && b_._isSelected())
                {
                    return -1;
                }

                // For example, indexes 2 and 5 give -3, so series 2 comes first.
                return a_._getCartesianSeriesDataModel()._index() - b_._getCartesianSeriesDataModel()._index();
            }
            else if (a is IPointView &&
                a is ICartesianPointView &&
                b is IPointView &&
                b is ICartesianPointView)
            {
                var a_ = a as ICartesianPointView;

                var b_ = b as ICartesianPointView;

                if (a_._isSelected() && b_._isSelected() == false)
                {
                    return 1;
                }

                if (a_._isSelected() == false && b_._isSelected())
                {
                    return -1;
                }

                // Points in the same series order by their own index; otherwise they order by the
                // index of their series view.
                if (a_._getCartesianSeriesView()._index() == b_._getCartesianSeriesView()._index())
                {

                    return a_._index() - b_._index();
                }


                return a_._getCartesianSeriesView()._index() - b_._getCartesianSeriesView()._index();
            }

            return 0;
        }
    }
}
