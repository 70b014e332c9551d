using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Whether the point was selected through its adorner; unset means no.
    /// </summary>
    public abstract partial class _BaseHierarchicalPointView<TOwnerView, TParentView>
    {
        protected bool _isAdornerSelected()
        {
            return __isAdornerSelected == true;
        }
    }
}
