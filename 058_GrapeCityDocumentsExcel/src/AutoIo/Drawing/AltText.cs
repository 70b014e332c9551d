/*
 * A single string holder; ValueAxisFormat creates one lazily to back its Name property.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class AltText
{
  private string value;

  public string Value
  {
    get => this.value;
    set => this.value = value;
  }
}
