/*
 * Describes one gradient stop by its color, position and opacity.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class GradientStop2
  {
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel color;
    private double position;
    private double opacity;

    /// <summary>
    /// Position and opacity are doubles copied by value, while the color is copied as it stands,
    /// with no Clone of its own. Neither double is checked against a range.
    /// </summary>
    public global::GrapeCity.Documents.Excel.Drawing.OOModels.GradientStop2 Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.GradientStop2) this.MemberwiseClone();

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel Color
    {
      get => color;
      set => color = value;
    }

    public double Position
    {
      get => position;
      set => position = value;
    }

    public double Opacity
    {
      get => opacity;
      set => opacity = value;
    }
  }
}
