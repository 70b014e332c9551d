/*
 * Holds four optional members for fill, border, shadow and effects, with no copy method, so every
 * field starts null.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class SeriesFormat
{
  private ShadowBlurValue fill;
  private TransformHolder border;
  private TransformHolder shadow;
  private ExtensionList effects;

  public ShadowBlurValue Fill
  {
    get => this.fill;
    set => this.fill = value;
  }

  public TransformHolder Border
  {
    get => this.border;
    set => this.border = value;
  }

  public TransformHolder Shadow
  {
    get => this.shadow;
    set => this.shadow = value;
  }

  public ExtensionList Effects
  {
    get => this.effects;
    set => this.effects = value;
  }
}
