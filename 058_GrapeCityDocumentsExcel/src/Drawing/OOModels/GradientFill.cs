/*
 * Pairs a gradient stop with a color style and copies both in Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class GradientFill
  {
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.GradientStop2 stop;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorStyle style;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.GradientFill Clone()
    {
      // After MemberwiseClone, each non-null part is replaced by its own Clone. The stop's Clone
      // is a plain MemberwiseClone, so the copy's position and opacity can change without
      // affecting the source. Null parts stay null.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.GradientFill clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.GradientFill) this.MemberwiseClone();
      if (this.stop != null)
        clone.stop = this.stop.Clone();
      if (this.style != null)
        clone.style = this.style.Clone();
      return clone;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.GradientStop2 Stop
    {
      get => stop;
      set => stop = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorStyle Style
    {
      get => style;
      set => style = value;
    }
  }
}
