namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Six independent nullable slots: two FillFormat values and four Brush2 values, none created by
/// default.
/// </summary>
internal class GroupFormat2
{
  private FillFormat fill;
  private FillFormat line;
  private Brush2 shadow;
  private Brush2 glow;
  private Brush2 outline;
  private Brush2 effects;

  public FillFormat Fill
  {
    get => this.fill;
    set => this.fill = value;
  }

  public FillFormat Line
  {
    get => this.line;
    set => this.line = value;
  }

  public Brush2 Shadow
  {
    get => this.shadow;
    set => this.shadow = value;
  }

  public Brush2 Glow
  {
    get => this.glow;
    set => this.glow = value;
  }

  public Brush2 Outline
  {
    get => this.outline;
    set => this.outline = value;
  }

  public Brush2 Effects
  {
    get => this.effects;
    set => this.effects = value;
  }
}
