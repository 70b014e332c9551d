using GrapeCity.QuaveRen.Chart.Core;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Chart.Designer
{
  /// <summary>
  /// Provides functions for intercepting drop down events.
  /// </summary>
  internal interface IDropDownListHandler
  {
    /// <summary>
    /// Provides custom functions for owner drawing a drop down list.
    /// </summary>
    /// <param name="g">The graphics object on which to draw on.</param>
    /// <param name="bounds">The bounds of the item.</param>
    /// <param name="index">The index of the item.</param>
    /// <param name="selected">Is the item selected?</param>
    void DrawItem(System.Drawing.Graphics g, System.Drawing.Rectangle bounds,
      int index, bool selected);

    /// <summary>
    /// Fired when the selected item has changed with user interface interaction.
    /// </summary>
    void Picked();
  }


  /// <summary>
  /// Provides a function for notifying on a drop down list close.
  /// </summary>
  internal interface IDropDownNotify
  {
    /// <summary>
    /// Raised when the drop down was closed.
    /// </summary>
    void OnClose();
  }


  /// <summary>
  /// Provides functionality for a Designer controls that want to be supported
  /// by the YaPanel used in the style designer.
  /// </summary>
  internal interface IOwnerDrawButton
  {
    /// <summary>
    /// Instructs the object to draw itself.
    /// </summary>
    /// <param name="g">The graphics object on which to draw on.</param>
    /// <param name="rect">The control's working rectangle.</param>
    /// <param name="enabled">useEnabled?</param>
    /// <param name="pressed">useEnled?</param>
    /// <param name="hot">is the mouse over the control?</param>
    void Draw(System.Drawing.Graphics g, System.Drawing.Rectangle rect, bool enabled, bool pressed, bool hot);
  }

  /// <summary>
  /// Raised when a <see cref="YaPanel"/> state has changed (collapsed/expanded).
  /// </summary>
  internal delegate void YaPanelStateChangedEventHandler(object sender, YaPanelEventArgs e);

  /// <summary>
  /// Raised when a style should be changed from a templated object.
  /// </summary>
  internal delegate void StyleChangeEvent(object sender, object templateObject);

  /// <summary>
  /// Raised when a <see cref="CustomPropertyPane"/> wants to drill down a reference.
  /// </summary>
  internal delegate void PropertyPaneDrillDownEventHandler(CustomPropertyPane sender);

}
