/*
 * Wraps one label string; Clone is a MemberwiseClone, and because strings are immutable the copy
 * stands apart.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class LabelValue
  {
    private string label;

    public string Label
    {
      get => label;
      set => label = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.LabelValue Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.LabelValue) this.MemberwiseClone();
  }
}
