/*
 * Defines the bullet chart's property-name keys, its orientation, marker and tick enums, and the
 * read-only contract a bullet chart renderer reads.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;

namespace GrapeCity.QuaveRen.Rendering.Components.Bullet
{
  /// <summary>
  /// Every key starts with BulletChartPrefix, so a property can be recognised as a bullet setting
  /// by that prefix. The key strings do not always match the constant names: ValueColorPropertyName
  /// maps to Value.LineColor, and TickMarksPropertyName maps to the singular TickMark.
  /// </summary>
  public static class BulletChartConstants
  {
    public const string BulletTypePropertyName = "bullet:Type";
    public const string ValuePropertyName = "bullet:Value";
    public const string BackgroundColorPropertyName = "bullet:BackgroundColor";
    public const string ValueColorPropertyName = "bullet:Value.LineColor";
    public const string MarkerValuePropertyName = "bullet:MarkerValue";
    public const string MarkerShapePropertyName = "bullet:MarkerShape";
    public const string MinPropertyName = "bullet:Min";
    public const string MaxPropertyName = "bullet:Max";
    public const string IntervalPropertyName = "bullet:Interval";
    public const string TicksPropertyName = "bullet:Ticks";
    public const string TickMarksPropertyName = "bullet:TickMark";
    public const string ShowLabelsPropertyName = "bullet:ShowLabels";
    public const string LabelsPropertyName = "bullet:Labels";
    public const string LabelFormatPropertyName = "bullet:LabelFormat";
    public const string RangesPropertyName = "bullet:Ranges";
    public const string BulletChartPrefix = "bullet:";
  }

  public enum BulletType
  {
    Horizontal,
    Vertical
  }

  public interface IBulletChart
  {
    BulletType BulletType { get; }

    /// <summary>
    /// A plain double whose presence is reported by HasValue, while MarkerValue, Min, Max and
    /// Interval are nullable and carry their own absence.
    /// </summary>
    double Value { get; }

    bool HasValue { get; }

    double? MarkerValue { get; }

    MarkerShape MarkerShape { get; }

    Color ValueColor { get; }

    Color BackgroundColor { get; }

    LineStyle MarkerStyle { get; }

    RangeCollection Ranges { get; }

    double? Min { get; }

    double? Max { get; }

    double? Interval { get; }

    LineStyle TickLineStyle { get; }

    TickMark TickMark { get; }

    bool ShowLabels { get; }

    string LabelFormat { get; }

    TextStyle LabelStyle { get; }
  }

  public enum MarkerShape
  {
    Line,
    Dot,
    Square
  }

  public enum TickMark
  {
    None,
    Inside,
    Outside
  }
}
