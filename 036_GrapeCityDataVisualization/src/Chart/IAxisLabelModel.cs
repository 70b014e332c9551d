/*
 * View model of one axis label with a settable hover flag, a data value, a text style and a list
 * of related view models.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
    * @export
  */
    public interface IAxisLabelModel: IViewModel
    {
        bool hover { get; set; }

        DataValueType value { get; }

        ITextStyleOption textStyle { get; }

        List<IViewModel> relatedModels();
    }
}
