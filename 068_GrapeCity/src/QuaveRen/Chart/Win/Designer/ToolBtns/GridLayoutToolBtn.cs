/*
 * A toolbar button for picking a column-by-row grid size. It draws a 5x4 miniature grid on its
 * face, filling cells inside the current layout with the highlight colour and the rest light blue,
 * with a hatch over it when disabled. ShowDropDown works as a toggle: when a SizePickerForm is
 * already open it disposes it, and otherwise it opens one under the button and resets the layout
 * to 1x1. The picker's change, commit and dismiss events update GridLayout and are raised again as
 * this button's own events, and closing the picker copies its final selection back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Design = System.Windows.Forms.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using GrapeCity.QuaveRen.Chart.Win.Designer;
using GrapeCity.QuaveRen.Chart.Win.Support;


namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	using Graphics = System.Drawing.Graphics;
	///////////////////////// GridLayoutToolBtn //////////////////////////

	internal class GridLayoutToolBtn: ToolStripButton, IButtonRenderer
	{
		/// <summary>
		/// Width is compared with the column index and Height with the row index in Draw; the
		/// setter keeps both within 1..MAX_SIZE.
		/// </summary>
		private Size gridLayout = new Size(2, 2);

		/// <summary>
		/// The button face always shows this many cells, so a layout larger than 5x4 shows every
		/// cell as selected.
		/// </summary>
		private Size maxButtonGrid = new Size(5, 4);
		private int cellSpacing = 4;
		private int displayCellSize = 20;
		private Size initialDisplaySize = new Size(5, 4);

		/// <summary>
		/// Passed to the picker as its CellLimit; it matches the MAX_SIZE clamp used by the
		/// GridLayout setter.
		/// </summary>
		private static readonly Size maxGridSize = new Size(10, 10);

		private const int MAX_SIZE = 10;

		// Layout
		private Color textColor = SystemColors.WindowText;
		private Color selectedRectColor = SystemColors.Highlight;

		private Color outlineRectColor = SystemColors.WindowText;

		public Size GridLayout
		{
			get
			{
				return gridLayout;
			}
			set
			{
				gridLayout = value;
				// Out-of-range values are clamped rather than rejected: Size(0, 0) becomes 1x1 and
				// Size(12, 3) becomes 10x3.
				gridLayout.Width = Math.Min(Math.Max(gridLayout.Width, 1), MAX_SIZE);
				gridLayout.Height = Math.Min(Math.Max(gridLayout.Height, 1), MAX_SIZE);
				updateTooltipText();
				// Repaints only this button's area; Parent is null while the button is not on a
				// strip.
				if (Parent != null)
					Parent.Invalidate(Bounds);
			}
		}
		void IButtonRenderer.Draw(Graphics g, Rectangle rect, bool isEnabled, bool isSelected, bool control)
		{
			// The cell size is the largest square that fits a 5x4 grid, less one pixel for the
			// outline; for a 44x36 rect, min(8, 9) - 1 = 7. A rect narrower than 10 or shorter
			// than 8 gives 0, and nothing is drawn.
			int bitmapSize = Math.Min(rect.Width / maxButtonGrid.Width, rect.Height / maxButtonGrid.Height) - 1;
			if (bitmapSize <= 0)
				return;
			// Centres the grid; with the 44x36 example, the 35x28 grid starts 4 pixels in on each
			// axis.
			int startX = rect.X + (rect.Width - bitmapSize * maxButtonGrid.Width)/2;
			int startY = rect.Y + (rect.Height - bitmapSize * maxButtonGrid.Height)/2;
			using (Brush selectedBrush = new SolidBrush(selectedRectColor))
			using (Brush pickingBrush = new SolidBrush(ChartPalette2.LightBlue))
			using (Pen outlinePen = new Pen(outlineRectColor))
			{
				for (int x=0; x<maxButtonGrid.Width; x++)
				{
					for (int y=0; y<maxButtonGrid.Height; y++)
					{
						int selectedX = x * bitmapSize;
						int selectedY = y * bitmapSize; 
						int selectedWidth = bitmapSize;
						int selectedHeight = bitmapSize;

						Rectangle selectedRect = new Rectangle(selectedX, selectedY, selectedWidth, selectedHeight);
						selectedRect.Offset(startX, startY);
						// Each cell advances by exactly bitmapSize, so neighbouring outlines share
						// their edge lines.
						g.FillRectangle(x < gridLayout.Width && y < gridLayout.Height ? selectedBrush : pickingBrush, selectedRect);
						g.DrawRectangle(outlinePen, selectedRect);
					}
				}
			}

			// draw disabled marker
			if (!isEnabled)
			{
				// The half-tone overlay is inset by one pixel so it leaves the button border
				// alone.
				using (Brush disabledBrush = new HatchBrush(HatchStyle.Percent50, SystemColors.ControlLight, Color.Transparent))
					g.FillRectangle(disabledBrush, Rectangle.Inflate(rect, -1, -1));
			}
		}
		
		public void ShowDropDown()
		{
			// A second call while a picker is open disposes it and returns without opening a new
			// one.
			if (GridSizeDropDown != null)
			{
				GridSizeDropDown.Dispose();
				GridSizeDropDown = null;
				return;
			}

			// Parent must be set here; the picker receives the button's screen rectangle so it can
			// place itself relative to the button.
			Rectangle rectScreen = Parent.RectangleToScreen(Bounds);
			GridSizeDropDown = new SizePickerForm(rectScreen);
			GridSizeDropDown.Closed += new EventHandler(gridSizeDropDown_Closed);
			GridSizeDropDown.CellCountChanged += new ItemAddedHandler(gridSizeDropDown_GridSizeChanged);
			GridSizeDropDown.SizeCommitted += new ItemRemovedHandler(gridSizeDropDown_GridSizeSelectedOK);
			GridSizeDropDown.Dismissed += new ActionEventHandler(gridSizeDropDown_GridSizeSelectedCancel);
			// Through the setter's clamp this becomes 1x1, and the tooltip updates, before the
			// picker appears.
			GridLayout = new Size(0, 0);

			GridSizeDropDown.CellMargin = cellSpacing;
			GridSizeDropDown.CellSize = displayCellSize;
			GridSizeDropDown.GridCells = initialDisplaySize;
			GridSizeDropDown.CellLimit = maxGridSize;
			GridSizeDropDown.HighlightColor = selectedRectColor;
			GridSizeDropDown.TextColor = textColor;
			GridSizeDropDown.BorderColor = outlineRectColor;

			GridSizeDropDown.Show();			 
		}

		/// <summary>
		/// Non-null only while a picker is open; ShowDropDown and the Closed handler use it as the
		/// open or closed flag.
		/// </summary>
		private SizePickerForm GridSizeDropDown = null;

		// the tooptip text is updated any time grid size changes
		private void updateTooltipText()
		{
			// The format string receives the width first, then the height.
			ToolTipText = string.Format(Globalization.strings.GridLayout_Tooltip_Format, gridLayout.Width, gridLayout.Height);
		}

		private void gridSizeDropDown_Closed(object sender, EventArgs e)
		{
			// Copies the picker's final selection into GridLayout, then clears the field so the
			// next ShowDropDown opens a fresh picker.
			if (GridSizeDropDown != null)
				GridLayout = GridSizeDropDown.SelectedCells;
			GridSizeDropDown = null;
		}

		private void gridSizeDropDown_GridSizeChanged(object sender, GridSizeEventArgs2 e)
		{
			// Runs on each pointer move in the picker, so the button face and tooltip follow the
			// selection live before the event is passed on.
			GridLayout = e.Selection;
			OnGridSizeChanged(e);
		}

		private void gridSizeDropDown_GridSizeSelectedOK(object sender, GridSizeEventArgs2 e)
		{
			// The committed size is stored before listeners are told, so they can read GridLayout
			// from the sender.
			GridLayout = e.Selection;
			this.OnGridSizeSelectedOK(e);
		}
		
		private void gridSizeDropDown_GridSizeSelectedCancel(object sender, EventArgs e)
		{
			this.OnGridSizeSelectedCancel(e);
		}

		/// <summary>
		/// fires every time user moves pointer to new cell
		/// </summary>
		public event ItemAddedHandler GridSizeChanged;

		/// <summary>
		/// double click or select with keyboard (i.e., OK)
		/// </summary>
		public event ItemRemovedHandler GridSizeSelectedOK;

		/// <summary>
		/// Escape, under most conditions
		/// </summary>
		public event ActionEventHandler GridSizeSelectedCancel;

		protected virtual void OnGridSizeChanged(GridSizeEventArgs2 e)
		{
			// The null check skips raising the event when nobody has subscribed.
			if (GridSizeChanged != null)
				GridSizeChanged(this, e);
		}

		protected virtual void OnGridSizeSelectedOK(GridSizeEventArgs2 e)
		{
			if (GridSizeSelectedOK != null)
				GridSizeSelectedOK(this, e);
		}

		protected virtual void OnGridSizeSelectedCancel(EventArgs e)
		{
			if (GridSizeSelectedCancel != null)
				GridSizeSelectedCancel(this, e);
		}
	}	// class GridLayoutToolBtn
}
