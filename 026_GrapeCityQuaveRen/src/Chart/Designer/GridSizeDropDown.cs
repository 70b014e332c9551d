/*
 * Lets a user pick a columns-by-rows grid size from a borderless popup drawn as a field of cells,
 * and provides two self-drawing toolbar buttons. GridLayoutToolBtn.ShowDropDown creates a
 * GridSizeDropDown at the button's screen bounds, copies its cell metrics, limits and colors into
 * it, and subscribes to its events. Mouse moves and arrow keys then change the highlighted size,
 * which flows through GridSizeChanged into the button's GridLayout and on to the button's own
 * listeners. When the popup loses activation it closes and raises OK or Cancel according to its
 * DialogResult, and the Closed handler copies the final size back. PatternStyleToolBtn is a
 * drop-down listing HatchStyle values as swatches and storing the picked one in its HatchStyle
 * field.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Globalization;
namespace GrapeCity.QuaveRen.Chart.Designer
{
	/// <summary>
	/// The main form that displays the grid layout and accepts the resulting grid
	/// size after the user interacts with it.</summary>
	internal class GridSizeDropDown : Form
	{
		#region Fields

		/// <summary>
		/// Set once an arrow key changes the selection; from then on mouse moves and mouse leave
		/// stop altering it, and nothing shown resets it.
		/// </summary>
		bool _selectingByKeyboard;
		private System.ComponentModel.Container components;
		/// <summary>
		/// Pixel height of the caption strip that shows the size text, computed in
		/// UpdateSizingInfo; it stays zero until the form is first activated.
		/// </summary>
		int _textDisplayHeight;

		// member variables overwritten by external setters
		// they should not be referenced externally, instead, the accessors should be
		// referenced
		bool _drawLeftToRight = true;
		/// <summary>
		/// Screen position computed by CalcLocation and assigned to Location.
		/// </summary>
		System.Drawing.Point _startLocation = new Point(0, 0);
		/// <summary>
		/// Both flow flags start true and CalcLocation clears them when the popup does not fit to
		/// the right of or below the parent; the grid then grows leftward or upward, and nothing
		/// shown sets them back.
		/// </summary>
		bool _drawTopToBottom = true;
		/// <summary>
		/// Stays -1 by -1 until CalcMaxSize runs, so CheckDisplaySizeIs rejects every display size
		/// before the first activation.
		/// </summary>
		Size _maxDisplaySize = new Size(-1, -1);
		int _cellSpacing = 4;
		int _displayCellSize = 20;
		/// <summary>
		/// Number of cells drawn, columns by rows; the form's pixel size is derived from it by
		/// CalcWidth and CalcHeight.
		/// </summary>
		Size _displaySize = new Size(4, 4);
		/// <summary>
		/// Selected columns by rows, where 0 by 0 means nothing is selected; both update paths keep
		/// it within _displaySize.
		/// </summary>
		Size _gridSize = new Size(0, 0);
		/// <summary>
		/// An empty size means CalcMaxSize applies no cap beyond the available screen space.
		/// </summary>
		Size _maxGridSize = new Size(0, 0);
		Color _selectedRectColor = System.Drawing.SystemColors.Highlight;
		Color _textColor = SystemColors.WindowText;
		Color _outlineRectColor = SystemColors.WindowText;
		//member Rectangle for bounds of target/parent control 
		Rectangle _parentRectangle;

		#endregion Fields 

		#region Events (3) 

		public event GridSizeChangedEventHandler GridSizeChanged;
		public event GridSizeSelectedOKEventHandler GridSizeSelectedOK;
		public event GridSizeSelectedCancelEventHandler GridSizeSelectedCancel;

		/// <summary>
		/// Each raise passes a new args object holding the current _gridSize value.
		/// </summary>
		protected virtual void OnGridSizeChanged()
		{
			if (GridSizeChanged != null)
				GridSizeChanged(
					this,
					new GridSizeEventArgs(_gridSize));
		}

		protected virtual void OnGridSizeSelectedOK()
		{
			if (GridSizeSelectedOK != null)
				GridSizeSelectedOK(
					this,
					new GridSizeEventArgs(_gridSize));
		}

		protected virtual void OnGridSizeSelectedCancel()
		{
			if (GridSizeSelectedCancel != null)
				GridSizeSelectedCancel(
					this,
					new EventArgs());
		}
		#endregion Events 

		#region Public Member Methods

		/// <summary>
		/// dockRect is the screen rectangle of the control the popup drops from; CalcLocation and
		/// CalcMaxSize use it to choose the monitor and the position.
		/// </summary>
		public GridSizeDropDown(Rectangle dockRect)
		{
			_parentRectangle = dockRect;
			InitializeComponent();
			BackColor = OfficeColors.NormalStartColor;
			// User painting with double buffering suits OnPaint, which paints every pixel itself,
			// and ResizeRedraw repaints whenever the display grows.
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
		}
		#endregion Public Member Methods 

		#region Protected Member Methods
		/// <summary>
		/// The ClientSize set here does not last, because SetBoundsCore substitutes the computed
		/// width and height, and the constructor overwrites BackColor afterwards.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(50, 47);
			this.ForeColor = System.Drawing.SystemColors.Control;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GridSizeDropDown";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		/// <summary>
		/// Sizing info must be ready before mouse input arrives, since hit tests use the caption
		/// height and growth is checked against the maximum size; capturing the mouse keeps pointer
		/// events flowing while dragging past the form's edges, which is how the display grows.
		/// </summary>
		protected override void OnActivated(EventArgs e)
		{
			UpdateSizingInfo();
			base.OnActivated(e);
			//grab mouse capture
			Capture = true;
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			Capture = false;
		}

		/// <summary>
		/// Losing activation, for example through a click elsewhere, closes the popup; a
		/// DialogResult still None becomes Cancel, so GridSizeSelectedOK is raised only after a
		/// mouse release or Enter has set OK.
		/// </summary>
		protected override void OnDeactivate(EventArgs e)
		{
			Close();
			if (DialogResult == DialogResult.OK)
				this.OnGridSizeSelectedOK();
			else
			{
				if (DialogResult == DialogResult.None)
					DialogResult = DialogResult.Cancel;
				this.OnGridSizeSelectedCancel();
			}

			base.OnDeactivate(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// UpdateGridSize accepts 0 by 0, so leaving the form clears the highlight unless the
			// keyboard is driving the selection.
			if (!_selectingByKeyboard)
				this.UpdateGridSize(new Size(0, 0));
		}

		/// <summary>
		/// Computes two things: a candidate display size grown by one cell along each flow
		/// direction where a button is held and the pointer is past the last cell, and the selected
		/// size under the pointer. Both go to UpdateDisplayAndSelectedSize, which checks the
		/// display size against the maximum and raises the selection to at least 1 by 1.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (_selectingByKeyboard)
				return;

			Size sizeToCheck = _displaySize;

			//grow display when mouse button is pressed and
			//mouse is moved past display boundary
			if (e.Button == MouseButtons.Left ||
				e.Button == MouseButtons.Right)
			{
				//if flowing forward and the mouse is past the display width
				if (_drawLeftToRight == true && e.X >= _displaySize.Width * (DisplayCellSize + CellSpacing))
					sizeToCheck.Width++;
				//if flowing backward and the mouse is past the display width
				else if (_drawLeftToRight == false && e.X <= CellSpacing)
					sizeToCheck.Width++;
				//if flowing forward and the mouse is past the display height
				if (_drawTopToBottom == true && e.Y >= _displaySize.Height * (DisplayCellSize + CellSpacing))
					sizeToCheck.Height++;
				//if flowing backward and the mouse is past the display height
				else if (_drawTopToBottom == false && OverCancelRect(e.Y) == false && e.Y <= _textDisplayHeight + CellSpacing)
					sizeToCheck.Height++;
			}

			// update the selected size
			Size selectedSize = new Size(0, 0);

			// Over the caption strip the selection stays 0 by 0, which
			// UpdateDisplayAndSelectedSize then raises to 1 by 1.
			if (OverCancelRect(e.Y) == false)
			{
				// A column counts once the pointer passes that cell's leading spacing gap. With
				// the defaults the pitch is 24; at e.X = 30, 30/24 = 1 and 30%24 - 4 = 2 > 0,
				// which gives 2 columns. At e.X = 50, 50%24 - 4 = -2, which also gives 2. The
				// right-to-left branch measures the same way from the right edge.
				if (_drawLeftToRight == true)
					selectedSize.Width = (e.X / (CellSpacing + DisplayCellSize)) + (e.X % (CellSpacing + DisplayCellSize) - CellSpacing > 0 ? 1 : 0);
				else
					selectedSize.Width = ((this.ClientRectangle.Width - e.X) / (CellSpacing + DisplayCellSize)) + ((this.ClientRectangle.Width - e.X) % (CellSpacing + DisplayCellSize) - CellSpacing > 0 ? 1 : 0);
				if (_drawTopToBottom == true)
					selectedSize.Height = (e.Y / (CellSpacing + DisplayCellSize)) + (e.Y % (CellSpacing + DisplayCellSize) - CellSpacing > 0 ? 1 : 0);
				else
				{
					// Measured from the bottom edge, any remainder counts as a further row. With
					// Bottom 100 and e.Y = 75, 25/24 = 1 and 25%24 = 1 > 0, which gives 2 rows.
					int heightDiff = (ClientRectangle.Bottom - e.Y) / (CellSpacing + DisplayCellSize);
					int heightMod = ((ClientRectangle.Bottom - e.Y) % (CellSpacing + DisplayCellSize)) > 0 ? 1 : 0;
					selectedSize.Height = heightDiff + heightMod;
				}
			}

			this.UpdateDisplayAndSelectedSize(sizeToCheck, selectedSize);
		}

		/// <summary>
		/// A release over the caption strip accepts only a non-empty selection and otherwise
		/// cancels. A left or middle release elsewhere accepts, and a right-button release leaves
		/// the popup open.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (OverCancelRect(e.Y) == true)
			{
				DialogResult dialogResult = GridSize.Height != 0 && GridSize.Width != 0 ? DialogResult.OK : DialogResult.Cancel;
				DialogResult = dialogResult;
				Close();
				return;
			}
			else if (e.Button != MouseButtons.Right)
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		/// <summary>
		/// Everything is drawn into an off-screen bitmap that is copied to the screen in one
		/// DrawImage; nothing is painted while either display dimension is zero.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// draw the display
			if (_displaySize.Width > 0 && _displaySize.Height > 0)
			{
				Pen outlinePen = new Pen(OutlineRectColor);
				SolidBrush selectedBrush = new SolidBrush(SelectedRectColor);

				SolidBrush textBrush = new SolidBrush(_textColor);

				Graphics initialGraphics = e.Graphics;
				Bitmap canvas = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
				Graphics g = Graphics.FromImage(canvas);

				//clear area to form background color and draw the border
				g.Clear(BackColor);
				// Width - 1 and Height - 1 keep the border inside the client area, because
				// DrawRectangle's one-pixel pen covers the pixel just right of and below the
				// rectangle; CalcWidth adds that pixel.
				Rectangle r = new Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y,
					this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1);
				g.DrawRectangle(outlinePen, r);

				r.X = 0;
				r.Y = 0;
				r.Width = r.Height = DisplayCellSize;
				this.RectangleToClient(r);

				// draw grid
				int leftEdge = _drawLeftToRight ? 0 : _displaySize.Width - GridSize.Width;
				int rightEdge = _drawLeftToRight ? GridSize.Width : _displaySize.Width;
				int topEdge = _drawTopToBottom ? 0 : _displaySize.Height - GridSize.Height;
				int bottomEdge = _drawTopToBottom ? GridSize.Height : _displaySize.Height;
				r.X = CellSpacing;
				// When the grid flows upward the caption strip sits on top, so the cells start
				// below it.
				r.Y = CellSpacing + (_drawTopToBottom ? 0 : _textDisplayHeight);
				for (int i = 0; i < _displaySize.Height; i++)
				{
					for (int j = 0; j < _displaySize.Width; j++)
					{
						if (i >= topEdge && i < bottomEdge && j >= leftEdge && j < rightEdge)
							g.FillRectangle(selectedBrush, r);
						g.DrawRectangle(outlinePen, r);
						r.Offset(DisplayCellSize + CellSpacing, 0);
					}
					r.X = CellSpacing;
					r.Y += (CellSpacing + DisplayCellSize);
				}

				// The caption band spans the full width. When drawing top-to-bottom it lies under
				// the last row with a separator on its top edge, otherwise at the top with the
				// separator on its bottom edge.
				r.X = 0;
				r.Width = this.ClientRectangle.Width;
				if (_drawTopToBottom == true)
				{
					r.Y = (CellSpacing + DisplayCellSize) * _displaySize.Height + CellSpacing;
					r.Height = _textDisplayHeight;
					g.DrawLine(outlinePen, 0, r.Top, r.Width, r.Top);
					// The band starts one pixel below the separator, which matches the +1 in
					// OverCancelRect.
					r.Y++;
				}
				else
				{
					r.Y = 0;
					r.Height = _textDisplayHeight;
					g.DrawLine(outlinePen, 0, _textDisplayHeight, this.ClientRectangle.Width, _textDisplayHeight);
				}

				StringFormat stringFormat = new StringFormat();
				stringFormat.LineAlignment = StringAlignment.Center;
				stringFormat.Alignment = StringAlignment.Center;

				// The caption is a resource string formatted with the selected width and height.
				g.DrawString(GetTablePropText(), Font, textBrush, r, stringFormat);

				initialGraphics.DrawImage(canvas, 0, 0);

				// release resources
				g.Dispose();
				outlinePen.Dispose();
				selectedBrush.Dispose();
				textBrush.Dispose();
				canvas.Dispose();
			}
		}

		/// <summary>
		/// An arrow key pointing in the flow direction grows the selection by one cell, and the
		/// opposite key shrinks it. Growing past the current display also grows the display, within
		/// the limits that CheckDisplaySizeIs enforces. Any arrow key switches to keyboard mode,
		/// and every key, handled or not, is still passed to the base.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			Size selectedSize = GridSize;
			Size displaySize = _displaySize;

			switch (keyData)
			{
				case Keys.Up:
				case Keys.Down:
					if ((keyData == Keys.Down && _drawTopToBottom || keyData == Keys.Up && !_drawTopToBottom))
					{
						// When the selection already fills the display height, both grow together.
						// Forcing the width to 1 turns a first press from 0 by 0 into 1 by 1.
						if (selectedSize.Height == displaySize.Height)
						{
							displaySize.Height++;
							selectedSize.Height++;
							if (selectedSize.Width == 0)
								selectedSize.Width = 1;

							UpdateDisplayAndSelectedSize(displaySize, selectedSize);
						}
						else
						{
							selectedSize.Height++;
							if (selectedSize.Width == 0)
								selectedSize.Width = 1;
							UpdateGridSize(selectedSize);
						}
					}
					else
					{
						// Shrinking to height 0 also clears the width, so the selection is either
						// 0 by 0 or positive in both dimensions.
						if (selectedSize.Height > 0)
						{
							selectedSize.Height--;
							if (selectedSize.Height == 0)
								selectedSize.Width = 0;
							UpdateGridSize(selectedSize);
						}
					}
					_selectingByKeyboard = true;
					break;
				case Keys.Left:
				case Keys.Right:
					if ((keyData == Keys.Right && _drawLeftToRight || keyData == Keys.Left && !_drawLeftToRight))
					{
						// Horizontal growth always goes through UpdateDisplayAndSelectedSize. With
						// display width 5, selection 5 and maximum 5, the candidate width 6 is
						// rejected, the display stays 5, and the selection of 6 is then refused
						// for exceeding it.
						if (selectedSize.Width == displaySize.Width)
						{
							displaySize.Width++;
						}
						selectedSize.Width++;
						if (selectedSize.Height == 0)
							selectedSize.Height = 1;

						UpdateDisplayAndSelectedSize(displaySize, selectedSize);
					}
					else
					{
						if (selectedSize.Width > 0)
						{
							selectedSize.Width--;
							if (selectedSize.Width == 0)
								selectedSize.Height = 0;
							UpdateGridSize(selectedSize);
						}
					}
					_selectingByKeyboard = true;
					break;
				case Keys.Enter:
					// Enter follows the same rule as a release over the caption strip: OK only
					// when both dimensions are non-zero.
					DialogResult dialogResult = GridSize.Height != 0 && GridSize.Width != 0 ? DialogResult.OK : DialogResult.Cancel;
					DialogResult = dialogResult;
					Close();
					break;
				case Keys.Escape:
					DialogResult = DialogResult.Cancel;
					Close();
					break;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Requested width and height are ignored, so the form's size always follows _displaySize
		/// and the cell metrics; only the position is honored.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int w, int h, BoundsSpecified bs)
		{
			base.SetBoundsCore(x, y, CalcWidth(), CalcHeight(), bs);
		}

		#endregion Protected Member Methods 

		#region Public Properties

		/// <summary>
		/// These setters only store values and neither resize nor repaint, so they are meant to be
		/// set before Show, as ShowDropDown does.
		/// </summary>
		public int CellSpacing
		{
			get { return _cellSpacing; }
			set
			{
				_cellSpacing = value;
			}
		}

		public int DisplayCellSize
		{
			get { return _displayCellSize; }
			set
			{
				_displayCellSize = value;
			}
		}

		public Size DisplaySize
		{
			get { return _displaySize; }
			set
			{
				_displaySize = value;
			}
		}

		/// <summary>
		/// Read-only; it changes only through UpdateGridSize and UpdateDisplayAndSelectedSize.
		/// </summary>
		public Size GridSize
		{
			get { return _gridSize; }
		}

		public Size MaxGridSize
		{
			get { return _maxGridSize; }
			set
			{
				_maxGridSize = value;
			}
		}

		public Color SelectedRectColor
		{
			get { return _selectedRectColor; }
			set
			{
				_selectedRectColor = value;
			}
		}
		public Color TextColor
		{
			get { return _textColor; }
			set
			{
				_textColor = value;
			}
		}

		public Color OutlineRectColor
		{
			get { return _outlineRectColor; }
			set
			{
				_outlineRectColor = value;
			}
		}
		#endregion Public Properties 

		#region Private Member Methods

		/// <summary>
		/// Counts how many cells fit between the popup's near edge and the far side of the working
		/// area, in each flow direction, on the monitor under the parent's bottom-left corner. With
		/// 500 px free horizontally and the defaults, (500 - 4) / 24 = 20 columns. It reads the
		/// form's screen position and flow flags, so it must run after CalcLocation, and a
		/// non-empty MaxGridSize caps the result.
		/// </summary>
		private void CalcMaxSize()
		{
			Screen screenParent = System.Windows.Forms.Screen.FromPoint(new Point(_parentRectangle.X, _parentRectangle.Bottom));
			Rectangle screenPos = this.RectangleToScreen(this.ClientRectangle);

			//calc width
			int dSpaceWidth = _drawLeftToRight ? Math.Abs(screenParent.WorkingArea.Right - screenPos.Left) : Math.Abs(screenPos.Left + screenPos.Width - screenParent.WorkingArea.X);

			// calc the maximum number of displayed cells allowed in the X direction
			_maxDisplaySize.Width = (dSpaceWidth - CellSpacing) / (DisplayCellSize + CellSpacing);

			//calc height
			int dSpaceHeight = _drawTopToBottom ? Math.Abs(screenParent.WorkingArea.Bottom - screenPos.Top) : Math.Abs(screenPos.Bottom - screenParent.WorkingArea.Y);

			// calculate the maximum number of displayed cells allowed in the Y direction
			_maxDisplaySize.Height = (dSpaceHeight - _textDisplayHeight) / (DisplayCellSize + CellSpacing);

			// limit the display to the maximum grid size
			if (!_maxGridSize.IsEmpty)
			{
				if (_maxDisplaySize.Width > _maxGridSize.Width)
					_maxDisplaySize.Width = MaxGridSize.Width;
				if (_maxDisplaySize.Height > _maxGridSize.Height)
					_maxDisplaySize.Height = MaxGridSize.Height;
			}
		}

		/// <summary>
		/// True only when each dimension lies between 1 and the current maximum.
		/// </summary>
		private bool CheckDisplaySizeIs(Size sizeToCheck)
		{
			return
				sizeToCheck.Width <= _maxDisplaySize.Width &&
				sizeToCheck.Height <= _maxDisplaySize.Height &&
				sizeToCheck.Height > 0 &&
				sizeToCheck.Width > 0;
		}

		/// <summary>
		/// Rows times pitch plus the trailing spacing and the caption. With 4 rows, the defaults
		/// and a caption of height T this is 24*4 + 4 + T = 100 + T.
		/// </summary>
		private int CalcHeight()
		{
			return (CellSpacing + DisplayCellSize) * _displaySize.Height + CellSpacing + _textDisplayHeight;
		}

		/// <summary>
		/// Places the popup under the parent, left-aligned and kept inside the monitor's left edge.
		/// If its right edge would pass the monitor's right edge, the horizontal flow reverses and
		/// the popup is right-aligned with the parent, or with the screen edge when the parent's
		/// right side lies on another monitor. If it does not fit below, the vertical flow reverses
		/// and the popup sits above the parent.
		/// </summary>
		private void CalcLocation()
		{
			Screen screenParent = Screen.FromPoint(new Point(_parentRectangle.X, _parentRectangle.Bottom));

			//Screen Dimensions 
			int screenLeft = screenParent.Bounds.Left;
			int screenTop = screenParent.Bounds.Top;
			int screenRight = screenParent.Bounds.Left + screenParent.Bounds.Width;
			int screenBottom = screenParent.Bounds.Top + screenParent.Bounds.Height;

			int width = CalcWidth();
			int height = CalcHeight();
			//calc width

			if (((_parentRectangle.X + width) <= screenRight))
			{
				if (_parentRectangle.X < screenLeft)
					_startLocation.X = screenLeft;
				else
					_startLocation.X = _parentRectangle.X;
			}
			else
			{
				_drawLeftToRight = false;
				//same monitor
				if (Screen.FromPoint(new Point(_parentRectangle.X + _parentRectangle.Width, 0)) == screenParent)
					_startLocation.X = _parentRectangle.Right - width;
				//drop outside parent monitor
				else
					_startLocation.X = screenRight - width;
			}

			// calculate the height
			if (_parentRectangle.Bottom + height <= screenBottom)
			{
				_startLocation.Y = _parentRectangle.Bottom;
			}
			else
			{
				_drawTopToBottom = false;
				_startLocation.Y = _parentRectangle.Y -height;
			}
			// Setting Location goes through SetBoundsCore, which also reapplies the computed size.
			Location = _startLocation;
		}

		/// <summary>
		/// With 5 columns and the defaults: 24*5 + 4 + 1 = 125, where the extra 1 is the border
		/// pixel.
		/// </summary>
		private int CalcWidth()
		{
			return (CellSpacing + DisplayCellSize) * _displaySize.Width + CellSpacing + 1;
		}

		private string GetTablePropText()
		{
			Point pos = System.Windows.Forms.Cursor.Position;
			pos = PointToClient(pos);
			return SR.GetString(
					   "Control_GridLayout_Title",
					   GridSize.Width, GridSize.Height);
		}

		/// <summary>
		/// Hit test on Y alone for the caption strip: below the grid's last spacing row when
		/// drawing top-to-bottom, otherwise within the top caption height.
		/// </summary>
		private bool OverCancelRect(int MousePosY)
		{
			if (_drawTopToBottom == true)
				return MousePosY >= ((CellSpacing + DisplayCellSize) * _displaySize.Height + CellSpacing + 1);
			else
				return MousePosY <= _textDisplayHeight; ;
		}

		/// <summary>
		/// The display is updated first so the selection is checked against the new display size,
		/// and a single Invalidate covers both changes. The selection is raised to at least 1 by 1
		/// here, unlike UpdateGridSize.
		/// </summary>
		private void UpdateDisplayAndSelectedSize(Size newDisplaySize, Size newGridSize)
		{
			// ensure the grid is at least 1 x 1
			newGridSize.Width = Math.Max(1, newGridSize.Width);
			newGridSize.Height = Math.Max(1, newGridSize.Height);

			bool updated = false;

			// verify the display size
			if (CheckDisplaySizeIs(newDisplaySize) == true)
			{
				updated = true;
				_displaySize = newDisplaySize;
				this.Size = new Size(CalcWidth(), CalcHeight());
				// With a reversed flow the form grows toward its origin, so the location is
				// recomputed to keep the far edge against the parent.
				if (_drawLeftToRight == false || _drawTopToBottom == false)
					CalcLocation();
			}

			if (newGridSize != this.GridSize && newGridSize.Width <= _displaySize.Width && newGridSize.Height <= _displaySize.Height)
			{
				updated = true;
				_gridSize = newGridSize;
				OnGridSizeChanged();
			}

			if (updated == true)
				Invalidate();
		}

		private void UpdateSizingInfo()
		{
			// The caption height must be known before CalcLocation, which uses CalcHeight, and
			// before CalcMaxSize, which subtracts it; CalcMaxSize in turn needs the location and
			// flow flags set by CalcLocation.
			_textDisplayHeight = (int)Font.GetHeight() + CellSpacing * 2;
			CalcLocation();
			CalcMaxSize();
		}

		// a local version that does not check the display space available
		private void UpdateGridSize(Size newGridSize)
		{
			// Accepts 0 by 0, which lets mouse leave and keyboard shrinking clear the selection.
			if (newGridSize != this.GridSize && newGridSize.Width <= _displaySize.Width && newGridSize.Height <= _displaySize.Height)
			{
				_gridSize = newGridSize;
				OnGridSizeChanged();
				Invalidate();
			}
		}

		#endregion Private Member Methods 
	} // end of class GridSizeDropDown


	/// <summary>
	/// Provides data for the GridSizeChanged, GridSizeSelectedOK events.</summary>
	[ToolboxItem(false)]
	internal class GridSizeEventArgs : EventArgs
	{
		private Size newGridSize;

		/// <summary>
		/// Carries the size by value, so handlers see the size as it was when the event was raised.
		/// </summary>
		public GridSizeEventArgs(Size newGridSize)
		{
			this.newGridSize = newGridSize;
		}

		public Size NewGridSize { get { return newGridSize; } }
	}

	/// <summary>
	/// Button control that has size selection control</summary>
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal class GridLayoutToolBtn : ToolStripButton, IOwnerDrawButton
	{
		/// <summary>
		/// The size shown on the button; the GridLayout setter keeps each dimension in 1..MAX_SIZE.
		/// </summary>
		private Size gridLayout = new Size(2, 2);
		/// <summary>
		/// Number of cells drawn in the button face, so only layouts up to 5 by 4 show fully there.
		/// </summary>
		private Size maxButtonGrid = new Size(5, 4);

		private int cellSpacing = 4;
		private int displayCellSize = 20;
		/// <summary>
		/// Initial cell count of the popup, together with the metrics and the 10 by 10 cap copied
		/// into it by ShowDropDown.
		/// </summary>
		private Size initialDisplaySize = new Size(5, 4);
		private Size maxGridSize = new Size(10, 10);
		private Color textColor = SystemColors.WindowText;
		private Color selectedRectColor = SystemColors.Highlight;
		private Color outlineRectColor = SystemColors.WindowText;
		/// <summary>
		/// Non-null only while a popup is open; ShowDropDown uses it to toggle between opening and
		/// disposing.
		/// </summary>
		private GridSizeDropDown GridSizeDropDown;

		private const int MAX_SIZE = 10;

		/// <summary>
		/// Clamping turns any zero, including the 0 by 0 set in ShowDropDown or a cleared popup
		/// selection, into 1, and turns anything over 10 into 10. The tooltip and the button's area
		/// on the parent are then refreshed.
		/// </summary>
		public Size GridLayout
		{
			get { return gridLayout; }
			set
			{
				gridLayout = value;
				gridLayout.Width = System.Math.Min(System.Math.Max(gridLayout.Width, 1), MAX_SIZE);
				gridLayout.Height = System.Math.Min(System.Math.Max(gridLayout.Height, 1), MAX_SIZE);
				updateTooltipText();
				if (Parent != null)
					Parent.Invalidate(Bounds);
			}
		}

		void IOwnerDrawButton.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			// The cell side is the smaller of width/5 and height/4, minus 1, and the block is
			// centered. For 24 by 22 bounds this gives min(4, 5) - 1 = 3, a 15 by 12 block, and
			// offsets of 4 and 5.
			int gridSize = System.Math.Min(bounds.Width / maxButtonGrid.Width, bounds.Height / maxButtonGrid.Height) - 1;
			int GridX = bounds.X + (bounds.Width - gridSize * maxButtonGrid.Width) / 2;
			int GridY = bounds.Y + (bounds.Height - gridSize * maxButtonGrid.Height) / 2;
			if (gridSize <= 0)
				return;

			using (Brush selectedBrush = new SolidBrush(selectedRectColor))
			using (Brush brush = new SolidBrush(OfficeColors.NormalStartColor))
			using (Pen pen = new Pen(outlineRectColor, 1))
			{
				for (int i = 0; i < maxButtonGrid.Width; i++)
				{
					for (int j = 0; j < maxButtonGrid.Height; j++)
					{
						Rectangle r = new Rectangle(i * gridSize, j * gridSize, gridSize, gridSize);
						r.Offset(GridX, GridY);
						g.FillRectangle(i < gridLayout.Width && j < gridLayout.Height ? selectedBrush : brush, r);
						g.DrawRectangle(pen, r);
					}
				}
			}

			// A disabled button is overlaid with a 50% hatch just inside its bounds.
			if (!enabled)
			{
				using (Brush brush = new HatchBrush(HatchStyle.Percent50, SystemColors.ControlLight, Color.Transparent))
					g.FillRectangle(brush, Rectangle.Inflate(bounds, -1, -1));
			}
		}

		/// <summary>
		/// A second call while a popup is open disposes it without raising any event from here.
		/// Opening requires Parent to be set, because the button's bounds are converted to screen
		/// coordinates through it.
		/// </summary>
		public void ShowDropDown()
		{
			if (this.GridSizeDropDown != null)
			{
				this.GridSizeDropDown.Dispose();
				this.GridSizeDropDown = null;
			}
			else
			{
				Rectangle rect = Parent.RectangleToScreen(Bounds);
				this.GridSizeDropDown = new GridSizeDropDown(rect);
				this.GridSizeDropDown.Closed += new EventHandler(gridSizeDropDown_Closed);
				this.GridSizeDropDown.GridSizeChanged += new GridSizeChangedEventHandler(gridSizeDropDown_GridSizeChanged);
				this.GridSizeDropDown.GridSizeSelectedOK += new GridSizeSelectedOKEventHandler(gridSizeDropDown_GridSizeSelectedOK);
				this.GridSizeDropDown.GridSizeSelectedCancel += new GridSizeSelectedCancelEventHandler(gridSizeDropDown_GridSizeSelectedCancel);
				// This clamps to 1 by 1 and raises no button event.
				this.GridLayout = new Size(0, 0);

				this.GridSizeDropDown.CellSpacing = cellSpacing;
				this.GridSizeDropDown.DisplayCellSize = displayCellSize;
				this.GridSizeDropDown.DisplaySize = initialDisplaySize;
				this.GridSizeDropDown.MaxGridSize = maxGridSize;
				this.GridSizeDropDown.SelectedRectColor = selectedRectColor;
				this.GridSizeDropDown.TextColor = textColor;
				this.GridSizeDropDown.OutlineRectColor = outlineRectColor;
				// Showing activates the form, whose OnActivated computes placement and limits from
				// the values copied above.
				this.GridSizeDropDown.Show();
			}
		}

		private void updateTooltipText()
		{
			ToolTipText = SR.GetString(
					   "Control_GridLayout_Tooltip",
					   gridLayout.Width, gridLayout.Height);
		}

		/// <summary>
		/// Copies the final size (clamped by GridLayout) and clears the field so the next
		/// ShowDropDown opens a fresh popup.
		/// </summary>
		void gridSizeDropDown_Closed(object sender, EventArgs e)
		{
			if (this.GridSizeDropDown != null)
			{
				GridLayout = this.GridSizeDropDown.GridSize;
				this.GridSizeDropDown = null;
			}
		}

		/// <summary>
		/// Mirrors each popup change onto the button before re-raising it to the button's own
		/// listeners.
		/// </summary>
		private void gridSizeDropDown_GridSizeChanged(object sender, GridSizeEventArgs e)
		{
			this.GridLayout = e.NewGridSize;
			this.OnGridSizeChanged(e);
		}

		private void gridSizeDropDown_GridSizeSelectedOK(object sender, GridSizeEventArgs e)
		{
			this.GridLayout = e.NewGridSize;
			this.OnGridSizeSelectedOK(e);
		}
		private void gridSizeDropDown_GridSizeSelectedCancel(object sender, EventArgs e)
		{
			this.OnGridSizeSelectedCancel(e);
		}
		#region Event
		public event GridSizeChangedEventHandler GridSizeChanged;
		public event GridSizeSelectedOKEventHandler GridSizeSelectedOK;
		public event GridSizeSelectedCancelEventHandler GridSizeSelectedCancel;

		protected virtual void OnGridSizeChanged(GridSizeEventArgs e)
		{
			if (GridSizeChanged != null)
				GridSizeChanged(this, e);
		}

		protected virtual void OnGridSizeSelectedOK(GridSizeEventArgs e)
		{
			if (GridSizeSelectedOK != null)
				GridSizeSelectedOK(this, e);
		}

		protected virtual void OnGridSizeSelectedCancel(EventArgs e)
		{
			if (GridSizeSelectedCancel != null)
				GridSizeSelectedCancel(this, e);
		}
		#endregion
	} // end of class GridLayoutToolBtn

	/// <summary>
	/// Button control that has style pattern drop down control</summary>
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal class PatternStyleToolBtn : ToolStripDropDown, IOwnerDrawButton, IDropDownListHandler
	{
		private Color backColor = Color.Transparent;
		private Color foreColor = Color.Black;
		private DropDownListBox control;
		private const int LINE_WEIGHT = 2;
		/// <summary>
		/// Hatch used for the button face; it starts at the enum's zero value and is set by Picked.
		/// </summary>
		public HatchStyle HatchStyle;

		/// <summary>
		/// The list box is hosted inside this drop-down and filled from UiUtil.GetEnumConstants for
		/// HatchStyle; its items are later read back as StringIntPair name/value pairs. Its item
		/// height is at least 5 px.
		/// </summary>
		public PatternStyleToolBtn()
		{
			control = new DropDownListBox(this);
			control.Size = new Size(10, 180);
			control.Visible = false;
			control.BorderStyle = BorderStyle.None;
			control.DrawMode = DrawMode.OwnerDrawFixed;
			control.ItemHeight = System.Math.Max(4, SystemInformation.MenuFont.Height) + 1;
			control.Items.Clear();
			control.Items.AddRange(UiUtil.GetEnumConstants(typeof(HatchStyle)));
			Items.Add(
			   new ToolStripControlHost(control)
			  {
				  AutoSize = false,
				  Size = new Size(130, 170)
			  });
		}
		#region Property
		/// <summary>
		/// Write-only colors that become the hatch foreground and background for both the button
		/// face and the list swatches.
		/// </summary>
		public Color BackColor
		{
			set
			{
				backColor = value;
			}
		}

		public Color ForeColor
		{
			set
			{
				foreColor = value;
			}
		}

		internal DropDownListBox Control
		{
			get { return control; }
		}
		#endregion

		#region IOwnerDrawButton
		void IOwnerDrawButton.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			// The rightmost 12 px are left out of the swatch, which is then inset 3 px on each
			// side; the disabled overlay uses the swatch area before the inset.
			bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width - 12, bounds.Height);
			bounds.Inflate(-3, -3);
			using (Brush brush = new HatchBrush(HatchStyle, foreColor, backColor))
			{
				g.FillRectangle(brush, bounds);
				g.DrawRectangle(SystemPens.ControlText, bounds);
			}

			if (!enabled)
				DrawHelper.DrawDisabled(g, Rectangle.Inflate(bounds, 3, 3));
		}
		#endregion

		#region IDropDownListHandler
		void IDropDownListHandler.DrawItem(Graphics g, Rectangle bounds, int index, bool selected)
		{
			if (control == null)
				return;
			// Index -1 is drawn as nothing. Otherwise the row gets a highlight or plain
			// background, a square swatch the height of the row inset by 1, and the name 2 px to
			// its right.
			if (index != -1)
			{
				using (Brush brush = new SolidBrush(selected ? SystemColors.Highlight : control.BackColor))
				{
					g.FillRectangle(brush, bounds.Left, bounds.Top, bounds.Width, bounds.Height);
				}

				StringIntPair pair = (StringIntPair)(control.Items[index]);

				using (Brush brush = new HatchBrush((HatchStyle)pair.Value, foreColor, backColor))
				{
					Rectangle r = bounds;
					r.Width = r.Height;
					r.Inflate(-1, -1);
					g.FillRectangle(brush, r);
				}

				g.DrawString(pair.Name, SystemInformation.MenuFont, SystemBrushes.ControlText,
					new Point(bounds.Left + bounds.Height + 2, bounds.Top));
			}
		}

		/// <summary>
		/// Maps the list's current selection to a hatch through hatchStyle.
		/// </summary>
		void IDropDownListHandler.Picked()
		{
			if (control != null)
				HatchStyle = hatchStyle(control.SelectedIndex);
		}
		#endregion
		private HatchStyle hatchStyle(int index)
		{
			// Default value
			if (control == null || index < 0 || index > control.Items.Count)
				return HatchStyle.Cross;
			return (HatchStyle)((StringIntPair)(control.Items[index])).Value;
		}
	} // end of PatternStyleToolBtn class
}
