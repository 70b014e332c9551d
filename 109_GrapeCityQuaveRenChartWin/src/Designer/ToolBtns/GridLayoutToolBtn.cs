/*
 * Draws a toolbar button as a fixed grid of small cells, with the top-left cells matching the
 * current grid layout filled in a highlight colour. The same button opens a SizePickerForm for
 * choosing a new layout. While the picker is open, its resize and chosen events update GridLayout
 * and are raised again as this button's own events. GridLayout keeps each side between 1 and 10
 * and refreshes the tooltip and the button's area on every set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	internal class GridLayoutToolBtn : ToolStripButton, IButtonPainter
	{
		/// <summary>
		/// Upper limit for each side of GridLayout; the lower limit is 1.
		/// </summary>
		private const int MAX_SIZE = 10;

		private Size gridLayout = new Size(2, 2);

		/// <summary>
		/// Number of cells drawn on the button face. Layouts wider or taller than this are clamped
		/// by the setter but show only the first 5×4 cells.
		/// </summary>
		private Size maxButtonGrid = new Size(5, 4);
		private int cellSpacing = 4;
		private int displayCellSize = 20;
		private Size initialDisplaySize = new Size(5, 4);

		private Size maxGridSize = new Size(10, 10);
		private Color textColor = SystemColors.WindowText;
		private Color selectedRectColor = SystemColors.Highlight;
		private Color outlineRectColor = SystemColors.WindowText;

		public Size GridLayout
		{
			get { return this.gridLayout; }
			set
			{
				this.gridLayout = value;
				// Clamping means a value of (0, 0) is stored as 1×1 and (12, 3) as 10×3.
				this.gridLayout.Width = Math.Min(Math.Max(this.gridLayout.Width, 1), MAX_SIZE);
				this.gridLayout.Height = Math.Min(Math.Max(this.gridLayout.Height, 1), MAX_SIZE);
				this.updateTooltipText();
				if (Parent != null)
					Parent.Invalidate(Bounds);
			}
		}

		void IButtonPainter.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			// The cell size comes from the tighter axis, minus one so the outlines fit. For
			// example, bounds of 24×20 give min(24/5, 20/4) − 1 = 3, and the grid is centred with
			// offsets of (24 − 15)/2 = 4 and (20 − 12)/2 = 4.
			int nCellSize = Math.Min(bounds.Width / this.maxButtonGrid.Width, bounds.Height / this.maxButtonGrid.Height) - 1;
			int nOffsetX = bounds.X + (bounds.Width - nCellSize * maxButtonGrid.Width) / 2;
			int nOffsetY = bounds.Y + (bounds.Height - nCellSize * maxButtonGrid.Height) / 2;
			// Bounds smaller than the grid give a cell size of zero or less, so nothing is drawn.
			if (nCellSize <= 0)
				return;

			using (Brush normalBrush = new SolidBrush(this.selectedRectColor))
			using (Brush hotBrush = new SolidBrush(ColorScheme.NormalStartColor))
			using (Pen pen = new Pen(this.outlineRectColor, 1.0f))
			{
				for (int i = 0; i < this.maxButtonGrid.Width; i++)
				{
					for (int j = 0; j < this.maxButtonGrid.Height; j++)
					{
						Rectangle rect = new Rectangle(i * nCellSize, j * nCellSize, nCellSize, nCellSize);
						rect.Offset(nOffsetX, nOffsetY);
						// Cells inside the current layout are filled with the selection colour and
						// all other cells with the scheme colour.
						g.FillRectangle(i < this.gridLayout.Width && j < this.gridLayout.Height ? normalBrush : hotBrush, rect);
						g.DrawRectangle(pen, rect);
					}
				}
			}
			// Disabled buttons get a 50% hatch laid over the grid.
			if (!enabled)
			{
				using (Brush brush = new HatchBrush(
					HatchStyle.Percent50,
					SystemColors.ControlLight,
					Color.Transparent)
					)
					g.FillRectangle(
						brush,
						Rectangle.Inflate(bounds, -1, -1));
			}

		}

		private SizePickerForm GridSizeDropDown;

		public void ShowDropDown()
		{
			// A second call while a picker exists disposes it and returns, so this method toggles
			// the picker.
			if (GridSizeDropDown != null)
			{
				GridSizeDropDown.Dispose();
				GridSizeDropDown = null;
				return;
			}

			// Parent is dereferenced without a check, so the button must already be hosted.
			Rectangle parentScreenBounds = Parent.RectangleToScreen(this.Bounds);
			GridSizeDropDown = new SizePickerForm(parentScreenBounds);
			GridSizeDropDown.Closed += new EventHandler(this.gridSizeDropDown_Closed);
			GridSizeDropDown.GridResized += new GridSizeChangedHandler(this.gridSizeDropDown_GridSizeChanged);
			GridSizeDropDown.SizeChosen += new GridSizeSelectedHandler(this.gridSizeDropDown_GridSizeSelectedOK);
			GridSizeDropDown.PickerDismissed += new GridSizeSelectedCancelHandler(gridSizeDropDown_GridSizeSelectedCancel);

			// The layout is reset here and clamped to 1×1 while the user picks.
			this.GridLayout = new Size(0, 0);
			GridSizeDropDown.CellGap = this.cellSpacing;
			GridSizeDropDown.CellSize = this.displayCellSize;
			GridSizeDropDown.GridSize = this.initialDisplaySize;
			GridSizeDropDown.MaximumSize = this.maxGridSize;

			GridSizeDropDown.HighlightColor = this.selectedRectColor;
			GridSizeDropDown.BorderColor = this.textColor;
			GridSizeDropDown.GridColor = this.outlineRectColor;

			GridSizeDropDown.Show();
		}

		private void updateTooltipText()
		{
			this.ToolTipText = string.Format(GrapeCity.QuaveRen.Chart.Win.Globalization.strings.bdh, this.gridLayout.Width, this.gridLayout.Height);
		}

		private void gridSizeDropDown_Closed(object sender, EventArgs e)
		{
			// Closed only copies the picker's SelectedSize while the field still refers to the
			// picker. After that the field is cleared, so the next ShowDropDown opens a new
			// picker.
			if (this.GridSizeDropDown != null)
			{
				this.GridLayout = GridSizeDropDown.SelectedSize;
				this.GridSizeDropDown = null;
			}
		}

		private void gridSizeDropDown_GridSizeChanged(object sender, GridSizeEventArgs e)
		{
			// Live hover changes update the button before they are raised to subscribers.
			this.GridLayout = e.Size;
			OnGridSizeChanged(e);
		}

		private void gridSizeDropDown_GridSizeSelectedOK(object sender, GridSizeEventArgs e)
		{
			this.GridLayout = e.Size;
			OnGridSizeSelectedOK(e);
		}

		private void gridSizeDropDown_GridSizeSelectedCancel(object sender, EventArgs e)
		{
			OnGridSizeSelectedCancel(e);
		}

		GridSizeChangedHandler gridSizeChanged;
		GridSizeSelectedHandler gridSizeSelectedOK;
		GridSizeSelectedCancelHandler gridSizeSelectedCancel;

		public event GridSizeChangedHandler GridSizeChanged
		{
			// The explicit accessors keep the handlers in the private delegate fields above, which
			// the On… methods invoke.
			add { gridSizeChanged = (GridSizeChangedHandler)Delegate.Combine(gridSizeChanged, value); }
			remove { gridSizeChanged = (GridSizeChangedHandler)Delegate.Remove(gridSizeChanged, value); }
		}

		public event GridSizeSelectedHandler GridSizeSelectedOK
		{
			add { gridSizeSelectedOK = (GridSizeSelectedHandler)Delegate.Combine(gridSizeSelectedOK, value); }
			remove { gridSizeSelectedOK = (GridSizeSelectedHandler)Delegate.Remove(gridSizeSelectedOK, value); }
		}

		public event GridSizeSelectedCancelHandler GridSizeSelectedCancel
		{
			add { gridSizeSelectedCancel = (GridSizeSelectedCancelHandler)Delegate.Combine(gridSizeSelectedCancel, value); }
			remove { gridSizeSelectedCancel = (GridSizeSelectedCancelHandler)Delegate.Remove(gridSizeSelectedCancel, value); }
		}

		protected virtual void OnGridSizeChanged(GridSizeEventArgs e)
		{
			// Raised only when there is at least one subscriber.
			if (gridSizeChanged != null)
				gridSizeChanged(this, e);
		}

		protected virtual void OnGridSizeSelectedOK(GridSizeEventArgs e)
		{
			if (gridSizeSelectedOK != null)
				gridSizeSelectedOK(this, e);
		}

		protected virtual void OnGridSizeSelectedCancel(EventArgs e)
		{
			if (gridSizeSelectedCancel != null)
				gridSizeSelectedCancel(this, e);
		}
	}
}
