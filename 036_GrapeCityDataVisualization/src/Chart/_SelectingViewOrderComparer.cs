/*
 * Compares views by selection state alone: it returns 1 when only a is selected and -1 when only b
 * is. It returns 0 when both states match or when either view isn't an ISelectingView.
 */
namespace GrapeCity.DataVisualization.Chart
{
    class _SelectingViewOrderComparer : IComparer<IView>
    {
        public static readonly _SelectingViewOrderComparer _selectingViewComparer = new _SelectingViewOrderComparer();

        public double _compare(IView a, IView b)
        {
            if (a is ISelectingView && b is ISelectingView)
            {
                return _compare((ISelectingView)a, (ISelectingView)b);
            }

            return 0;
        }

        int _compare(ISelectingView a, ISelectingView b)
        {
            if (a._isSelected())
            {
                return b._isSelected() ? 0 : 1;
            }

            return b._isSelected() ? -1 : 0;
        }
    }
}
