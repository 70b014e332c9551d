/*
 * A trendline item in a cartesian overlay. It holds a settable label, a line symbol, separate x
 * and y value lists, and its cartesian group view.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITrendlineCartesianOverlayItemView :
        ICartesianOverlayItemView
    {

        string _label();

        void _setLabel(string value);

        _OverlayLineSymbol getSymbol();

        List<double> _xs();

        List<double> _ys();
        ICartesianGroupView _getCartesianGroupView();
    }
}
