/*
 * Edits one colour of a sparkline group through an ExcelColor field. The constructor loads the
 * field from the group property that matches the kind. Each setter changes the field and calls
 * Store, which writes it back to that same property. Store also turns on the matching Show flag,
 * except for the series colour. The getters read only the field, and ExcelColor resolves it into a
 * concrete colour through the workbook.
 */
using System;
using System.Drawing;

namespace GrapeCity.Documents.Excel
{

    internal class SparkFormatColor : IFormatColor
    {

        private readonly SparklineGroup2 group;
        private readonly SparklineColorKind kind;
        /// <summary>
        /// Loaded from the group in the constructor and written back by Store after each setter;
        /// kinds without a case leave it at its default.
        /// </summary>
        private ExcelColor color;
        private readonly Worksheet2 worksheet;

        public Color2 ExcelColor
        {
            get
            {
                // GetFontInfo on the workbook turns the stored colour into a Color2, whatever its
                // kind.
                return this.worksheet.Book.GetFontInfo(this.color);
            }
            set
            {
                this.color.Kind = ColorKind.RGB;
                this.color.Value = value.Argb;
                this.color.Flags = ColorParts.All;
                this.Store();
            }
        }

        Color IFormatColor.Color { get => (Color)this.ExcelColor; set => this.ExcelColor = (Color2)value; }

        public int ColorIndex
        {
            get
            {
                if (this.color.Kind == ColorKind.Auto)
                {
                    // Automatic reads as -1 and indexed colours return the raw stored value;
                    // unlike Border.ColorIndex there is no offset of 7, and other kinds give -2.
                    return -1;
                }
                if (this.color.Kind == ColorKind.Index)
                {
                    return this.color.Value;
                }
                return -2;
            }
            set
            {
                // -1 becomes automatic with value and tint zeroed; any other value is stored as an
                // index with no range check.
                if (value == -1)
                {
                    this.color.Kind = ColorKind.Auto;
                    this.color.Value = 0;
                    this.color.Tint = 0;
                }
                else
                {
                    this.color.Kind = ColorKind.Index;
                    this.color.Value = value;
                }
                this.color.Flags = ColorParts.All;
                this.Store();
            }
        }

        public ThemeColor ThemeColor
        {
            get
            {
                if (this.color.Kind != ColorKind.Theme)
                {
                    // Colours that are not theme colours read as Light1 here, not as
                    // ThemeColor.None as in Border.
                    return ThemeColor.Light1;
                }
                return (ThemeColor)this.color.Value;
            }
            set
            {
                this.color.Kind = ColorKind.Theme;
                this.color.Value = (int)value;
                this.color.Flags = ColorParts.All;
                this.Store();
            }
        }

        public double TintAndShade
        {
            get
            {
                if (this.color.Kind != ColorKind.Theme)
                {
                    // Tint is reported only for theme colours; any other kind reads as 0.
                    return 0;
                }
                return this.color.Tint;
            }
            set
            {
                // Sets the kind to Theme and stores the tint, leaving Value as it was and applying
                // no range check.
                this.color.Kind = ColorKind.Theme;
                this.color.Tint = value;
                this.color.Flags = ColorParts.All;
                this.Store();
            }
        }

        public SparkFormatColor(Worksheet2 worksheet, SparklineGroup2 group, SparklineColorKind kind)
        {
            this.worksheet = worksheet;
            this.group = group;
            this.kind = kind;
            // Each kind reads the same group property that Store later writes back for it.
            switch (this.kind)
            {
                case SparklineColorKind.SP_SERIES_COLOR:
                    this.color = this.group.LineColor;
                    break;
                case SparklineColorKind.SP_NEGATIVE_COLOR:
                    this.color = this.group.MarkerColor;
                    break;
                case SparklineColorKind.SP_AXIS_COLOR:
                    this.color = this.group.FirstPointColor;
                    break;
                case SparklineColorKind.SP_MARKERS_COLOR:
                    this.color = this.group.LastPointColor;
                    break;
                case SparklineColorKind.SP_FIRST_COLOR:
                    this.color = this.group.HighPointColor;
                    break;
                case SparklineColorKind.SP_LAST_COLOR:
                    this.color = this.group.LowPointColor;
                    break;
                case SparklineColorKind.SP_HIGH_COLOR:
                    this.color = this.group.NegativePointColor;
                    break;
                case SparklineColorKind.SP_LOW_COLOR:
                    this.color = this.group.MarkersColor;
                    break;
                default: break;
            }
        }

        private void Store()
        {
            // Besides storing the colour, every kind except SP_SERIES_COLOR sets its Show flag to
            // true. The flag is the same one SparkColor.Visible maps that kind to, so editing a
            // point colour also makes it shown.
            switch (this.kind)
            {
                case SparklineColorKind.SP_SERIES_COLOR:
                    this.group.LineColor = this.color;
                    break;
                case SparklineColorKind.SP_NEGATIVE_COLOR:
                    this.group.MarkerColor = this.color;
                    this.group.ShowMarkers = true;
                    break;
                case SparklineColorKind.SP_AXIS_COLOR:
                    this.group.FirstPointColor = this.color;
                    this.group.ShowAxis = true;
                    break;
                case SparklineColorKind.SP_MARKERS_COLOR:
                    this.group.LastPointColor = this.color;
                    this.group.ShowFirst = true;
                    break;
                case SparklineColorKind.SP_FIRST_COLOR:
                    this.group.HighPointColor = this.color;
                    this.group.ShowLow = true;
                    break;
                case SparklineColorKind.SP_LAST_COLOR:
                    this.group.LowPointColor = this.color;
                    this.group.ShowNegative = true;
                    break;
                case SparklineColorKind.SP_HIGH_COLOR:
                    this.group.NegativePointColor = this.color;
                    this.group.ShowLast = true;
                    break;
                case SparklineColorKind.SP_LOW_COLOR:
                    this.group.MarkersColor = this.color;
                    this.group.ShowHigh = true;
                    break;
                default: break;
            }
        }
    }

}
