/*
 * Gives the six point-colour slots of a sparkline group: first, high, last, low, markers and
 * negative. Each one is a SparkColor created on first read for its SparklineColorKind and cached
 * in its own field. All slots wrap the same worksheet and group, so their Color and Visible
 * changes land on that group. Two SparkPoints over one group therefore act on the same settings
 * even though they cache separate objects.
 */
namespace GrapeCity.Documents.Excel
{
    internal class SparkPoints : ISparkPoints
    {
        private readonly Worksheet2 worksheet;
        private readonly SparklineGroup2 group;
        private ISparkColor firstPoint;
        private ISparkColor highPoint;
        private ISparkColor lastPoint;
        private ISparkColor lowPoint;
        private ISparkColor negative;
        private ISparkColor markers;

        public ISparkColor Firstpoint
        {
            get
            {
                if (this.firstPoint == null)
                {
                    // The kind passed here decides which group colour and which Show flag this
                    // slot edits, as SparkColor.Visible and SparkFormatColor.Store map it.
                    this.firstPoint = new SparkColor(this.worksheet, this.group, SparklineColorKind.SP_FIRST_COLOR);
                }
                return this.firstPoint;
            }
        }

        public ISparkColor Highpoint
        {
            get
            {
                if (this.highPoint == null)
                {
                    this.highPoint = new SparkColor(this.worksheet, this.group, SparklineColorKind.SP_HIGH_COLOR);
                }
                return this.highPoint;
            }
        }

        public ISparkColor Lastpoint
        {
            get
            {
                if (this.lastPoint == null)
                {
                    this.lastPoint = new SparkColor(this.worksheet, this.group, SparklineColorKind.SP_LAST_COLOR);
                }
                return this.lastPoint;
            }
        }

        public ISparkColor Lowpoint
        {
            get
            {
                if (this.lowPoint == null)
                {
                    this.lowPoint = new SparkColor(this.worksheet, this.group, SparklineColorKind.SP_LOW_COLOR);
                }
                return this.lowPoint;
            }
        }

        public ISparkColor Markers
        {
            get
            {
                if (this.markers == null)
                {
                    this.markers = new SparkColor(this.worksheet, this.group, SparklineColorKind.SP_MARKERS_COLOR);
                }
                return this.markers;
            }
        }

        public ISparkColor Negative
        {
            get
            {
                if (this.negative == null)
                {
                    this.negative = new SparkColor(this.worksheet, this.group, SparklineColorKind.SP_NEGATIVE_COLOR);
                }
                return this.negative;
            }
        }

        public SparkPoints(Worksheet2 worksheet, SparklineGroup2 group)
        {
            this.worksheet = worksheet;
            this.group = group;
        }
    }
}
