/*
 * Holds three optional parts of a padding value (a model, an inset and a spacing) and copies them
 * deeply in Clone. MemberwiseClone first copies every field by reference. Each part that is not
 * null is then replaced by its own Clone, so edits to the copy's parts do not reach the source.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class BodyPadding
  {
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.EmptyModel model;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.InsetValue inset;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.SpacingValue spacing;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.BodyPadding Clone()
    {
      // Each Clone call is guarded, so null parts stay null in the copy.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.BodyPadding clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.BodyPadding) this.MemberwiseClone();
      if (this.model != null)
        clone.model = this.model.Clone();
      if (this.inset != null)
        clone.inset = this.inset.Clone();
      if (this.spacing != null)
        clone.spacing = this.spacing.Clone();
      return clone;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.EmptyModel Model
    {
      get => model;
      set => model = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.InsetValue Inset
    {
      get => inset;
      set => inset = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.SpacingValue Spacing
    {
      get => spacing;
      set => spacing = value;
    }
  }
}
