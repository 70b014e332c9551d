/*
 * Holds three PercentValue settings, one each for X, Y and Z. Each is read and written on its own
 * with no range check, so values are kept exactly as assigned.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class AxisSet
    {
        PercentValue xAxis;
        PercentValue yAxis;
        PercentValue zAxis;

        public PercentValue XAxis
        {
            get { return xAxis; }
            set { xAxis = value; }
        }

        public PercentValue YAxis
        {
            get { return yAxis; }
            set { yAxis = value; }
        }

        public PercentValue ZAxis
        {
            get { return zAxis; }
            set { zAxis = value; }
        }

    }
}
