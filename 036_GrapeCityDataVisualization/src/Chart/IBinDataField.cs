/*
 * Data field that keeps its original field and splits a span from minimum to maximum into a list
 * of steps.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
   */
    public interface IBinDataField : IDataField
    {
        IDataField originalField();
        List<double> toSteps(double minimum, double maximum);

    }
}
