using System.ComponentModel;
using System.Xml;
using System.IO;
using System.Globalization;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// The basic interface of a sharp graph object.
  /// </summary>
  public interface ISharpGraph : ISupportInitialize, System.IDisposable
  {
    /// <summary>
    /// Returns culture info for underlying components.
    /// </summary>
    /// <returns>UICulture of object.</returns>
    CultureInfo GetCultureInfo();

    /// <summary>
    /// Registered components related to this sharp graph.
    /// </summary>
    [GraphXmlNonSerializable]
    IDictionary<object, string> RegisteredComponents { get; }

    /// <summary>
    /// Any data sourcing for chart in general. It may be collection, ADO.NET data table or custom defined data source(OLAP grid)
    /// which provides fast in-memory data in terms of column-row model.
    /// </summary>
    [GraphXmlNonSerializable]
    object DataSource { get; }

    /// <summary>
    /// Global backdrop of control.
    /// </summary>
    BackdropItem Backdrop { get; set; }
    
    /// <summary>
    /// Global border of control.
    /// </summary>
    Border Border { get; set; }
    
    /// <summary>
    /// Collection of control titles.
    /// </summary>
    TitlesCollection Titles { get; }
    
    /// <summary>
    /// Collection of series to be rendered.
    /// </summary>
    SeriesCollection Series { get; }
    
    /// <summary>
    /// Collection of chart areas.
    /// </summary>
    ChartAreasCollection ChartAreas { get; }
    
    /// <summary>
    /// Collection of grids that can draw rows and columns dividing panel.
    /// </summary>
    GridLayout GridLayout { get; set; }
    
    /// <summary>
    /// Collection of legends.
    /// </summary>
    LegendsCollection Legends { get; }
    
    /// <summary>
    /// This property is responsible for refreshinf UI component. It toottled down refreshing - all code must
    /// call EndInit to initialize UI.
    /// </summary>
    bool AutoRefresh { get; set; }
    
    /// <summary>
    /// UI Options for control.
    /// </summary>
    UIOptions UIOptions { get; set; }
    
    /// <summary>
    /// Stetting Device Mode of chart.
    /// </summary>
    DeviceModes DeviceMode { get; set; }
    
    /// <summary>
    /// Color pallette for chart.
    /// </summary>
    ColorPalette ColorPalette { get; set; }
    
    /// <summary>
    /// This property must informig controller about design time rendering or runtime. Chart can not run calculation on points
    /// if no valid data source supplied on design time. Chart control handled by outside controller - it may be UI control, charting
    /// preview - and all this "infrastructure" must call one entery point. As such of call should be only ISharpGraph should be used.
    /// Therad may be two oints of entry for chart - for UI rendering and for statical. As chart may involve loading grafic to create
    /// constant object (Image),
    /// </summary>
    bool IsDesignMode { get; set; }
    
    /// <summary>
    /// Write chart in xml format. This feature is expired for a few releases.
    /// </summary>
    /// <param name="controlNode">Element to write xml.</param>
    void WriteXml(XmlElement controlNode);
    
    /// <summary>
    /// Read chart in xml format. This feature is expired for a few releases.
    /// </summary>
    /// <param name="controlNode">Element to read xml.</param>
    void ReadXml(XmlElement controlNode);
    
    /// <summary>
    /// Save chart in abstract binary writer (low level).
    /// </summary>
    /// <param name="binWriter">Streaming interface.</param>
    void QuickSave(BinaryWriter binWriter);
    
    /// <summary>
    /// Load chart from abstract binary writer (low level).
    /// </summary>
    /// <param name="binReader">Streaing interface.</param>
    void QuickLoad(BinaryReader binReader);

    /// <summary>
    /// Set saving and updating state.
    /// </summary>
    /// <param name="f">True or false.</param>
    void SetDirty(bool f);

    /// <summary>
    /// Method should be called on done of loading phase of chart to allow components to requests other
    /// item in chart and cache reference for ID to prevent search every time.
    /// </summary>
    void FixReferences();

    /// <summary>
    /// Transfers the chart to the specified engine.
    /// </summary>
    void TransferToCore(object engine);

    /// <summary>
    /// Refreshing control UI. Rare case when AutoRefresh is false. USUALY **EndInit** method will do all needed job.
    /// </summary>
    void Invalidate();

    /// <summary>
    /// Sets the tooltip text.
    /// </summary>
    void SetTooltipText(string tooltipText);
  }
}
