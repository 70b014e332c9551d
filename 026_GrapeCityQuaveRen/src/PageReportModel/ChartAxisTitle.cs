/*
 * An axis title that adds a text orientation setting to its base title.
 */
using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [Serializable]
    public sealed class ChartAxisTitle : Title
    {
        public ChartAxisTitle()
        {
        }

        public AxisTextOrientation TextOrientation { get; set; }
    }
}
