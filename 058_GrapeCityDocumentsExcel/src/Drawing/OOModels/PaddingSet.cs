/*
 * Holds an inset and a spacing, each a single double in its own object, and copies both in Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class PaddingSet
  {
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.InsetValue inset;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.SpacingValue spacing;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.PaddingSet Clone()
    {
      // MemberwiseClone copies the two references, and each non-null one is then replaced by its
      // own Clone. Setting Inset.Inset on the copy therefore leaves the source unchanged. Null
      // parts stay null.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.PaddingSet clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.PaddingSet) this.MemberwiseClone();
      if (this.inset != null)
        clone.inset = this.inset.Clone();
      if (this.spacing != null)
        clone.spacing = this.spacing.Clone();
      return clone;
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
