/*
 * Wraps a character format and copies it in Clone, which also clones that format's font, so the
 * copy's size, bold and font name can change apart from the source. A null format stays null.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class TextRunStyle
  {
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.CharacterFormat format;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.CharacterFormat Format
    {
      get => format;
      set => format = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.TextRunStyle Clone()
    {
      global::GrapeCity.Documents.Excel.Drawing.OOModels.TextRunStyle clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.TextRunStyle) this.MemberwiseClone();
      if (this.format != null)
        clone.format = this.format.Clone();
      return clone;
    }
  }
}
