/*
 * Wraps an unsigned 16-bit size that starts at 100 and converts implicitly from int.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

using System.ComponentModel;
#nullable disable
internal class SizeValue
{
  private ushort size;

  public SizeValue() => this.size = 100;

  [DefaultValue(typeof(ushort), "100")]
  public ushort Size
  {
    get => this.size;
    set => this.size = value;
  }

  /// <summary>
  /// The int is cast to ushort. In an unchecked context, 70000 becomes 4464 (70000 − 65536), and −1
  /// becomes 65535.
  /// </summary>
  public static implicit operator SizeValue(int l) => new SizeValue() { Size = (ushort) l };
}
