/*
 * Mutable value type that pairs an arbitrary cell value with a BindingPath kept alongside it as
 * metadata.
 */
namespace GrapeCity.Documents.Excel;

internal struct CellValue2
{
  private object value;
  private BindingPath meta;

  public CellValue2(object value, BindingPath meta)
  {
    this = new CellValue2();
    this.Value = value;
    this.Meta = meta;
  }

  public object Value
  {
    get => this.value;
    set => this.value = value;
  }

  public BindingPath Meta
  {
    get => this.meta;
    set => this.meta = value;
  }
}
