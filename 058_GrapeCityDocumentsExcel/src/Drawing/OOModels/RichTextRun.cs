/*
 * Represents a run of rich text made of up to three optional parts: a text value, a colored text
 * and a label.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class RichTextRun
  {
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.TextValue2 textValue;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.ColoredText colored;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.LabelValue label;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.RichTextRun Clone()
    {
      // Each non-null part is replaced by its own Clone, so replacing a part's text on the copy
      // leaves the source unchanged. Null parts stay null, which lets a run carry any subset of
      // the three parts.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.RichTextRun clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.RichTextRun) this.MemberwiseClone();
      if (this.textValue != null)
        clone.textValue = this.textValue.Clone();
      if (this.colored != null)
        clone.colored = this.colored.Clone();
      if (this.label != null)
        clone.label = this.label.Clone();
      return clone;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.TextValue2 Value
    {
      get => textValue;
      set => textValue = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ColoredText Colored
    {
      get => colored;
      set => colored = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.LabelValue Label
    {
      get => label;
      set => label = value;
    }
  }
}
