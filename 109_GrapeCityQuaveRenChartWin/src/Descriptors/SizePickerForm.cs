/*
 * A borderless popup that lets the user pick a rows-by-columns size by hovering over, dragging
 * across or using the arrow keys on a grid of square cells, placed against an anchor rectangle
 * given in screen coordinates. Each time the form is activated it measures the label band, places
 * itself below or above and right or left of the anchor, and works out how many cells fit on that
 * screen. Mouse and key handlers feed candidate grid and selection sizes through ResizeGrid or
 * SetSelectedSize, which raise GridResized and repaint. Closing sets DialogResult, and
 * OnDeactivate turns that into either SizeChosen or PickerDismissed.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	internal partial class SizePickerForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Cleared by PositionForm when the popup has to open to the left of the anchor. The
		/// selection then fills from the right edge, and hit-testing measures from that edge.
		/// </summary>
		private bool growsRight = true;

		/// <summary>
		/// Cleared by PositionForm when the popup opens above the anchor. The label band then sits
		/// at the top, and rows count upward from the bottom.
		/// </summary>
		private bool growsDown = true;

		/// <summary>
		/// Set by the first arrow key. After that, mouse moves and mouse leave no longer change the
		/// selection.
		/// </summary>
		private bool keyboardUsed;

		/// <summary>
		/// Height in pixels of the band that holds the text. It is zero until InitializeLayout
		/// runs, so sizes computed before activation leave the band out.
		/// </summary>
		private int labelHeight;

		private System.Drawing.Point popupLocation = new System.Drawing.Point(0, 0);

		/// <summary>
		/// Largest grid, in cells, that still fits on the screen. It stays (-1, -1) until
		/// ComputeMaxFitSize runs, so FitsOnScreen rejects every grid growth before activation.
		/// </summary>
		private System.Drawing.Size maxFitSize = new System.Drawing.Size(-1, -1);

		private System.Drawing.Rectangle anchorBounds;

		private int cellGap = 4;

		private int cellSize = 20;

		private System.Drawing.Size gridSize = new System.Drawing.Size(4, 4);

		private System.Drawing.Size selectedSize = new System.Drawing.Size(0, 0);

		private System.Drawing.Size maximumSize = new System.Drawing.Size(0, 0);

		private System.Drawing.Color highlightColor = System.Drawing.SystemColors.Highlight;

		private System.Drawing.Color borderColor = System.Drawing.SystemColors.WindowText;

		private System.Drawing.Color gridColor = System.Drawing.SystemColors.WindowText;

		private System.ComponentModel.Container components;

		public event GridResizedHandler GridResized;

		public event GridSizeSelectedHandler SizeChosen;

		public event PickerDismissedHandler PickerDismissed;

		public int CellGap
		{
			get
			{
				return cellGap;
			}
			set
			{
				cellGap = value;
			}
		}

		public int CellSize
		{
			get
			{
				return cellSize;
			}
			set
			{
				cellSize = value;
			}
		}

		public System.Drawing.Size GridSize
		{
			get
			{
				return gridSize;
			}
			set
			{
				gridSize = value;
			}
		}

		public System.Drawing.Size SelectedSize => selectedSize;

		/// <summary>
		/// Hides Form.MaximumSize and holds a cap in cells, not pixels. The default (0, 0) is
		/// empty, so ComputeMaxFitSize applies no cap.
		/// </summary>
		public new System.Drawing.Size MaximumSize
		{
			get
			{
				return maximumSize;
			}
			set
			{
				maximumSize = value;
			}
		}

		public System.Drawing.Color HighlightColor
		{
			get
			{
				return highlightColor;
			}
			set
			{
				highlightColor = value;
			}
		}

		public System.Drawing.Color BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				borderColor = value;
			}
		}

		public System.Drawing.Color GridColor
		{
			get
			{
				return gridColor;
			}
			set
			{
				gridColor = value;
			}
		}

		public SizePickerForm(System.Drawing.Rectangle c)
		{
			anchorBounds = c;
			InitializeComponent();
			BackColor = ColorScheme.NormalStartColor;
			SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, value: true);
			SetStyle(System.Windows.Forms.ControlStyles.UserPaint, value: true);
			SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, value: true);
			SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, value: true);
		}

		private void InitializeComponent()
		{
			AutoScale = false;
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			BackColor = System.Drawing.SystemColors.Window;
			ClientSize = new System.Drawing.Size(50, 47);
			ForeColor = System.Drawing.SystemColors.Control;
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			MaximizeBox = false;
			MinimizeBox = false;
			base.Name = "Form";
			ShowInTaskbar = false;
			SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			StartPosition = System.Windows.Forms.FormStartPosition.Manual;
		}

		protected override void Dispose(bool c)
		{
			if (c && components != null)
			{
				components.Dispose();
			}
			base.Dispose(c);
		}

		protected virtual void OnGridResized()
		{
			if (GridResized != null)
			{
				GridResized(this, new GridSizeEventArgs(selectedSize));
			}
		}

		protected override void OnClosed(System.EventArgs c)
		{
			base.OnClosed(c);
			base.Capture = false;
		}

		protected virtual void OnSizeChosen()
		{
			if (SizeChosen != null)
			{
				SizeChosen(this, new GridSizeEventArgs(selectedSize));
			}
		}

		protected override void OnActivated(System.EventArgs c)
		{
			InitializeLayout();
			base.OnActivated(c);
			// Capturing the mouse keeps move and up events coming while the pointer is outside the
			// popup. OnClosed releases the capture.
			base.Capture = true;
		}

		protected virtual void OnPickerDismissed()
		{
			if (PickerDismissed != null)
			{
				PickerDismissed(this, new System.EventArgs());
			}
		}

		/// <summary>
		/// Every way the popup closes ends here. An OK result raises SizeChosen, and any other
		/// result raises PickerDismissed. A result still None, as when focus simply moves away, is
		/// turned into Cancel first.
		/// </summary>
		protected override void OnDeactivate(System.EventArgs c)
		{
			base.Close();
			switch (base.DialogResult)
			{
			case System.Windows.Forms.DialogResult.OK:
				OnSizeChosen();
				break;
			default:
				if (base.DialogResult == System.Windows.Forms.DialogResult.None)
				{
					base.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				}
				OnPickerDismissed();
				break;
			}
			base.OnDeactivate(c);
		}

		protected override void OnMouseLeave(System.EventArgs c)
		{
			if (!keyboardUsed)
			{
				SetSelectedSize(new System.Drawing.Size(0, 0));
			}
		}

		/// <summary>
		/// While a button is held and the pointer passes the last cell in a growth direction, s is
		/// the grid enlarged by one column or row. For example, with 4 columns and a pitch of 24
		/// (gap 4 plus cell 20), X &gt;= 96 adds a column. Separately, e counts the cells covered
		/// by the pointer. A remainder that falls within the leading gap does not count that cell:
		/// X = 26 gives 1 column, X = 30 gives 2.
		/// </summary>
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs c)
		{
			if (keyboardUsed)
			{
				return;
			}
			System.Drawing.Size s = gridSize;
			switch (c.Button)
			{
			case System.Windows.Forms.MouseButtons.Left:
			case System.Windows.Forms.MouseButtons.Right:
				if (growsRight)
				{
					if (c.X >= gridSize.Width * (CellSize + CellGap))
					{
						s.Width++;
					}
				}
				else if (c.X <= CellGap)
				{
					s.Width++;
				}
				if (growsDown)
				{
					if (c.Y >= gridSize.Height * (CellSize + CellGap))
					{
						s.Height++;
					}
				}
				else if (!IsInLabelArea(c.Y) && c.Y <= labelHeight + CellGap)
				{
					s.Height++;
				}
				break;
			default:
				break;
			}
			System.Drawing.Size e = new System.Drawing.Size(0, 0);
			// Over the label band e stays 0 by 0, and ResizeGrid raises it to 1 by 1.
			if (!IsInLabelArea(c.Y))
			{
				if (growsRight)
				{
					e.Width = c.X / (CellGap + CellSize) + ((c.X % (CellGap + CellSize) - CellGap > 0) ? 1 : 0);
				}
				else
				{
					e.Width = (base.ClientRectangle.Width - c.X) / (CellGap + CellSize) + ((base.ClientRectangle.Width - c.X) % (CellGap + CellSize) - CellGap > 0 ? 1 : 0);
				}
				if (growsDown)
				{
					e.Height = c.Y / (CellGap + CellSize) + ((c.Y % (CellGap + CellSize) - CellGap > 0) ? 1 : 0);
				}
				else
				{
					e.Height = (base.ClientRectangle.Bottom - c.Y) / (CellGap + CellSize) + ((base.ClientRectangle.Bottom - c.Y) % (CellGap + CellSize) > 0 ? 1 : 0);
				}
			}
			ResizeGrid(s, e);
		}

		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs c)
		{
			base.OnMouseUp(c);
			// Releasing the right button over the grid keeps the popup open. Releasing over the
			// label band confirms only a non-empty selection.
			if (!IsInLabelArea(c.Y))
			{
				if (c.Button == System.Windows.Forms.MouseButtons.Right)
				{
					return;
				}
				base.DialogResult = System.Windows.Forms.DialogResult.OK;
			}
			else if (SelectedSize.Height != 0 && SelectedSize.Width != 0)
			{
				base.DialogResult = System.Windows.Forms.DialogResult.OK;
			}
			else
			{
				base.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			}
			base.Close();
		}

		/// <summary>
		/// Draws into an offscreen bitmap of the client size and then blits it in one call. The
		/// highlighted block is anchored at the corner nearest the anchor. For example, with 4
		/// columns, 2 selected and growsRight false, columns 2 and 3 are filled. When growsDown is
		/// false, the cells shift down by labelHeight so the band can sit at the top.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs c)
		{
			if (gridSize.Width <= 0 || gridSize.Height <= 0)
			{
				return;
			}
			System.Drawing.Pen pen = new System.Drawing.Pen(GridColor);
			System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(HighlightColor);
			System.Drawing.SolidBrush brush2 = new System.Drawing.SolidBrush(borderColor);
			System.Drawing.Graphics graphics = c.Graphics;
			System.Drawing.Bitmap image = new System.Drawing.Bitmap(base.ClientRectangle.Width, base.ClientRectangle.Height);
			System.Drawing.Graphics graphics2 = System.Drawing.Graphics.FromImage(image);
			graphics2.Clear(BackColor);
			graphics2.DrawRectangle(pen, base.ClientRectangle.X, base.ClientRectangle.Y, base.ClientRectangle.Width - 1, base.ClientRectangle.Height - 1);
			System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, CellSize, CellSize);
			base.RectangleToClient(rect);
			int num = (!growsRight) ? (gridSize.Width - SelectedSize.Width) : 0;
			int num2 = growsRight ? SelectedSize.Width : gridSize.Width;
			int num3 = (!growsDown) ? (gridSize.Height - SelectedSize.Height) : 0;
			int num4 = growsDown ? SelectedSize.Height : gridSize.Height;
			rect.X = CellGap;
			rect.Y = CellGap + (growsDown ? 0 : labelHeight);
			for (int i = 0; i < gridSize.Height; i++)
			{
				for (int j = 0; j < gridSize.Width; j++)
				{
					if (i >= num3 && i < num4 && j >= num && j < num2)
					{
						graphics2.FillRectangle(brush, rect);
					}
					graphics2.DrawRectangle(pen, rect);
					rect.Offset(CellSize + CellGap, 0);
				}
				rect.X = CellGap;
				rect.Y += CellGap + CellSize;
			}
			rect.X = 0;
			rect.Width = base.ClientRectangle.Width;
			// The label rectangle spans the full width, either just below the last row or in the
			// top band. The separator line is drawn along its edge.
			if (growsDown)
			{
				rect.Y = (CellGap + CellSize) * gridSize.Height + CellGap;
				rect.Height = labelHeight;
				graphics2.DrawLine(pen, 0, rect.Top, rect.Width, rect.Top);
				rect.Y++;
			}
			else
			{
				rect.Y = 0;
				rect.Height = labelHeight;
				graphics2.DrawLine(pen, 0, labelHeight, base.ClientRectangle.Width, labelHeight);
			}
			System.Drawing.StringFormat format = new System.Drawing.StringFormat();
			format.LineAlignment = System.Drawing.StringAlignment.Center;
			format.Alignment = System.Drawing.StringAlignment.Center;
			graphics2.DrawString(aoz(), Font, brush2, rect, format);
			graphics.DrawImage(image, 0, 0);
			graphics2.Dispose();
			pen.Dispose();
			brush.Dispose();
			brush2.Dispose();
			image.Dispose();
		}

		/// <summary>
		/// Arrow keys move the selection in screen terms. Keys toward the growth direction extend
		/// it, and a step past the edge also enlarges the grid, but only if ResizeGrid finds the
		/// new grid fits. Keys the other way shrink it. Width and height reach zero together, so
		/// the selection is either empty or at least 1 by 1. The key is still passed to the base
		/// class afterwards.
		/// </summary>
		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message c, System.Windows.Forms.Keys e)
		{
			System.Drawing.Size selected = this.SelectedSize;
			System.Drawing.Size grid = this.GridSize;
			switch (e)
			{
			case System.Windows.Forms.Keys.Up:
			case System.Windows.Forms.Keys.Down:
				if (((e == System.Windows.Forms.Keys.Down) && growsDown) || ((e == System.Windows.Forms.Keys.Up) && !growsDown))
				{
					if (selected.Height == grid.Height)
					{
						grid.Height++;
						selected.Height++;
						if (selected.Width == 0)
						{
							selected.Width = 1;
						}
						ResizeGrid(grid, selected);
					}
					else
					{
						selected.Height++;
						if (selected.Width == 0)
						{
							selected.Width = 1;
						}
						SetSelectedSize(selected);
					}
				}
				else if (selected.Height > 0)
				{
					selected.Height--;
					if (selected.Height == 0)
					{
						selected.Width = 0;
					}
					SetSelectedSize(selected);
				}
				keyboardUsed = true;
				break;
			case System.Windows.Forms.Keys.Left:
			case System.Windows.Forms.Keys.Right:
				// True when the key points against the horizontal growth direction, so the
				// selection shrinks. Otherwise it grows.
				if (((e != System.Windows.Forms.Keys.Right) || !growsRight) && ((e != System.Windows.Forms.Keys.Left) || growsRight))
				{
					if (selected.Width > 0)
					{
						selected.Width--;
						if (selected.Width == 0)
						{
							selected.Height = 0;
						}
						SetSelectedSize(selected);
					}
				}
				else
				{
					if (selected.Width == grid.Width)
					{
						grid.Width++;
					}
					selected.Width++;
					if (selected.Height == 0)
					{
						selected.Height = 1;
					}
					ResizeGrid(grid, selected);
				}
				keyboardUsed = true;
				break;
			case System.Windows.Forms.Keys.Return:
				base.DialogResult = ((SelectedSize.Height != 0 && SelectedSize.Width != 0) ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel);
				base.Close();
				break;
			case System.Windows.Forms.Keys.Escape:
				base.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				base.Close();
				break;
			}
			return base.ProcessCmdKey(ref c, e);
		}

		/// <summary>
		/// Any requested width or height is replaced by the size computed from the grid, so the
		/// form's pixel size always follows gridSize and labelHeight.
		/// </summary>
		protected override void SetBoundsCore(int c, int e, int f, int g, System.Windows.Forms.BoundsSpecified m)
		{
			base.SetBoundsCore(c, e, GetFormWidth(), GetFormHeight(), m);
		}

		/// <summary>
		/// Converts the pixel distance from the client area to the screen's working-area edge, in
		/// each growth direction, into whole cells. For example, 500 px available across gives (500
		/// - 4) / 24 = 20 columns. MaximumSize then caps the result when it is set.
		/// </summary>
		private void ComputeMaxFitSize()
		{
			System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point(anchorBounds.X, anchorBounds.Bottom));
			System.Drawing.Rectangle clientBounds = base.RectangleToScreen(base.ClientRectangle);
			int num = growsRight ? System.Math.Abs(screen.WorkingArea.Right - clientBounds.X) : System.Math.Abs(clientBounds.X + clientBounds.Width - screen.WorkingArea.X);
			maxFitSize.Width = (num - CellGap) / (CellSize + CellGap);
			int num2 = growsDown ? System.Math.Abs(screen.WorkingArea.Bottom - clientBounds.Y) : System.Math.Abs(clientBounds.Bottom - screen.WorkingArea.Y);
			maxFitSize.Height = (num2 - labelHeight) / (CellSize + CellGap);
			if (!maximumSize.IsEmpty)
			{
				if (maxFitSize.Width > maximumSize.Width)
				{
					maxFitSize.Width = MaximumSize.Width;
				}
				if (maxFitSize.Height > maximumSize.Height)
				{
					maxFitSize.Height = MaximumSize.Height;
				}
			}
		}

		private bool FitsOnScreen(System.Drawing.Size c)
		{
			if (c.Width <= maxFitSize.Width && c.Height <= maxFitSize.Height && c.Height > 0)
			{
				return c.Width > 0;
			}
			return false;
		}

		/// <summary>
		/// Grid rows plus a trailing gap plus the label band. For example, 4 rows of 20 with gap 4
		/// and a label of 21 gives 24 * 4 + 4 + 21 = 121.
		/// </summary>
		private int GetFormHeight()
		{
			return (CellGap + CellSize) * gridSize.Height + CellGap + labelHeight;
		}

		/// <summary>
		/// Prefers to align the popup's left edge with the anchor, pulled in to the screen's left
		/// edge if needed. When it would overflow on the right, the popup grows leftward and is
		/// right-aligned with the anchor, or with the screen's right edge if the anchor's right end
		/// lies on another screen. Vertically, it opens below the anchor unless that overflows, in
		/// which case it sits above. The growth flags are only ever cleared here.
		/// </summary>
		private void PositionForm()
		{
			System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point(anchorBounds.X, anchorBounds.Bottom));
			System.Drawing.Rectangle bounds = screen.Bounds;
			int x = bounds.X;
			bounds = screen.Bounds;
			int num2 = bounds.X;
			bounds = screen.Bounds;
			int num3 = num2 + bounds.Width;
			bounds = screen.Bounds;
			int num4 = bounds.Y;
			bounds = screen.Bounds;
			int num5 = num4 + bounds.Height;
			int num6 = GetFormWidth();
			int num7 = GetFormHeight();
			if (anchorBounds.X + num6 <= num3)
			{
				if (anchorBounds.X < x)
				{
					popupLocation.X = x;
				}
				else
				{
					popupLocation.X = anchorBounds.X;
				}
			}
			else
			{
				growsRight = false;
				if (System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point(anchorBounds.X + anchorBounds.Width, 0)).Equals(screen))
				{
					popupLocation.X = anchorBounds.Right - num6;
				}
				else
				{
					popupLocation.X = num3 - num6;
				}
			}
			if (anchorBounds.Bottom + num7 <= num5)
			{
				popupLocation.Y = anchorBounds.Bottom;
			}
			else
			{
				growsDown = false;
				popupLocation.Y = anchorBounds.Y - num7;
			}
			base.Location = popupLocation;
		}

		/// <summary>
		/// The extra pixel makes room for the outer border, which is drawn at Width - 1. For
		/// example, 4 columns give 24 * 4 + 4 + 1 = 101.
		/// </summary>
		private int GetFormWidth()
		{
			return (CellGap + CellSize) * gridSize.Width + CellGap + 1;
		}

		/// <summary>
		/// The label band is at the top up to labelHeight when the grid grows upward. Otherwise it
		/// is everything below the last row and its trailing gap.
		/// </summary>
		private bool IsInLabelArea(int c)
		{
			if (!growsDown)
			{
				return c <= labelHeight;
			}
			return c >= (CellGap + CellSize) * gridSize.Height + CellGap + 1;
		}

		/// <summary>
		/// Both parts of the new selection are raised to at least 1. The grid is applied only if it
		/// fits on screen, and a grid that has shrunk or moved left or up is repositioned. The
		/// selection is applied only if it changed and lies inside the grid as it now stands.
		/// GridResized fires only for a selection change, and the form repaints if either part
		/// changed.
		/// </summary>
		private void ResizeGrid(System.Drawing.Size c, System.Drawing.Size e)
		{
			e.Width = System.Math.Max(1, e.Width);
			e.Height = System.Math.Max(1, e.Height);
			bool flag = false;
			if (FitsOnScreen(c))
			{
				flag = true;
				gridSize = c;
				base.Size = new System.Drawing.Size(GetFormWidth(), GetFormHeight());
				if (!growsRight || !growsDown)
				{
					PositionForm();
				}
			}
			if (e != SelectedSize && e.Width <= gridSize.Width && e.Height <= gridSize.Height)
			{
				flag = true;
				selectedSize = e;
				OnGridResized();
			}
			if (flag)
			{
				base.Invalidate();
			}
		}

		private void InitializeLayout()
		{
			// labelHeight must be set before PositionForm, because the form height includes it.
			// PositionForm must run before ComputeMaxFitSize, because the fit depends on the
			// growth directions and the form's screen position.
			labelHeight = (int)Font.GetHeight() + CellGap * 2;
			PositionForm();
			ComputeMaxFitSize();
		}

		/// <summary>
		/// Changes the selection without touching the grid. Values larger than the current grid or
		/// equal to the current selection are ignored, and nothing fires for them.
		/// </summary>
		private void SetSelectedSize(System.Drawing.Size c)
		{
			if (c != SelectedSize && c.Width <= gridSize.Width && c.Height <= gridSize.Height)
			{
				selectedSize = c;
				OnGridResized();
				base.Invalidate();
			}
		}
	}
}
