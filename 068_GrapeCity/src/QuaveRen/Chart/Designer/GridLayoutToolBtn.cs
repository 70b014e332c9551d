/*
 * A toolstrip button whose face shows a fixed 5x4 miniature grid, with the top-left cells covered
 * by the current grid layout highlighted, and which opens a GridSizeDropDown for picking a new
 * size. ShowDropDown works as a toggle: a call while a drop-down is open disposes it instead of
 * opening another. While the drop-down is open, its change, OK and cancel notifications update
 * GridLayout and are raised again as this button's own events. When it closes, its final GridSize
 * is copied back. Every GridLayout assignment clamps both dimensions to 1..10, refreshes the
 * tooltip and repaints the button's area on its parent.
 */
namespace GrapeCity.QuaveRen.Chart.Designer
{
  using System;
  using System.Text;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Windows.Forms;
  using GrapeCity.QuaveRen.Chart.Globalization;

  /// <summary>
  /// Represents a toolstrip button that adjusts its size based on
  /// its current grid layout.
  /// </summary>
  internal class GridLayoutToolBtn : ToolStripButton, IItemPainter
  {
    /// <summary>
    /// The open drop-down, or null when none is showing; ShowDropDown and the Closed handler use
    /// this to tell whether one is open.
    /// </summary>
    private GridSizeDropDown GridSizeDropDown;

    /// <summary>
    /// Current selection in cells; the GridLayout setter keeps it within 1..MAX_SIZE, but this
    /// initial value does not go through the setter.
    /// </summary>
    private Size gridLayout = new Size(2, 2);

    /// <summary>
    /// The cell count drawn on the button face is always 5 columns by 4 rows, whatever gridLayout
    /// is, so a layout of 7x6 shows every drawn cell highlighted.
    /// </summary>
    private Size maxButtonGrid = new Size(5, 4);
    private int cellSpacing = 4;
    private int displayCellSize = 20;
    /// <summary>
    /// These values are copied onto the drop-down in ShowDropDown and are not otherwise read here.
    /// </summary>
    private Size initialDisplaySize = new Size(5, 4);
    private Size maxGridSize = new Size(10, 10);

    private Color textColor = SystemColors.WindowText;
    private Color selectedRectColor = SystemColors.Highlight;
    private Color outlineRectColor = SystemColors.WindowText;

    private const int MAX_SIZE = 10;

    public GridLayoutToolBtn()
    {
    }

    /// <summary>
    /// Gets or sets the grid layout.
    /// </summary>
    /// <value>The grid layout.</value>
    public Size GridLayout
    {
      get
      {
        return gridLayout;
      }
      set
      {
        gridLayout = value;

        // Clamping example: a value of (0, 15) is stored as (1, 10).
        gridLayout.Width = Math.Min(Math.Max(gridLayout.Width, 1), MAX_SIZE);
        gridLayout.Height = Math.Min(Math.Max(gridLayout.Height, 1), MAX_SIZE);

        updateTooltipText();

        // Parent is null while the button is not on a toolstrip; invalidating only Bounds repaints
        // just this button.
        if (Parent != null)
        {
          Parent.Invalidate(Bounds);
        }
      }
    }

    #region IItemPainter Members

    /// <summary>
    /// <see cref="IItemPainter.Draw(System.Drawing.Graphics, System.Drawing.Rectangle, bool, bool, bool)"/>
    /// </summary>
    void IItemPainter.Draw(
      Graphics g,
      Rectangle bounds,
      bool enabled,
      bool pressed,
      bool hot)
    {
      // Each cell is the largest square that lets 5 columns and 4 rows fit, minus 1 so the 1-pixel
      // outline of the last cell stays inside; bounds of 23x22 give min(4, 5) - 1 = 3.
      int cellSize =
        Math.Min((bounds.Width / maxButtonGrid.Width), (bounds.Height / maxButtonGrid.Height)) -
        1;

      // These offsets centre the grid: with width 23 and cellSize 3 the left margin is (23 - 15) /
      // 2 = 4.
      int bw = bounds.X + ((bounds.Width - (cellSize * maxButtonGrid.Width)) / 2);
      int bh = bounds.Y + ((bounds.Height - (cellSize * maxButtonGrid.Height)) / 2);

      // Bounds too small for even a 1-pixel cell return here before anything is drawn, including
      // the disabled overlay.
      if (cellSize <= 0)
      {
        return;
      }

      using (Brush selectedBrush = new SolidBrush(selectedRectColor))
      using (Brush unselectedBrush = new SolidBrush(MiscUtil.NormalStartColor))
      using (Pen drawingPen = new Pen(outlineRectColor, 1.0f))
      {
        for (int i = 0; i < maxButtonGrid.Width; i++)
        {
          for (int j = 0; j < maxButtonGrid.Height; j++)
          {
            int theX = i * cellSize;
            int theY = j * cellSize;
            int theWidth = cellSize;
            int theHeight = cellSize;

            Rectangle r = new Rectangle(theX, theY, theWidth, theHeight);
            r.Offset(bw, bh);

            // A cell is highlighted when both its column and its row index are below the layout,
            // so a 3x2 layout fills 6 cells in the top-left corner.
            g.FillRectangle(i < gridLayout.Width && j < gridLayout.Height ? selectedBrush : unselectedBrush, r);

            g.DrawRectangle(drawingPen, r);
          }
        }
      }

      // A disabled button gets a 50% ControlLight hatch over its bounds shrunk by 1 pixel.
      if (!enabled)
      {
        using (Brush brush = new HatchBrush(
          HatchStyle.Percent50,
          SystemColors.ControlLight,
          Color.Transparent))
        {
          g.FillRectangle(brush, Rectangle.Inflate(bounds, -1, -1));
        }
      }
    }

