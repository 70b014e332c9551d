/*
 * Gives access to a sparkline group's horizontal and vertical axis wrappers. Each one is created
 * on first read and then returned as the same instance. Both wrap the same SparklineGroup2, so
 * changes through either act on that group. Only the horizontal axis also gets the worksheet,
 * which it passes on to its axis colour.
 */
namespace GrapeCity.Documents.Excel
{
    internal class SparkAxes : ISparkAxes
    {
        private readonly SparklineGroup2 group;
        private ISparkHorizontalAxis horizontal;
        private ISparkVerticalAxis vertical;
        private readonly Worksheet2 worksheet;

        public ISparkHorizontalAxis Horizontal
        {
            get
            {
                if (this.horizontal == null)
                {
                    this.horizontal = new SparkHorizontalAxis(this.worksheet, this.group);
                }
                return this.horizontal;
            }
        }

        public ISparkVerticalAxis Vertical
        {
            get
            {
                if (this.vertical == null)
                {
                    this.vertical = new SparkVerticalAxis(this.group);
                }
                return this.vertical;
            }
        }

        public SparkAxes(Worksheet2 worksheet, SparklineGroup2 group)
        {
            this.worksheet = worksheet;
            this.group = group;
        }
    }
}
