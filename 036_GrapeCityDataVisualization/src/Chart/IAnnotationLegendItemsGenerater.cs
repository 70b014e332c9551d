/*
 * Contract that turns an itemized legend data model into a list of itemized legend item data
 * models.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
   */
    public interface IAnnotationLegendItemsGenerater
    {
        List<_ItemizedLegendItemDataModel> _generate(_ItemizedLegendDataModel legend);
    }
}
