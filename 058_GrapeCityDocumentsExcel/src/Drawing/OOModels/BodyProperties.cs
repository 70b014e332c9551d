/*
 * Groups two padding blocks (Body and Frame), a margin set and an integer version, with a Clone
 * that copies each nested block separately.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class BodyProperties
  {
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.BodyPadding body;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.PaddingSet margins;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.BodyPadding frame;
    /// <summary>
    /// The constructor sets this to 2, so a new instance never starts at 0; Clone carries the value
    /// over unchanged.
    /// </summary>
    private int version;

    public BodyProperties() => this.version = 2;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.BodyProperties Clone()
    {
      // MemberwiseClone copies version and all references, and the three checks below swap each
      // non-null reference for its own copy. If Body and Frame point to one shared object, the
      // clone ends up with two distinct copies.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.BodyProperties clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.BodyProperties) this.MemberwiseClone();
      if (this.body != null)
        clone.body = this.body.Clone();
      if (this.margins != null)
        clone.margins = this.margins.Clone();
      if (this.frame != null)
        clone.frame = this.frame.Clone();
      return clone;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.BodyPadding Body
    {
      get => body;
      set => body = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.PaddingSet Margins
    {
      get => margins;
      set => margins = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.BodyPadding Frame
    {
      get => frame;
      set => frame = value;
    }

    public int Version
    {
      get => version;
      set => version = value;
    }
  }
}
