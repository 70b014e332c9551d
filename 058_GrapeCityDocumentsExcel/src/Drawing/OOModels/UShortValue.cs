/*
 * Wraps an unsigned 16-bit value that converts implicitly from int.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class UShortValue
{
  private ushort value;

  public ushort Value
  {
    get => this.value;
    set => this.value = value;
  }

  /// <summary>
  /// The int is cast to ushort. In an unchecked context, −1 becomes 65535 and 65536 becomes 0.
  /// </summary>
  public static implicit operator UShortValue(int v) => new UShortValue() { Value = (ushort) v };
}
