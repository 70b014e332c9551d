/*
 * Implements a worksheet list box form control that keeps a sorted array of 0-based selected item
 * indexes alongside a top index for scrolling. It paints the visible rows with selection
 * highlighting and a vertical scrollbar, maps clicks to items, and reads and writes its selection
 * as VML and control-property XML. The overridden Value is the top (first visible) index and is
 * kept in step with the vertical scrollbar, while base.Value holds the 1-based single selection,
 * with 0 meaning none. Item insertions and removals shift both the selection array and base.Value
 * so they keep naming the same items. Painting, hit testing and item rectangles all get row height
 * and visible row count from GetItemHeight.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Native;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.ComponentModel;
using System.Text;
using System.Xml;

namespace GrapeCity.Spreadsheet.FormControls
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class ListBox : ListControl, IListBox, IListControl, IControlFormat
	{
		/// <summary>
		/// Hit-test code that HitTest returns together with the index of the item under the point.
		/// </summary>
		public const int HT_ITEM = 196609;

		/// <summary>
		/// Used as the upper bound of the scrollbar's defined width in
		/// UpdatedVerticalScrollbarInfo, through Math.Min with the control width minus 2.
		/// </summary>
		private const int MIN_VSCROLLBAR_WIDTH = 13;

		/// <summary>
		/// 0-based indexes of the selected items, kept ascending because GetSelected, SetSelected,
		/// RemoveItem and PaintCore binary-search it. Code here reads _size and _innerArray
		/// directly, so only the first _size slots count; the single-selection paths replace it
		/// with one entry.
		/// </summary>
		internal DynamicArray<int> _selectedIndexes;

		/// <summary>
		/// Index of the first visible row; returned by Value and written by the Value setter, the
		/// scrollbar change handler and VML import.
		/// </summary>
		private int _topIndex;

		/// <summary>
		/// PaintCore sets this font's Color for each row, so after painting it holds the colour of
		/// the last row drawn.
		/// </summary>
		private Font _font;

		/// <summary>
		/// Writes go through SetMultiSelect.
		/// </summary>
		private SelectionMode _multiSelect;

		public ListBox()
		{
			this._selectedIndexes = new DynamicArray<int>(0);
			this.Value = 0;

			_font = new Font("Tahoma", 8, FontStyle.Regular, Color.FromArgb(0, 0, 0), Font.FontUnderline_NotSet, Font.VerticalTextAlignment_NotSet, ThemeFont.None);
		}

		internal override FormControl FormControlType => FormControl.ListBox;

		internal override SelectionMode MultiSelect
		{
			get => this._multiSelect;
			set => SetMultiSelect(value);
		}

		SelectionMode IListBox.MultiSelect
		{
			get => this._multiSelect;
			set => SetMultiSelect(value);
		}

		/// <summary>
		/// Only an actual mode change clears the selection and notifies the UI; assigning the
		/// current mode does nothing.
		/// </summary>
		private void SetMultiSelect(SelectionMode value)
		{
			if (this._multiSelect != value)
			{
				this._multiSelect = value;
				_selectedIndexes.Clear();

				NotifyUI();
			}
		}

		protected internal override bool IsSupportedText() => false;

		/// <summary>
		/// Always reports a vertical scrollbar, whatever the rectangle or zoom.
		/// </summary>
		internal override bool ShouldVisibleVerticalScrollbar(ref Rectangle rect, double zoomFactor = 1) => true;

		/// <summary>
		/// Brings the selection back in range after the item list changes. In single mode with
		/// items, a selection past the end moves to the last item; otherwise entries at or beyond
		/// the count are dropped and base.Value is reset to 0. Example: count 3 and selection {1,
		/// 4, 5} leaves {1}.
		/// </summary>
		internal override void UpdateSelectedIndexs()
		{
			int count = this.Items.Count;

			if (count > 0 && MultiSelect == SelectionMode.None)
			{
				if (this.ListIndex >= count)
				{
					this.SelectItem(count - 1, SelectionMode.None);
				}
			}
			else
			{
				int selectedCount = this._selectedIndexes._size;
				int[] innerArray = this._selectedIndexes._innerArray;

				// Walks backwards so RemoveAt never shifts entries still waiting to be checked.
				for (int i = selectedCount - 1; i >= 0; i--)
				{
					int selectedIndex = innerArray[i];

					if (selectedIndex >= count)
					{
						_selectedIndexes.RemoveAt(i);
					}
				}

				base.Value = 0;
			}
		}

		private protected override int ResolveIndex()
		{
			return WorksheetDrawing.GetControlIndex<IListBox>(this);
		}

		/// <summary>
		/// Binary search relies on the ascending order of the selection; an empty selection answers
		/// false without searching.
		/// </summary>
		bool IListBox.GetSelected(int index)
		{
			int size = this._selectedIndexes._size;

			if (size == 0)
			{
				return false;
			}

			return Array.BinarySearch(this._selectedIndexes._innerArray, 0, size, index) >= 0;
		}

		/// <summary>
		/// Adds or removes one index while keeping the array sorted. Out-of-range indexes are
		/// ignored, and asking for the state the item already has changes nothing and sends no
		/// notification.
		/// </summary>
		void IListBox.SetSelected(int index, bool selected)
		{
			int count = Items.Count;

			if (index < 0 || index >= count)
			{
				return;
			}

			int size = this._selectedIndexes._size;

			int iFind;

			if (size > 0)
			{
				iFind = Array.BinarySearch(this._selectedIndexes._innerArray, 0, size, index);
			}
			else
			{
				// -1 complements to 0, so an item picked while nothing is selected goes to the
				// front.
				iFind = -1;
			}

			if (iFind >= 0)
			{
				// de-select

				if (!selected)
				{
					this._selectedIndexes.RemoveAt(iFind);

					// In single mode an emptied selection also zeroes the 1-based base.Value.
					if (MultiSelect == SelectionMode.None && this._selectedIndexes._size == 0)
					{
						base.Value = 0;
					}

					NotifyUI();
				}
			}
			else
			{
				// select

				if (selected)
				{
					// An empty selection gets a fresh one-slot array before the item is added.
					if (this._selectedIndexes._size == 0)
					{
						this._selectedIndexes = new DynamicArray<int>(1);
					}

					if (MultiSelect != SelectionMode.None)
					{
						// ~iFind is the insertion point from the failed search; for selection {1,
						// 5} and index 3 the search yields ~1, so 3 lands at position 1, giving
						// {1, 3, 5}.
						this._selectedIndexes.Insert(~iFind, index);
					}
					else
					{
						// Single mode replaces any previous entry and mirrors the choice into
						// base.Value as a 1-based number.
						this._selectedIndexes.ClearIfNeeded();
						this._selectedIndexes.Add(index);
					}

					if (MultiSelect == SelectionMode.None)
					{
						base.Value = index + 1;
					}

					NotifyUI();
				}
			}
		}

		/// <summary>
		/// A negative index appends. Only publicAPI calls shift the selection: base.Value and each
		/// selected index at or after the insertion point move up by one so they still name the
		/// same items. Example: selection {2, 5} with an insert at 3 becomes {2, 6}; the order
		/// stays ascending because the shift is monotone.
		/// </summary>
		internal override void AddItem(string text, int index, bool publicAPI)
		{
			if (index < 0)
			{
				index = base.ItemCount;
			}

			base.AddItem(text, index, false);

			if (publicAPI)
			{
				int selectedIndex = base.Value - 1;

				if (index <= selectedIndex)
				{
					base.Value++;
				}

				int selectedCount = this._selectedIndexes._size;

				if (selectedCount > 0)
				{
					for (int i = 0; i < selectedCount; i++)
					{
						if (this._selectedIndexes._innerArray[i] >= index)
						{
							this._selectedIndexes._innerArray[i]++;
						}
					}
				}

				NotifyUI();
			}
		}

		/// <summary>
		/// Selected items inside the removed block are dropped and selected indexes after it move
		/// down by count. Example: removing index 1 with count 2 from {0, 2, 5} drops 2 and turns 5
		/// into 3, giving {0, 3}. Nothing here runs when nothing was selected.
		/// </summary>
		internal override void RemoveItem(int index, int count)
		{
			base.RemoveItem(index, count);

			int selectedCount = this._selectedIndexes._size;

			if (selectedCount > 0)
			{
				// check and process removed selected index

				int lastIndex2 = index + count - 1;

				// Each removed position from index to index + count - 1 is checked in turn; in
				// single mode dropping the selected item also resets base.Value to 0.
				for (int i = 0; i < count; i++)
				{
					int iFind;

					if (selectedCount > 0)
					{
						// Each removed index is looked up separately; removing an entry keeps the
						// array sorted, and selectedCount is updated after each removal.
						iFind = Array.BinarySearch(this._selectedIndexes._innerArray, 0, selectedCount, index + i);
					}
					else
					{
						iFind = -1;
					}

					if (iFind >= 0)
					{
						this._selectedIndexes.RemoveAt(iFind);
						selectedCount = this._selectedIndexes._size;

						if (MultiSelect == SelectionMode.None)
						{
							base.Value = 0;
						}
					}
				}

				// check and process changed selected index.

				selectedCount = this._selectedIndexes._size;

				// base.Value is 1-based, so this is the 0-based single selection; it moves down
				// only when the whole removed block lies before it.
				int selectedEndIndex = base.Value - 1;

				if (lastIndex2 < selectedEndIndex && MultiSelect == SelectionMode.None)
				{
					base.Value -= count;
				}

				// Entries inside the block are already gone, so each remaining entry above
				// lastIndex2 lies after the block and shifts by count.
				for (int i = 0; i < selectedCount; i++)
				{
					if (this._selectedIndexes._innerArray[i] > lastIndex2)
					{
						this._selectedIndexes._innerArray[i] -= count;
					}
				}
			}
		}

		/// <summary>
		/// Recomputes the anchored rectangle and caps the scrollbar width at 17, or at the width
		/// minus 2 for narrower controls; a 10-wide control gets an 8-wide scrollbar.
		/// </summary>
		internal override void OnLayoutChanged(bool applyDisplayFormulas, bool changeByRowColumn = false)
		{
			Rectangle rect = WorksheetDrawing.GetRectangleFromAnchorPoints(null, _parent, applyDisplayFormulas);
			var verticalScrollbar = this.GetVerticalScrollBar(ref rect);

			if (verticalScrollbar != null)
			{
				verticalScrollbar.DefinedWidth = Math.Min(17, rect.Width - 2);
			}
		}

		/// <summary>
		/// Items, selection and the 1-based base.Value are cleared together so no selection is left
		/// naming removed items.
		/// </summary>
		internal override void RemoveAllItems()
		{
			base.RemoveAllItems();
			this._selectedIndexes.Clear();
			base.Value = 0;
		}

		protected internal override bool IsAssignedAction() => true;

		/// <summary>
		/// Writes the mode in its lowercase form and, only when something is selected, the 1-based
		/// list from GetSelectionKeys.
		/// </summary>
		internal override void ExportCtrlProp(XmlWriter writer, ExportContext context)
		{
			base.ExportCtrlProp(writer, context);

			writer.WriteAttributeString("seltype", this.GetStringSelectionMode(true));

			int selectedCount = this._selectedIndexes._size;

			if (selectedCount > 0)
			{
				writer.WriteAttributeString("multiSel", this.GetSelectionKeys(selectedCount));
			}
		}

		/// <summary>
		/// 0-based indexes in ascending order.
		/// </summary>
		int[] IListBox.SelectedItems => _selectedIndexes.ToArray();

		/// <summary>
		/// Draws the frame, the visible rows from the top index with highlighting, then the
		/// vertical scrollbar, all clipped to the control bounds; rect2, one unit inside the frame,
		/// is where rows are laid out.
		/// </summary>
		protected internal override void PaintCore(Workbook workbook, IDrawingContext drawingContext, Rectangle rect)
		{
			double zoomFactor = Utils.ZoomScaleIncludeDpi(drawingContext);
			var bounds = new Rectangle(rect.X, rect.Y, rect.Right - 0.5, rect.Bottom - 0.5);

			var rect2 = new Rectangle(bounds.X + 1, bounds.Y + 1, bounds.Right, bounds.Bottom);

			// 3D effect
			if (Display3DShading)
			{
				// Sunken look: dark lines along the left and top edges, then lighter lines one
				// unit further in.
				int x = (int)bounds.X;
				int y = (int)bounds.Y;
				int right = (int)bounds.Right;
				int bottom = (int)bounds.Bottom;

				var borderPen = new Pen(Brushes.ControlBorder, 1);
				var borderLightPen = new Pen(Brushes.ControlBorderLight, 1);

				drawingContext.DrawRectangle(Brushes.Window,
					new Pen(Brushes.Control, 1), bounds);

				drawingContext.DrawLine(borderPen, new Point(x + 0.5, y), new Point(x + 0.5, bottom));
				drawingContext.DrawLine(borderPen, new Point(x, y + 0.5), new Point(right, y + 0.5));
				drawingContext.DrawLine(borderLightPen, new Point(x + 1.5, y + 1), new Point(x + 1.5, bottom - 1));
				drawingContext.DrawLine(borderLightPen, new Point(x + 2, y + 1.5), new Point(right - 1, y + 1.5));
			}
			else
			{
				drawingContext.DrawRectangle(Brushes.Window,
					new Pen(Brushes.WindowText, 1), bounds);
			}

			var oldClip = drawingContext.IntersectClip(bounds);

			var verticalScrollbar = GetVerticalScrollBar(ref rect2, Utils.ZoomScaleIncludeDpi(drawingContext));
			double verticalScrollBarWidth = verticalScrollbar.DefinedWidth * zoomFactor;

			// items
			var items = this.Items;
			var count = items.Count;

			// Both the selection and the visible rows are ascending, so one pointer into the
			// selection advances as rows are drawn instead of searching per row.
			if (count > 0)
			{
				double itemOffset = rect2.Y;
				int top = Value;
				double itemHeight = this.GetItemHeight(drawingContext, rect2.Height, zoomFactor, out int visibleCount);
				int bottom = Math.Min(top + visibleCount, count);

				int selectedCount = this._selectedIndexes.Length;
				int selectedIndex = top;

				int selectedIndex1;
				if (selectedCount > 0)
				{
					selectedIndex1 = this._selectedIndexes.BinarySearch(selectedIndex);
				}
				else
				{
					selectedIndex1 = -1;
				}

				// A miss yields the complement of the insertion point, the first selected index at
				// or after top. Example: selection {1, 4, 9} with top 3 gives ~1, so the walk
				// starts at entry 1, value 4.
				if (selectedIndex1 < 0)
				{
					selectedIndex1 = ~selectedIndex1;
				}

				// -1 once the selection is used up, which matches no row.
				var selectedValue = selectedIndex1 < selectedCount ? this._selectedIndexes._innerArray[selectedIndex1] : -1;


				var font = this._font;
				double padding = WindowsGraphics.GetTextBoxMargin(font._fontSize, drawingContext.DpiX);

				for (int itemIndex = top; itemIndex < bottom; itemIndex++)
				{
					double itemOffsetValue = itemOffset + itemHeight;

					var rect1 = new Rectangle(
							rect2.X,
							itemOffset,
							rect2.Right - verticalScrollBarWidth,
							itemOffsetValue);

					// draw highlight for selected items

					if (selectedValue == itemIndex)
					{
						// next selected item
						selectedValue = ++selectedIndex1 < selectedCount ? this._selectedIndexes._innerArray[selectedIndex1] : -1;

						// A selected row gets a highlight box grown half a unit each way and
						// window-coloured text; the pointer has just moved to the next selected
						// index.
						rect1.Inflate(0.5, 0.5);
						drawingContext.DrawRectangle(Brushes.Highlight, null, rect1);

						font.Color = Color.Window;
					}
					else
					{
						font.Color = Color.WindowText;
					}

					// draw text
					//not empty
					string text1 = items[itemIndex];
					// Blank or whitespace-only items still take a row but draw no text; others are
					// inset by the text-box margin for the font size and DPI.
					if (!string.IsNullOrWhiteSpace(text1))
					{
						rect1.X += padding;
						rect1.Width -= padding;

						drawingContext.DrawText(text1, font, rect1, DrawingTextFormat.VerticalCenter);
					}

					itemOffset = itemOffsetValue;
				}
			}

			// Vertical scrollbar

			int verticalScrollBarPadding = Display3DShading ? 2 : 1;

			// The scrollbar sits against the right edge of the original rect, starting 2 units
			// down when shaded and 1 otherwise.
			var verticalScrollbarRect = new Rectangle(
					rect.Right - verticalScrollBarWidth - 1,
					rect.Y + verticalScrollBarPadding,
					rect.Right - 1,
					rect.Bottom - 1);

			verticalScrollbar.PaintCore(workbook, drawingContext, verticalScrollbarRect);

			// Restore
			drawingContext.RestoreClip(oldClip);
		}

		/// <summary>
		/// Fits the scrollbar to the items: range 0 to count - 1, step 1, page step equal to the
		/// rows that fit, creating a drawing context from the factory when none is passed. A top
		/// index above TopMax is pulled back to it, and the unscrollable state shows when every
		/// item fits. Example: 20 items with 7 visible give Max 19 and LargeChange 7.
		/// </summary>
		internal override void UpdatedVerticalScrollbarInfo(IDrawingContext context, ref Rectangle rect, double zoomFactor = 1)
		{
			var verticalScrollBar = this._vScrollBar;

			if (verticalScrollBar != null)
			{
				var factory = this._worksheetDrawing.Worksheet._workbookSet._factory;
				context ??= factory.CreateDrawingContext(this.AssociatedWorkbook, null, false);

				double itemHeight = this.GetItemHeight(context, rect.Height, zoomFactor, out int visibleCount);

				var items = this.Items;
				var count = items.Count;

				verticalScrollBar.Min = 0;
				verticalScrollBar.Max = count - 1;
				verticalScrollBar.SmallChange = 1;
				verticalScrollBar.LargeChange = visibleCount;

				int value = this.Value;

				if (value < verticalScrollBar.Min)
				{
					value = verticalScrollBar.Max;
				}
				else if (value > verticalScrollBar.TopMax)
				{
					value = verticalScrollBar.TopMax;
				}

				verticalScrollBar.Value = value;
				verticalScrollBar.ShowUnscrollableState = visibleCount >= count;
				verticalScrollBar.DefinedWidth = Math.Min(MIN_VSCROLLBAR_WIDTH, rect.Width - 2);
			}
		}

		/// <summary>
		/// Inside the control, an enabled, unselected list box lets the scrollbar answer first; a
		/// miss there (code -1) falls through to the item area. Any other point inside returns code
		/// 1 with index -1; points outside are transparent.
		/// </summary>
		public override HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle rect, double zoomFactor)
		{
			// pos is in control

			if (rect.Contains(x, y))
			{
				if (Enabled && !Selected)
				{
					var verticalScrollbar = GetVerticalScrollBar(ref rect, zoomFactor);

					// Vertical ScrollBar
					if (verticalScrollbar != null)
					{
						var rect2 = new Rectangle(
							rect.Right - verticalScrollbar.DefinedWidth * zoomFactor,
							rect.Top,
							rect.Right,
							rect.Bottom);

						var hittestInfo = verticalScrollbar.HitTest(context, x, y, rect2, zoomFactor);

						if (hittestInfo.HitTest != -1)
						{
							return hittestInfo;
						}
					}

					// items
					var itemRect = new Rectangle(
							rect.X,
							rect.Top,
							rect.Right - (verticalScrollbar?.DefinedWidth ?? 0) * zoomFactor,
							rect.Bottom);

					if (itemRect.Contains(x, y))
					{
						int top = this.Value;
						double itemHeight = this.GetItemHeight(context, rect.Height, zoomFactor, out _);

						// Row is y divided by row height plus top. Example: y 30, height 14.2 and
						// top 2 give 2 + 2 = 4. Indexes at or past the item count fall through to
						// the code 1 result.
						int itemIndex = (int)(y / itemHeight) + top;
						int count = this.Items.Count;

						// items
						if (itemIndex < count && itemIndex >= top)
						{
							return new HitTestInfo(HT_ITEM, this, itemIndex);
						}
					}
				}

				// dummy. click only
				return new HitTestInfo(1, this, -1);
			}

			return HitTestInfo.Transparent;
		}

		/// <summary>
		/// Returns one row's height and, in visibleCount, how many whole rows fit. The font is
		/// scaled to 96 DPI, Ag is measured and rounded to a whole line height, visibleCount comes
		/// from the parent bounds height, and the passed height less half the zoom is split among
		/// those rows. Example: parent height 100, zoom 1 and a 13-unit line give (int)(99.5 / 13)
		/// = 7 rows; a passed height of 100 gives 99.5 / 7, about 14.21, per row.
		/// </summary>
		private double GetItemHeight(IDrawingContext context, double itemOffset, double zoomFactor, out int visibleCount)
		{
			var workbook = this._worksheetDrawing.Worksheet._workbook;
			var font = this._font.ConvertToWindowsFont(workbook.Theme);

			font.Size *= 96 / context.DpiX;

			double extent = this.Parent.Bounds.Height - zoomFactor / 2;

			double lineHeight = Math.Round(context.MeasureText("Ag", font, new GrapeCity.Drawing.Size(-10000, -10000)).Height / Utils.DeviceScaleFactor(context), MidpointRounding.AwayFromZero);

			visibleCount = (int)(extent / lineHeight);

			return (itemOffset - zoomFactor / 2) / visibleCount;
		}

		/// <summary>
		/// The scrollbar child gets the scrollbar-wide strip at the right and other children the
		/// area left of it from x 0; the full rect is returned only without a scrollbar.
		/// </summary>
		public override Rectangle CalculateRect(IDrawingContext context, DrawingObject childDrawingObj, Rectangle rect, double zoomFactor = 1)
		{
			var verticalScrollbar = this.GetVerticalScrollBar(ref rect, zoomFactor);

			double verticalScrollBarWidth = verticalScrollbar.DefinedWidth * zoomFactor;

			if (childDrawingObj == verticalScrollbar)
			{
				return new Rectangle(
							rect.Right - verticalScrollBarWidth,
							rect.Top,
							rect.Right,
							rect.Bottom);
			}
			else if (verticalScrollbar != null)
			{
				return new Rectangle(
							0,
							rect.Top,
							rect.Right - verticalScrollBarWidth,
							rect.Bottom);
			}

			return rect;
		}

		/// <summary>
		/// Writes _topIndex directly rather than through Value, whose setter would write the
		/// scrollbar value back.
		/// </summary>
		protected override void vScrollBar_OnValueChanged(object sender, EventArgs e)
		{
			this._topIndex = this._vScrollBar.Value;
			NotifyUI();
		}

		/// <summary>
		/// Applies one selection step without notifying the UI, so callers notify on true. Returns
		/// false for an out-of-range index, or when None mode would re-select the only selected
		/// item.
		/// </summary>
		public bool SelectItem(int index, SelectionMode selectionMode)
		{
			if (index < 0 || index >= ListCount)
			{
				return false;
			}

			int selectedCount = this._selectedIndexes.Length;

			switch (selectionMode)
			{
				case SelectionMode.None:
					// same as current selected item?
					if (selectedCount == 1 && this._selectedIndexes._innerArray[0] == index)
					{
						return false;
					}

					this._selectedIndexes.ClearIfNeeded();
					this._selectedIndexes.Add(index);
					base.Value = index + 1;
					break;

				// Simple mode toggles the item; additions are re-sorted to keep the ascending
				// order the binary searches need.
				case SelectionMode.Simple:
					// first item?
					if (selectedCount == 0)
					{
						_selectedIndexes.ClearIfNeeded();
						this._selectedIndexes.Add(index);
					}
					else
					{
						int iFind = this._selectedIndexes.IndexOf(index);

						// exists?
						if (iFind >= 0)
						{
							this._selectedIndexes.RemoveAt(iFind);
						}
						else
						{
							this._selectedIndexes.Add(index);
							this._selectedIndexes.Sort();
						}
					}
					break;

				// Extended mode widens an existing selection to the contiguous run covering it and
				// the new index, and adds nothing when the selection is empty. Example: {3, 5}
				// plus 8 becomes 3 through 8, six entries.
				case SelectionMode.Extended:
					if (selectedCount > 0)
					{
						int iStart = Math.Min(this._selectedIndexes._innerArray[0], index);
						int iEnd = Math.Max(this._selectedIndexes._innerArray[selectedCount - 1], index);

						selectedCount = iEnd - iStart + 1;
						this._selectedIndexes = new DynamicArray<int>(selectedCount);

						for (int i = 0; i < selectedCount; i++)
						{
							this._selectedIndexes.Add(iStart + i);
						}
					}

					break;
			}

			return true;
		}

		/// <summary>
		/// Replaces the selection with the ascending run between the two indexes, in either order,
		/// clamped to the list; (7, 2) on a 5-item list selects 2, 3, 4. Neither base.Value nor the
		/// UI is updated.
		/// </summary>
		public void SelectRange(int index1, int index2)
		{
			this._selectedIndexes.Clear();

			int iStart = Math.Max(0, Math.Min(index1, index2));
			int iEnd = Math.Min(ListCount - 1, Math.Max(index1, index2));

			for (int i = iStart; i <= iEnd; i++)
			{
				this._selectedIndexes.Add(i);
			}
		}

		/// <summary>
		/// Reads one VML entry per call. Sel and MultiSel carry 1-based numbers stored 0-based, and
		/// malformed numbers make Int32.Parse throw. The trailing switch applies a Sel value only
		/// in single mode and a MultiSel list only in the multi modes.
		/// </summary>
		internal override void ImportVmlData(string name, string text)
		{
			int selectedValue = -1;

			var selectedValues = new DynamicArray<int>(0);

			switch (name)
			{
				case "SelType":
					switch (text)
					{
						case "Multi":
							// The MultiSelect setter clears the selection when the mode changes,
							// so a SelType entry read after Sel or MultiSel discards what they
							// selected.
							this.MultiSelect = SelectionMode.Simple;
							break;

						case "Extend":
							this.MultiSelect = SelectionMode.Extended;
							break;
					}
					break;

				case "Sel":
					selectedValue = Int32.Parse(text) - 1;
					break;

				case "MultiSel":
					text = text.Trim();

					// Splits on commas; NumberStyles.Integer accepts the spaces around each
					// number. Example: text 2, 5,3 yields 1, 4, 2, then sorted to 1, 2, 4. Empty
					// text adds nothing, so the selection stays as it was.
					for (int index = 0, end = text.Length; index < end;)
					{
						int commaIndex = text.IndexOf(',', index);

						int sectionLength = (commaIndex == -1 ? end : commaIndex) - index;

						int selection = Int32.Parse(text.Substring(index, sectionLength), System.Globalization.NumberStyles.Integer);

						selectedValues.Add(selection - 1);

						if (commaIndex == -1)
						{
							break;
						}

						index = commaIndex + 1;
					}

					selectedValues.Sort();
					break;

				case "Val":
					// Stored straight into the top index, bypassing the Value setter and the
					// scrollbar.
					this._topIndex = Int32.Parse(text);
					break;

				default:
					base.ImportVmlData(name, text);
					break;
			}

			switch (this.MultiSelect)
			{
				case SelectionMode.None:
					if (selectedValue < 0)
					{
						break;
					}
					this._selectedIndexes = new DynamicArray<int>(1);
					this._selectedIndexes.Add(selectedValue);
					base.Value = selectedValue + 1;
					break;

				case SelectionMode.Simple:
				case SelectionMode.Extended:
					if (selectedValues._size > 0)
					{
						this._selectedIndexes = selectedValues;
					}
					break;
			}
		}

		/// <summary>
		/// excelType picks the lowercase names for the seltype attribute, otherwise the VML SelType
		/// names; any mode but Simple or Extended maps to single.
		/// </summary>
		private string GetStringSelectionMode(bool excelType = false)
		{
			string type;

			switch (this.MultiSelect)
			{
				case SelectionMode.Simple:
					type = excelType ? "multi" : "Multi";
					break;

				case SelectionMode.Extended:
					type = excelType ? "extended" : "Extend";
					break;

				default:
					type = excelType ? "single" : "Single";
					break;
			}

			return type;
		}

		/// <summary>
		/// Joins the first selectedCount indexes as 1-based numbers separated by comma and space,
		/// so {0, 2} becomes 1, 3, the form ImportVmlData parses back.
		/// </summary>
		private string GetSelectionKeys(int selectedCount)
		{
			var selectionKeys = new StringBuilder();

			for (int i = 0; i < selectedCount; i++)
			{
				selectionKeys.Append(this._selectedIndexes._innerArray[i] + 1);

				if (i != selectedCount - 1)
				{
					selectionKeys.Append(", ");
				}
			}

			return selectionKeys.ToString();
		}

		internal override void ExportVmlData(XmlWriter writer, ExportContext context)
		{
			base.ExportVmlData(writer, context);

			// Sel is the first selected item, 1-based, or 0 with no selection; MultiSel follows
			// only when something is selected.
			int selectedIndex = this._selectedIndexes._size == 0 ? 0 : this._selectedIndexes._innerArray[0] + 1;
			writer.WriteElementString("x", "Sel", null, selectedIndex.ToString(SpreadsheetHelper.InvariantCultureInfo));

			string type = this.GetStringSelectionMode();
			writer.WriteElementString("x", "SelType", null, type);

			writer.WriteElementString("x", "LCT", null, "Normal");

			int selectedCount = this._selectedIndexes._size;

			if (selectedCount > 0)
			{
				var selectionKeys = this.GetSelectionKeys(selectedCount);
				writer.WriteElementString("x", "MultiSel", null, selectionKeys);
			}
		}

		/// <summary>
		/// Uses the scrollbar's page step when a scrollbar exists, otherwise the base value.
		/// </summary>
		internal override int LargeChange
		{
			get
			{
				if (_vScrollBar != null)
				{
					return _vScrollBar.LargeChange;
				}
				return base.LargeChange;
			}
			set
			{
				if (_vScrollBar != null)
				{
					_vScrollBar.LargeChange = value;
				}
				else
				{
					base.LargeChange = value;
				}
			}
		}

		/// <summary>
		/// The top visible index. Writes are ignored unless a scrollbar exists and the value lies
		/// in 0 to scrollbar.Max; accepted values go to both _topIndex and the scrollbar.
		/// </summary>
		public override int Value
		{
			get => this._topIndex;
			set
			{
				// range check

				var scrollbar = this._vScrollBar;

				if (value >= 0 && scrollbar != null && value <= scrollbar.Max)
				{
					this._topIndex = value;
					scrollbar.Value = value;

					NotifyUI();
				}
			}
		}

		/// <summary>
		/// -1 in the multi modes or with no selection; otherwise the single 0-based selected index.
		/// </summary>
		internal override int ListIndex
		{
			get
			{
				if (MultiSelect != SelectionMode.None || _selectedIndexes._size == 0)
				{
					return -1;
				}

				return _selectedIndexes._innerArray[0];
			}
			set
			{
				// Q. Why not set select index in None select mode?
				// A. Because TopIndex. If it handle selected item, we need to insert ListIndex to TopIndex position.
				// that's not what we want.
				if (value > 0 && value <= ListCount)
				{
					_selectedIndexes.ClearIfNeeded();
					_selectedIndexes.Add(value);
				}
			}
		}

		/// <summary>
		/// 0-based selection; the UI is notified only when SelectItem reports a change.
		/// </summary>
		int IListControl.ListIndex
		{
			get => ListIndex;
			set
			{
				if (SelectItem(value, SelectionMode.None))
				{
					NotifyUI();
				}
			}
		}

		int IControlFormat.ListIndex
		{
			get => ListIndex;
			set
			{
				if (SelectItem(value, SelectionMode.None))
				{
					NotifyUI();
				}
			}
		}

		/// <summary>
		/// 1-based view of ListIndex, 0 when nothing is selected; setting subtracts one before
		/// selecting.
		/// </summary>
		private int SelectedIndex
		{
			get => ListIndex + 1;
			set
			{
				if (SelectItem(value - 1, SelectionMode.None))
				{
					NotifyUI();
				}
			}
		}

		int IControlFormat.Value
		{
			get => SelectedIndex;
			set => SelectedIndex = value;
		}

		int IListControl.Value
		{
			get => SelectedIndex;
			set => SelectedIndex = value;
		}

		private protected override int SelectionIndex => ListIndex + 1;

		/// <summary>
		/// Values 1 to the item count replace the selection with that single item. Any other value
		/// clears a non-empty selection, zeroes the stored value and notifies if asked; an empty
		/// selection is left alone. Both of these paths return false.
		/// </summary>
		private protected override bool CanAcceptValue(int value, bool notify)
		{
			var count = this.Items.Count;

			if (value >= 1 && value <= count)
			{
				this._selectedIndexes = new DynamicArray<int>(1);
				this._selectedIndexes.Add(value - 1);
				return true;
			}
			else if (this._selectedIndexes._size != 0)
			{
				this._selectedIndexes.Clear();
				this._value = 0;

				if (notify)
				{
					this.NotifyUI();
				}
			}

			return false;
		}

		public ScrollableControl GetScrollableControl()
		{
			return this;
		}

		/// <summary>
		/// Scrolls the top index down one, which the Value setter ignores past Max, and moves the
		/// selection forward: Extended extends the run past its last item, other modes select the
		/// item after the last selected. Example: Extended {2, 3} becomes 2 through 4. With nothing
		/// selected the step starts from 0, choosing item 1.
		/// </summary>
		public override void Increment()
		{
			var mode = MultiSelect;

			// update TopIndex

			int current = this.Value;

			this.Value = current + 1;

			// update ListIndex or SelectedIndexes

			int lastIndex = this._selectedIndexes._size > 0 ? this._selectedIndexes._innerArray[this._selectedIndexes._size - 1] : 0;

			if (mode == SelectionMode.Extended)
			{
				int firstIndex = this._selectedIndexes._size > 0 ? this._selectedIndexes._innerArray[0] : 0;

				this.SelectRange(firstIndex, lastIndex + 1);
			}
			else
			{
				this.SelectItem(lastIndex + 1, SelectionMode.None);
			}

			// update VScroll Value

			var scrollbar = this._vScrollBar;

			// Re-syncs the scrollbar to the top index even when the Value setter rejected the
			// change.
			if (scrollbar != null)
			{
				scrollbar.Value = this.Value;
			}
		}

		/// <summary>
		/// Mirror of Increment: top index up one and the selection one item back. Extended extends
		/// the run before its first item, so {2, 3} becomes 1 through 3; other modes select the
		/// item before the first selected, which SelectItem rejects at -1.
		/// </summary>
		public override void Decrement()
		{
			var mode = MultiSelect;

			// update TopIndex

			int current = this.Value;

			this.Value = current - 1;

			// update ListIndex or SelectedIndexes

			int firstIndex = this._selectedIndexes._size > 0 ? this._selectedIndexes._innerArray[0] : 0;

			if (mode == SelectionMode.Extended)
			{
				int lastIndex = this._selectedIndexes._size > 0 ? this._selectedIndexes._innerArray[this._selectedIndexes._size - 1] : 0;

				this.SelectRange(lastIndex, firstIndex - 1);
			}
			else
			{
				this.SelectItem(firstIndex - 1, SelectionMode.None);
			}

			// update VScroll Value

			var scrollbar = this._vScrollBar;

			if (scrollbar != null)
			{
				scrollbar.Value = this.Value;
			}
		}

		/// <summary>
		/// Empty for items above the top or below the last visible row; otherwise the row sits
		/// whole row heights below rect.Y. Example: top 3, index 5 and height 14 place it 28 below.
		/// A drawing context is created from the factory on each call to measure the font.
		/// </summary>
		private protected override Rectangle GetItemRectangleCore(Rectangle rect, int index, double zoomFactor)
		{
			if (index < _topIndex)
			{
				return Rectangle.Empty;
			}

			var dpiCtx = _worksheetDrawing.Worksheet._workbookSet._factory.CreateDrawingContext(this.AssociatedWorkbook);

			double itemHeight = GetItemHeight(dpiCtx, rect.Height, zoomFactor, out var visibleCount);

			if (index >= _topIndex + visibleCount)
			{
				return Rectangle.Empty;
			}

			double itemTop = rect.Y + (index - _topIndex) * itemHeight;

			return new Rectangle(rect.X, itemTop, rect.Right, itemTop + itemHeight);
		}

		private protected override DrawingObject CreateInstance() => new ListBox();

		private protected override DrawingObject CloneCore(WorksheetDrawing worksheetDrawing, bool deepCopy, bool preserveId)
		{
			var clone = (ListBox)base.CloneCore(worksheetDrawing, deepCopy, preserveId);

			// The selection is copied into the clone only when there is one.
			if (this._selectedIndexes._size > 0)
			{
				clone._selectedIndexes = this._selectedIndexes.Clone();
			}

			return clone;
		}

		/// <summary>
		/// Clears the selection and the 1-based base.Value without notifying the UI.
		/// </summary>
		public void ClearSelection()
		{
			this._selectedIndexes.Clear();
			base.Value = 0;
		}

		private protected override void RefreshItems(bool force)
		{
			base.RefreshItems(force);

			// The scrollbar's range depends on the item count, so its layout is invalidated after
			// items refresh.
			this._vScrollBar?.InvalidateLayout();
		}

		internal override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
		{
			// ListBox doesn't draw shape.
			throw new NotSupportedException();
		}
	}
}
