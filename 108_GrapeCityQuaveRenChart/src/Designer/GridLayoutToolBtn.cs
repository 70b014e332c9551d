/*
 * Toolbar button that draws a small grid of cells, with the chosen columns and rows highlighted,
 * and opens a grid-size drop-down on request. ShowDropDown works as a toggle: a second call while
 * the drop-down is open disposes it instead of opening another. While the drop-down is open, its
 * change and OK events update GridLayout, and its change, OK and cancel events are passed on from
 * this button. Closing the drop-down copies its final size back and clears the reference.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Designer;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Internal;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	internal class GridLayoutToolBtn : ToolStripButton, IToolStripItemButtonRenderer
	{
		public GridLayoutToolBtn()
		{
		}

		public Size GridLayout
    	{
	    	set
		    {
                gridLayout = value;
                // Each dimension is clamped to 1..MAX_SIZE, so (0, 12) becomes (1, 10); the
                // tooltip and the repaint use the clamped value.
                gridLayout.Width = Math.Min(Math.Max(gridLayout.Width, 1), MAX_SIZE);
                gridLayout.Height = Math.Min(Math.Max(gridLayout.Height, 1), MAX_SIZE);
			    updateTooltipText();
			    // Only the button's own area of the parent strip is repainted; before the button
			    // has a parent nothing is invalidated.
			    if (Parent != null) Parent.Invalidate(Bounds);
		    }

		    get
		    {
			    return gridLayout;
		    }
    	}

		void IToolStripItemButtonRenderer.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			// Cell side is the largest that fits the fixed 5x4 button grid, minus one pixel for
			// the outline: a 24x24 area gives min(24/5, 24/4) - 1 = 3.
			int iw = Math.Min(bounds.Width/maxButtonGrid.Width, bounds.Height/maxButtonGrid.Height) - 1;
			if (iw > 0)
			{
				// Centres the grid: with 3-pixel cells, the 15x12 grid in a 24x24 area starts 4
				// pixels right and 6 pixels down.
				int xx = bounds.X + (bounds.Width - iw*maxButtonGrid.Width)/2;
				int yy = bounds.Y + (bounds.Height - iw*maxButtonGrid.Height)/2;
				using (Brush selectedBrush = new SolidBrush(selectedRectColor))
				using (Brush unselectedBrush = new SolidBrush(ToolStripColors.NormalStartColor))
				using (Pen outlinePen = new Pen(outlineRectColor, 1))
				{
					for (int col=0; col<maxButtonGrid.Width; col++)
						for (int row=0; row<maxButtonGrid.Height; row++)
						{
							Rectangle r = new Rectangle(col*iw, row*iw, iw, iw);
							r.Offset(xx, yy);
							// A cell is highlighted when it lies inside the current layout; a
							// layout wider or taller than 5x4 just highlights every shown column
							// or row.
							g.FillRectangle(col < gridLayout.Width && row < gridLayout.Height ? selectedBrush : unselectedBrush, r);
							g.DrawRectangle(outlinePen, r);
						}
				}

				if (!enabled)
				{
					using (Brush stipple = new HatchBrush(HatchStyle.Percent50, SystemColors.ControlLight, Color.Transparent))
						g.FillRectangle(stipple, Rectangle.Inflate(bounds,-1,-1));
				}
			}
		}

		public void ShowDropDown()
		{
			// A call while the drop-down is open only disposes it, without reading its size back
			// here.
			if (GridSizeDropDown != null)
			{
				GridSizeDropDown.Dispose();
				GridSizeDropDown = null;
				return;
			}

			Rectangle bounds = Parent.RectangleToScreen(Bounds);
			GridSizeDropDown = new GridSizeDropDown(bounds);
			GridSizeDropDown.Closed += gridSizeDropDown_Closed;
			GridSizeDropDown.GridSizeChanged += gridSizeDropDown_GridSizeChanged;
			GridSizeDropDown.GridSizeSelectedOK += gridSizeDropDown_GridSizeSelectedOK;
            GridSizeDropDown.GridSizeSelectedCancel += gridSizeDropDown_GridSizeSelectedCancel;

			// Resets the preview before opening; the setter clamps this to 1x1.
			GridLayout = new Size(0, 0);
			GridSizeDropDown.CellSpacing = cellSpacing;
			GridSizeDropDown.DisplayCellSize = displayCellSize;
			GridSizeDropDown.DisplaySize = initialDisplaySize;
			GridSizeDropDown.MaxGridSize = maxGridSize;
			GridSizeDropDown.SelectedRectColor = selectedRectColor;
			GridSizeDropDown.TextColor = textColor;
			GridSizeDropDown.OutlineRectColor = outlineRectColor;
			GridSizeDropDown.Show();
		}

		private GridSizeDropDown GridSizeDropDown = null;

		private Size gridLayout = new Size(2, 2);
		/// <summary>
		/// Only sets how many cells the button face shows, separate from MAX_SIZE, which bounds the
		/// layout itself.
		/// </summary>
		private Size maxButtonGrid = new Size(5, 4);
		private int cellSpacing = 4;
		private int displayCellSize = 20;
		private Size initialDisplaySize = new Size(5, 4);
		private Size maxGridSize = new Size(10, 10);
		private Color textColor = SystemColors.WindowText;
		private Color selectedRectColor = SystemColors.Highlight;
		private Color outlineRectColor = SystemColors.WindowText;

		private const int MAX_SIZE = 10;

		private void updateTooltipText()
		{
			this.ToolTipText = SR.GetString("Control_GridLayout_Tooltip", gridLayout.Width, gridLayout.Height);
		}

		private void gridSizeDropDown_Closed(object sender, EventArgs e)
		{
			// Copies the drop-down's final size into GridLayout and clears the reference, so the
			// next ShowDropDown opens a fresh drop-down.
			if (GridSizeDropDown != null) GridLayout = GridSizeDropDown.GridSize;
			GridSizeDropDown = null;
		}

		private void gridSizeDropDown_GridSizeChanged(object sender, GridSizeChangedEventArgs e)
		{
			GridLayout = e.NewGridSize;
			OnGridSizeChanged(e);
		}

		private void gridSizeDropDown_GridSizeSelectedOK(object sender, GridSizeChangedEventArgs e)
		{
            GridLayout = e.NewGridSize;
            OnGridSizeSelectedOK(e);
        }

		private void gridSizeDropDown_GridSizeSelectedCancel(object sender, EventArgs e)
		{
			// Cancel leaves GridLayout at the last changed value and only passes the event on.
			OnGridSizeSelectedCancel(e);
		}

		public event GridSizeChangedEventHandler GridSizeChanged;
		public event GridSizeSelectedOKEventHandler GridSizeSelectedOK;
		public event GridSizeSelectedCancelEventHandler GridSizeSelectedCancel;

		protected virtual void OnGridSizeChanged(GridSizeChangedEventArgs e)
		{
			if (GridSizeChanged != null) GridSizeChanged(this,e);
		}

		protected virtual void OnGridSizeSelectedOK(GridSizeChangedEventArgs e)
		{
			if (GridSizeSelectedOK != null) GridSizeSelectedOK(this,e);
		}

		protected virtual void OnGridSizeSelectedCancel(EventArgs e)
		{
			if (GridSizeSelectedCancel != null) GridSizeSelectedCancel(this,e);
		}
	}
}
