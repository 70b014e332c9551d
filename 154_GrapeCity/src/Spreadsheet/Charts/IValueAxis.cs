using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>A value axis as the plot area and chart groups use it (ValueAxis, ValueAxisEx): scale, display units, painting.</summary>
    internal interface IValueAxis
    {
        int Id { get; }

        int CrossAx { get; }

        bool Deleted { get; }

        ScaleType ScaleType { get; }

        double Max { get; set; }

        double Min { get; set; }

        double MajorUnit { get; set; }

        double MinorUnit { get; set; }

        bool ReverseOrder { get; }

        TickLabelPosition TickLabelPosition { get; }

        /// <summary>The manual layout of the display units label.</summary>
        ManualLayout DisplayUnitLayout { get; set; }

        void Paint(ChartPaintingContext context, IDrawingContext drawingContext, AxisShape shape);

        TextDocument GetTextFormat(ChartPaintingContext context);

        /// <summary>A value divided by the axis display unit.</summary>
        double GetDisplayValue(ChartObject chartObject, double number);

        string GetUnitLabel(Workbook workbook, ChartObject chartObject);

        void SetUnitLabel(string text);

        string GetUnitLabelFormula(bool isA1);

        void SetUnitLabelFormula(bool isA1, string formula, ChartObject chartObject);
    }
}
