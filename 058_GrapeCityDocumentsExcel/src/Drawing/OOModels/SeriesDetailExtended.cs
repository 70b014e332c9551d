/*
 * SeriesFormatDetail variant that adds six optional members: Caption, Font, Size, Width, Height
 * and Rotation. The inherited Clone returns an instance of this runtime type, but the fields
 * declared here are shared by reference with the original.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class SeriesDetailExtended : SeriesFormatDetail
{
  private BoolFlag caption;
  private Wrapper font;
  private SizeValue size;
  private UShortValue width;
  private UShortValue height;
  private BoolFlag rotation;

  public BoolFlag Caption
  {
    get => this.caption;
    set => this.caption = value;
  }

  public Wrapper Font
  {
    get => this.font;
    set => this.font = value;
  }

  public SizeValue Size
  {
    get => this.size;
    set => this.size = value;
  }

  public UShortValue Width
  {
    get => this.width;
    set => this.width = value;
  }

  public UShortValue Height
  {
    get => this.height;
    set => this.height = value;
  }

  public BoolFlag Rotation
  {
    get => this.rotation;
    set => this.rotation = value;
  }
}
