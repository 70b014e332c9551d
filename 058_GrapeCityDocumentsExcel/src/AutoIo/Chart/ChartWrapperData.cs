/*
 * Flattens two inner parts, created only when needed, into seven properties: DataItems and
 * DataLayout go to a ChartLegendModel, and the other five go to a ChartLinkData. Getters return
 * null without allocating while a part is absent; setters create the part on first use and then
 * store the value.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;

internal class ChartWrapperData
{
  private ChartLegendModel legend;
  private ChartLinkData linkData;

  public IReadOnlyList<SeriesValues> DataItems
  {
    // DataItems is stored in the legend model's Entries member, and DataLayout, below, in its Text
    // member.
    get => this.legend?.Entries;
    set
    {
      if (this.legend == null)
        this.legend = new ChartLegendModel();
      this.legend.Entries = value;
    }
  }

  public ExtensionList DataLayout
  {
    get => this.legend?.Text;
    set
    {
      if (this.legend == null)
        this.legend = new ChartLegendModel();
      this.legend.Text = value;
    }
  }

  public ChartNameHolder NameValue
  {
    // NameValue forwards to ChartLinkData.ChartName; a new ChartLinkData has its other four
    // members null, so they keep reading null.
    get => this.linkData?.ChartName;
    set
    {
      if (this.linkData == null)
        this.linkData = new ChartLinkData();
      this.linkData.ChartName = value;
    }
  }

  public RefText LinkFormat
  {
    get => this.linkData?.LinkFormat;
    set
    {
      if (this.linkData == null)
        this.linkData = new ChartLinkData();
      this.linkData.LinkFormat = value;
    }
  }

  public IReadOnlyList<ChartDataWrapper> LinkedItems
  {
    get => this.linkData?.LinkedItems;
    set
    {
      if (this.linkData == null)
        this.linkData = new ChartLinkData();
      this.linkData.LinkedItems = value;
    }
  }

  public ChartOptions LinkStyle
  {
    get => this.linkData?.LinkStyle;
    set
    {
      if (this.linkData == null)
        this.linkData = new ChartLinkData();
      this.linkData.LinkStyle = value;
    }
  }

  public ChartReference LinkTrend
  {
    get => this.linkData?.LinkTrend;
    set
    {
      if (this.linkData == null)
        this.linkData = new ChartLinkData();
      this.linkData.LinkTrend = value;
    }
  }
}
