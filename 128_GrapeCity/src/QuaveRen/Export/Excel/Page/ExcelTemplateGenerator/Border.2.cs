/*
 * Immutable description of one cell side's border: color, line style and weight in points. Each
 * Set method returns a new Border with one value changed, so one instance can sit in several
 * Borders collections and an edit to one cannot leak into another.
 */
using System;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator
{
  internal sealed class Border : ICloneable
  {
    public Border(System.Drawing.Color color, LineStyle lineStyle, double lineWeight)
    {
      Color = color;
      LineStyle = lineStyle;
      LineWeight = lineWeight;
    }

    /// <summary>
    /// An empty side: transparent color, Transparent style and zero weight. GetSharpCellsLineStyle
    /// writes this as no line.
    /// </summary>
    public Border()
    {
      Color = System.Drawing.Color.Transparent;
      LineStyle = LineStyle.Transparent;
      LineWeight = 0;
    }

    public Border SetColor(System.Drawing.Color color)
    {
      return new Border(color, LineStyle, LineWeight);
    }

    public Border SetLineStyle(LineStyle lineStyle)
    {
      return new Border(Color, lineStyle, LineWeight);
    }

    public Border SetLineWeight(double lineWeight)
    {
      return new Border(Color, LineStyle, lineWeight);
    }

    public object Clone()
    {
      return new Border(Color, LineStyle, LineWeight);
    }

    public System.Drawing.Color Color { get; private set; }
    public LineStyle LineStyle { get; private set; }
    public double LineWeight { get; private set; }
  }
}
