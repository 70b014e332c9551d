/*
 * Shows the named cell styles of a source spreadsheet (_srcSpread) as a clickable grid inside an
 * embedded, read-only spreadsheet (spread) that serves as a ribbon gallery. GenerateCollection
 * copies the source styles into the embedded workbook, lays out odd columns as style cells with
 * spacer columns between them, and fills category groups of title, spacing and item rows. The
 * active cell marks the style of the source's active cell, while a single-cell selection marks the
 * item under the mouse or keyboard; both are drawn by StyleSelectionIndicatorRenderer. Mouse and
 * dialog-key handlers turn positions into items and run the ribbon's cell-style commands, and
 * DroppedDown switches between the compact and expanded row layouts.
 */
using C1.Win.Ribbon;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.Model;
using GrapeCity.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Controls
{
	internal class CellStylesUIViewControl : UserControl, ICloneable, IGalleryItemsPanel
	{
		#region Nested Class
		/// <summary>
		/// Draws the marker around a style cell: a wide inner outline in a fill colour plus a
		/// thinner or thicker outer border. Type picks the look; the focus renderer uses
		/// CURRENT_STYLE and the selection renderer uses one of the two hover types.
		/// </summary>
		private sealed class StyleSelectionIndicatorRenderer : IFocusIndicatorRenderer, ISelectionRenderer
		{
			/// <summary>
			/// Values for Type: 0 marks the active (current) style, 1 a hover set by the mouse, 2 a
			/// hover set by the keyboard.
			/// </summary>
			public const int CURRENT_STYLE = 0;
			public const int HOVER_STYLE_MOUSE = 1;
			public const int HOVER_STYLE_KEYBOARD = 2;

			private CellStylesUIViewControl _cellStylesUIViewControl;

			public StyleSelectionIndicatorRenderer(CellStylesUIViewControl cellStylesUIViewControl, int type)
			{
				_cellStylesUIViewControl = cellStylesUIViewControl;
				Type = type;
			}

			private RalraNo spread
			{
				get
				{
					return this._cellStylesUIViewControl.spread;
				}
			}

			public int Type { get; set; }

			/// <summary>
			/// ARGB integers passed to Color.FromArgb; the first group fills the inner outline and
			/// the second group colours the outer border.
			/// </summary>
			private const int CURRENT_COLOR = -1315861;
			private const int KEYBOARD_COLOR = -657931;
			private const int MOUSE_COLOR = -657931;

			private const int CURRENT_BORDER_COLOR = -10395295;
			private const int KEYBOARD_BORDER_COLOR = -16777216;
			private const int MOUSE_BORDER_COLOR = -3684409;

			/// <summary>
			/// Selection and focus painting both go through the private Paint overload, so the
			/// left/top/right/bottom edge flags are ignored and the whole rectangle is always
			/// outlined.
			/// </summary>
			public void PaintSelection(Graphics g, int x, int y, int width, int height)
			{
				Paint(g, x, y, width, height);
			}

			public void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
			{
				Paint(g, x, y, width, height);
			}

			/// <summary>
			/// Draws both outlines outside the cell bounds. At scale 1 with the mouse look, a cell
			/// at (10,10,100,22) gets a 2-pixel pen on (9,9,102,24) and then a 1-pixel pen on
			/// (8,8,105,27).
			/// </summary>
			private void Paint(Graphics g, int x, int y, int width, int height)
			{
				var workbook = (Workbook)spread.AsWorkbook();
				var worksheetView = workbook.ActiveSheet.View;
				// The current selection counts as "on the active cell" only when there is exactly
				// one selection and it starts at the active row and column, meaning the hover
				// marker and the current-style marker are on the same item.
				var isCurrentSelection = worksheetView.SelectionCount == 1;
				if (isCurrentSelection)
				{
					worksheetView.GetActiveCell(out var activeRow, out var activeColumn);
					var reference = worksheetView.GetSelection(0);
					isCurrentSelection = reference.Row == activeRow && reference.Column == activeColumn;
				}

				// Pen widths follow the DPI factor: 1 at 100% and 2 at 150% (1.5 rounds away from
				// zero).
				var lineWidth = (int)Math.Round(_cellStylesUIViewControl._scaleControl, MidpointRounding.AwayFromZero);
				int color, borderColor, foreLineWidth, borderLineWidth;
				// Mouse hover: wide fill outline and thin border. Keyboard hover: thin fill
				// outline and double-width border, so the keyboard focus stands out more.
				switch (Type)
				{
					case HOVER_STYLE_MOUSE:
						color = MOUSE_COLOR;
						borderColor = MOUSE_BORDER_COLOR;
						foreLineWidth = lineWidth * 2;
						borderLineWidth = lineWidth;
						break;
					case HOVER_STYLE_KEYBOARD:
						color = KEYBOARD_COLOR;
						borderColor = KEYBOARD_BORDER_COLOR;
						foreLineWidth = lineWidth;
						borderLineWidth = lineWidth * 2;
						break;
					default:
						// When the hover is on the active item, the current-style marker takes the
						// mouse colours so that the two markers do not clash.
						color = isCurrentSelection ? MOUSE_COLOR : CURRENT_COLOR;
						borderColor = isCurrentSelection ? MOUSE_BORDER_COLOR : CURRENT_BORDER_COLOR;
						foreLineWidth = lineWidth * 2;
						borderLineWidth = lineWidth;
						break;
				}

				// The marker lies outside the cell, so the clip region set for the cell would
				// otherwise cut it off.
				g.ResetClip();
				PaintOutline(g, color, foreLineWidth, x, y, width, height);
				// Grows the rectangle by the full inner pen width on every side, so that the
				// border outline is drawn just outside the fill outline.
				x -= foreLineWidth;
				y -= foreLineWidth;
				foreLineWidth *= 2;
				width += foreLineWidth;
				height += foreLineWidth;
				PaintOutline(g, borderColor, borderLineWidth, x, y, width, height);
			}

			/// <summary>
			/// A pen is centred on its path, so the rectangle is moved out by half the pen width
			/// and grown by the whole width; this keeps the stroke outside the given area. The pen
			/// is disposed right after the single draw.
			/// </summary>
			private void PaintOutline(Graphics g, int argbColor, int outlineSize, int x, int y, int width, int height)
			{
				int foreLineWidth = outlineSize / 2;
				x -= foreLineWidth;
				y -= foreLineWidth;
				width += outlineSize;
				height += outlineSize;
				Pen pen = new Pen(System.Drawing.Color.FromArgb(argbColor), outlineSize);
				g.DrawRectangle(pen, x, y, width, height);
				pen.Dispose();
			}
		}
		#endregion Nested Class

		#region Constants

		/// <summary>
		/// Design sizes at 96 DPI; the matching properties in the Control Size region multiply them
		/// by _scaleControl.
		/// </summary>
		private const int GROUP_SEPARATOR_ROW_HEIGHT = 10;
		private const int GROUP_SEPARATOR_BORER_COLOR = -1974307;
		private const int CELL_HEIGHT = 22;
		private const int CELL_WIDTH = 100;
		private const int SPACING = 6;

		/// <summary>
		/// Index of the first style column. Style cells sit on odd columns 1, 3, 5 and so on, and
		/// navigation moves by COL1 * 2 to skip the spacer column between two items.
		/// </summary>
		private const int COL1 = 1;
		private const int MAX_CELL_FONT_SIZE = 15;

		/// <summary>
		/// Number of item columns used to size the control when the gallery is open (6) and when it
		/// is closed (4).
		/// </summary>
		private const int DEFAULT_EXPAND_COLUMN_NUMBERS = 6;
		private const int DEFAULT_COLLAPSE_COLUMN_NUMBERS = 4;

		#endregion Constants

		#region Field

		/// <summary>
		/// Horizontal DPI factor recorded by ScaleControl; every pixel size in this class is
		/// derived from it.
		/// </summary>
		private float _scaleControl = 1f;

		private bool _droppedDown;
		private ContextMenuStripEx _contextMenuStrip;

		private string strCustom;
		private string strGoodBadNeutral;
		private string strDataModel;
		private string strTitlesHeadings;
		private string strThemedCellStyles;
		private string strNumberFormat;

		/// <summary>
		/// Cache for FakeNormalStyleName; it is generated once and reused.
		/// </summary>
		private string _tempStyleName;
		/// <summary>
		/// Cell pressed on MouseDown. In the compact view MouseUp applies a style only if the
		/// button is released on this same cell.
		/// </summary>
		private int _startRow;
		private int _startColumn;
		/// <summary>
		/// Last item hovered by the mouse, or -1 after MouseLeave. SetHoverCell uses it to keep the
		/// mouse look when the keyboard lands on that item.
		/// </summary>
		private int _lastMouseHoverRow;
		private int _lastMouseHoverColumn;
		private UniversalCellType _cellType;
		private BuiltInStyle[] _builtInStyles;
		private bool _isLoaded;
		/// <summary>
		/// Set around command execution so that ShowActiveCellStyle calls made meanwhile skip the
		/// SelectedViewChanged scroll unless forced.
		/// </summary>
		private bool _isIgnoredScrollToCell;
		private GrapeCity.Core.Theme _sourceTheme;
		/// <summary>
		/// Lazily built grayscale copy of _sourceTheme, used while the control is disabled.
		/// </summary>
		private GrapeCity.Core.Theme _grayscaleTheme;
		private RalraNo _srcSpread;
		private RibbonBar _ribbonBar;

		/// <summary>
		/// Upper bound for either dimension reported by ItemSize.
		/// </summary>
		private const int C1_MAX_ITEM_SIZE = 1000;

		private IContainer components;
		private TipEnabledSpread spread;
		private SheetView ralraNo1_Sheet1;

		#endregion Field

		#region Property

		private IWorkbook _workbook
		{
			get { return spread.AsWorkbook(); }
		}

		private IWorksheet _worksheet
		{
			get { return _workbook.ActiveSheet; }
		}

		internal ToolStripRenderer ToolStripRenderer { get; set; }

		#endregion Property

		/// <summary>
		/// Uses the source workbook's theme when enabled; otherwise returns the grayscale copy,
		/// building it on first use.
		/// </summary>
		private GrapeCity.Core.Theme GetActiveWorkbookTheme()
		{
			if (Enabled)
				return _sourceTheme;

			if (_grayscaleTheme == null)
				_grayscaleTheme = _sourceTheme.ToGrayscale();

			return _grayscaleTheme;
		}

		/// <summary>
		/// Swaps the gallery theme so disabled styles look gray. When re-enabled, the grid is
		/// rebuilt from the source. When disabled, the active cell and selections are cleared so no
		/// marker is painted.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
		{
			var workbook = (Workbook)spread.AsWorkbook();
			workbook.Theme = GetActiveWorkbookTheme();

			if (Enabled)
			{
				GenerateCollection(_srcSpread);
				ShowActiveCellStyle();
			}
			else
			{
				Worksheet.View.ClearActiveCell();
				Worksheet.View.ClearSelections();
			}

			base.OnEnabledChanged(e);
		}

		private Workbook Workbook
		{
			get { return (Workbook)spread.AsWorkbook(); }
		}

		private Worksheet Worksheet
		{
			get { return Workbook.ActiveSheet; }
		}

		/// <summary>
		/// Only a real change relayouts rows and forces a scroll to the current style, because the
		/// visible rows differ between the two states.
		/// </summary>
		public bool DroppedDown
		{
			get { return _droppedDown; }
			set
			{
				if (_droppedDown != value)
				{
					_droppedDown = value;
					UpdateRowsVisiblity();
					ShowActiveCellStyle(true);
				}
			}
		}

		/// <summary>
		/// The source spreadsheet supplies the styles and receives fallback apply commands; the
		/// ribbon bar runs the cell-style commands.
		/// </summary>
		public CellStylesUIViewControl(RalraNo srcSpread, RibbonBar ribbonBar)
		{
			InitializeComponent();
			_srcSpread = srcSpread;
			_ribbonBar = ribbonBar;
			// Starts with no active cell so no item is marked until ShowActiveCellStyle finds one.
			Worksheet.View.SetActiveCell(-1, -1);
		}

		#region Control Size

		/// <summary>
		/// Pixel sizes at the current DPI. At 150%: separator 15, cell height 33, cell width 150,
		/// spacing 9, group row 33 + 9/2 = 37 (integer division), font cap 23 (22.5 rounded away
		/// from zero).
		/// </summary>
		private int _groupSeparatorRowHeight
		{
			get { return (int)Math.Round(GROUP_SEPARATOR_ROW_HEIGHT * _scaleControl, MidpointRounding.AwayFromZero); }
		}

		private int _cellHeight
		{
			get { return (int)Math.Round(CELL_HEIGHT * _scaleControl, MidpointRounding.AwayFromZero); }
		}

		private int _cellWidth
		{
			get { return (int)Math.Round(CELL_WIDTH * _scaleControl, MidpointRounding.AwayFromZero); }
		}

		private int _spacing
		{
			get { return (int)Math.Round(SPACING * _scaleControl, MidpointRounding.AwayFromZero); }
		}

		private int _groupRowHeight
		{
			get { return _cellHeight + _spacing / 2; }
		}

		private int _maxCellFontSize
		{
			get { return (int)Math.Round(MAX_CELL_FONT_SIZE * _scaleControl, MidpointRounding.AwayFromZero); }
		}

		#endregion Control Size

		/// <summary>
		/// The menu, localized strings and spreadsheet setup need loaded resources, so they are
		/// created here and not in the constructor. _isLoaded then lets OnSizeChanged start
		/// rebuilding.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			var resources = new ComponentResourceManager(typeof(CellStylesUIViewControl));
			InitContextMenuStrip(resources);
			InitResources(resources);
			InitCellStylesSpread();
			AttachEvents();
			_isLoaded = true;
		}

		/// <summary>
		/// Rebuilds only when the width now fits a different number of item columns than the sheet
		/// has (2n+1 columns for n items per row) and the control is parented.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			if (_isLoaded && _srcSpread != null)
			{
				bool needUpdateCellStylesSpread = Worksheet.ColumnCount != StyleColumnCount * 2 + 1 && Parent != null;
				if (needUpdateCellStylesSpread)
				{
					GenerateCollection(_srcSpread);
					ShowActiveCellStyle();
				}
			}
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);

			if (Parent != null)
			{
				GenerateCollection(_srcSpread);
				ShowActiveCellStyle();
			}
		}

		/// <summary>
		/// Marks the source's current style as the gallery's active cell and scrolls it into view.
		/// When DroppedDown, the embedded spreadsheet is scrolled; otherwise the host is asked
		/// through SelectedViewChanged. With force true, the scroll happens even while
		/// _isIgnoredScrollToCell is set.
		/// </summary>
		public void ShowActiveCellStyle(bool force = false)
		{
			if (_srcSpread.AsWorkbook().ActiveSheet is IWorksheet excelSheet)
			{
				var activeStyleName = GetActiveStyleName();
				// Grid cells for Normal carry the fake Normal style (see CreateNamedStyleCell), so
				// the lookup must use that name.
				if (activeStyleName == _srcSpread.AsWorkbook().Styles[BuiltInStyle.Normal].Name)
					activeStyleName = FakeNormalStyleName;

				if (TryGetRowColumnByStyleName(activeStyleName, out int actRow, out int actColumn))
				{
					spread.Invalidate();
					Worksheet.View.SetActiveCell(actRow, actColumn);
					if (DroppedDown)
					{
						// Two rows above an item row is the previous item row, because a spacing
						// row sits between them.
						var visibleRow = actRow - 2;

						// If the item is already visible, the view is moved only when the previous
						// item row is also visible. It then shows the row just above the item at
						// the top, keeping the item's context in view.
						if (spread.IsCellInView(0, 0, actRow, actColumn))
						{
							if (visibleRow >= 0 &&
								Worksheet.LayoutManager.IsMergedCellAvailable(visibleRow, actColumn, visibleRow, actColumn) &&
								spread.IsCellInView(0, 0, visibleRow, actColumn))
							{
								spread.ShowCell(0, 0, actRow - 1, actColumn + 1, VerticalPosition.Top, HorizontalPosition.Right);
							}
						}
						else
						{
							// When the item is off screen, the row above it is placed at the top
							// if there is a previous item row to show. Otherwise the row below it
							// is placed at the bottom.
							if (actRow > 0 &&
								Worksheet.LayoutManager.IsMergedCellAvailable(visibleRow, actColumn, visibleRow, actColumn))
								spread.ShowCell(0, 0, actRow - 1, actColumn + 1, VerticalPosition.Top, HorizontalPosition.Right);
							else
								spread.ShowCell(0, 0, actRow + 1, actColumn + 1, VerticalPosition.Bottom, HorizontalPosition.Right);
						}
					}
					else
					{
						// The non-short-circuit | evaluates both sides; the scroll runs unless
						// suppressed, or whenever force is true. The point is offset into the cell
						// by spacing and half spacing.
						if (!_isIgnoredScrollToCell | force)
						{
							var actualRectangle = spread.GetRootWorkbook().GetCellRectangle(0, 0, actRow, actColumn);
							ScrollToCell(new Point(actualRectangle.X + _spacing, actualRectangle.Y + _spacing / 2));
						}
					}
				}
			}
		}

		public object Clone()
		{
			return this;
		}

		/// <summary>
		/// Number of whole item slots in the current width. For example, 426 pixels at scale 1
		/// gives 426 / (100 + 6) = 4.
		/// </summary>
		private int StyleColumnCount
		{
			get { return Width / (_cellWidth + _spacing); }
		}

		/// <summary>
		/// One shared cell type, created on first use, that trims long style names with an
		/// ellipsis. GenerateCollection assigns it to every column.
		/// </summary>
		private UniversalCellType CellType
		{
			get
			{
				if (_cellType == null)
				{
					_cellType = new UniversalCellType();
					_cellType.StringTrim = StringTrimming.EllipsisCharacter;
				}
				return _cellType;
			}
		}

		/// <summary>
		/// Deletes from the gallery workbook each built-in style that the source workbook does not
		/// return, so the merge cannot leave behind built-ins that the source lacks. The enum
		/// values are cached after the first call.
		/// </summary>
		private void SyncHiddenBuiltInStyles(IWorkbook srcWorkbook, IWorkbook targetWorkbook)
		{
			var builtInStyles = _builtInStyles;
			if (builtInStyles == null)
			{
				_builtInStyles = builtInStyles = (BuiltInStyle[])Enum.GetValues(typeof(BuiltInStyle));
			}
			int count = builtInStyles.Length;
			for (int index = 0; index < count; index++)
			{
				BuiltInStyle builtInStyle = builtInStyles[index];
				IStyle style = srcWorkbook.Styles[builtInStyle];
				if (style == null)
				{
					style = targetWorkbook.Styles[builtInStyle];
					style?.Delete();
				}
			}
		}

		/// <summary>
		/// Grays every BuiltInStyle value from Normal up to, but not including, Accent1 in enum
		/// order; the gallery theme is already grayscale for the rest.
		/// </summary>
		private void ToGrayscale()
		{
			var workbook = spread.AsWorkbook();
			var styles = (Styles)workbook.Styles;
			for (BuiltInStyle builtInStyle = BuiltInStyle.Normal; builtInStyle < BuiltInStyle.Accent1; builtInStyle++)
				styles.ToGrayscale(builtInStyle);
		}

		/// <summary>
		/// Rebuilds the whole grid from sourceSpread. reset also reinitialises the embedded
		/// spreadsheet first. Active cell and hover selection are saved and restored so a rebuild
		/// keeps the markers, and the work is wrapped in BeginUpdate/EndUpdate.
		/// </summary>
		public void GenerateCollection(RalraNo sourceSpread, bool reset = false)
		{
			if (reset)
			{
				InitCellStylesSpread();
			}
			var sheet = Worksheet;
			var workbookSet = sheet.WorkbookSet;
			var view = sheet.View;
			view.GetActiveCell(out int row, out int column);
			// Only a single selection (the hover marker) is kept; otherwise an empty reference is
			// used.
			var selection = view.SelectionCount == 1 ? view.GetSelection(0) : Reference.Empty;

			workbookSet.BeginUpdate();

			var srcWorkbook = sourceSpread.AsWorkbook();
			var targetworkbook = spread.AsWorkbook();

			_sourceTheme = srcWorkbook.Theme;
			targetworkbook.ApplyTheme(GetActiveWorkbookTheme());

			var targetStyles = (Styles)targetworkbook.Styles;
			// Normal's format is captured before the merge so it can be restored afterwards.
			// Layout cells use Normal, while the fake Normal created below takes the merged
			// formatting.
			var normalStyleFormat = targetStyles.GetStyleFormat(targetStyles.GetStyle(BuiltInStyle.Normal));
			targetStyles.Merge(srcWorkbook, YesNoCancel.Yes, true);

			// The fake Normal is recreated on each rebuild so it follows the Normal style that the
			// merge just brought in.
			if (targetworkbook.Styles[FakeNormalStyleName] != null)
				targetworkbook.Styles[FakeNormalStyleName].Delete();
			var normalStyle = targetworkbook.Styles[BuiltInStyle.Normal];
			targetworkbook.Styles.Add(FakeNormalStyleName, normalStyle.Name);

			// Clears fill and borders from Normal before its format is written back.
			normalStyle.Interior.ApplyInterior(Fill.NoFill);
			normalStyle.Borders.ApplyBorder(Border.NoBorder);

			targetStyles.Modify(BuiltInStyle.Normal, normalStyleFormat);
			SyncHiddenBuiltInStyles(srcWorkbook, targetworkbook);
			if (!Enabled) ToGrayscale();

			// Example: 6 item columns give 13 sheet columns, with items on columns 1, 3, ..., 11.
			int styleColumnCount = StyleColumnCount;
			sheet.RowCount = 0;
			sheet.ColumnCount = styleColumnCount * 2 + 1;
			spread.ActiveSheet.Columns[0, sheet.ColumnCount - 1].CellType = CellType;

			int spacing = _spacing;
			int lastSeparatedColumn = sheet.ColumnCount - 2;
			sheet.LayoutManager.SetColumnWidth(0, spacing / 2 + 1);
			if (COL1 < lastSeparatedColumn)
			{
				// Columns 2 to 10 first all get the spacer width (spacing + 1); the loop then sets
				// the odd ones to the item width. Column 0 and the last column get half-width
				// spacers.
				sheet.LayoutManager.SetColumnWidth(2, lastSeparatedColumn - 1, spacing + 1, true);
				for (int t = COL1; t <= lastSeparatedColumn; t += 2)
					sheet.LayoutManager.SetColumnWidth(t, _cellWidth);
			}
			sheet.LayoutManager.SetColumnWidth(lastSeparatedColumn + 1, spacing / 2);
			var list = GetAllStyles(spread);
			// Every group except the last is followed by a separator row.
			for (int i = 0, len = list.Count - 1; i <= len; i++)
			{
				var cs = list[i];
				CreateNamedStyleGroup(cs.Item1, cs.Item2, !(i == len));
			}

			UpdateRowsVisiblity();

			view.SetActiveCell(row, column);
			// The hover is restored with the renderer's current look: Type 1 (mouse hover) passes
			// fromMouse true.
			SetHoverCell(selection.Row, selection.Column, ((StyleSelectionIndicatorRenderer)spread.SelectionRenderer).Type == 1);

			// The control's height tracks the total height of all rows, so the host can size the
			// dropdown to fit the whole grid.
			spread.Height = (int)sheet.Rows.Height;

			workbookSet.EndUpdate();
		}

		/// <summary>
		/// Keeps the horizontal factor before base scaling runs, so that sizes computed later use
		/// the new DPI.
		/// </summary>
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			_scaleControl = factor.Width;
			base.ScaleControl(factor, specified);
		}

		/// <summary>
		/// For each row that passes the merged-cell check at column 0, that row gets hidden =
		/// !DroppedDown. Every later one with text in column 0, such as a group title, takes the
		/// following row with it. So the compact view hides titles, separators and spacing rows,
		/// and the expanded view shows them.
		/// </summary>
		private void UpdateRowsVisiblity()
		{
			var sheet = Worksheet;
			sheet.WorkbookSet.BeginUpdate();
			var visible = !DroppedDown;
			var layout = sheet.LayoutManager;

			var startAsGroupedTitle = true;
			for (int index = 0, count = sheet.RowCount; index < count; index++)
			{
				if (!layout.IsMergedCellAvailable(index, 0, index, 0)) continue;

				// Extra rows to cover after this one: 1 for a later title row, whose spacing row
				// follows it, and 0 for the first such row and for rows without text.
				var list = 0;
				if (!startAsGroupedTitle && sheet.GetValue(index, 0) != null)
					list = 1;
				var rowNumbers = index + list;

				Worksheet.LayoutManager.SetRowHidden(index, rowNumbers, visible, true);
				// Skips the rows just handled so they are not tested again.
				index = rowNumbers;
				startAsGroupedTitle = false;
			}

			sheet.WorkbookSet.EndUpdate();
		}

		/// <summary>
		/// Searches column by column, through odd item columns and all rows except the last, and
		/// returns the first non-empty cell whose style has the given name; otherwise returns -1,
		/// -1.
		/// </summary>
		private bool TryGetRowColumnByStyleName(string styleName, out int row, out int column)
		{
			var sheet = Worksheet;
			var actRow = sheet.RowCount;
			var actColumn = sheet.ColumnCount;

			for (int col = COL1; col < actColumn - 1; col += 2)
			{
				for (int actRow2 = 0; actRow2 < actRow - 1; actRow2++)
				{
					if (sheet.GetValue(actRow2, col) != null && sheet.Cells[actRow2, col].Style.Name == styleName)
					{
						row = actRow2;
						column = col;
						return true;
					}
				}
			}
			row = column = -1;
			return false;
		}

		/// <summary>
		/// Built only once. ItemClicked expects this order: apply at 0, separator at 1, then
		/// modify, duplicate and delete.
		/// </summary>
		private void InitContextMenuStrip(ComponentResourceManager rsManager)
		{
			if (_contextMenuStrip != null)
				return;

			_contextMenuStrip = new ContextMenuStripEx();
			_contextMenuStrip.Renderer = _srcSpread.ActiveSkin.ContextMenuRenderer;

			_contextMenuStrip.AddTallMenuItem(rsManager.GetString("NamedStyle_Menu_Apply"), null, null);

			_contextMenuStrip.Items.Add(new ToolStripSeparator());

			var modifyMenuItem = _contextMenuStrip.Items.Add(rsManager.GetString("NamedStyle_Menu_Modify"));
			var duplicateMenuItem = _contextMenuStrip.Items.Add((rsManager.GetString("NamedStyle_Menu_Duplicate")));
			var deleteMenuItem = _contextMenuStrip.Items.Add(rsManager.GetString("NamedStyle_Menu_Delete"));
		}

		/// <summary>
		/// Copies one source style into the gallery workbook, under the fake name if it is Normal.
		/// If the style was renamed, the old non-built-in copy is deleted first. The format is
		/// written only while the source has an active sheet; the Include flags are then copied
		/// from the source.
		/// </summary>
		internal void SyncStyle(RalraNo sourceSpread, string styleName, string oldStyleName)
		{
			var srcStyle = sourceSpread.AsWorkbook().Styles[styleName];
			if (srcStyle != null)
			{
				var targetStyles = (Styles)spread.AsWorkbook().Styles;
				var fakeStyleName = this.GetFakeStyleName(srcStyle.Name);

				if (styleName != oldStyleName)
				{
					var oldStyle = targetStyles.GetStyle(oldStyleName, false);

					if (oldStyle != null)
					{
						if (!oldStyle.BuiltIn)
						{
							oldStyle.Delete();
						}
					}
				}
				if (targetStyles.GetStyle(fakeStyleName, false) == null)
				{
					targetStyles.Add(fakeStyleName);
				}
				if (sourceSpread.AsWorkbook().ActiveSheet != null)
				{
					var styleFormat = ((Styles)sourceSpread.AsWorkbook().Styles).GetStyleFormat(srcStyle);
					// A gradient fill belongs to the source workbook's style store, so it is
					// rebuilt in the gallery workbook from its gradient effect.
					if (styleFormat.Fill.HasGradientEffect)
					{
						var gradiendEffect = ((Workbook)sourceSpread.AsWorkbook()).Styles.GetGradientEffect(styleFormat.Fill);
						styleFormat.Fill = ((Workbook)spread.AsWorkbook()).Styles.CreateGradientFill(gradiendEffect);
					}

					// A custom source style whose name matches a built-in style in the gallery has
					// that built-in deleted before the format is written.
					if (!srcStyle.BuiltIn)
					{
						var targetStyle = targetStyles.GetStyle(fakeStyleName, false);
						if (targetStyle != null)
						{
							if (targetStyle.BuiltIn)
								targetStyle.Delete();
						}
					}

					targetStyles.Modify(fakeStyleName, styleFormat, false);
				}

				var cloneStyle = targetStyles.GetStyle(fakeStyleName, false);
				if (cloneStyle != null)
				{
					cloneStyle.IncludeNumber = srcStyle.IncludeNumber;
					cloneStyle.IncludeAlignment = srcStyle.IncludeAlignment;
					cloneStyle.IncludeFont = srcStyle.IncludeFont;
					cloneStyle.IncludeBorder = srcStyle.IncludeBorder;
					cloneStyle.IncludePatterns = srcStyle.IncludePatterns;
					cloneStyle.IncludeProtection = srcStyle.IncludeProtection;
				}
			}
		}


		/// <summary>
		/// Adds a title row and then, for every n items (n = StyleColumnCount), a spacing row and
		/// an item row, followed by a closing spacing row and an optional separator. Six styles
		/// with four columns give: title, spacing, 4 items, spacing, 2 items, spacing, separator.
		/// </summary>
		private void CreateNamedStyleGroup(string category, List<string> styleNames, bool addSeparatedRow)
		{
			int count = styleNames.Count;
			// Nothing is added for an empty category or when the width fits no item column.
			if (count == 0 || StyleColumnCount == 0)
				return;

			Worksheet sheet = Worksheet;
			sheet.WorkbookSet.BeginUpdate();

			var currentRow = sheet.RowCount;
			CreateGroupTitleRow(ref currentRow, category);

			int actualCount = styleNames.Count;
			if (actualCount > 0)
			{
				int olumn = StyleColumnCount;
				for (int index = 0; index < actualCount; index++)
				{
					// Each new item row is preceded by a spacing row; currentRow ends one past the
					// item row, so items go to currentRow - 1.
					if ((index % olumn) == 0)
					{
						CreateEmptyRow(currentRow);
						currentRow++;

						sheet.InsertRows(currentRow, 1);
						sheet.LayoutManager.SetRowHeight(currentRow, _cellHeight);
						currentRow++;
					}
					// Maps the position in the row to an odd sheet column: 0 gives 1, 1 gives 3, 2
					// gives 5.
					int column = 1 + (index % olumn) * 2;
					CreateNamedStyleCell(currentRow - 1, column, styleNames[index]);
				}
				CreateEmptyRow(currentRow);
				currentRow++;
			}

			if (addSeparatedRow)
			{
				CreateGroupSeparatorRow(ref currentRow);
			}

			sheet.WorkbookSet.EndUpdate();
		}

		/// <summary>
		/// Inserts a full-width title row at row and advances row past it. The category name goes
		/// in column 0 in bold, and the row is then merged.
		/// </summary>
		private void CreateGroupTitleRow(ref int row, string name)
		{
			_worksheet.InsertRows(row++, 1);
			IRange entireRow = _worksheet.Cells[row - 1, 0, row - 1, _worksheet.ColumnCount - 1];
			ApplyCellDefaultSettings(entireRow);
			entireRow.RowHeight = _groupRowHeight;

			entireRow = _worksheet.Cells[row - 1, 0];
			ApplyCellDefaultSettings(entireRow);
			entireRow.Text = name;
			entireRow.Font.Name = "Calibri";

			entireRow = _worksheet.Cells[row - 1, 0, row - 1, _worksheet.ColumnCount - 1];
			ApplyCellDefaultSettings(entireRow);
			entireRow.Interior.ApplyInterior(Fill.NoFill);
			ClearUnnecessaryStyle(entireRow);
			entireRow.Merge(false, true);
		}

		/// <summary>
		/// Inserts a merged, short row with a thin bottom border that visually separates two
		/// groups, and advances row.
		/// </summary>
		private void CreateGroupSeparatorRow(ref int row)
		{
			_worksheet.InsertRows(row++, 1);
			IRange range = _worksheet.Cells[row - 1, 0, row - 1, _worksheet.ColumnCount - 1];
			range.Merge(false, true);
			range.RowHeight = _groupSeparatorRowHeight;
			range.Borders[BordersIndex.Bottom].LineStyle = BorderLineStyle.Thin;
			range.Borders[BordersIndex.Bottom].Color = Color.FromArgb(GROUP_SEPARATOR_BORER_COLOR);
		}

		/// <summary>
		/// Spacing rows are as tall as the scaled spacing and hold no value, so data-row searches
		/// skip them.
		/// </summary>
		private void CreateEmptyRow(int row)
		{
			Worksheet sheet = Worksheet;
			sheet.InsertRows(row, 1);
			sheet.LayoutManager.SetRowHeight(row, _spacing);
		}

		/// <summary>
		/// The cell's value is the style name. The navigation and lookup methods find items by this
		/// non-null value.
		/// </summary>
		private void CreateNamedStyleCell(int row, int col, string styleName)
		{
			IRange range = _worksheet.Cells[row, col];
			range.ColumnWidth = _cellWidth;
			range.Value = styleName;
			ApplyCellDefaultSettings(range, false);
			// Normal is shown through its fake copy, whose merged formatting differs from the
			// gallery's own Normal.
			range.ApplyStyle(styleName == NormalStyleName ? FakeNormalStyleName : styleName);
			// Removes formatting that would not fit a preview cell: large fonts, indents,
			// rotation, super/subscript and diagonal borders.
			ClearUnnecessaryStyle(range);
		}

		/// <summary>
		/// Repaints one item and a 4-pixel margin around it, because the selection markers draw
		/// outside the cell bounds.
		/// </summary>
		internal void InvalidateNamedStyleCell(string styleName)
		{
			if (TryGetRowColumnByStyleName(styleName, out var row, out var column))
			{
				var sheet = Worksheet;
				sheet.WorkbookSet.BeginUpdate();
				var rect = spread.GetCellRectangle(0, 0, row, column);
				rect.Inflate(4, 4);
				spread.Invalidate(rect);
				sheet.WorkbookSet.EndUpdate();
			}
		}

		/// <summary>
		/// Resets alignment, borders, rotation and font to an 11-point black font; item cells pass
		/// isBold false before their own style is applied.
		/// </summary>
		private void ApplyCellDefaultSettings(IRange range, bool isBold = true)
		{
			range.WrapText = false;
			range.HorizontalAlignment = HorizontalAlignment.Left;
			range.VerticalAlignment = VerticalAlignment.Center;
			range.Borders.ApplyBorder(Border.NoBorder);
			range.Borders[BordersIndex.Bottom].LineStyle = BorderLineStyle.None;
			range.Orientation = 0;
			range.ShrinkToFit = false;

			var font = GrapeCity.Spreadsheet.Font.Empty;
			font.Size = 11;
			font.Bold = isBold;
			font.Strikethrough = false;
			font.Italic = false;
			font.Underline = UnderlineStyle.None;
			font.Color = Color.FromKnownColor(System.Drawing.KnownColor.Black, 0);
			range.Font.ApplyFont(font);
		}

		private void ClearUnnecessaryStyle(IRange range)
		{
			// Large-font styles are capped so their preview still fits the fixed row height.
			if (range.Font.Size > _maxCellFontSize)
				range.Font.Size = _maxCellFontSize;
			range.VerticalAlignment = VerticalAlignment.Center;
			range.IndentLevel = 0;
			range.Orientation = 0;
			range.Font.Superscript = false;
			range.Font.Subscript = false;
			range.Borders[BordersIndex.DiagonalDown].LineStyle = BorderLineStyle.None;
			range.Borders[BordersIndex.DiagonalUp].LineStyle = BorderLineStyle.None;
		}

		#region RalraNo Handler

		/// <summary>
		/// Returns the embedded spreadsheet to an empty, read-only gallery: no headers, gridlines,
		/// scrollbars, editing or drag actions.
		/// </summary>
		private void InitCellStylesSpread()
		{
			spread.Reset();
			_workbook.ShowSheetTabs = false;

			spread.TextTipPolicy = TextTipPolicy.Floating;
			spread.TextTipAppearance = new TipAppearance(System.Drawing.Color.White, System.Drawing.Color.FromArgb(255, 93, 93, 93),
				new System.Drawing.Font("Microsoft Sans Serif", 8.75f, System.Drawing.FontStyle.Regular));

			ralraNo1_Sheet1.ColumnHeader.Visible = false;
			ralraNo1_Sheet1.RowHeader.Visible = false;
			ralraNo1_Sheet1.ColumnFooter.Visible = false;
			ralraNo1_Sheet1.HorizontalGridLine = new GridLine(GridLineType.None);
			ralraNo1_Sheet1.VerticalGridLine = new GridLine(GridLineType.None);
			ralraNo1_Sheet1.GrayAreaBackColor = System.Drawing.Color.White;

			spread.SetCursor(CursorType.Normal, Cursors.Arrow);
			// The focus renderer paints the active cell (current style); the selection renderer
			// paints the hover marker.
			spread.FocusRenderer = new StyleSelectionIndicatorRenderer(this, StyleSelectionIndicatorRenderer.CURRENT_STYLE);
			spread.SelectionRenderer = new StyleSelectionIndicatorRenderer(this, StyleSelectionIndicatorRenderer.HOVER_STYLE_MOUSE);
			spread.HorizontalScrollBarPolicy = ScrollBarPolicy.Never;
			spread.VerticalScrollBarPolicy = ScrollBarPolicy.Never;
			spread.BorderStyle = System.Windows.Forms.BorderStyle.None;
			spread.SelectionBlockOptions = SelectionBlockOptions.None;
			spread.AllowDragDrop = false;
			spread.AllowDragFill = false;

			// Removing the handlers before adding them prevents double subscription when this runs
			// again through GenerateCollection(reset: true).
			spread.LeaveCell -= Spread_LeaveCell;
			spread.EditModeStarting -= Spread_EditModeStarting;
			spread.LeaveCell += Spread_LeaveCell;
			spread.EditModeStarting += Spread_EditModeStarting;

			Worksheet.View.ClearActiveCell();
			Worksheet.View.ClearSelections();
			Worksheet.ColumnCount = 0;
			Worksheet.RowCount = 0;
		}

		/// <summary>
		/// Cancels every edit, so item names cannot be changed.
		/// </summary>
		private void Spread_EditModeStarting(object sender, EditModeStartingEventArgs e)
		{
			e.Cancel = true;
		}

		/// <summary>
		/// Cancels leaving the cell, so user input cannot move the active cell; hover moves through
		/// selections instead.
		/// </summary>
		private void Spread_LeaveCell(object sender, LeaveCellEventArgs e)
		{
			e.Cancel = true;
		}

		/// <summary>
		/// Returns categories in display order. Custom (non-built-in) styles come first, but only
		/// if there are any and excluding the fake Normal; the built-in categories follow.
		/// </summary>
		private List<Tuple<string, List<string>>> GetAllStyles(RalraNo spread)
		{
			var workbook = spread.AsWorkbook();
			var styles = workbook.Styles;
			var result = new List<Tuple<string, List<string>>>();
			var styleNames = new List<string>();
			for (int i = 0, cnt = styles.Count; i < cnt; i++)
			{
				var style = styles[i];
				IStyle iStyle = style;
				if (style != null && !iStyle.BuiltIn)
				{
					if (iStyle.Name == FakeNormalStyleName)
						continue;

					styleNames.Add(iStyle.Name);
				}
			}
			if (styleNames.Count > 0)
			{
				result.Add(new Tuple<string, List<string>>(strCustom, styleNames));
			}
			result.AddRange(GetBuiltInStyles(spread));
			return result;
		}

		/// <summary>
		/// Walks a fixed list and closes a category after indices 3, 11, 17, 41 and 46. Styles that
		/// are missing or hidden are left out, and AddCategory drops categories that end up empty.
		/// </summary>
		private List<Tuple<string, List<string>>> GetBuiltInStyles(RalraNo spread)
		{
			var list = new List<Tuple<string, List<string>>>();
			var workbook = spread.AsWorkbook();
			var builtInStyles = new List<BuiltInStyle>
				{
					BuiltInStyle.Normal,
					BuiltInStyle.Bad,
					BuiltInStyle.Good,
					BuiltInStyle.Neutral,
					BuiltInStyle.Calc,
					BuiltInStyle.Check,
					BuiltInStyle.Explanatory,
					BuiltInStyle.Input,
					BuiltInStyle.Linked,
					BuiltInStyle.Note,
					BuiltInStyle.Output,
					BuiltInStyle.WarningText,
					BuiltInStyle.Heading1,
					BuiltInStyle.Heading2,
					BuiltInStyle.Heading3,
					BuiltInStyle.Heading4,
					BuiltInStyle.Title,
					BuiltInStyle.Total,
					BuiltInStyle.Accent1_20,
					BuiltInStyle.Accent2_20,
					BuiltInStyle.Accent3_20,
					BuiltInStyle.Accent4_20,
					BuiltInStyle.Accent5_20,
					BuiltInStyle.Accent6_20,
					BuiltInStyle.Accent1_40,
					BuiltInStyle.Accent2_40,
					BuiltInStyle.Accent3_40,
					BuiltInStyle.Accent4_40,
					BuiltInStyle.Accent5_40,
					BuiltInStyle.Accent6_40,
					BuiltInStyle.Accent1_60,
					BuiltInStyle.Accent2_60,
					BuiltInStyle.Accent3_60,
					BuiltInStyle.Accent4_60,
					BuiltInStyle.Accent5_60,
					BuiltInStyle.Accent6_60,
					BuiltInStyle.Accent1,
					BuiltInStyle.Accent2,
					BuiltInStyle.Accent3,
					BuiltInStyle.Accent4,
					BuiltInStyle.Accent5,
					BuiltInStyle.Accent6,
					BuiltInStyle.Comma,
					BuiltInStyle.Comma0,
					BuiltInStyle.Currency,
					BuiltInStyle.Currency0,
					BuiltInStyle.Percent
				};
			var builtInStylesNameList = new List<string>();
			for (int index = 0, count = builtInStyles.Count; index < count; index++)
			{
				IStyle style = workbook.Styles[builtInStyles[index]];
				if (style != null && !Styles.IsHidden(style))
				{
					builtInStylesNameList.Add(style.Name);
				}
				switch (index)
				{
					case 3: //'Good, Bad, Neutral'
						AddCategory(strGoodBadNeutral, ref list, ref builtInStylesNameList);
						break;
					case 11: //'Data Model'
						AddCategory(strDataModel, ref list, ref builtInStylesNameList);
						break;
					case 17: //'Titles And Headings'
						AddCategory(strTitlesHeadings, ref list, ref builtInStylesNameList);
						break;
					case 41: //'Themed Cell Styles'
						AddCategory(strThemedCellStyles, ref list, ref builtInStylesNameList);
						break;
					case 46: //'Number Format'
						AddCategory(strNumberFormat, ref list, ref builtInStylesNameList);
						break;
				}
			}
			return list;
		}

		/// <summary>
		/// Stores the collected names and gives the caller a fresh list, so each category keeps its
		/// own list object.
		/// </summary>
		private void AddCategory(string name, ref List<Tuple<string, List<string>>> builtStyles, ref List<string> styleNames)
		{
			if (styleNames.Count > 0)
			{
				builtStyles.Add(new Tuple<string, List<string>>(name, styleNames));
				styleNames = new List<string>();
			}
		}

		/// <summary>
		/// Item cells are on odd columns; even columns are spacers.
		/// </summary>
		private bool IsStyleColumn(int column)
		{
			return (column & 1) != 0;
		}

		/// <summary>
		/// Turns a pixel point into a sheet cell. It succeeds only on an odd column whose style is
		/// not the gallery's Normal, which rules out spacers and empty slots in a partly filled
		/// row. Normal items still qualify because they use the fake style.
		/// </summary>
		private bool TryGetStylePosition(Point location, out int row, out int column)
		{
			row = spread.GetRowViewportIndexFromY(location.Y);
			column = spread.GetColumnViewportIndexFromX(location.X);
			if ((row != -1) && (column != -1))
			{
				var range = spread.GetCellFromPixel(row, column, location.X, location.Y);
				row = range.Row;
				column = range.Column;
				if ((row != -1) && (column != -1) && IsStyleColumn(column))
				{
					string styleName = Worksheet.Cells[row, column].Style.Name;
					if (styleName != this.Worksheet.Workbook.Styles.GetStyle(BuiltInStyle.Normal).Name)
					{
						return true;
					}
				}
			}
			row = column = -1;
			return false;
		}

		/// <summary>
		/// Converts the fake Normal back to the real Normal name before the name is passed to
		/// commands.
		/// </summary>
		private string GetActualStyleName(int row, int column)
		{
			var styleName = _worksheet.Cells[row, column].Style.Name;
			if (styleName == FakeNormalStyleName)
			{
				return _worksheet.Workbook.Styles[BuiltInStyle.Normal].Name;
			}
			return styleName;
		}

		#endregion RalraNo Handler

		private void AttachEvents()
		{
			_contextMenuStrip.Opening += ContextMenuStrip_Opening;
			_contextMenuStrip.Closing += ContextMenuStrip_Closing;
			_contextMenuStrip.ItemClicked += ContextMenuStrip_ItemClicked;
			spread.DialogKey += Spread_DialogKey;
			spread.KeyDown += Spread_KeyDown;
			spread.MouseDown += Spread_MouseDown;
			spread.MouseMove += Spread_MouseMove;
			spread.MouseLeave += Spread_MouseLeave;
			spread.MouseUp += Spread_MouseUp;
			spread.MouseEnter += Spread_MouseEnter;
		}

		/// <summary>
		/// Clearing the last mouse hover lets later keyboard moves use the keyboard look.
		/// </summary>
		private void Spread_MouseLeave(object sender, EventArgs e)
		{
			_lastMouseHoverRow = _lastMouseHoverColumn = -1;
		}

		/// <summary>
		/// Swallows all keys; arrow and command keys are handled earlier in Spread_DialogKey.
		/// </summary>
		private void Spread_KeyDown(object sender, KeyEventArgs e)
		{
			e.Handled = true;
		}

		private void Spread_MouseDown(object sender, MouseEventArgs e)
		{
			TryGetStylePosition(e.Location, out _startRow, out _startColumn);
		}

		private void InitResources(ComponentResourceManager rsManager)
		{
			strCustom = rsManager.GetString("Dialog_Colors_Custom");
			strGoodBadNeutral = rsManager.GetString("NamedStyle_GoodBandNeutral");
			strDataModel = rsManager.GetString("NamedStyle_DataModel");
			strTitlesHeadings = rsManager.GetString("NamedStyle_TitlesHeadings");
			strThemedCellStyles = rsManager.GetString("NamedStyle_ThemedCellStyles");
			strNumberFormat = rsManager.GetString("NamedStyle_NumberFormat");
		}

		private void Spread_MouseEnter(object sender, EventArgs e)
		{
			HideRibbonToolTip();
		}

		private void Spread_MouseMove(object sender, MouseEventArgs e)
		{
			TryGetStylePosition(e.Location, out var row, out var column);
			SetHoverCell(row, column, true);
			_lastMouseHoverRow = row;
			_lastMouseHoverColumn = column;
		}

		/// <summary>
		/// Moves the hover marker, a one-cell selection, unless it is already on that cell. A
		/// negative row just clears it. The keyboard look is used unless the move came from the
		/// mouse or landed on the cell the mouse last hovered.
		/// </summary>
		private void SetHoverCell(int row, int column, bool fromMouse)
		{
			var view = Worksheet.View;
			Reference selection;

			if (view.SelectionCount == 1)
			{
				selection = view.GetSelection(0);
				if (selection.Row == row && selection.Column == column)
					return;
			}

			if (row <= -1)
			{
				view.ClearSelections(true);
				return;
			}

			var renderer = (StyleSelectionIndicatorRenderer)spread.SelectionRenderer;
			renderer.Type = (fromMouse || (row == _lastMouseHoverRow && column == _lastMouseHoverColumn))
				? StyleSelectionIndicatorRenderer.HOVER_STYLE_MOUSE
				: StyleSelectionIndicatorRenderer.HOVER_STYLE_KEYBOARD;
			view.ClearSelections(true);
			view.AddSelection(row, column, row, column, true, false);
		}

		/// <summary>
		/// With the order set up in InitContextMenuStrip, index 4 is the last entry, which
		/// ItemClicked maps to delete. It is disabled when the target is the Normal style.
		/// </summary>
		private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			var styleName = GetProcessedStyleName();
			if (!string.IsNullOrEmpty(styleName))
			{
				var menu = (ContextMenuStrip)sender;
				var applyMenuItem = menu.Items[4] as ToolStripMenuItem;
				var normalStyle = Workbook.Styles.GetStyle(BuiltInStyle.Normal);
				applyMenuItem.Enabled = styleName != normalStyle.Name;
			}
		}

		private void ContextMenuStrip_Closing(object sender, ToolStripDropDownClosingEventArgs e)
		{
			ToolStripDropDownCloseReason reason = e.CloseReason;
		}

		/// <summary>
		/// Maps the real Normal name to the fake one used in the grid; any other name is returned
		/// unchanged.
		/// </summary>
		internal string GetFakeStyleName(string styleName)
		{
			if (styleName == NormalStyleName)
				return FakeNormalStyleName;
			else
				return styleName;
		}

		/// <summary>
		/// Acts on the hovered item, or on the active one if nothing is hovered. Indices after the
		/// separator move down by one, giving 0 apply, 1 modify, 2 duplicate, 3 delete. Delete runs
		/// only if the source workbook still has that style.
		/// </summary>
		private void ContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			var styleName = GetProcessedStyleName();
			if (!string.IsNullOrEmpty(styleName))
			{
				var spread = this._srcSpread;
				var sheet = (Worksheet)spread.AsWorkbook().ActiveSheet;
				var clickedIndex = (sender as ContextMenuStrip).Items.IndexOf(e.ClickedItem);
				if (clickedIndex > 1)
					clickedIndex--;

				// The dropdown is closed and the marker cleared before a command runs, so any
				// dialog it opens is not covered by the gallery.
				this.DropDownClosed?.Invoke(this, EventArgs.Empty);
				var view = Worksheet.View;
				view.ClearSelections(true);

				if (!spread.ContainsFocus)
				{
					spread.Focus();
				}

				var ribbonBar = this._ribbonBar;
				switch (clickedIndex)
				{
					case 0:
						_isIgnoredScrollToCell = DroppedDown;
						ribbonBar.ExecuteCommand(BuiltInCommands.CellStyle, styleName);
						_isIgnoredScrollToCell = false;
						break;
					case 1:
						_isIgnoredScrollToCell = true;
						ribbonBar.ExecuteCommand(BuiltInCommands.ModifyCellStyle, styleName);
						_isIgnoredScrollToCell = false;
						break;
					case 2:
						ribbonBar.ExecuteCommand(BuiltInCommands.DuplicateCellStyle, styleName);
						break;
					case 3:
						if (spread.AsWorkbook().Styles[styleName] != null)
							ribbonBar.ExecuteCommand(BuiltInCommands.DeleteCellStyle, styleName);
						break;
				}
			}
		}

		/// <summary>
		/// Returns null when nothing is hovered and there is no active cell.
		/// </summary>
		private string GetProcessedStyleName()
		{
			GetProcessedRowColumn(out var row, out var column);
			if (row != -1)
			{
				return GetActualStyleName(row, column);
			}
			return null;
		}

		private void GetProcessedRowColumn(out int row, out int column)
		{
			var view = Worksheet.View;
			GetCurrentRowColumn(out row, out column);
			if (row == -1)
			{
				view.GetActiveCell(out row, out column);
			}
		}

		private void GetCurrentRowColumn(out int row, out int column)
		{
			var view = Worksheet.View;
			if (view.SelectionCount == 1)
			{
				var range = view.GetSelection(0);
				row = range.Row;
				column = range.Column;
			}
			else
			{
				row = column = -1;
			}
		}

		/// <summary>
		/// Keyboard navigation only when expanded. Arrow and paging keys move the hover marker;
		/// Apps opens the menu under the item, Enter applies the item, and Escape closes the
		/// dropdown.
		/// </summary>
		private void Spread_DialogKey(object sender, DialogKeyEventArgs e)
		{
			if (!DroppedDown)
				return;

			GetProcessedRowColumn(out var row, out var column);

			int actRow, actColumn;
			switch (e.KeyCode)
			{
				case Keys.Left:
					GetNextCellIndexes(row, column, out actRow, out actColumn, NavigationDirection.Left);
					break;
				case Keys.Right:
					GetNextCellIndexes(row, column, out actRow, out actColumn, NavigationDirection.Right);
					break;
				case Keys.Up:
					GetNextCellIndexes(row, column, out actRow, out actColumn, NavigationDirection.Up);
					break;
				case Keys.Down:
					GetNextCellIndexes(row, column, out actRow, out actColumn, NavigationDirection.Down);
					break;
				case Keys.Home:
				case Keys.PageUp:
					GetNextCellIndexes(row, column, out actRow, out actColumn, NavigationDirection.PageUp);
					break;
				case Keys.End:
				case Keys.PageDown:
					GetNextCellIndexes(row, column, out actRow, out actColumn, NavigationDirection.PageDown);
					break;
				case Keys.Apps:
					var anchorPoint = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(row, 0, column, 0);
					((Worksheet)_worksheet).Drawing.GetDistance(ref GrapeCity.Spreadsheet.Drawing.AnchorPoint.Origin, ref anchorPoint, out var colDistance, out var rowDistance);
					// The menu goes one cell height below the item, using the item's distance from
					// the sheet origin added to the parent form's position.
					_contextMenuStrip.Show(this, PointToClient(new Point(ParentForm.Left + (int)colDistance, ParentForm.Top + (int)rowDistance + _cellHeight)));
					e.Handled = true;
					return;
				case Keys.Enter:
					var styleName = GetProcessedStyleName();
					this.DropDownClosed?.Invoke(this, EventArgs.Empty);
					_ribbonBar.ExecuteCommand(BuiltInCommands.CellStyle, styleName);
					return;
				case Keys.Escape:
					this.DropDownClosed?.Invoke(this, EventArgs.Empty);
					return;
				default:
					return;
			}

			e.Handled = true;
			this.SetHoverCell(actRow, actColumn, false);
		}

		/// <summary>
		/// Computes the next item cell in the given direction, wrapping at row ends and at the
		/// start and end of the list. If no item is processed yet, it falls back to the current
		/// hover, which may be -1, -1.
		/// </summary>
		private void GetNextCellIndexes(int row, int column, out int nextRow, out int nextColumn, NavigationDirection direction = NavigationDirection.Right)
		{
			if (row == -1)
			{
				GetCurrentRowColumn(out nextRow, out nextColumn);
				return;
			}

			nextRow = row;
			nextColumn = column;
			switch (direction)
			{
				// From the first column, Left goes to the last item of the previous item row,
				// wrapping from the first row to the last.
				case NavigationDirection.Left:
					if (column == COL1)
					{
						nextRow = GetPrevDataRowIndex(row);
						nextColumn = GetLastDataColumnIndex(nextRow);
					}
					else
						nextColumn = nextColumn - COL1 * 2;
					return;
				// Up skips rows above that are too short to reach this column and keeps the column
				// on the first one that is long enough. If the search wraps, it moves one column
				// left, or from column 1 to the end of the previous row.
				case NavigationDirection.Up:
					nextRow = GetPrevDataRowIndex(nextRow);
					nextColumn = GetLastDataColumnIndex(nextRow);
					while (nextColumn < column && nextRow < row)
					{
						nextRow = GetPrevDataRowIndex(nextRow);
						nextColumn = GetLastDataColumnIndex(nextRow);
					}
					if (nextRow < row)
						nextColumn = column;
					else if (column > COL1)
						nextColumn = column - COL1 * 2;
					else
					{
						nextRow = GetPrevDataRowIndex(nextRow);
						nextColumn = GetLastDataColumnIndex(nextRow);
					}
					return;
				// From the last item in a row, Right goes to column 1 of the next item row,
				// wrapping to the first.
				case NavigationDirection.Right:
					if (nextColumn == GetLastDataColumnIndex(row))
					{
						nextRow = GetNextDataRowIndex(row);
						nextColumn = COL1;
					}
					else
						nextColumn = nextColumn + COL1 * 2;
					return;
				// Down is the mirror image of Up. It keeps the column on the next long enough row
				// below. After wrapping, it moves one column right, and if that column does not
				// exist it returns to the first item.
				case NavigationDirection.Down:
					nextRow = GetNextDataRowIndex(nextRow);
					nextColumn = GetLastDataColumnIndex(nextRow);
					while (nextColumn < column && nextRow > row)
					{
						nextRow = GetNextDataRowIndex(nextRow);
						nextColumn = GetLastDataColumnIndex(nextRow);
					}
					if (nextRow > row)
						nextColumn = column;
					else if (nextColumn > column)
						nextColumn = column + COL1 * 2;
					else
					{
						nextRow = GetNextDataRowIndex(nextRow);
						nextColumn = GetLastDataColumnIndex(nextRow);
						if (nextColumn > column)
							nextColumn = column + COL1 * 2;
						else
						{
							nextRow = GetNextDataRowIndex(0);
							nextColumn = COL1;
						}
					}
					return;
				// Home/PageUp go to the first item; End/PageDown go to the last item of the last
				// item row.
				case NavigationDirection.PageUp:
					nextRow = GetFirstDataRowIndex();
					nextColumn = COL1;
					return;
				case NavigationDirection.PageDown:
					nextRow = GetLastDataRowIndex();
					nextColumn = GetLastDataColumnIndex(nextRow);
					return;
				default:
					return;
			}
		}

		/// <summary>
		/// Searches forward for an item row: a row whose column 1 has a value and a style other
		/// than Normal. The search wraps from row 0 back up to row. It returns -1 if the grid has
		/// no items.
		/// </summary>
		private int GetNextDataRowIndex(int row)
		{
			var sheet = (Worksheet)_worksheet;
			var normalStyleName = NormalStyleName;
			var prevIndex = row;
			var count = sheet.RowCount;
			while (++prevIndex < count)
			{
				if (sheet.GetValue(prevIndex, COL1) != null && (sheet.Cells[prevIndex, COL1].Style.Name != normalStyleName))
				{
					return prevIndex;
				}
			}
			prevIndex = 0;
			while (prevIndex <= row)
			{
				if (sheet.GetValue(prevIndex, COL1) != null && (sheet.Cells[prevIndex, COL1].Style.Name != normalStyleName))
				{
					return prevIndex;
				}
				prevIndex++;
			}
			return -1;
		}

		/// <summary>
		/// Starting at the last row makes the wrapping search begin at row 0, so it returns the
		/// first item row.
		/// </summary>
		private int GetFirstDataRowIndex()
		{
			var sheet = Worksheet;
			return GetNextDataRowIndex(sheet.RowCount - 1);
		}

		/// <summary>
		/// Starting at row 0 makes the backward search wrap straight to the last row, so it returns
		/// the last item row.
		/// </summary>
		private int GetLastDataRowIndex()
		{
			return GetPrevDataRowIndex(0);
		}

		private string NormalStyleName
		{
			get
			{
				return Worksheet.Workbook.Styles.GetStyle(BuiltInStyle.Normal).Name;
			}
		}

		/// <summary>
		/// Backward version of GetNextDataRowIndex: it searches rows above row, then wraps from the
		/// last row down to row.
		/// </summary>
		private int GetPrevDataRowIndex(int row)
		{
			var sheet = (Worksheet)_worksheet;
			string normalStyleName = NormalStyleName;
			var nextIndex = row;
			while (nextIndex > 0)
			{
				nextIndex--;
				if (sheet.GetValue(nextIndex, COL1) != null && (sheet.Cells[nextIndex, COL1].Style.Name != normalStyleName))
				{
					return nextIndex;
				}
			}
			nextIndex = sheet.RowCount - 1;
			while (nextIndex >= row)
			{
				if (sheet.GetValue(nextIndex, COL1) != null && (sheet.Cells[nextIndex, COL1].Style.Name != normalStyleName))
				{
					return nextIndex;
				}
				nextIndex--;
			}
			return -1;
		}

		/// <summary>
		/// Returns the rightmost cell in the row that has a value and a non-Normal style; for an
		/// item row this is its last item.
		/// </summary>
		private int GetLastDataColumnIndex(int row)
		{
			int column = _worksheet.ColumnCount;
			if (column == 0 || row < 0)
				return -1;

			var sheet = (Worksheet)_worksheet;
			var normalStyleName = NormalStyleName;

			// Get the last column of actual data
			var nextIndex = column;
			// Counts down from the last column and stops at column 0. For a row with no match
			// it returns -1.
			while ((--nextIndex) >= 0)
			{
				if (sheet.GetValue(row, nextIndex) != null && (sheet.Cells[row, nextIndex].Style.Name != normalStyleName))
				{
					return nextIndex;
				}
			}
			return -1;
		}

		#region Show RibbonToolTip
		/// <summary>
		/// Treats the ribbon bar's command object as the C1 ribbon wrapper that owns the tooltip.
		/// </summary>
		private SpreadC1Ribbon GetC1RibbonControl()
		{
			return (SpreadC1Ribbon)_ribbonBar.Commands;
		}

		private void HideRibbonToolTip()
		{
			var c1Ribbon = GetC1RibbonControl();
			c1Ribbon?.HideToolTip();
		}
		#endregion

		/// <summary>
		/// A right click on an item opens the menu at the cursor. A left click closes the dropdown
		/// and applies the style, through the ribbon if there is one, or otherwise as an undoable
		/// command on the source's current selections.
		/// </summary>
		private void Spread_MouseUp(object sender, MouseEventArgs e)
		{
			if (TryGetStylePosition(e.Location, out var row, out var column))
			{
				if (e.Button == MouseButtons.Right)
				{
					_contextMenuStrip.Show(this, PointToClient(Cursor.Position));
					return;
				}

				if (e.Button == MouseButtons.Left)
				{
					//Keep apply action for normal mode
					var styleName = GetActualStyleName(row, column);
					// DropDownClosed handlers may change DroppedDown; diff records whether they
					// did and is later used to force the scroll.
					var preDroppedDown = DroppedDown;
					DropDownClosed?.Invoke(this, EventArgs.Empty);
					var diff = (preDroppedDown != DroppedDown);

					// In the compact view the style is applied only when the press and the release
					// happened on the same item.
					if (!DroppedDown)
					{
						if (row != _startRow || column != _startColumn) // not mouse up event when mouse down
							return;
					}

					_isIgnoredScrollToCell = DroppedDown;
					var ribbonBar = GetC1RibbonControl()?.RibbonBar;
					if (ribbonBar != null)
					{
						ribbonBar.ExecuteCommand(BuiltInCommands.CellStyle, styleName);
					}
					else
					{
						// Without a ribbon the style is applied directly to the source's selected
						// ranges. After success the marker is refreshed and focus returns to the
						// source spreadsheet.
						var sheet = (Worksheet)_srcSpread.AsWorkbook().ActiveSheet;
						RalraNo spread = _srcSpread;
						if (spread.UndoManager.Execute(Spreadsheet.Commands.CellStyleCommand.Apply(sheet, sheet.View.GetSelections(false), styleName)).Success)
						{
							_isIgnoredScrollToCell = false;
							this.ShowActiveCellStyle(diff);
							spread.Focus();
						}
					}
				}
			}
		}

		public event EventHandler DropDownClosed;

		#region IGalleryItemsPanel

		public event EventHandler<SelectedViewChangedEventArgs> SelectedViewChanged;

		/// <summary>
		/// Subscriptions are ignored, so this event is never raised.
		/// </summary>
		event EventHandler IGalleryItemsPanel.LastItemLostFocus
		{
			add {  }

			remove {  }
		}

		/// <summary>
		/// Forwards the interface event to the control's own SizeChanged event.
		/// </summary>
		event EventHandler IGalleryItemsPanel.SizeChanged
		{
			add
			{
				base.SizeChanged += value;
			}

			remove
			{
				base.SizeChanged -= value;
			}
		}

		/// <summary>
		/// Reports the gallery bounds to the host first, then reads the source's style: the active
		/// cell's style if there is one, otherwise the column style for a whole-column selection,
		/// otherwise the active row's style. It returns null when none applies.
		/// </summary>
		private string GetActiveStyleName()
		{
			SelectedViewChanged?.Invoke(this, new SelectedViewChangedEventArgs
			{
				SelectedView = spread.Bounds
			});

			var sheet = (Worksheet)_srcSpread.AsWorkbook().ActiveSheet;
			var activeCell = sheet.ActiveCell;
			if (activeCell != null)
			{
				return activeCell.Style.Name;
			}
			else if (sheet.View.SelectionCount > 0)
			{
				sheet.View.GetActiveCell(out var row, out var column);
				var selection = sheet.View.ActiveSelection;
				// A whole column counts as selected when the selection has row -1 or runs from row
				// 0 over every row.
				if (column >= 0 && column < sheet.ColumnCount)
				{
					if (selection.Row == -1 || (sheet.ColumnCount > 0 && selection.Row == 0 && selection.RowCount == sheet.RowCount))
					{
						return sheet.Columns[column].Style.Name;
					}
				}

				if (row >= 0 && row < sheet.RowCount)
				{
					return sheet.Rows[row].Style.Name;
				}
			}
			return null;
		}

		/// <summary>
		/// Marks the current style unless the user is already in the gallery, then widens the
		/// control to six item slots plus margins: 6 × 106 = 636 pixels at scale 1.
		/// </summary>
		public void OpeningGallery()
		{
			if (!spread.Focused)
			{
				var styleName = GetActiveStyleName();
				if (TryGetRowColumnByStyleName(styleName == NormalStyleName ? FakeNormalStyleName : styleName, out int actRow, out int actColumn))
				{
					Worksheet.View.SetActiveCell(actRow, actColumn);
					ShowActiveCellStyle();
				}

			}
			Size = new Size(DEFAULT_EXPAND_COLUMN_NUMBERS * (_cellWidth + _spacing) + Margin.Horizontal, PreferredHeight + Margin.Vertical);
		}

		public void ClosingGallery()
		{
			// Narrows the control to four item slots: 4 × 106 = 424 pixels plus margins at scale
			// 1.
			Size = new Size(DEFAULT_COLLAPSE_COLUMN_NUMBERS * (_cellWidth + _spacing) + Margin.Horizontal, PreferredHeight + Margin.Vertical);
		}

		public object GetFocusedItem()
		{
			return spread;
		}

		public bool FocusItem(object selectedItem)
		{
			return false;
		}

		/// <summary>
		/// Focus goes to the embedded spreadsheet and the active cell moves to column 1 of the
		/// first item row.
		/// </summary>
		public void FocusFirstItem()
		{
			spread.Focus();
			Worksheet.View.SetActiveCell(GetFirstDataRowIndex(), COL1);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);

			if (!spread.ContainsFocus)
				spread.Focus();
		}

		public void FocusLastItem()
		{
			spread.Focus();

			// Moving Left from the first item wraps to the last item of the previous row, which
			// wraps round to the last item of all.
			GetNextCellIndexes(GetFirstDataRowIndex(), COL1, out var row, out var column, NavigationDirection.Left);

			Worksheet.View.SetActiveCell(row, column);
		}

		public int GetItemWidth()
		{
			return Size.Width;
		}

		public void SetVisibleItems(int visibleItems)
		{
			//Nothing for spread view.
		}

		/// <summary>
		/// Reports a one-item rectangle at the given point through SelectedViewChanged, so the host
		/// can scroll that item into view.
		/// </summary>
		public void ScrollToCell(Point position)
		{
			SelectedViewChanged?.Invoke(this, new SelectedViewChangedEventArgs
			{
				SelectedView = new Rectangle(position, new Size(_cellWidth, _cellHeight))
			});
		}

		/// <summary>
		/// Reading this builds the grid first if it is still empty and the control is parented, so
		/// the height reflects the rows.
		/// </summary>
		internal int PreferredHeight
		{
			get
			{
				if (Worksheet.RowCount == 0 && Parent != null)
				{
					GenerateCollection(_srcSpread);
				}
				return (int)Worksheet.Rows.Height;
			}
		}

		/// <summary>
		/// Size of one compact gallery entry: four item slots wide and one cell high, each capped
		/// at C1_MAX_ITEM_SIZE. At scale 1 this is 424 × 22.
		/// </summary>
		internal Size ItemSize
		{
			get
			{
				return new Size(Math.Min(C1_MAX_ITEM_SIZE, DEFAULT_COLLAPSE_COLUMN_NUMBERS * (_cellWidth + _spacing)), Math.Min(C1_MAX_ITEM_SIZE, _cellHeight));
			}
		}

		internal Size ItemSpacing
		{
			get { return new Size(_spacing, _spacing); }
		}

		/// <summary>
		/// Name of a helper style that copies Normal for display. It picks the first numbered name
		/// not already used in the gallery workbook, for example suffix 1 and then 2, and then
		/// keeps it.
		/// </summary>
		private string FakeNormalStyleName
		{
			get
			{
				if (string.IsNullOrEmpty(_tempStyleName))
				{
					var index = 1;
					do
					{
						_tempStyleName = "_Normal_#_" + (index++);
					} while (_workbook.Styles[_tempStyleName] != null);
				}
				return _tempStyleName;
			}
		}

		#endregion IGalleryItemsPanel

		#region Component Designer generated code

		/// <summary>
		/// Besides the designer components, it drops the reference to the source spreadsheet.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			_srcSpread = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer setup: one docked, read-only sheet with no headers or gridlines, and DPI-based
		/// autoscaling that feeds ScaleControl.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			FlatScrollBarRenderer horizontalScrollBarRenderer = new FlatScrollBarRenderer();
			FlatScrollBarRenderer verticalScrollBarRenderer = new FlatScrollBarRenderer();
			this.spread = new TipEnabledSpread(LegacyBehaviors.None);
			this.spread.Sheets.Count = 1;
			this.ralraNo1_Sheet1 = this.spread.Sheets[0];
			((ISupportInitialize)(this.spread)).BeginInit();
			((ISupportInitialize)(this.ralraNo1_Sheet1)).BeginInit();
			this.SuspendLayout();
			// 
			// spread
			// 
			this.spread.AccessibleDescription = "ralraNo1, Sheet1, Row 0, Column 0";
			this.spread.Dock = DockStyle.Fill;
			this.spread.Font = new System.Drawing.Font("Calibri", 11F);
			this.spread.BorderCollapse = BorderCollapse.Enhanced;
			this.spread.HorizontalScrollBar.Buttons = new FpScrollBarButtonCollection("BackwardLineButton,ThumbTrack,ForwardLineButton");
			this.spread.HorizontalScrollBar.Name = "";
			horizontalScrollBarRenderer.ArrowColor = System.Drawing.Color.FromArgb(121, 121, 121);
			horizontalScrollBarRenderer.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			horizontalScrollBarRenderer.BorderActiveColor = System.Drawing.Color.FromArgb(171, 171, 171);
			horizontalScrollBarRenderer.TrackBarBackColor = System.Drawing.Color.FromArgb(219, 219, 219);
			this.spread.HorizontalScrollBar.Renderer = horizontalScrollBarRenderer;
			this.spread.HorizontalScrollBarPolicy = ScrollBarPolicy.Never;
			this.spread.Location = new Point(0, 0);
			this.spread.Margin = new Padding(0);
			this.spread.Name = "ralraNo1";
			this.spread.Size = new Size(656, 352);
			this.spread.TabIndex = 0;
			this.spread.TabStripPolicy = TabStripPolicy.Always;
			this.spread.VerticalScrollBar.Buttons = new FpScrollBarButtonCollection("BackwardLineButton,ThumbTrack,ForwardLineButton");
			this.spread.VerticalScrollBar.Name = "";
			verticalScrollBarRenderer.ArrowColor = System.Drawing.Color.FromArgb(121, 121, 121);
			verticalScrollBarRenderer.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			verticalScrollBarRenderer.BorderActiveColor = System.Drawing.Color.FromArgb(171, 171, 171);
			verticalScrollBarRenderer.TrackBarBackColor = System.Drawing.Color.FromArgb(219, 219, 219);
			this.spread.VerticalScrollBar.Renderer = verticalScrollBarRenderer;
			this.spread.VerticalScrollBarPolicy = ScrollBarPolicy.Never;
			// 
			// ralraNo1_Sheet1
			// 
			this.ralraNo1_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
			this.ralraNo1_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
			this.ralraNo1_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
			this.ralraNo1_Sheet1.ColumnHeader.Visible = false;
			this.ralraNo1_Sheet1.DefaultStyle.Locked = false;
			this.ralraNo1_Sheet1.DefaultStyle.Parent = "";
			this.ralraNo1_Sheet1.FilterBar.DefaultStyle.Locked = false;
			this.ralraNo1_Sheet1.FilterBar.DefaultStyle.Parent = "";
			this.ralraNo1_Sheet1.FilterBarHeaderStyle.Locked = false;
			this.ralraNo1_Sheet1.FilterBarHeaderStyle.Parent = "";
			this.ralraNo1_Sheet1.HorizontalGridLine = new GridLine(GridLineType.None);
			this.ralraNo1_Sheet1.OperationMode = OperationMode.ReadOnly;
			this.ralraNo1_Sheet1.RowHeader.DefaultStyle.Locked = false;
			this.ralraNo1_Sheet1.RowHeader.Visible = false;
			this.ralraNo1_Sheet1.SelectionStyle = SelectionStyles.None;
			this.ralraNo1_Sheet1.SheetCornerStyle.Locked = false;
			this.ralraNo1_Sheet1.SheetCornerStyle.VerticalAlignment = CellVerticalAlignment.Center;
			this.ralraNo1_Sheet1.VerticalGridLine = new GridLine(GridLineType.None);
			// 
			// CellStylesUIViewControl
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoSize = true;
			this.Controls.Add(this.spread);
			this.Name = "CellStylesUIViewControl";
			this.Size = new Size(426, 59);
			((ISupportInitialize)(this.spread)).EndInit();
			((ISupportInitialize)(this.ralraNo1_Sheet1)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
