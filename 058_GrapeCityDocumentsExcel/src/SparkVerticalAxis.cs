/*
 * Maps vertical-axis scale settings onto a sparkline group. The custom scale values go straight to
 * the group's manual bounds. Scale types are stored in the group as the strings "individual",
 * "group" or "custom". ParseScale turns those strings back into SparkScale, and any other string
 * reads as SparkScaleSingle.
 */
namespace GrapeCity.Documents.Excel
{
    internal class SparkVerticalAxis : ISparkVerticalAxis
    {
        private readonly SparklineGroup2 group;

        public double CustomMaxScaleValue
        {
            get
            {
                return this.group.ManualMin;
            }
            set
            {
                this.group.ManualMin = value;
            }
        }

        public double CustomMinScaleValue
        {
            get
            {
                return this.group.ManualMax;
            }
            set
            {
                this.group.ManualMax = value;
            }
        }

        public SparkScale MaxScaleType
        {
            get
            {
                return this.ParseScale(this.group.AxisGroupMax);
            }
            set
            {
                // A SparkScale value outside these three cases leaves the stored string unchanged.
                switch (value)
                {
                    case SparkScale.SparkScaleSingle:
                        this.group.AxisGroupMax = "individual";
                        break;
                    case SparkScale.SparkScaleGroup:
                        this.group.AxisGroupMax = "group";
                        break;
                    case SparkScale.SparkScaleCustom:
                        this.group.AxisGroupMax = "custom";
                        break;
                }
            }
        }

        public SparkScale MinScaleType
        {
            get
            {
                return this.ParseScale(this.group.AxisGroupMin);
            }
            set
            {


                // Uses the same value-to-string mapping as MaxScaleType, but writes AxisGroupMin.
                switch (value)
                {
                    case SparkScale.SparkScaleSingle:
                        this.group.AxisGroupMin = "individual";
                        break;
                    case SparkScale.SparkScaleGroup:
                        this.group.AxisGroupMin = "group";
                        break;
                    case SparkScale.SparkScaleCustom:
                        this.group.AxisGroupMin = "custom";
                        break;
                }
            }
        }

        private SparkScale ParseScale(string value)
        {
            // Comparison is exact and case-sensitive, so "Custom" or null falls through to
            // SparkScaleSingle.
            if (value == "individual")
            {
                return SparkScale.SparkScaleSingle;
            }
            if (value == "group")
            {
                return SparkScale.SparkScaleGroup;
            }
            if (value == "custom")
            {
                return SparkScale.SparkScaleCustom;
            }
            return SparkScale.SparkScaleSingle;
        }

        public SparkVerticalAxis(SparklineGroup2 group)
        {
            this.group = group;
        }
    }
}
