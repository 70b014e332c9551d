using System.ComponentModel;

namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Provides proper interfaces for all standard properties, which are common to most graph items
  /// </summary>
  /// <remarks>
  /// By implementing this interface, your object will automatically be used in wizards and designers
  /// </remarks>    
  internal interface StandardProperties
  {
    /// <summary>
    /// Gets or sets the backdrop.
    /// </summary>   
    [Browsable(false), GraphXmlNonSerializable(), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    GrapeCity.QuaveRen.Chart.Graphics.Backdrop Backdrop { get; set; }

      /// <summary>
      /// Gets or sets the border line.
      /// </summary>   
    [Browsable(false), GraphXmlNonSerializable(), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    GrapeCity.QuaveRen.Chart.Graphics.Line BorderLine { get; set; }

      /// <summary>
      /// Gets or sets the line.
      /// </summary>   
    [Browsable(false), GraphXmlNonSerializable(), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    GrapeCity.QuaveRen.Chart.Graphics.Line Line { get; set; }

    /// <summary>
    /// Gets or sets the marker.
    /// </summary>   
    [Browsable(false), GraphXmlNonSerializable(), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    Marker Marker { get; set; }

    /// <summary>
    /// Gets or sets the tooltip.
    /// </summary>   
    [Browsable(false), GraphXmlNonSerializable(), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    LabelInfo Tooltip { get; set; }
  }
}
