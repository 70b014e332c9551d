using System;

namespace GrapeCity.QuaveRen.Chart.Designer
{
  /// <summary>
  /// Implicit values are 0, 1 and 2. None is what an unset field holds, and Top lies between None
  /// and All in numeric order.
  /// </summary>
  internal enum BordersSet
  {
    None,
    Top,
    All
  }

  /// <summary>
  /// Indicates a change in color scheme.
  /// </summary>
  internal delegate void ColorChangeEventHandler(object sender, ColorChangeArgs e);

  /// <summary>
  /// Indicates what collection changed.
  /// </summary>
  internal enum CollectionType
  {
    /// <summary>
    /// Passed to IDesignerPage.OnCollectionChange to say which collection changed.
    /// </summary>
    ChartAreas,
    Legends
  }

  /// <summary>
  /// Expanded is 0, so a state left unset reads as expanded.
  /// </summary>
  internal enum PanelState
  {
    Expanded,
    Collapsed
  }


  /// <summary>
  /// Raised when the user has cancelled his selection of a grid type.
  /// </summary>
  internal delegate void GridSizeSelectedCancelEventHandler(object sender, EventArgs e);

  /// <summary>
  /// Raised when the user picked a grid size.
  /// </summary>
  internal delegate void GridSizeSelectedOKEventHandler(object sender, GridSizeEventArgs e);

  /// <summary>
  /// Raised when the user has selected another grid size.
  /// </summary>
  internal delegate void GridSizeChangedEventHandler(object sender, GridSizeEventArgs e);
}
