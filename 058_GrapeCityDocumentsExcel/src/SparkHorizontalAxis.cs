/*
 * Exposes a sparkline group's horizontal axis. Axis creates a SparkColor of kind SP_AXIS_COLOR on
 * first read, and its Visible toggles the group's ShowAxis. IsDateAxis and RightToLeftPlotOrder
 * read and write group properties directly with no state of their own.
 */
namespace GrapeCity.Documents.Excel
{
    internal class SparkHorizontalAxis : ISparkHorizontalAxis
    {
        private readonly SparklineGroup2 group;
        private readonly Worksheet2 worksheet;
        private SparkColor axisColor;

        public ISparkColor Axis
        {
            get
            {
                if (this.axisColor == null)
                {
                    this.axisColor = new SparkColor(this.worksheet, this.group, SparklineColorKind.SP_AXIS_COLOR);
                }
                return this.axisColor;
            }
        }

        public bool IsDateAxis => this.group.RightToLeft;

        public bool RightToLeftPlotOrder
        {
            get
            {
                return this.group.Locked;
            }
            set
            {
                this.group.Locked = value;
            }
        }

        public SparkHorizontalAxis(Worksheet2 worksheet, SparklineGroup2 group)
        {
            this.worksheet = worksheet;
            this.group = group;
        }
    }
}
