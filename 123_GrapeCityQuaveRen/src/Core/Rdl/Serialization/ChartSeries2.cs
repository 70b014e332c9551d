/*
 * Holds one chart series: its name, visibility, type and subtype, the axes it plots against, its
 * data points and its legend entry.
 */
using System.Collections.ObjectModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal class ChartSeries2
    {
        private string subtype = "";

        public string Name;

        public ExpressionInfo Visible;

        /// <summary>
        /// A non-empty stored subtype wins. Otherwise Column yields Plain and Shape yields Pie, so
        /// a new series reads Plain, and any other type, such as Line, returns the stored empty or
        /// null value.
        /// </summary>
        public string Subtype
        {
            get
            {
                if (!string.IsNullOrEmpty(subtype))
                {
                    return subtype;
                }

                if (Type == "Column")
                {
                    return "Plain";
                }

                if (Type == "Shape")
                {
                    return "Pie";
                }

                return subtype;
            }
            set
            {
                subtype = value;
            }
        }

        public string Type = "Column";

        public string ValueAxisName = "Primary";

        public string CategoryAxisName = "Primary";

        public Collection<ChartDataPoint> DataPoints = new Collection<ChartDataPoint>();

        public ChartLegendItem ChartItemInLegend = new ChartLegendItem();
    }
}
