/*
 * Wraps a PictureStackMode as a reference object, with implicit conversion from the enum and a
 * memberwise Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class PatternValue
{
  private PictureStackMode pattern;

  public PictureStackMode Pattern
  {
    get => this.pattern;
    set => this.pattern = value;
  }

  public static implicit operator PatternValue(PictureStackMode s) => new PatternValue() { Pattern = s };

  public PatternValue Clone() => (PatternValue) this.MemberwiseClone();
}
