/*
 * Wraps a SeriesChartStyle as a reference object that starts at marker and converts implicitly
 * from the enum.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

using System.ComponentModel;
#nullable disable
internal class MarkerHolder
{
  private SeriesChartStyle marker;

  public MarkerHolder() => this.marker = SeriesChartStyle.marker;

  /// <summary>
  /// The DefaultValue attribute matches the constructor's starting value, so both report marker as
  /// the default.
  /// </summary>
  [DefaultValue(SeriesChartStyle.marker)]
  public SeriesChartStyle Marker
  {
    get => this.marker;
    set => this.marker = value;
  }

  public static implicit operator MarkerHolder(SeriesChartStyle s) => new MarkerHolder() { Marker = s };
}
