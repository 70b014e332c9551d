/*
 * Wraps one double spacing; Clone is a MemberwiseClone, so the copy is fully independent of the
 * source.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class SpacingValue
  {
    private double spacing;

    public double Spacing
    {
      get => spacing;
      set => spacing = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.SpacingValue Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.SpacingValue) this.MemberwiseClone();
  }
}
