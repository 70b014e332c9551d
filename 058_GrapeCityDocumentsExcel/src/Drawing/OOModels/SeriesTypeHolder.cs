/*
 * Wraps a RadarStyle as a reference object that starts at standard and converts implicitly from
 * the enum.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

using System.ComponentModel;
#nullable disable
internal class SeriesTypeHolder
{
  private RadarStyle kind;

  public SeriesTypeHolder() => this.kind = RadarStyle.standard;

  /// <summary>
  /// The attribute's default agrees with the constructor, which sets standard.
  /// </summary>
  [DefaultValue(RadarStyle.standard)]
  public RadarStyle Kind
  {
    get => this.kind;
    set => this.kind = value;
  }

  public static implicit operator SeriesTypeHolder(RadarStyle s) => new SeriesTypeHolder() { Kind = s };
}