    #endregion

    /// <summary>
    /// Shows the drop down.
    /// </summary>
    public void ShowDropDown()
    {
      if (GridSizeDropDown != null)
      {
        GridSizeDropDown.Dispose(); GridSizeDropDown = null;
        return;
      }

      // The drop-down is placed from the button's bounds in screen coordinates, so this needs the
      // button to have a Parent.
      GridSizeDropDown = new GridSizeDropDown(Parent.RectangleToScreen(Bounds));
      GridSizeDropDown.Closed += new EventHandler(gridSizeDropDown_Closed);
      GridSizeDropDown.GridSizeChanged += new GridSizeChangedHandler(gridSizeDropDown_GridSizeChanged);
      GridSizeDropDown.GridSizeSelectedOK += new GridSizeSelectedOKHandler(gridSizeDropDown_GridSizeSelectedOK);
      GridSizeDropDown.GridSizeSelectedCancel += new GridSizeSelectedCancelHandler(gridSizeDropDown_GridSizeSelectedCancel);

      // The setter clamps (0, 0) to 1x1, so the button shows a single cell until the drop-down
      // reports a size.
      GridLayout = new Size(0, 0);
      GridSizeDropDown.CellSpacing = cellSpacing;
      GridSizeDropDown.DisplayCellSize = displayCellSize;
      GridSizeDropDown.DisplaySize = initialDisplaySize;
      GridSizeDropDown.MaxGridSize = maxGridSize;
      GridSizeDropDown.SelectedRectColor = selectedRectColor;
      GridSizeDropDown.TextColor = textColor;
      GridSizeDropDown.OutlineRectColor = outlineRectColor;
      // All settings are copied before Show.
      GridSizeDropDown.Show();
    }

    #region internal helpers

    private void updateTooltipText()
    {
      // The tooltip is a resource string formatted with the width and height.
      ToolTipText =
        SR.GetString(
        "Control_GridLayout_Tooltip",
        gridLayout.Width,
        gridLayout.Height);
    }

    private void gridSizeDropDown_Closed(
      object sender,
      EventArgs e)
    {
      if (GridSizeDropDown != null)
      {
        // The drop-down's final size goes through the clamping setter; clearing the field lets the
        // next ShowDropDown open a new one.
        GridLayout = GridSizeDropDown.GridSize;
        GridSizeDropDown = null;
      }
    }

    private void gridSizeDropDown_GridSizeChanged(
      object sender,
      GridSizeChangedEventArgs e)
    {
      // Each interim size goes through the clamping setter before it is raised again on this
      // button.
      GridLayout = e.NewGridSize;
      OnGridSizeChanged(e);
    }

    private void gridSizeDropDown_GridSizeSelectedOK(
      object sender,
      GridSizeChangedEventArgs e)
    {
      GridLayout = e.NewGridSize;
      OnGridSizeSelectedOK(e);
    }

    private void gridSizeDropDown_GridSizeSelectedCancel(
      object sender,
      EventArgs e)
    {
      // Only raises the event again; GridLayout keeps whatever value the earlier change
      // notifications set.
      OnGridSizeSelectedCancel(e);
    }

    #endregion

    #region event definitions

    /// <summary>
    /// Invoked when a <see cref="GridSizeChanged"/> event occurs.
    /// </summary>
    public event GridSizeChangedHandler GridSizeChanged;

    /// <summary>
    /// Invoked when a <see cref="GridSizeSelectedOK"/> event occurs.
    /// </summary>
    public event GridSizeSelectedOKHandler GridSizeSelectedOK;

    /// <summary>
    /// Invoked when a <see cref="GridSizeSelectedCancel"/> event occurs.
    /// </summary>
    public event GridSizeSelectedCancelHandler GridSizeSelectedCancel;

    /// <summary>
    /// Raises the <see cref="GridSizeChanged"/> event.
    /// </summary>
    /// <param name="e">Event arguments for the event.</param>
    protected virtual void OnGridSizeChanged(GridSizeChangedEventArgs e)
    {
      // The event is raised only when it has subscribers.
      if (GridSizeChanged != null)
      {
        GridSizeChanged(this, e);
      }
    }

    protected virtual void OnGridSizeSelectedOK(GridSizeChangedEventArgs e)
    {
      if (GridSizeSelectedOK != null)
      {
        GridSizeSelectedOK(this, e);
      }
    }

    protected virtual void OnGridSizeSelectedCancel(EventArgs e)
    {
      if (GridSizeSelectedCancel != null)
      {
        GridSizeSelectedCancel(this, e);
      }
    }

    #endregion
  }
}
