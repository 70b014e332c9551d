/*
 * Exposes nine values through two holders that are created independently. Three IntegerValue
 * colors map onto the Start, Middle and End of a TriColor. Six other values map, under different
 * names, onto the Border, Shadow, Glow, Reflection, Bevel and ThreeD slots of a PartFormats.
 * Getters return null while a holder is absent and never create it. Setters create the holder on
 * first use, even for a null value.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ShapeFormat5
{
  /// <summary>
  /// Created by the first color setter. Setting LineColor alone still leaves FillColor and
  /// ShadowColor reading whatever the new TriColor holds.
  /// </summary>
  private TriColor colors;
  /// <summary>
  /// Created by the first of the six PartFormats-backed setters, independently of colors. For
  /// example, setting Anchor does not create the TriColor, so LineColor still returns null.
  /// </summary>
  private PartFormats parts;

  public IntegerValue LineColor
  {
    get => this.colors?.Start;
    set
    {
      if (this.colors == null)
        this.colors = new TriColor();
      this.colors.Start = value;
    }
  }

  public IntegerValue FillColor
  {
    get => this.colors?.Middle;
    set
    {
      if (this.colors == null)
        this.colors = new TriColor();
      this.colors.Middle = value;
    }
  }

  public IntegerValue ShadowColor
  {
    get => this.colors?.End;
    set
    {
      if (this.colors == null)
        this.colors = new TriColor();
      this.colors.End = value;
    }
  }

  public ShapeStyle Position
  {
    get => this.parts?.Border;
    set
    {
      if (this.parts == null)
        this.parts = new PartFormats();
      this.parts.Border = value;
    }
  }

  public TextStyleSet Size
  {
    get => this.parts?.Shadow;
    set
    {
      if (this.parts == null)
        this.parts = new PartFormats();
      this.parts.Shadow = value;
    }
  }

  public ChartFormat Rotation
  {
    get => this.parts?.Glow;
    set
    {
      if (this.parts == null)
        this.parts = new PartFormats();
      this.parts.Glow = value;
    }
  }

  public ChartStyle Flip
  {
    get => this.parts?.Reflection;
    set
    {
      if (this.parts == null)
        this.parts = new PartFormats();
      this.parts.Reflection = value;
    }
  }

  public ShapeFormat4 Anchor
  {
    get => this.parts?.Bevel;
    set
    {
      if (this.parts == null)
        this.parts = new PartFormats();
      this.parts.Bevel = value;
    }
  }

  public ShapeFormatWithText Margin
  {
    get => this.parts?.ThreeD;
    set
    {
      if (this.parts == null)
        this.parts = new PartFormats();
      this.parts.ThreeD = value;
    }
  }
}
