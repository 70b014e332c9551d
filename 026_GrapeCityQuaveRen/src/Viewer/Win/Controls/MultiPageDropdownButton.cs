/*
 * A toolbar drop-down button whose drop-down is a MultiPageDropdown grid. Each time the drop-down
 * opens, it sets the grid's cell size, spacing and size bounds to the touch or mouse values,
 * depending on whether the current mouse event came from touch. A grid-size pick on the inner
 * drop-down is re-raised as this button's own GridSizeSelected event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Behaviors;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
  // The engine's own GrapeCity.QuaveRen.NativeMethods would be found first.
  using NativeMethods = GrapeCity.QuaveRen.Viewer.Win.Behaviors.NativeMethods;
  internal class MultiPageDropDownButton : ToolStripDropDownButton
  {
    /// <summary>
    /// Mouse-mode layout values; the touch-mode set below uses larger cells (51 against 24) and a
    /// larger maximum size for finger input.
    /// </summary>
    internal const int DropDownCellSizeMouseMode = 24;
    internal const int DropDownCellSpacingMouseMode = 2;
    internal static readonly Size DropDownMaximumSizeMouseMode = new Size(150, 140);
    internal static readonly Size DropDownMinimumSizeMouseMode = new Size(90, 40);

    internal const int DropDownCellSizeTouchMode = 51;
    internal const int DropDownCellSpacingTouchMode = 3;
    internal static readonly Size DropDownMaximumSizeTouchMode = new Size(300, 275);
    internal static readonly Size DropDownMinimumSizeTouchMode = new Size(90, 40);

    private MultiPageDropdown _multiPageDropdown;

    public event EventHandler<GridSizeEventArgs> GridSizeSelected;

    public MultiPageDropDownButton()
    {
      InitializeComponent();

      // Re-raises with the button as sender, so subscribers see this button rather than the inner
      // drop-down.
      _multiPageDropdown.GridSizeSelected += (sender, args) => OnGridSizeSelected(args);
    }

    private void InitializeComponent()
    {
      // A flow: Mono's horizontal stack needs an overflow button, which a drop-down lacks; with the
      // drop-down's one item, both place it the same way.
      _multiPageDropdown = new MultiPageDropdown()
      {
        LayoutStyle = ToolStripLayoutStyle.Flow
      };
      DropDown = _multiPageDropdown;
    }

    private void OnGridSizeSelected(GridSizeEventArgs e)
    {
      if (GridSizeSelected != null)
        GridSizeSelected(this, e);
    }

    protected override void OnDropDownShow(EventArgs e)
    {
      // Runs before the base shows the drop-down, so the grid lays out with the values for the
      // input that opened it; switching between mouse and touch takes effect at the next opening.
      UpdateDropDown();
      base.OnDropDownShow(e);
    }

    private void UpdateDropDown()
    {
      bool isTouchMode = IsMouseEventFromTouch;
      _multiPageDropdown.MaximumSize = isTouchMode ? DropDownMaximumSizeTouchMode : DropDownMaximumSizeMouseMode;
      _multiPageDropdown.MinimumSize = isTouchMode ? DropDownMinimumSizeTouchMode : DropDownMinimumSizeMouseMode;
      _multiPageDropdown.CellSize = isTouchMode ? DropDownCellSizeTouchMode : DropDownCellSizeMouseMode;
      _multiPageDropdown.CellSpacing = isTouchMode ? DropDownCellSpacingTouchMode : DropDownCellSpacingMouseMode;
    }

    /// <summary>
    /// Virtual, so a subclass can replace the native touch query.
    /// </summary>
    internal virtual bool IsMouseEventFromTouch => NativeMethods.IsMouseEventFromTouch;
  }
}
