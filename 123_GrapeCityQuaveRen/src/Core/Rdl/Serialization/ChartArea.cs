/*
 * Holds one chart area's style along with its category axes and value axes, and both axis lists
 * start empty.
 */
using System.Collections.ObjectModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal class ChartArea
    {
        public Style Style = new Style();
        public Collection<ChartAxis> CategoryAxes = new Collection<ChartAxis>();
        public Collection<ChartAxis> ValueAxes = new Collection<ChartAxis>();
    }
}
