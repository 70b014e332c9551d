using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICartesianAnnotationOverlayItemView : IAnnotationOverlayItemView, ICartesianOverlayItemView
    {
        ICartesianGroupView _getCartesianGroupView();
        List<double> _xs();
        List<double> _ys();
    }
}
