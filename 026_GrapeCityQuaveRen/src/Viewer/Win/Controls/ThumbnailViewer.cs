/*
 * Lays out page thumbnails in a scrollable grid, paints only the rows in view, and lets the mouse
 * and keyboard pick a page. Images are fetched lazily through PageGetter by page index at paint
 * time. PageCount, ThumbSize and the font height feed RecalcLayout, which sets the column count,
 * the row count and AutoScrollMinSize, and may scroll the selection into view. GetImageRect,
 * IndexFromPoint and OnPaint share one row pitch (thumb height + font height + VerticalGap) and
 * one column pitch (thumb width + HorizontalGap), so they must change together. Every selection
 * change goes through SelectedIndex, which scrolls, repaints and raises SelectedPageChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	[System.ComponentModel.ToolboxItem(false)]
  internal class ThumbnailViewer : ScrollableControl, IColorableControl
	{
		/// <summary>
		/// These colours are read on each paint and are written by the setters that GetElements
		/// hands out. As plain auto-properties they do not invalidate the control, so new colours
		/// appear on the next repaint.
		/// </summary>
		public override Color BackColor { get; set; } = Color.White;
		public Color SelectedBackColor { get; set; } = SystemColors.Highlight;
		public Color BorderColor { get; set; } = Color.Black;
		public Color TextColor { get; set; } = SystemColors.ControlText;
		public Color SelectedTextColor { get; set; } = SystemColors.HighlightText;

		public ThumbnailViewer()
		{
			InitializeComponent();

			// Painting is done only in WM_PAINT into a buffer. Any resize repaints everything,
			// because CalculateLeftOffset recentres the whole grid when the width changes.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);

			// This is the height of the page-number strip under each thumbnail; it is part of the
			// row pitch and is refreshed in OnFontChanged.
			_fontHeight = Font.Height;
		}

		/// <summary>
		/// Exposes five colour slots: background, border and text for normal thumbnails, and
		/// background and text for the selected one.
		/// </summary>
		public System.Collections.Generic.IEnumerable<ColorableElement> GetElements()
		{
			return new[]
			{
				new ColorableElement
				{
					ControlType = ControlType.PageThumbnail,
					ElementType = ElementType.Background,
					ApplyColor = color => { BackColor = color; }
				},
				new ColorableElement
				{
					ControlType = ControlType.PageThumbnail,
					ElementType = ElementType.Border,
					ApplyColor = color => { BorderColor = color; }
				},
				new ColorableElement
				{
					ControlType = ControlType.PageThumbnail,
					ElementType = ElementType.Text,
					ApplyColor = color => { TextColor = color; }
				},
				new ColorableElement
				{
					ControlType = ControlType.PageThumbnailSelected,
					ElementType = ElementType.Background,
					ApplyColor = color => { SelectedBackColor = color; }
				},
				new ColorableElement
				{
					ControlType = ControlType.PageThumbnailSelected,
					ElementType = ElementType.Text,
					ApplyColor = color => { SelectedTextColor = color; }
				}
			};
		}

		public System.Collections.Generic.IEnumerable<IColorableControl> GetChildControls()
		{
			return System.Linq.Enumerable.Empty<IColorableControl>();
		}

		public Action<IColorableControl> ReApplyColors { get; set; }

		/// <summary>
		/// Called for each visible page on every paint; a null image skips that page entirely,
		/// including its number.
		/// </summary>
		public Func<int, Image> PageGetter { get; set; }

		public int PageCount
		{
			get
			{
				return _pageCount;
			}
			set
			{
				// Negative counts throw, and an unchanged count returns before any relayout.
				if (value < 0)
				{
					throw new ArgumentException();
				}
				if (_pageCount == value)
				{
					return;
				}
				_pageCount = value;
				// SuppressScroll recomputes the grid but leaves the scroll position alone.
				RecalcLayout(Mode.SuppressScroll);
			}
		}

		[System.ComponentModel.DefaultValue("32; 48")]
		public System.Drawing.Size ThumbSize
		{
			get { return _thumbSize; }
			set
			{
				if (_thumbSize != value)
				{
					// Each side must be at least MinThumbSize (16), so 15x48 throws while 16x16 is
					// accepted.
					if (value.Width < MinThumbSize || value.Height < MinThumbSize)
					{
						throw new ArgumentException(Properties.Resources.ThumbnailsPane_SizeIsTooSmall,
							nameof(value));
					}
					_thumbSize = value;
					RecalcLayout(Mode.None);
					// RecalcLayout invalidates only when the column or row count changes, so a
					// size change that keeps the counts still needs this repaint.
					Invalidate();
				}
			}
		}

		public int SelectedIndex
		{
			get
			{
				return _selectedIndex;
			}
			set
			{
				if (value < -1 && value >= _pageCount)
				{
					throw new ArgumentOutOfRangeException(nameof(value), value, string.Empty);
				}
				if (_selectedIndex != value)
				{
					// The order is store, scroll, repaint, notify. Handlers run with the new index
					// already in place; -1 clears the selection and causes no scroll.
					_selectedIndex = value;
					ScrollIntoView(value);
					Invalidate();
					OnSelectionChanged(value);
				}
			}
		}

		protected virtual void OnSelectionChanged(int selectionIndex)
		{
			if (SelectedPageChanged != null)
			{
				SelectedPageChanged(this, new SelectedPageChangeEventArgs(selectionIndex));
			}
		}

		public event EventHandler<SelectedPageChangeEventArgs> SelectedPageChanged;

		protected virtual Image GetPage(int pageIndex)
		{
			if (PageGetter == null)
			{
				return null;
			}
			return PageGetter(pageIndex);
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			base.OnPaint(pe);

			// Rows are found by integer division of the scroll offset by the row pitch. Example:
			// thumb height 48, font height 13, gap 8 gives a pitch of 69. With
			// AutoScrollPosition.Y = -200 and a height of 300, the first row is (200-12)/69 = 2
			// and the last is (488)/69 = 7.
			var firstRowVisible = (-AutoScrollPosition.Y - MarginY) / (_thumbSize.Height + _fontHeight + VerticalGap);
			var lastRowVisible = (-AutoScrollPosition.Y - MarginY + Bounds.Height) /
				(_thumbSize.Height + _fontHeight + VerticalGap);

			firstRowVisible = Math.Max(0, firstRowVisible);
			lastRowVisible = Math.Max(0, lastRowVisible);

			// With 4 columns and 30 pages, rows 2..7 paint pages 8 up to min(32, 30) = 30.
			var lastPageVisible = Math.Min((lastRowVisible + 1) * _colCount, _pageCount);

			// With no pages, only the centred message is drawn, since lastPageVisible is 0 and the
			// loop below does not run.
			if (_pageCount == 0)
			{
				var sf = new StringFormat(StringFormatFlags.NoWrap)
				{
					Alignment = StringAlignment.Center,
					LineAlignment = StringAlignment.Center
				};

				pe.Graphics.DrawString(Properties.Resources.ThumbnailsPane_NoPages, Font,
					new SolidBrush(TextColor), ClientRectangle, sf);
			}

			for (var pageIndex = firstRowVisible * _colCount; pageIndex < lastPageVisible; ++pageIndex)
			{
				var imageRect = GetImageRect(pageIndex);
				// GetImageRect works in content coordinates. Adding the non-positive
				// AutoScrollPosition converts the rectangle to client coordinates.
				imageRect.Offset(AutoScrollPosition.X, AutoScrollPosition.Y);

				if (_selectedIndex == pageIndex)
				{
					// The highlight is filled before the image so that the image covers it. It is
					// sized from the thumbnail slot, not from the image.
					var selectionRect = GetSelectionRect(imageRect);
					pe.Graphics.FillRectangle(new SolidBrush(SelectedBackColor), selectionRect);
				}

				var image = GetPage(pageIndex);
				if (image != null)
				{
					// The image is drawn at its own size, not scaled, and centred only on the axes
					// where it is smaller than the slot. A 20x40 image in a 32x48 slot moves by 6
					// and 4.
					var thumbRect = new Rectangle(imageRect.X, imageRect.Y, image.Width, image.Height);

					if (thumbRect.Width < imageRect.Width)
					{
						thumbRect.X += (imageRect.Width - thumbRect.Width) / 2;
					}

					if (thumbRect.Height < imageRect.Height)
					{
						thumbRect.Y += (imageRect.Height - thumbRect.Height) / 2;
					}

					// From here the rectangle follows the actual image, so the number strip sits
					// directly under it.
					imageRect = thumbRect;

					using (var backBrush = new SolidBrush(BackColor))
					{
						pe.Graphics.FillRectangle(backBrush, thumbRect);
					}
					pe.Graphics.DrawImage(image, imageRect.Location);

					// Paint border.
					using (var borderPen = new Pen(BorderColor))
					{
						// Width and height are reduced by one so that the outline stays inside the
						// image bounds.
						pe.Graphics.DrawRectangle(borderPen, thumbRect.X, thumbRect.Y, thumbRect.Width - 1, thumbRect.Height - 1);
					}

					// Paint number.
					var textRect = new Rectangle(imageRect.X, imageRect.Bottom, imageRect.Width, _fontHeight);
					var sf = new StringFormat(StringFormatFlags.NoWrap)
					{
						Alignment = StringAlignment.Center,
						LineAlignment = StringAlignment.Center
					};
					pe.Graphics.DrawString(
						(pageIndex + 1).ToString(),
						Font,
						_selectedIndex == pageIndex
							? new SolidBrush(SelectedTextColor)
							: new SolidBrush(TextColor),
						textRect,
						sf);
				}
			}
		}

		protected override void OnResize(EventArgs e)
		{
			RecalcLayout(Mode.None);
			base.OnResize(e);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			// Layout depends only on the height, so a font change that keeps it skips the
			// relayout.
			if (_fontHeight != Font.Height)
			{
				_fontHeight = Font.Height;
				RecalcLayout(Mode.None);
				Invalidate();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// IndexFromPoint returns -1 outside the grid or past the last page; then the selection
			// stays as it was, but the control still takes focus for the keys.
			var index = IndexFromPoint(e.X, e.Y);
			if (index >= 0)
			{
				SelectedIndex = index;
			}

			Focus();
		}

		/// <summary>
		/// Scrolls the control up and down by one full page.
		/// </summary>
		/// <param name="up">True for up, false for down.</param>
		internal void ScrollUpDown(bool up)
		{
			if (_disposed)
			{
				return;
			}

			// y is the positive scroll offset, and it moves by one client height. Moving down is
			// capped at AutoScrollMinSize.Height - pageHeight: with a content height of 1000, a
			// client height of 300 and y = 600, the result is min(700, 900) = 700.
			var y = -AutoScrollPosition.Y;
			var pageHeight = ClientRectangle.Height;
			if (up)
			{
				y -= pageHeight;
				if (y < 0)
				{
					y = 0;
				}
			}
			else
			{
				y = Math.Min(AutoScrollMinSize.Height - pageHeight, y + pageHeight);
			}
			SetAutoScrollPosition(new Point(AutoScrollPosition.X, y));
		}

		private void SetAutoScrollPosition(Point autoScrollPosition)
		{
			Viewer.SafeWin32Call(() =>
			{
				AutoScrollPosition = autoScrollPosition;
			});
		}

		private void SetAutoScrollMinSize(Size autoScrollMinSize)
		{
			Viewer.SafeWin32Call(() =>
			{
				AutoScrollMinSize = autoScrollMinSize;
			});
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			var index = SelectedIndex;
			// Every handled key returns true so that the key is consumed. Down moves one row and
			// is clamped to the last page: with 5 columns and 12 pages, index 9 becomes 14 and
			// then 11.
			switch (keyData)
			{
				case Keys.PageDown:
					ScrollUpDown(false);
					return true;

				case Keys.PageUp:
					ScrollUpDown(true);
					return true;

				case Keys.Down:
					index += _colCount;
					if (index >= _pageCount)
					{
						index = _pageCount - 1;
					}

					SelectedIndex = index;
					return true;

				case Keys.Up:
					// Moving up from the first row lands on page 0.
					index -= _colCount;
					if (index < 0)
					{
						index = Math.Min(0, _pageCount - 1);
					}

					SelectedIndex = index;
					return true;

				case Keys.Right:
					if (index < _pageCount - 1)
					{
						SelectedIndex = index + 1;
					}
					return true;

				case Keys.Left:
					if (index > 0)
					{
						SelectedIndex = index - 1;
					}
					return true;

				case Keys.End:
					if (_pageCount > 0)
					{
						SelectedIndex = _pageCount - 1;
					}
					return true;

				case Keys.Home:
					// Home selects index 0 when there are pages.
					if (_pageCount > 0)
					{
						SelectedIndex = 0;
					}
					return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// If page with index is in view, do nothing, otherwise scroll to make the this page visible.
		/// </summary>
		private void ScrollIntoView(int itemIndex)
		{
			if (itemIndex < 0 || itemIndex >= _pageCount)
			{
				return;
			}

			if ((itemIndex >= 0) && (itemIndex < _pageCount))
			{
				var itemRect = GetImageRect(itemIndex);
				itemRect = GetSelectionRect(itemRect);
				ScrollIntoView(itemRect);
			}
		}

		private int _fontHeight;

		private void ScrollIntoView(Rectangle rect)
		{
			if (_disposed)
			{
				return;
			}

			var clientRect = ClientRectangle;
			// clientRect is moved into content coordinates so that it can be compared with
			// GetImageRect output. A rectangle below the view is aligned to its bottom edge, one
			// above is aligned to its top, and a visible one causes no scroll. X is always reset
			// to 0.
			clientRect.Offset(-AutoScrollPosition.X, -AutoScrollPosition.Y);

			int topOfItemScroll;
			if (clientRect.Bottom < rect.Bottom)
			{
				topOfItemScroll = rect.Bottom - clientRect.Height;
			}
			else if (clientRect.Top > rect.Top)
			{
				topOfItemScroll = rect.Top;
			}
			else
			{
				return;
			}

			SetAutoScrollPosition(new Point(0, topOfItemScroll));
		}

		private Rectangle GetSelectionRect(Rectangle imageRect)
		{
			// Grows the slot by 2 px on every side, then extends it down by the font height so
			// that it also covers the number strip.
			var rect = Rectangle.Inflate(imageRect, SelectionFrameWeight, SelectionFrameWeight);
			rect.Height += _fontHeight;
			return rect;
		}

		private Rectangle GetImageRect(int pageIndex)
		{
			if (pageIndex < 0 || pageIndex >= _pageCount)
			{
				return Rectangle.Empty;
			}

			// Pages are laid out row by row: with 3 columns, page 7 is at row 2, column 1.
			var row = pageIndex / _colCount;
			var col = pageIndex % _colCount;

			return new Rectangle(CalculateLeftOffset() + col * (_thumbSize.Width + HorizontalGap),
				row * (_thumbSize.Height + _fontHeight + VerticalGap) + MarginY,
				_thumbSize.Width, _thumbSize.Height);
		}

		public const int MinThumbSize = 16;

		private const int MinMarginX = 16;
		private const int MarginY = 12;

		// In pixels.
		private const int HorizontalGap = 12;
		private const int VerticalGap = 8;

		private const int SelectionFrameWeight = 2;

		private int CalculateLeftOffset()
		{
			// Centres the grid horizontally. For a width of 200, 3 columns and thumb width 32:
			// (200 - 132 + 12) / 2 = 40, and never less than MinMarginX.
			var marginX = (ClientSize.Width - (_colCount * (_thumbSize.Width + HorizontalGap)) + HorizontalGap) / 2;

			return Math.Max(MinMarginX, marginX);
		}

		private void RecalcLayout(Mode mode)
		{
			if (_disposed)
			{
				return;
			}

			// At least one link.

			var linksPerRow = (int)Math.Floor((ClientSize.Width - (MinMarginX * 2) + HorizontalGap) / (double)(_thumbSize.Width + HorizontalGap));
			linksPerRow = Math.Max(linksPerRow, 1);

			// Ceiling division: 10 pages in 4 columns give 3 rows, and 0 pages give 0 rows.
			var rows = (_pageCount + linksPerRow - 1) / linksPerRow;

			// Calculate auto scroll min size.

			var needsUpdate = false;
			if (linksPerRow * rows == 0)
			{
				// With no rows, the scroll range is cleared and no scroll into view follows.
				SetAutoScrollMinSize(Size.Empty);
			}
			else
			{
				// The content size is both margins plus every pitch minus the trailing gap, so the
				// scroll range ends exactly one margin past the last row.
				var width = (MinMarginX * 2) + (linksPerRow * (_thumbSize.Width + HorizontalGap)) - HorizontalGap;
				var height = (MarginY * 2) + (rows * (_thumbSize.Height + _fontHeight + VerticalGap)) - VerticalGap;
				var newSize = new Size(width, height);

				if (AutoScrollMinSize != newSize)
				{
					SetAutoScrollMinSize(newSize);
					needsUpdate = true;
				}
			}

			// Invalidate all if another number of In a row.

			if (_colCount != linksPerRow || _rowCount != rows)
			{
				if (_colCount != linksPerRow)
				{
					needsUpdate = true;
				}

				_colCount = linksPerRow;
				_rowCount = rows;
				Invalidate();
			}

			if (needsUpdate && mode != Mode.SuppressScroll)
			{
				ScrollIntoView(SelectedIndex);
			}
		}

		private int IndexFromPoint(int x, int y)
		{
			if (_disposed)
			{
				return -1;
			}

			// y is moved into content coordinates, then floored. Clicks in a gap count toward the
			// page to their left or above.
			var row = (float)(y - AutoScrollPosition.Y - MarginY) / (_thumbSize.Height + _fontHeight + VerticalGap);
			var col = (float)(x - CalculateLeftOffset()) / (_thumbSize.Width + HorizontalGap);

			var index = -1;

			if (row >= 0 && col >= 0 && col < _colCount)
			{
				index = (int)Math.Floor(row) * _colCount + (int)Math.Floor(col);

				if (index >= _pageCount)
				{
					index = -1;
				}
			}

			return index;
		}

		/// <summary>
		/// -1 means no page is selected.
		/// </summary>
		private int _selectedIndex = -1;
		private Size _thumbSize = new Size(32, 48);
		private int _colCount;
		private int _rowCount;
		private int _pageCount;

		private enum Mode
		{
			None,
			SuppressScroll
		}

    public class SelectedPageChangeEventArgs : EventArgs
    {
      public SelectedPageChangeEventArgs(int pageIndex)
      {
        PageIndex = pageIndex;
      }

      public int PageIndex { get; private set; }
    }

		/// <summary>
		/// Set first in Dispose so that later layout, scroll and hit-test calls return early, and a
		/// repeated Dispose does nothing.
		/// </summary>
		private bool _disposed;

		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}
			_disposed = true;
			if (!IsHandleCreated)
			{
				return;
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
