/*
 * Describes the formatting of a run of characters: font, size, bold, italic, spacing, language and
 * color.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class CharacterFormat
  {
    /// <summary>
    /// This nested object is the only field Clone copies separately, so a clone can change its font
    /// without touching the source.
    /// </summary>
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.FontInfo2 font;
    private double fontSize;
    private bool bold;
    private double spacing;
    private bool italic;
    private string language;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel color;

    /// <summary>
    /// Only the font is cloned. fontSize, bold, spacing and italic are values and language is an
    /// immutable string, all copied by MemberwiseClone; color is copied as MemberwiseClone leaves
    /// it, with no Clone call. A null font stays null.
    /// </summary>
    public global::GrapeCity.Documents.Excel.Drawing.OOModels.CharacterFormat Clone()
    {
      global::GrapeCity.Documents.Excel.Drawing.OOModels.CharacterFormat clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.CharacterFormat) this.MemberwiseClone();
      if (this.font != null)
        clone.font = this.font.Clone();
      return clone;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.FontInfo2 Font
    {
      get => font;
      set => font = value;
    }

    public double FontSize
    {
      get => fontSize;
      set => fontSize = value;
    }

    public bool Bold
    {
      get => bold;
      set => bold = value;
    }

    public double Spacing
    {
      get => spacing;
      set => spacing = value;
    }

    public bool Italic
    {
      get => italic;
      set => italic = value;
    }

    public string Language
    {
      get => language;
      set => language = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.LocationLevel Color
    {
      get => color;
      set => color = value;
    }
  }
}
