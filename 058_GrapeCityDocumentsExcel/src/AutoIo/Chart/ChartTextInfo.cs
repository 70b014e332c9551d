/*
 * Stores four text parts: a TextValueHolder, a TextStyleHolder around a DoubleOrTextValue, a
 * ShapeStyleSet font format and an ExtensionList layout. Unlike the wrapper classes, nothing here
 * is created on demand, so each reads null until assigned.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;

internal class ChartTextInfo
{
  private TextValueHolder textValue;
  private TextStyleHolder textStyleInfo;
  private ShapeStyleSet fontFormat;
  private ExtensionList layout;

  public TextValueHolder TextValue
  {
    get => this.textValue;
    set => this.textValue = value;
  }

  public TextStyleHolder TextStyleInfo
  {
    get => this.textStyleInfo;
    set => this.textStyleInfo = value;
  }

  public ShapeStyleSet FontFormat
  {
    get => this.fontFormat;
    set => this.fontFormat = value;
  }

  public ExtensionList Layout
  {
    get => this.layout;
    set => this.layout = value;
  }
}
