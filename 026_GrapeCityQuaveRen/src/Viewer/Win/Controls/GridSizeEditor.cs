using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	/// <summary>
	/// A grid of cells that picks the multi-page layout: hovering lights the cells from the top-left
	/// one to the pointer, a click selects that many columns (Width) and rows (Height), and Escape
	/// or leaving without a click cancels.
	/// </summary>
	[ToolboxItem(false)]
	internal class GridSizeEditor : Control, IColorableControl
	{
		private int _cellSize = 20;
		private int _cellSpacing = 4;
		private Size _visibleRange = new Size(5, 4);
		private Size _minimumRange = Size.Empty;
		private Size _maximumRange = new Size(5, 4);
		private Size _selectedSize = Size.Empty;
		private Size _hoverSize = Size.Empty;
		private Color _cellColor = SystemColors.Window;
		private Color _highlightColor = SystemColors.Highlight;
		private Color _borderColor = SystemColors.ControlDark;

		public GridSizeEditor()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
			UpdateSize();
		}

		/// <summary>
		/// Occurs when a grid size is clicked.
		/// </summary>
		public event EventHandler<GridSizeEventArgs> GridSizeSelected;

		/// <summary>
		/// Occurs when the selection is given up (Escape).
		/// </summary>
		public event EventHandler<EventArgs> GridSizeSelectionCancelled;

		/// <summary>
		/// Gets or sets the side of one cell, in pixels.
		/// </summary>
		public int CellSize
		{
			get { return _cellSize; }
			set { _cellSize = Math.Max(1, value); UpdateSize(); }
		}

		/// <summary>
		/// Gets or sets the space around the cells, in pixels.
		/// </summary>
		public int CellSpacing
		{
			get { return _cellSpacing; }
			set { _cellSpacing = Math.Max(0, value); UpdateSize(); }
		}

		/// <summary>
		/// Gets or sets the columns (Width) and rows (Height) shown.
		/// </summary>
		public Size VisibleRange
		{
			get { return _visibleRange; }
			set { _visibleRange = Clamp(value, _minimumRange, _maximumRange); UpdateSize(); }
		}

		/// <summary>
		/// Gets or sets the fewest columns and rows the grid shows.
		/// </summary>
		public Size MinimumRange
		{
			get { return _minimumRange; }
			set { _minimumRange = value; VisibleRange = _visibleRange; }
		}

		/// <summary>
		/// Gets or sets the most columns and rows the grid shows.
		/// </summary>
		public Size MaximumRange
		{
			get { return _maximumRange; }
			set { _maximumRange = value; VisibleRange = _visibleRange; }
		}

		/// <summary>
		/// Gets or sets the selected columns (Width) and rows (Height); an empty size selects none.
		/// </summary>
		public Size SelectedSize
		{
			get { return _selectedSize; }
			set { _selectedSize = value; Invalidate(); }
		}

		public Action<IColorableControl> ReApplyColors { get; set; }

		public IEnumerable<ColorableElement> GetElements()
		{
			return new[]
			{
				new ColorableElement { ControlType = ControlType.Panel, ElementType = ElementType.Background, ApplyColor = color => { _cellColor = color; Invalidate(); } },
				new ColorableElement { ControlType = ControlType.Panel, ElementType = ElementType.Border, ApplyColor = color => { _borderColor = color; Invalidate(); } },
				new ColorableElement { ControlType = ControlType.ToolStripButtonSelected, ElementType = ElementType.Background, ApplyColor = color => { _highlightColor = color; Invalidate(); } },
			};
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			return new IColorableControl[0];
		}

		/// <summary>
		/// Gets the columns and rows lit for a point of the control; empty outside the cells.
		/// </summary>
		internal Size SizeAt(Point point)
		{
			var step = _cellSize + _cellSpacing;
			var column = (point.X - _cellSpacing) / step;
			var row = (point.Y - _cellSpacing) / step;
			if (point.X < _cellSpacing || point.Y < _cellSpacing || column >= _visibleRange.Width || row >= _visibleRange.Height)
				return Size.Empty;
			return new Size(column + 1, row + 1);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			SetHoverSize(SizeAt(e.Location));
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			SetHoverSize(Size.Empty);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			var size = SizeAt(e.Location);
			if (e.Button != MouseButtons.Left || size.IsEmpty)
				return;
			_selectedSize = size;
			Invalidate();
			GridSizeSelected?.Invoke(this, new GridSizeEventArgs(size));
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Escape)
			{
				SetHoverSize(Size.Empty);
				GridSizeSelectionCancelled?.Invoke(this, EventArgs.Empty);
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var lit = _hoverSize.IsEmpty ? _selectedSize : _hoverSize;
			using (var cellBrush = new SolidBrush(_cellColor))
			using (var highlightBrush = new SolidBrush(_highlightColor))
			using (var borderPen = new Pen(_borderColor))
			{
				for (var row = 0; row < _visibleRange.Height; row++)
				{
					for (var column = 0; column < _visibleRange.Width; column++)
					{
						var cell = new Rectangle(
							_cellSpacing + column * (_cellSize + _cellSpacing),
							_cellSpacing + row * (_cellSize + _cellSpacing),
							_cellSize, _cellSize);
						e.Graphics.FillRectangle(column < lit.Width && row < lit.Height ? highlightBrush : cellBrush, cell);
						e.Graphics.DrawRectangle(borderPen, cell);
					}
				}
			}
		}

		private void SetHoverSize(Size size)
		{
			if (size == _hoverSize)
				return;
			_hoverSize = size;
			Invalidate();
		}

		private void UpdateSize()
		{
			var step = _cellSize + _cellSpacing;
			Size = new Size(_cellSpacing + _visibleRange.Width * step + 1, _cellSpacing + _visibleRange.Height * step + 1);
			Invalidate();
		}

		private static Size Clamp(Size value, Size minimum, Size maximum)
		{
			return new Size(
				Math.Max(minimum.Width, Math.Min(maximum.Width, value.Width)),
				Math.Max(minimum.Height, Math.Min(maximum.Height, value.Height)));
		}
	}
}
