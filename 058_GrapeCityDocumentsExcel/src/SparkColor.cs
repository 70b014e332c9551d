/*
 * Wraps one colour slot of a sparkline group, chosen by a SparklineColorKind. Color creates a
 * SparkFormatColor for the same worksheet, group and kind on first read and caches it. Visible
 * reads and writes one of the group's Show flags, chosen by the kind. SP_SERIES_COLOR, which
 * SparkFormatColor does handle, has no case in Visible, so both the getter and setter throw for
 * it.
 */
using System;

namespace GrapeCity.Documents.Excel
{

    internal class SparkColor : ISparkColor
    {
        /// <summary>
        /// Stays null until Color is first read; kind never changes, so one cached wrapper serves
        /// every later read.
        /// </summary>
        private SparkFormatColor formatColor;
        private readonly SparklineGroup2 group;
        private readonly Worksheet2 worksheet;
        private readonly SparklineColorKind kind;


        public IFormatColor Color
        {
            get
            {
                if (this.formatColor == null)
                {
                    this.formatColor = new SparkFormatColor(this.worksheet, this.group, this.kind);
                }
                return this.formatColor;
            }
        }
        /// <summary>
        /// For each kind this uses the same Show flag that SparkFormatColor.Store turns on. Setting
        /// a colour through Color therefore makes the flag that Visible reports true.
        /// </summary>
        public bool Visible
        {
            get
            {
                switch (this.kind)
                {
                    case SparklineColorKind.SP_NEGATIVE_COLOR: return this.group.ShowMarkers;
                    case SparklineColorKind.SP_MARKERS_COLOR: return this.group.ShowFirst;
                    case SparklineColorKind.SP_AXIS_COLOR: return this.group.ShowAxis;
                    case SparklineColorKind.SP_FIRST_COLOR: return this.group.ShowLow;
                    case SparklineColorKind.SP_LAST_COLOR: return this.group.ShowNegative;
                    case SparklineColorKind.SP_HIGH_COLOR: return this.group.ShowLast;
                    case SparklineColorKind.SP_LOW_COLOR: return this.group.ShowHigh;
                    default: throw new ArgumentOutOfRangeException();
                }
            }
            set
            {
                switch (this.kind)
                {
                    case SparklineColorKind.SP_NEGATIVE_COLOR: this.group.ShowMarkers = value; break;
                    case SparklineColorKind.SP_MARKERS_COLOR: this.group.ShowFirst = value; break;
                    case SparklineColorKind.SP_AXIS_COLOR: this.group.ShowAxis = value; break;
                    case SparklineColorKind.SP_FIRST_COLOR: this.group.ShowLow = value; break;
                    case SparklineColorKind.SP_LAST_COLOR: this.group.ShowNegative = value; break;
                    case SparklineColorKind.SP_HIGH_COLOR: this.group.ShowLast = value; break;
                    case SparklineColorKind.SP_LOW_COLOR: this.group.ShowHigh = value; break;
                    default: throw new ArgumentOutOfRangeException();
                }
            }
        }

        public SparkColor(Worksheet2 worksheet, SparklineGroup2 group, SparklineColorKind kind)
        {
            this.worksheet = worksheet;
            this.group = group;
            this.kind = kind;
        }
    }
}
