/*
 * Wraps one double inset; Clone is a MemberwiseClone, so the copy is fully independent of the
 * source.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class InsetValue
  {
    private double inset;

    public double Inset
    {
      get => inset;
      set => inset = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.InsetValue Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.InsetValue) this.MemberwiseClone();
  }
}
