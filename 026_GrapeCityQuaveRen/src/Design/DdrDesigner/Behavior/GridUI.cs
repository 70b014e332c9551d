/*
 * Draws and drives the design-time grid UI for a report item designer that also implements
 * IGridUIAdapter: a body glyph that lays out one child designer per cell, header strips above and
 * to the left of the grid, and a selection overlay. GridUI owns the header adorner, the selection
 * adorner and a body glyph it builds on first use, plus one GridBehavior that every glyph except
 * the corner header shares. It turns the adapter's row heights and column widths into display
 * rectangles for hit testing, painting and snapping. Designer size, control-add/remove and
 * selection-change events feed back into it: size changes re-lay the cell designers, and selection
 * changes swap the adorners in and out and repaint the affected areas. Header resizing starts a
 * designer transaction on the first drag step, ResizeComponent commits it, and the static
 * AdjustGridSizeFor methods then fit the designer and any composite parent to the new row or
 * column total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.Viewer.Common;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	/// <summary>
	/// Implements the base class for a variable-size grid containing one or more cells at arbitrary positions within the grid. 
	/// Performs such functions as grid resizing, column and row headers under the active glyph, and keeping track of the 
	/// general behavior of the UI.
	/// </summary>
	internal sealed class GridUI : IDisposable
	{
		/// <summary>
		/// NullRowColumnIndex
		/// </summary>
		private const int NullRowColumnIndex = -1;
		
		#region Nested types
		/// <summary>
		/// GridBodyGlyph
		/// </summary>
		private sealed class GridBodyGlyph : ControlBodyGlyph
		{
			/// <summary>
			/// grid
			/// </summary>
			private readonly GridUI grid;
			/// <summary>
			/// behavior
			/// </summary>
			private readonly GridBehavior behavior;

			/// <summary>
			/// GridBodyGlyph
			/// </summary>
			/// <param name="grid"></param>
			public GridBodyGlyph(GridUI grid)
				: base(grid.designer.BehaviorService, grid.designer)
			{
				// Assigns grid before InitializeCells, which reads grid.GridAdapter and
				// grid.designer. Each cell designer it adds to the grid designer's Controls raises
				// ControlAdded, which GridUI forwards to the notification service unless a reset
				// is running.
				this.grid = grid;
				InitializeCells();
				behavior = grid.Behavior;
			}

			/// <summary>
			/// Behavior
			/// </summary>
			public override Behavior Behavior =>
				behavior;


			/// <summary>
			/// Adjusts cell designers' bounds.
			/// </summary>
			public void AdjustDesigners()
			{
				// Called after the grid designer's size changes. Each cell's bounds are recomputed
				// from the current row heights and column widths and its designer is moved to
				// match, so the cells tile the grid's current geometry. Null cells and cells
				// without a designer are skipped.
				foreach (Cell cell in grid.GridAdapter.Cells)
				{
					if (cell != null && cell.Designer != null)
					{
						FixCellDesignerBounds(cell);
						// After the bounds change, the cell's glyph is sent to the back with this
						// body glyph passed as the reference, the same reordering that Reset and
						// AssignReportItemToCell apply.
						BehaviorService.SendGlyphToBack(cell.Designer.ControlGlyph, this);
					}
				}
			}

			/// <summary>
			/// The result lists every cell's snap glyphs ahead of the body's own.
			/// </summary>
			internal override IEnumerable<Glyph> GetAllSnapGlyphs()
			{
				// Cells are read as soon as any exist; cells without a designer or a glyph are
				// skipped.
				if (grid.GridAdapter.Cells == null || grid.GridAdapter.Cells.Count == 0)
					return base.GetAllSnapGlyphs();

				var glyphs = new List<Glyph>();
				foreach (Cell cell in grid.GridAdapter.Cells)
				{
					if (cell != null && cell.Designer != null && cell.Designer.ControlGlyph != null)
						glyphs.AddRange(cell.Designer.ControlGlyph.GetAllSnapGlyphs());
				}

				glyphs.AddRange(base.GetAllSnapGlyphs());
				return glyphs;
			}

			/// <summary>
			/// Reinitializes the cell designers and orders their glyphs in the behavior service
			/// </summary>
			public void Reset()
			{
				// Clearing Controls raises ControlRemoved for each cell designer, and that handler
				// takes the designer's glyph out of the default adorner. GridUI.Reset sets inReset
				// first, so no removal or addition is reported to the notification service while
				// the designers are rebuilt.
				grid.designer.Controls.Clear();
				InitializeCells();

				foreach (Cell cell in grid.GridAdapter.Cells)
				{
					if (cell != null && cell.Designer != null)
					{
						if (cell.Designer.ControlGlyph == null)
						{
							Trace.TraceInformation("ControlGlyph is null!");
						}
						BehaviorService.SendGlyphToBack(cell.Designer.ControlGlyph, this);

						// The cell is sent back first. Then every nested ReportItemDesigner at any
						// depth is brought in front of its own parent's glyph, since GetRecursive
						// walks the child Controls level by level; deeper items therefore stay
						// above the containers that hold them.
						foreach (var child in
							cell.Designer.Controls.OfType<ReportItemDesigner>().GetRecursive(control => control.Controls.OfType<ReportItemDesigner>()))
						{
							BehaviorService.BringGlyphToFront(child.ControlGlyph, child.Parent.ControlGlyph);
						}
					}
				}
			}

			/// <summary>
			/// recreates the specified pen
			/// </summary>
			/// <param name="color"></param>
			/// <returns></returns>
			internal static Pen GetSelectionPen(Color color)
			{
				// The pen is as wide as ThinSelectionFrameSize and inset, so the stroke stays
				// inside the outlined shape, and square caps close the corners where two edges
				// meet. The caller owns the pen and must dispose it, as DrawBorders does with
				// using.
				return new Pen(color, ThinSelectionFrameSize.Width)
				{
					Alignment = PenAlignment.Inset,
					StartCap = LineCap.Square,
					EndCap = LineCap.Square
				};
			}

			/// <summary>
			/// Returns a new brush on each call; DecorateDesignatedCells disposes it in its finally
			/// block.
			/// </summary>
			private static Brush GetCellBackgroundBrush()
			{
				return new SolidBrush(Color.FromKnownColor(KnownColor.ControlDark));
			}

			/// <summary>
			/// creates a selection path 
			/// </summary>
			/// <returns></returns>
			public GraphicsPath GetSelectionPath()
			{
				// Builds one path in adorner-window coordinates from the cached selection. Each
				// selected row adds its top line, right edge and bottom line; each selected column
				// adds its left line, bottom edge and right line; each selected cell adds its
				// rectangle. Out-of-range row or column indexes are skipped. The caller owns the
				// returned path.
				var selectionPath = new GraphicsPath();
				if (grid.gridSelection.HasSelectedRows)
					for (int i = 0; i < grid.gridSelection.Rows.Length; i++)
					{
						int row = grid.gridSelection.Rows[i];
						if (row >= 0 && row < grid.NumberOfRows)
						{
							// The row's top is the sum of the display heights above it plus the
							// body's top. Example: heights 20, 30 and 25 with row 2 give top = 50
							// + Bounds.Top, and the bottom line is drawn 25 lower.
							int top = grid.GetRowsHeight(0, row) + Bounds.Top;
							selectionPath.AddLine(Bounds.Left, top, Bounds.Right, top);
							selectionPath.AddLine(Bounds.Right, top, Bounds.Right,
								top += grid.ConversionService.VerticalLengthToDisplayUnits(grid.GridAdapter.RowHeights[row]));
							selectionPath.AddLine(Bounds.Left, top, Bounds.Right, top);
						}
					}

				if (grid.gridSelection.HasSelectedColumns)
					for (int i = 0; i < grid.gridSelection.Columns.Length; i++)
					{
						int column = grid.gridSelection.Columns[i];
						if (column >= 0 && column < grid.NumberOfColumns)
						{
							// Same scheme as rows on the horizontal axis: left is the total width
							// of the columns before this one plus the body's left edge, and the
							// assignment in the next call moves it to the column's right edge.
							int left = grid.GetColumnsWidth(0, column) + Bounds.Left;
							selectionPath.AddLine(left, Bounds.Top, left, Bounds.Bottom);
							selectionPath.AddLine(left, Bounds.Bottom, left +=
								grid.ConversionService.HorizontalLengthToDisplayUnits(grid.GridAdapter.ColumnWidths[column]), Bounds.Bottom);
							selectionPath.AddLine(left, Bounds.Top, left, Bounds.Bottom);
						}
					}

				if (grid.gridSelection.HasSelectedCells)
					for (int i = 0; i < grid.gridSelection.Cells.Length; i++)
					{
						// Cell.Bounds is relative to the grid origin, as FixCellDesignerBounds
						// stores it, so it is shifted by the body's location before being added.
						Rectangle cellBounds = grid.gridSelection.Cells[i].Bounds;
						cellBounds.Offset(Bounds.Left, Bounds.Top);
						selectionPath.AddRectangle(cellBounds);
					}
				return selectionPath;
			}

			/// <summary>
			/// SelectionHelper
			/// </summary>
			private sealed class SelectionHelper
			{
				/// <summary>
				/// SelectionElement
				/// </summary>
				private sealed class SelectionElement
				{
					#region fields

					/// <summary>
					/// adjacentBottom
					/// </summary>
					private bool adjacentBottom;
					/// <summary>
					/// adjacentLeft
					/// </summary>
					private bool adjacentLeft;
					/// <summary>
					/// adjacentRight
					/// </summary>
					private bool adjacentRight;
					/// <summary>
					/// adjacentTop
					/// </summary>
					private bool adjacentTop;
					/// <summary>
					/// bodyGlyph
					/// </summary>
					private readonly GridBodyGlyph bodyGlyph;
					/// <summary>
					/// column
					/// </summary>
					private readonly int column;
					/// <summary>
					/// row
					/// </summary>
					private readonly int row;
					#endregion

					#region constructors

					/// <summary>
					/// Initializes a new instance of the <see cref="SelectionElement"/> class.
					/// </summary>
					/// <param name="bodyGlyph">The body glyph.</param>
					/// <param name="row">The row.</param>
					/// <param name="column">The column.</param>
					public SelectionElement(GridBodyGlyph bodyGlyph, int row, int column)
						:
						this(bodyGlyph, row, column, false, false, false, false)
					{	
					}

					/// <summary>
					/// Initializes a new instance of the <see cref="SelectionElement"/> class.
					/// </summary>
					/// <param name="bodyGlyph">The body glyph.</param>
					/// <param name="row">The row.</param>
					/// <param name="column">The column.</param>
					/// <param name="adjacentLeft">if set to <c>true</c> [adjacent left].</param>
					/// <param name="adjacentTop">if set to <c>true</c> [adjacent top].</param>
					/// <param name="adjacentRight">if set to <c>true</c> [adjacent right].</param>
					/// <param name="adjacentBottom">if set to <c>true</c> [adjacent bottom].</param>
					public SelectionElement(GridBodyGlyph bodyGlyph, int row, int column, bool adjacentLeft, bool adjacentTop,
						bool adjacentRight, bool adjacentBottom)
					{
						// Each element is one row-and-column unit of the grid. The four adjacency
						// flags mark sides shared with another selected unit, and Draw skips those
						// sides, so only the outer outline of a selection is stroked.
						this.bodyGlyph = bodyGlyph;
						this.row = row;
						this.column = column;
						this.adjacentLeft = adjacentLeft;
						this.adjacentTop = adjacentTop;
						this.adjacentRight = adjacentRight;
						this.adjacentBottom = adjacentBottom;
					}
					#endregion

					#region properties
					/// <summary>
					/// AdjacentLeft
					/// </summary>
					public bool AdjacentLeft
					{
						get { return adjacentLeft; }
						set { adjacentLeft = value; }
					}

					/// <summary>
					/// AdjacentTop
					/// </summary>
					public bool AdjacentTop
					{
						get { return adjacentTop; }
						set { adjacentTop = value; }
					}

					/// <summary>
					/// AdjacentRight
					/// </summary>
					public bool AdjacentRight
					{
						get { return adjacentRight; }
						set { adjacentRight = value; }
					}

					/// <summary>
					/// AdjacentBottom
					/// </summary>
					public bool AdjacentBottom
					{
						get { return adjacentBottom; }
						set { adjacentBottom = value; }
					}

					/// <summary>
					/// Row
					/// </summary>
					public int Row
					{
						get { return row; }
					}

					/// <summary>
					/// Column
					/// </summary>
					public int Column
					{
						get { return column; }
					}
					#endregion

					#region methods
					/// <summary>
					/// draw the element into graphics with the specified pen
					/// </summary>
					/// <param name="graphics"></param>
					/// <param name="pen"></param>
					public void Draw(Graphics graphics, Pen pen)
					{
						// Position comes from the sums of all rows and columns before this unit,
						// and size from its own row and column, all in display units. Example:
						// column widths 40, 30 and 50 with Column 2 give left = 70 + Bounds.Left
						// and width 50. An out-of-range index makes GetColumnsWidth or
						// GetRowsHeight return 0.
						int left = (Column > 0 ? bodyGlyph.grid.GetColumnsWidth(0, Column) : 0) + bodyGlyph.Bounds.Left;
						int top = (Row > 0 ? bodyGlyph.grid.GetRowsHeight(0, Row) : 0) + bodyGlyph.Bounds.Top;
						int height = bodyGlyph.grid.GetRowsHeight(Row, 1);
						int width = bodyGlyph.grid.GetColumnsWidth(Column, 1);
						if (!AdjacentLeft)
							graphics.DrawLine(pen, left, top, left, top + height);
						if (!AdjacentTop)
							graphics.DrawLine(pen, left, top, left + width, top);
						if (!AdjacentRight)
							graphics.DrawLine(pen, left + width, top, left + width, top + height);
						if (!AdjacentBottom)
							graphics.DrawLine(pen, left, top + height, left + width, top + height);
					}
					#endregion
				}

				#region fields
				/// <summary>
				/// bodyGlyph
				/// </summary>
				private readonly GridBodyGlyph bodyGlyph;
				/// <summary>
				/// selectionElements
				/// </summary>
				private List<SelectionElement> selectionElements;
				#endregion

				#region constructors
				/// <summary>
				/// Initializes a new instance of the <see cref="SelectionHelper"/> class.
				/// </summary>
				/// <param name="bodyGlyph">The body glyph.</param>
				/// <param name="isErrorBorders">if set to <c>true</c> [is error borders].</param>
				public SelectionHelper(GridBodyGlyph bodyGlyph, bool isErrorBorders)
				{
					// A helper is built anew for every paint, so the elements reflect the grid's
					// selection at paint time. isErrorBorders picks the error cells instead of the
					// selected rows, columns and cells.
					this.bodyGlyph = bodyGlyph;
					Initialize(isErrorBorders);
				}
				#endregion

				#region methods
				/// <summary>
				/// draw the borders using the specified graphics and pen
				/// </summary>
				/// <param name="graphics"></param>
				/// <param name="pen"></param>
				public void DrawBorders(Graphics graphics, Pen pen)
				{
					// Each element strokes only its non-adjacent sides with the given pen; the
					// caller owns the pen.
					foreach (SelectionElement element in selectionElements)
						element.Draw(graphics, pen);
				}

				/// <summary>
				/// initializes the selectionelements-list
				/// </summary>
				/// <param name="isErrorBorders"></param>
				private void Initialize(bool isErrorBorders)
				{
					// All elements are collected before any adjacency is computed, because
					// GetAdjacent compares each element against the complete list. Computing
					// adjacency while adding would miss neighbours added later.
					selectionElements = new List<SelectionElement>();
					if (isErrorBorders)
					{
						if (bodyGlyph.grid.gridSelection.HasErrorCells)
						{
							foreach (Cell cell in bodyGlyph.grid.gridSelection.ErrorCells)
							{
								AddCell(cell);
							}
						}
					}
					else
					{
						if (bodyGlyph.grid.gridSelection.HasSelectedRows)
							foreach (int row in bodyGlyph.grid.gridSelection.Rows)
							{
								AddRow(row);
							}
						if (bodyGlyph.grid.gridSelection.HasSelectedColumns)
							foreach (int column in bodyGlyph.grid.gridSelection.Columns)
							{
								AddColumn(column);
							}
						if (bodyGlyph.grid.gridSelection.HasSelectedCells)
							foreach (Cell cell in bodyGlyph.grid.gridSelection.Cells)
							{
								AddCell(cell);
							}
					}
					foreach (SelectionElement elementToTest in selectionElements)
						GetAdjacent(elementToTest);
				}

				/// <summary>
				/// adds a row to the end of the selectionElements-list
				/// </summary>
				/// <param name="row"></param>
				private void AddRow(int row)
				{
					// The first unit of the row starts with AdjacentLeft set, so the row's
					// leftmost edge is not stroked. The row spans every column in ColumnWidths.
					AddElement(new SelectionElement(bodyGlyph, row, 0, true, false, false, false));
					for (int column = 1; column < bodyGlyph.grid.GridAdapter.ColumnWidths.Count; column++)
						AddElement(new SelectionElement(bodyGlyph, row, column));
				}

				/// <summary>
				/// adds a column to the end of the selectionElements-list
				/// </summary>
				/// <param name="column"></param>
				private void AddColumn(int column)
				{
					// Likewise, the first unit of the column starts with AdjacentTop set, so its
					// top edge is not stroked. The column spans every row in RowHeights.
					AddElement(new SelectionElement(bodyGlyph, 0, column, false, true, false, false));
					for (int row = 1; row < bodyGlyph.grid.GridAdapter.RowHeights.Count; row++)
						AddElement(new SelectionElement(bodyGlyph, row, column));
				}

				/// <summary>
				/// adds a cell to the end of the selectionElements-list
				/// </summary>
				/// <param name="cell"></param>
				private void AddCell(Cell cell)
				{
					// A merged cell adds every unit it spans, including its last row and column.
					// Example: a cell over rows 1-2 and columns 0-1 adds four units; GetAdjacent
					// later suppresses their shared inner edges, so only the outer 2x2 frame is
					// drawn.
					for (int row = cell.FirstRow; row <= cell.LastRow; row++)
						for (int column = cell.FirstColumn; column <= cell.LastColumn; column++)
							AddElement(new SelectionElement(bodyGlyph, row, column));
				}

				/// <summary>
				/// add an element to the end of the selectionElements-list
				/// </summary>
				/// <param name="element"></param>
				/// <returns></returns>
				private void AddElement(SelectionElement element)
				{
					// Contains matches by reference only. A second element at a row and column
					// already present is not added; any adjacency flags it carries are ORed into
					// the existing one. Example: a selected row adds unit (1,0) with AdjacentLeft;
					// a selected column 0 then offers (1,0) with no flags, and the stored unit
					// keeps AdjacentLeft.
					if (selectionElements.Contains(element))
						return;

					foreach (SelectionElement elementToTest in selectionElements)
					{
						if (elementToTest.Row == element.Row && elementToTest.Column == element.Column)
						{
							if (element.AdjacentLeft)
								elementToTest.AdjacentLeft = true;
							if (element.AdjacentTop)
								elementToTest.AdjacentTop = true;
							if (element.AdjacentRight)
								elementToTest.AdjacentRight = true;
							if (element.AdjacentBottom)
								elementToTest.AdjacentBottom = true;
							return;
						}
					}
					selectionElements.Add(element);
				}

				/// <summary>
				/// gets the adjacent elements for the specified element
				/// </summary>
				/// <param name="elementToTest"></param>
				private void GetAdjacent(SelectionElement elementToTest)
				{
					// Checks the element against every other one, so the cost grows with the
					// square of the number of units. A unit one column to the left sets
					// AdjacentLeft, one to the right AdjacentRight, one row above AdjacentTop and
					// one row below AdjacentBottom. Flags are only ever set here, never cleared.
					foreach (SelectionElement element in selectionElements)
					{
						if (elementToTest != element)
						{
							if (elementToTest.Row == element.Row && elementToTest.Column == element.Column + 1)
								elementToTest.AdjacentLeft = true;
							if (elementToTest.Row == element.Row && elementToTest.Column == element.Column - 1)
								elementToTest.AdjacentRight = true;
							if (elementToTest.Column == element.Column && elementToTest.Row == element.Row + 1)
								elementToTest.AdjacentTop = true;
							if (elementToTest.Column == element.Column && elementToTest.Row == element.Row - 1)
								elementToTest.AdjacentBottom = true;
						}
					}
				}
				#endregion
			}

			#region methods

			/// <summary>
			/// draws the borders using the specified graphics
			/// </summary>
			/// <param name="graphics"></param>
			public void DrawBorders(Graphics graphics)
			{
				// The normal selection outline is drawn first in the default selection colour.
				// Error cells, if any, are then stroked in red on top of it, and each pen is
				// disposed after its pass.
				using (Pen pen = GetSelectionPen(DefaultSelectionColor))
				{
					new SelectionHelper(this, false).DrawBorders(graphics, pen);
				}
				if (grid.gridSelection.HasErrorCells)
				{
					using (Pen pen = GetSelectionPen(Color.Red))
					{
						new SelectionHelper(this, true).DrawBorders(graphics, pen);
					}
				}
			}


			/// <summary>
			/// OnHitTest
			/// </summary>
			/// <param name="point"></param>
			/// <returns></returns>
			public override Cursor GetHitTest(Point point)
			{
				// Returns null when the point is over a cell whose glyph belongs to an
				// IReportItemCompositeDesigner, so the body does not claim that point. For a cell
				// whose designer is an IFieldSelectorDesigner, the hit test is delegated to that
				// cell's glyph. Any other point uses the base body hit test.
				Glyph glyph = behavior.GetControlGlyphFromPoint(point);
				// IReportItemCompositeDesigner case
				if (glyph != null && glyph.ComponentDesigner is IReportItemCompositeDesigner)
				{
					return null;
				}
				Cell cell = grid.GetCellFromPoint(point);
				if (cell != null && cell.Designer != null && cell.Designer is IFieldSelectorDesigner)   // CompositeDesigner case
				{
					return cell.Designer.ControlGlyph.GetHitTest(point);
				}
				return base.GetHitTest(point);
			}

			/// <summary>
			/// TestSubCellsSelected
			/// </summary>
			/// <param name="point"></param>
			/// <returns></returns>
			private bool TestSubCellsSelected(Point point)
			{
				// Descends through nested grids at the point. At the first cell whose designer is
				// not itself a grid, the result is true only if that cell's component is selected
				// and is also the object this body reports at the point. For a nested-grid cell,
				// the result is true when its component is selected or its own grid has selected
				// cells; otherwise the walk continues into that inner grid. A point outside any
				// cell ends the walk with false.
				GridUI g = grid;
				bool result = false;
				while (g != null)
				{
					Cell cell = g.GetCellFromPoint(point);
					if (cell == null)
						break;

					// looking for the leaf (which is not IGridUIAdapter)
					if (!(cell.Designer is IGridUIAdapter))
					{
						if (g.designer != null && g.designer.SelectionService != null && cell.Designer.Component != null &&
							g.designer.SelectionService.GetComponentSelected(cell.Designer.Component) &&
							object.Equals(GetObjectAtPoint(point), cell.Designer.Component))
						{
							result = true;
							break;
						}
						break;
					}

					var b = (IGridUIAdapter)cell.Designer;
					if (b.GridUI != null && b.GridUI.designer != null && b.GridUI.designer.SelectionService != null && cell.Designer.Component != null)
					{
						result = b.GridUI.designer.SelectionService.GetComponentSelected(cell.Designer.Component) ||
							(b.GridUI.gridSelection.Cells != null && b.GridUI.gridSelection.Cells.Length > 0);
					}

					if (result)
						break;
					g = b.GridUI;
				}
				return result;
			}

			/// <summary>
			/// TestNearestSubGridsHaveSelection
			/// </summary>
			/// <param name="gridUI"></param>
			/// <param name="point"></param>
			/// <param name="count"></param>
			private static bool TestNearestSubGridsHaveSelection(GridUI gridUI, Point point, ref int count)
			{
				// Descends recursively to the innermost grid under the point, and count grows by
				// one for each grid entered, so the caller can tell whether any nesting was
				// crossed. At the innermost grid, the cells other than the one under the point are
				// checked with TestSubGridsHaveSelection, and the result is true if any sibling
				// nested grid holds a cell selection. The ReferenceEquals test stops a cell whose
				// adapter returns this same grid from recursing into it again.
				if (gridUI == null)
					return false;

				count++;
				Cell cell = gridUI.GetCellFromPoint(point);
				if (cell == null || cell.Designer == null)
					return false;

				var adapter = cell.Designer as IGridUIAdapter;
				if (adapter != null && adapter.GridUI != null && !ReferenceEquals(adapter.GridUI, gridUI))
				{
					return TestNearestSubGridsHaveSelection(adapter.GridUI, point, ref count);
				}

				if (gridUI.GridAdapter == null)
					return false;

				foreach (Cell c in gridUI.GridAdapter.Cells)
				{
					if (c != null && !ReferenceEquals(c, cell) && c.Designer is IGridUIAdapter)
						if (TestSubGridsHaveSelection(c))
						{
							return true;
						}
				}

				return false;
			}

			private static bool TestShiftBehavior(GridUI gridUI, Point point)
			{
				// Applies only while Shift alone is held. Returns true when a cell lies under the
				// point and no other cell of this grid is selected; a single selected cell
				// elsewhere makes it false.
				if (Control.ModifierKeys != Keys.Shift || gridUI == null)
					return false;

				Cell cell = gridUI.GetCellFromPoint(point);
				if (cell == null || gridUI.GridAdapter == null || gridUI.GridAdapter.Cells == null)
					return false;

				foreach (Cell c in gridUI.GridAdapter.Cells)
				{
					if (c != null && !ReferenceEquals(c, cell) && gridUI.gridSelection.IsCellSelected(c))
					{
						return false;
					}
				}
				return true;
			}

			/// <summary>
			/// GetHitSelectionTest
			/// </summary>
			/// <param name="point"></param>
			/// <returns></returns>
			internal override Cursor GetHitSelectionTest(Point point)
			{
				// Returning null keeps this body glyph from claiming the point for selection.
				// Without Shift, that happens when a selected leaf item under the point is
				// reached, or when the descent crossed at least one nested grid (count above 1)
				// and a sibling nested grid has selected cells. With Shift, it happens when no
				// other cell of this grid is selected. Otherwise the ordinary body hit test
				// decides.
				if (Control.ModifierKeys != Keys.Shift)
				{
					if (TestSubCellsSelected(point))
						return null;

					int count = 0;
					if (TestNearestSubGridsHaveSelection(grid, point, ref count) && count > 1)
						return null;
				}
				else
				{
					if (TestShiftBehavior(grid, point))
						return null;
				}

				return base.GetHitTest(point);
			}

			/// <summary>
			/// GetObjectAtPoint
			/// </summary>
			/// <param name="point"></param>
			/// <returns></returns>
			internal override object GetObjectAtPoint(Point point)
			{
				// A Subtotal cell reports its DesignatedItem when the point falls inside the
				// triangular corner built by GetCellDesignatedArea. Every other point inside a
				// cell reports the cell designer's component, and points outside all cells fall
				// back to the base lookup.
				Cell cell = grid.GetCellFromPoint(point);
				if (cell != null)
				{
					if (cell.CellDesignation == Cell.Designation.Subtotal)
					{
						Region designatedArea = behavior.GetCellDesignatedArea(cell);
						Region region = designatedArea;
						if (designatedArea != null && region.IsVisible(point))
						{
							return cell.DesignatedItem;
						}
					}
					return cell.Designer.Component;
				}
				return base.GetObjectAtPoint(point);
			}

			/// <summary>
			/// ClipBounds
			/// </summary>
			public override Rectangle ClipBounds
			{
				get
				{
					// One pixel is added to the width and height, so the clip area also takes in
					// the pixel column and row on the right and bottom edges.
					Rectangle rect = ControlBounds;
					rect.Width += 1;
					rect.Height += 1;
					return rect;
				}
			}

			/// <summary>
			/// Bounds
			/// </summary>
			public override Rectangle Bounds
			{
				get
				{
					// When a fixed-size glyph exists, the body uses the bounds that glyph reports
					// instead of the designer-based rectangle; ControlBounds always gives the
					// latter. The selection path and cell drawing bounds are built from whichever
					// rectangle this returns.
					if (grid == null || grid.FixedSizeGlyph == null)
						return base.Bounds;
					return grid.FixedSizeGlyph.GetFixedSizeBounds();
				}
			}

			/// <summary>
			/// ControlBounds
			/// </summary>
			protected internal override Rectangle ControlBounds
			{
				// Always the base bounds, ignoring the fixed-size glyph; ClipBounds and
				// DecorateDesignatedCells use it.
				get { return base.Bounds; }
			}

			/// <summary>
			/// Paint
			/// </summary>
			/// <param name="pe"></param>
			public override void Paint(PaintEventArgs pe)
			{
				// The fixed-size frame is rendered first, then the body, then the cell decorations
				// and background fill. The last step is skipped when PaintSelectionOnly reports a
				// selection-only pass.
				if (grid.FixedSizeGlyph != null)
					grid.FixedSizeGlyph.RenderFixedSizeFrame(pe.Graphics);

				base.Paint(pe);
				if (!PaintSelectionOnly(pe))
					DecorateDesignatedCells(pe);
			}

			/// <summary>
			/// UIContext
			/// </summary>
			public override Guid UIContext
			{
				get { return grid.GridAdapter.GetUIContext(); }
			}

			#endregion

			/// <summary>
			/// InitializeCells
			/// </summary>
			private void InitializeCells()
			{
				// Adds each cell's designer to the grid designer in adapter order; AddCellDesigner
				// skips null cells and cells without a designer.
				foreach (Cell cell in grid.GridAdapter.Cells)
					AddCellDesigner(cell);
			}

			/// <summary>
			/// AddCellDesigner
			/// </summary>
			/// <param name="cell"></param>
			private void AddCellDesigner(Cell cell)
			{
				if (cell == null || cell.Designer == null)
					return;

				// The designer joins Controls before its bounds are fixed, and UpdateGrid then
				// runs on the cell designer at its new size.
				grid.designer.Controls.Add(cell.Designer);

				FixCellDesignerBounds(cell);
				cell.Designer.UpdateGrid();
			}

			/// <summary>
			/// FixCellDesignerBounds
			/// </summary>
			/// <param name="cell"></param>
			public void FixCellDesignerBounds(Cell cell)
			{
				if (cell == null || cell.Designer == null)
					return;

				ReportItemDesigner cellDesigner = cell.Designer;
				// Cell.Bounds is recomputed from the rows and columns the cell spans, in display
				// units relative to the grid origin, and the designer is moved to the same
				// rectangle. The report item then takes the size GetParentCellSize reports for the
				// cell, and EnsureChildrenSize fixes any descendants left at zero size.
				cell.Bounds = GetCellBounds(cell);
				cellDesigner.Bounds = cell.Bounds;

				// Use the new size for the child items
				var reportItem = cellDesigner.Component as ReportItem;
				if (reportItem != null)
				{
					Length cellWidth;
					Length cellHeight;
					cellDesigner.GetParentCellSize(out cellWidth, out cellHeight);
					reportItem.Width = cellWidth;
					reportItem.Height = cellHeight;
					EnsureChildrenSize(reportItem);
				}
			}

			/// <summary>
			/// Recursively synchronizes the child designers which have no size while their items have one
			/// </summary>
			/// <param name="reportItem"></param>
			private static void EnsureChildrenSize(ReportItem reportItem)
			{
				// Walks the item's designer's child controls recursively. A child designer whose
				// width or height is 0 while its report item has a non-zero width or height is
				// resynchronized from its component. An item without a site, host or designer
				// control ends the walk on that branch.
				if (reportItem == null || reportItem.Site == null)
					return;
				var designerHost = reportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (designerHost == null)
					return;
				var designer = designerHost.GetDesigner(reportItem) as Control;
				if (designer == null)
					return;
				foreach (var child in designer.Controls)
				{
					var childDesigner = child as ReportItemDesigner; //DataArea //TableDesigner also
					if (childDesigner != null && childDesigner.ReportItem != null)
					{
						Length zero = Length.Zero;
						if ((childDesigner.Width == 0 && childDesigner.ReportItem.Width != zero) ||
							(childDesigner.Height == 0 && childDesigner.ReportItem.Height != zero))
						{
							childDesigner.SynchronizeWithComponent();
						}
						EnsureChildrenSize(childDesigner.ReportItem);
					}
				}
			}

			/// <summary>
			/// GetCellBounds
			/// </summary>
			/// <param name="cell"></param>
			/// <returns></returns>
			private Rectangle GetCellBounds(Cell cell)
			{
				return grid.GetCellBounds(cell);
			}

			/// <summary>
			/// GetCellDrawingBounds
			/// </summary>
			/// <param name="cell"></param>
			/// <returns></returns>
			public Rectangle GetCellDrawingBounds(Cell cell)
			{
				// Converts the grid-relative Cell.Bounds to adorner coordinates by adding the
				// body's location. It relies on Cell.Bounds having been set by
				// FixCellDesignerBounds.
				Rectangle cellDrawingBounds = cell.Bounds;
				cellDrawingBounds.X += Bounds.Left;
				cellDrawingBounds.Y += Bounds.Top;
				return cellDrawingBounds;
			}

			/// <summary>
			/// DecorateDesignatedCells
			/// </summary>
			/// <param name="pe"></param>
			private void DecorateDesignatedCells(PaintEventArgs pe)
			{
				// Every cell that intersects the clip joins a region and, unless it is Reserved,
				// has its designation decorated. That region is then excluded from the clip, and
				// what remains of the body rectangle is filled with the ControlDark colour, so
				// only grid area outside those cells is shaded. The graphics state is saved and
				// restored, so the clip change does not carry over to later painting.
				Rectangle rectangle;
				Rectangle glyphBounds = ControlBounds;
				Brush backgroundCellBrush = null;
				Region cellsRegion = null;
				var graphicsState = pe.Graphics.Save();
				try
				{
					for (int i = 0; i < grid.GridAdapter.Cells.Count; i++)
					{
						rectangle = grid.GridAdapter.Cells[i].Bounds;
						rectangle.X += glyphBounds.Left;
						rectangle.Y += glyphBounds.Top;
						if (pe.ClipRectangle.IntersectsWith(rectangle))
						{
							if (cellsRegion == null)
								cellsRegion = new Region(rectangle);
							else
								cellsRegion.Union(rectangle);

							if (grid.GridAdapter.Cells[i].CellDesignation != Cell.Designation.Reserved)
							{
								behavior.DecorateCell(pe.Graphics, grid.GridAdapter.Cells[i]);
							}
						}
					}
					if (cellsRegion != null)
					{
						pe.Graphics.SetClip(cellsRegion, CombineMode.Exclude);
					}
					// Fills only when some part of the body is still visible after the cells are
					// excluded.
					if (pe.Graphics.Clip.IsVisible(glyphBounds))
					{
						backgroundCellBrush = GetCellBackgroundBrush();
						pe.Graphics.FillRectangle(backgroundCellBrush, glyphBounds);
					}
				}
				finally
				{
					if (backgroundCellBrush != null)
					{
						backgroundCellBrush.Dispose();
					}
					pe.Graphics.Restore(graphicsState);
				}
			}

			/// <summary>
			/// GetFixedPoints
			/// </summary>
			/// <returns></returns>
			internal override IEnumerable<SnapLines.SnapPoint> GetFixedPoints()
			{
				// Adds snap points at every column and row boundary of the grid, in twips, on top
				// of the base points. Columns give a BoundLeft pair (top and bottom) at each
				// column start and a BoundRight pair at each column end. Rows give BoundTop and
				// BoundBottom pairs at the left and right edges.
				var rect = GetComponentBoundsAsTwips();

				var snaps = new List<SnapLines.SnapPoint>(base.GetFixedPoints());

				float offset = rect.Left;
				for (int currentColumn = 0; currentColumn < grid.NumberOfColumns; currentColumn++)
				{
					snaps.Add(new SnapLines.SnapPoint(SnapLineType.BoundLeft, new PointF(offset, rect.Top)));
					snaps.Add(new SnapLines.SnapPoint(SnapLineType.BoundLeft, new PointF(offset, rect.Bottom)));
					// Example: rect.Left 1440 and column widths of 720 and 360 twips put BoundLeft
					// at 1440, BoundRight and BoundLeft at 2160, and BoundRight at 2520.
					offset += (float) grid.GetColumnsWidthLength(currentColumn, 1).ToTwips();
					snaps.Add(new SnapLines.SnapPoint(SnapLineType.BoundRight, new PointF(offset, rect.Top)));
					snaps.Add(new SnapLines.SnapPoint(SnapLineType.BoundRight, new PointF(offset, rect.Bottom)));
				}

				offset = rect.Top;
				for (int currentRow = 0; currentRow < grid.NumberOfRows; currentRow++)
				{
					snaps.Add(new SnapLines.SnapPoint(SnapLineType.BoundTop, new PointF(rect.Left, offset)));
					snaps.Add(new SnapLines.SnapPoint(SnapLineType.BoundTop, new PointF(rect.Right, offset)));
					offset += (float) grid.GetRowsHeightLength(currentRow, 1).ToTwips();
					snaps.Add(new SnapLines.SnapPoint(SnapLineType.BoundBottom, new PointF(rect.Left, offset)));
					snaps.Add(new SnapLines.SnapPoint(SnapLineType.BoundBottom, new PointF(rect.Right, offset)));
				}
				return snaps.AsReadOnly();
			}
		}

		/// <summary>
		/// CornerHeaderGlyph
		/// </summary>
		private sealed class CornerHeaderGlyph : Glyph
		{
			/// <summary>
			/// grid
			/// </summary>
			private readonly GridUI grid;

			/// <summary>
			/// CornerHeaderGlyph
			/// </summary>
			/// <param name="grid"></param>
			public CornerHeaderGlyph(GridUI grid)
				: base(new DefaultControlBehavior())
			{
				// The corner glyph gets its own DefaultControlBehavior instead of the shared
				// GridBehavior, so none of the grid's mouse, drag or resize handlers run for it.
				this.grid = grid;
			}

			/// <summary>
			/// Bounds
			/// </summary>
			public override Rectangle Bounds
			{
				get
				{
					if (grid.designer == null)
						return new Rectangle();

					// A header-sized square placed above and to the left of the designer's
					// top-left corner in adorner coordinates, where the row and column strips
					// meet. With no designer, the bounds are empty.
					Rectangle r = new Rectangle(0, 0, grid.headerAdornerWidth, grid.headerAdornerHeight);
					r.Location = grid.designer.BehaviorService.ControlToAdornerWindow(grid.designer);
					r.X -= grid.headerAdornerWidth;
					r.Y -= grid.headerAdornerHeight;
					return r;
				}
			}

			/// <summary>
			/// ComponentDesigner
			/// </summary>
			public override Control ComponentDesigner
			{
				get { return grid.designer; }
			}

			/// <summary>
			/// Component
			/// </summary>
			public override IComponent Component
			{
				get { return grid.designer.Component; }
			}

			/// <summary>
			/// OnHitTest
			/// </summary>
			/// <param name="p"></param>
			/// <returns></returns>
			public override Cursor GetHitTest(Point p)
			{
				// Claims the point with the behavior's cursor anywhere inside the square and
				// returns null elsewhere.
				if (Bounds.Contains(p))
					return Behavior.Cursor;

				return null;
			}

			/// <summary>
			/// Paint
			/// </summary>
			/// <param name="pe"></param>
			public override void Paint(PaintEventArgs pe)
			{
				if (pe == null || pe.Graphics == null)
					return;

				// Paints the corner as one raised block, using the same ControlRendering call as
				// an unselected column header.
				var ctrlRend = new ControlRendering(Component.Site);
				ctrlRend.DrawHorizontalConvexRectangle(Bounds, pe.Graphics, null, null);
			}
		}

		/// <summary>
		/// Horizontal header
		/// </summary>
		private sealed class HorizontalHeaderGlyph : Glyph
		{
			/// <summary>
			/// grid
			/// </summary>
			private readonly GridUI grid;
			/// <summary>
			/// hasSelectedColumns
			/// </summary>
			private bool hasSelectedColumns;

			/// <summary>
			/// GridHorizontalHeaderGlyph
			/// </summary>
			/// <param name="grid"></param>
			public HorizontalHeaderGlyph(GridUI grid)
				: base(grid.Behavior)
			{
				// Shares the grid's GridBehavior, so clicks and drags in the strip drive column
				// selection and column resizing.
				this.grid = grid;
			}

			/// <summary>
			/// Bounds
			/// </summary>
			public override Rectangle Bounds
			{
				get
				{
					if (grid.designer == null)
						return new Rectangle();

					// A strip as wide as the designer and headerAdornerHeight tall, directly above
					// the designer's adorner-window location.
					Rectangle r = new Rectangle(0, 0, grid.designer.Width, grid.headerAdornerHeight);
					r.Location = grid.designer.BehaviorService.ControlToAdornerWindow(grid.designer);
					r.Y -= grid.headerAdornerHeight;
					return r;
				}
			}


			/// <summary>
			/// ComponentDesigner
			/// </summary>
			public override Control ComponentDesigner
			{
				get { return grid.designer; }
			}

			/// <summary>
			/// Component
			/// </summary>
			public override IComponent Component
			{
				get { return grid.designer.Component; }
			}

			/// <summary>
			/// OnHitTest
			/// </summary>
			/// <param name="p"></param>
			/// <returns></returns>
			public override Cursor GetHitTest(Point p)
			{
				if (Bounds.Contains(p))
				{
					// Shows the horizontal sizing cursor only over a column boundary whose column
					// the adapter allows to size. The exception is the last column of a grid
					// nested in a parent grid, whose right edge is not offered for sizing.
					// Elsewhere in the strip the behavior's cursor is shown; outside it, null.
					int column = GetColumnBoundFromPoint(p);
					bool isLastColumn = column == grid.NumberOfColumns - 1 && grid.designer.IsParentGrid;
					if (column >= 0 && grid.GridAdapter.CanSizeColumn(column) && !isLastColumn)
					{
						return Cursors.SizeWE;
					}
					return Behavior.Cursor;
				}
				return null;
			}

			/// <summary>
			/// Paint
			/// </summary>
			/// <param name="pe"></param>
			public override void Paint(PaintEventArgs pe)
			{
				// The flag is reset before painting and set if any painted column is selected.
				// AddHeaderAdorner reads it later to know whether the strip still shows a
				// selection that needs repainting.
				hasSelectedColumns = false;
				if (grid.GridAdapter == null)
					return;

				int left = Bounds.Left;
				int width;
				var ctrlRend = new ControlRendering(Component.Site);
				for (int i = 0; i < grid.NumberOfColumns; i++)
				{
					// Columns whose display width is zero or less are not drawn and do not advance
					// left. Selected columns are drawn sunken (concave); others are drawn raised.
					if ((width = grid.ConversionService.HorizontalLengthToDisplayUnits(grid.GridAdapter.ColumnWidths[i])) <= 0)
						continue;

					bool columnSelected = grid.gridSelection.IsColumnSelected(i);
					var r = new Rectangle(left, Bounds.Top, width, Bounds.Height);
					if (columnSelected)
						ctrlRend.DrawHorizontalConcaveRectangle(r, pe.Graphics, null, null);
					else
						ctrlRend.DrawHorizontalConvexRectangle(r, pe.Graphics, null, null);

					if (columnSelected)
						hasSelectedColumns = true;
					left += width;
				}
			}

			/// <summary>
			/// GetObjectAtPoint
			/// </summary>
			/// <param name="point"></param>
			/// <returns></returns>
			internal override object GetObjectAtPoint(Point point)
			{
				// A column boundary takes precedence over a column body, so a click on an edge
				// resolves to the column to its left. When no column is hit, the grid's own
				// component is returned.
				int columnFromPoint;
				if ((columnFromPoint = GetColumnBoundFromPoint(point)) < 0)
					columnFromPoint = GetColumnFromPoint(point);

				if (columnFromPoint < 0)
					return Component;

				return grid.GridAdapter.GetComponentForColumn(columnFromPoint);
			}

			/// <summary>
			/// UIContext
			/// </summary>
			public override Guid UIContext
			{
				get { return grid.GridAdapter.GetUIContext(); }
			}

			/// <summary>
			/// GetColumnFromPoint
			/// </summary>
			/// <param name="point"></param>
			/// <returns></returns>
			internal int GetColumnFromPoint(Point point)
			{
				// Walks the columns left to right, accumulating display widths, and returns the
				// first whose strip slice contains the point, or -1. A zero-width column has an
				// empty rectangle and can never be hit.
				int left = Bounds.Left;
				Rectangle r;
				for (int i = 0; i < grid.NumberOfColumns; i++)
				{
					int width = grid.ConversionService.HorizontalLengthToDisplayUnits(grid.GridAdapter.ColumnWidths[i]);
					r = new Rectangle(left, Bounds.Top, width, Bounds.Height);
					if (r.Contains(point))
					{
						return i;
					}
					left += width;
				}
				return NullRowColumnIndex;
			}

			/// <summary>
			/// GetColumnBoundFromPoint
			/// </summary>
			/// <param name="point"></param>
			/// <returns></returns>
			internal int GetColumnBoundFromPoint(Point point)
			{
				// Tests a band GridBoundaryHitTestSize wide, centred on each column's right edge.
				// Example: Bounds.Left 10, widths 50 and 40, band width 4: column 0's band covers
				// x 58 to 61 and column 1's covers 98 to 101. Returns the index of the column
				// ending there, or -1.
				int start = Bounds.Left;
				Rectangle r;
				for (int i = 0; i < grid.NumberOfColumns; i++)
				{
					int width = grid.ConversionService.HorizontalLengthToDisplayUnits(grid.GridAdapter.ColumnWidths[i]);
					start += width;
					r = new Rectangle(start - GridBoundaryHitTestSize.Width / 2, Bounds.Top, GridBoundaryHitTestSize.Width, Bounds.Height);
					if (r.Contains(point))
					{
						return i;
					}
				}
				return NullRowColumnIndex;
			}

			/// <summary>
			/// hasSelectedColumns
			/// </summary>
			public bool HasSelectedColumns
			{
				get { return hasSelectedColumns; }
			}
		}

		/// <summary>
		/// VerticalHeaderGlyph
		/// </summary>
		private sealed class VerticalHeaderGlyph : Glyph
		{
			/// <summary>
			/// FontName
			/// </summary>
			private const string FontName = "Tahoma";
			/// <summary>
			/// FontSize
			/// </summary>
			private const int FontSize = 6;
			/// <summary>
			/// hasSelectedRows
			/// </summary>
			private bool hasSelectedRows;
			/// <summary>
			/// grid
			/// </summary>
			private readonly GridUI grid;

			/// <summary>
			/// GridVerticalHeaderGlyph
			/// </summary>
			/// <param name="grid"></param>
			public VerticalHeaderGlyph(GridUI grid)
				: base(grid.Behavior)
			{
				// Shares the grid's GridBehavior, so the row strip drives row selection and row
				// resizing.
				this.grid = grid;
			}

			/// <summary>
			/// Bounds
			/// </summary>
			public override Rectangle Bounds
			{
				get
				{
					if (grid.designer == null)
						return new Rectangle();

					// A strip headerAdornerWidth wide and as tall as the designer, directly to its
					// left.
					Rectangle r = new Rectangle(0, 0, grid.headerAdornerWidth, grid.designer.Height);
					r.Location = grid.designer.BehaviorService.ControlToAdornerWindow(grid.designer);
					r.X -= grid.headerAdornerWidth;
					return r;
				}
			}

			/// <summary>
			/// ComponentDesigner
			/// </summary>
			public override Control ComponentDesigner
			{
				get { return grid.designer; }
			}

			/// <summary>
			/// Component
			/// </summary>
			public override IComponent Component
			{
				get { return grid.designer.Component; }
			}

			/// <summary>
			/// OnHitTest
			/// </summary>
			/// <param name="p"></param>
			/// <returns></returns>
			public override Cursor GetHitTest(Point p)
			{
				if (Bounds.Contains(p))
				{
					// Mirrors the column header: the vertical sizing cursor appears only over a
					// sizeable row boundary, excluding the last row of a grid nested in a parent
					// grid.
					int row = GetRowBoundFromPoint(p);
					bool isLastRow = row == grid.NumberOfRows - 1 && grid.designer.IsParentGrid;
					if (row >= 0 && grid.GridAdapter.CanSizeRow(row) && !isLastRow)
					{
						return Cursors.SizeNS;
					}
					return Behavior.Cursor;
				}
				return null;
			}

			/// <summary>
			/// Paint
			/// </summary>
			/// <param name="pe"></param>
			public override void Paint(PaintEventArgs pe)
			{
				// Rows are painted top to bottom and drawn sunken when selected. A row with
				// non-positive height skips only its background; its image and text step and the
				// advance of top still run. Whether any row is selected is recorded for
				// AddHeaderAdorner.
				hasSelectedRows = false;
				if (grid.GridAdapter == null)
					return;

				int top = Bounds.Top;
				Font font = null;
				var ctrlRend = new ControlRendering(Component.Site);
				try
				{
					for (int i = 0; i < grid.NumberOfRows; i++)
					{
						RowHeaderImage rowHeaderImage = grid.GridAdapter.GetRowHeaderImage(i);
						int height = grid.ConversionService.VerticalLengthToDisplayUnits(grid.GridAdapter.RowHeights[i]);
						bool rowSelected = grid.gridSelection.IsRowSelected(i);
						if (height > 0)
						{
							var r = new Rectangle(Bounds.Left, top, Bounds.Width, height);
							if (rowSelected)
								ctrlRend.DrawVerticalConcaveRectangle(r, pe.Graphics, null, null);
							else
								ctrlRend.DrawVerticalConvexRectangle(r, pe.Graphics, null, null);
						}
						if (rowHeaderImage.Image != null)
						{
							// The image is centred in the row's slot. Example: header width 20,
							// row height 30 and a 16x16 image give a rectangle at Bounds.Left + 2
							// and top + 7.
							Rectangle r = new Rectangle(Bounds.Left + (Bounds.Width - rowHeaderImage.Image.Width) / 2, top + (height - rowHeaderImage.Image.Height) / 2, rowHeaderImage.Image.Width, rowHeaderImage.Image.Height);

							// fix rectangle width to appropriate header limits
							if (r.Right > Bounds.Right)
							{
								// A rectangle that runs past the header's right edge is cut back
								// to that edge, and its width never goes below zero.
								r.Width = Math.Max(0, Bounds.Right - r.Left);
							}

							// The image is drawn only when the row is strictly taller than it;
							// shorter rows show at most the text.
							if (height > rowHeaderImage.Image.Height)
							{
								pe.Graphics.DrawImage(rowHeaderImage.Image, r);
							}

							if (rowHeaderImage.TextPosition != RowHeaderImage.CombineTextPosition.NoText &&
								rowHeaderImage.Text.Length > 0)
							{
								// One font is created on first use and shared by all rows in this
								// paint, then disposed in the finally block.
								if (font == null)
									font = new Font(FontName, FontSize);
								var format = StringFormat.GenericDefault.Clone() as StringFormat;
								if (format != null)
								{
									format.LineAlignment = StringAlignment.Near;
									format.Alignment = StringAlignment.Near;
								}
								// Text starts a third of the way across the image rectangle, at
								// its top for RightTop and a quarter of the way down otherwise.
								r.Y = rowHeaderImage.TextPosition == RowHeaderImage.CombineTextPosition.RightTop ? r.Top : r.Top + r.Height / 4;
								r.X = r.Left + r.Width / 3;

								pe.Graphics.DrawString(rowHeaderImage.Text, font, SystemBrushes.ControlText, r, format);
							}
						}
						if (rowSelected)
							hasSelectedRows = true;
						top += height;
					}
				}
				finally
				{
					if (font != null)
						font.Dispose();
				}
			}

			/// <summary>
			/// GetRowFromPoint
			/// </summary>
			/// <param name="point"></param>
			/// <returns></returns>
			internal int GetRowFromPoint(Point point)
			{
				// Same walk as GetColumnFromPoint on the vertical axis: returns the first row
				// whose strip slice contains the point, or -1.
				int top = Bounds.Top;
				Rectangle r;
				for (int i = 0; i < grid.NumberOfRows; i++)
				{
					int height = grid.ConversionService.VerticalLengthToDisplayUnits(grid.GridAdapter.RowHeights[i]);
					r = new Rectangle(Bounds.Left, top, Bounds.Width, height);
					if (r.Contains(point))
					{
						return i;
					}
					top += height;
				}
				return NullRowColumnIndex;
			}


			/// <summary>
			/// GetRowBoundFromPoint
			/// </summary>
			/// <param name="point"></param>
			/// <returns></returns>
			internal int GetRowBoundFromPoint(Point point)
			{
				// Tests a band GridBoundaryHitTestSize high, centred on each row's bottom edge.
				// Example: Bounds.Top 0, heights 20 and 30 and band height 4 give bands at y 18 to
				// 21 and 48 to 51.
				int start = Bounds.Top;
				Rectangle r;
				for (int i = 0; i < grid.NumberOfRows; i++)
				{
					int height = grid.ConversionService.VerticalLengthToDisplayUnits(grid.GridAdapter.RowHeights[i]);
					start += height;
					r = new Rectangle(Bounds.Left, start - GridBoundaryHitTestSize.Height / 2, Bounds.Width, GridBoundaryHitTestSize.Height);
					if (r.Contains(point))
					{
						return i;
					}
				}
				return NullRowColumnIndex;
			}


			/// <summary>
			/// GetObjectAtPoint
			/// </summary>
			/// <param name="point"></param>
			/// <returns></returns>
			internal override object GetObjectAtPoint(Point point)
			{
				// A row boundary wins over a row body, and a point on no row resolves to the
				// grid's component.
				int rowFromPoint;
				if ((rowFromPoint = GetRowBoundFromPoint(point)) < 0)
					rowFromPoint = GetRowFromPoint(point);

				if (rowFromPoint < 0)
					return Component;

				return grid.GridAdapter.GetComponentForRow(rowFromPoint);
			}

			/// <summary>
			/// UIContext
			/// </summary>
			public override Guid UIContext
			{
				get { return grid.GridAdapter.GetUIContext(); }
			}

			/// <summary>
			/// hasSelectedRows
			/// </summary>
			public bool HasSelectedRows
			{
				get { return hasSelectedRows; }
			}
		}

		/// <summary>
		/// CellSelectionGlyph
		/// </summary>
		private sealed class CellSelectionGlyph : Glyph
		{
			private readonly GridUI _grid;

			/// <summary>
			/// CellSelectionGlyph
			/// </summary>
			/// <param name="grid"></param>
			public CellSelectionGlyph(GridUI grid)
				: base(grid.Behavior)
			{
				// The glyph never claims a hit, since GetHitTest returns null. It only paints the
				// body glyph's selection outlines on the separately managed selection adorner.
				_grid = grid;
			}

			/// <summary>
			/// Bounds
			/// </summary>
			public override Rectangle Bounds
			{
				get
				{
					if (_grid.designer == null)
					{
						return new Rectangle();
					}
					return new Rectangle(0, 0, _grid.designer.Width, _grid.designer.Height)
					{
						Location = _grid.designer.BehaviorService.ControlToAdornerWindow(_grid.designer)
					};
				}
			}

			/// <summary>
			/// ComponentDesigner
			/// </summary>
			public override Control ComponentDesigner => _grid.designer;

			/// <summary>
			/// Component
			/// </summary>
			public override IComponent Component => _grid.designer.Component;

			/// <summary>
			/// UIContext
			/// </summary>
			public override Guid UIContext => _grid.GridAdapter.GetUIContext();

			/// <summary>
			/// OnHitTest
			/// </summary>
			/// <param name="point"></param>
			/// <returns></returns>
			public override Cursor GetHitTest(Point point) => null;

			/// <summary>
			/// Paint
			/// </summary>
			/// <param name="pe"></param>
			public override void Paint(PaintEventArgs pe) => _grid.controlGlyph.DrawBorders(pe.Graphics);
		}
		#endregion

		#region fields

		/// <summary>
		/// controlGlyph
		/// </summary>
		private GridBodyGlyph controlGlyph;
		
		/// <summary>
		/// isDisposed
		/// </summary>
		private bool isDisposed;
		
		/// <summary>
		/// designer
		/// </summary>
		private readonly ReportItemDesigner designer;
		
		/// <summary>
		/// gridSelection
		/// </summary>
		private GridSelection gridSelection;
		
		/// <summary>
		/// DefaultSelectionColor
		/// </summary>
		private static readonly Color DefaultSelectionColor = Color.FromKnownColor(KnownColor.ControlDarkDark);

		/// <summary>
		/// headerAdorner
		/// </summary>
		private readonly Adorner headerAdorner;
		
		/// <summary>
		/// headerAdornerWidth
		/// </summary>
		private readonly int headerAdornerWidth = SectionDesigner.EmptySpaceLength;

		/// <summary>
		/// headerAdornerHeight
		/// </summary>
		private readonly int headerAdornerHeight = SectionDesigner.EmptySpaceLength;
		
		/// <summary>
		/// GridBoundaryHitTestSize
		/// </summary>
		private static Size GridBoundaryHitTestSize = ControlBodyGlyph.ThinSelectionFrameSize;
		
		/// <summary>
		/// notificationService
		/// </summary>
		private CoreNotificationService notificationService;

		/// <summary>
		/// selectionAdorner
		/// </summary>
		private readonly Adorner selectionAdorner;

		/// <summary>
		/// _fixedSizeGlyph
		/// </summary>
		private readonly FixedSizeGlyph _fixedSizeGlyph;

		/// <summary>
		/// Gets the internal fixed size glyph.
		/// </summary>
		/// <value>The <see cref="FixedSizeGlyph"/> object.</value>
		internal FixedSizeGlyph FixedSizeGlyph => _fixedSizeGlyph;

		/// <summary>
		/// inReset
		/// </summary>
		private bool inReset;

		/// <summary>
		/// subTotalCornerLength
		/// </summary>
		private static readonly Length subTotalCornerLength = new Length("8pt");

		/// <summary>
		/// behavior
		/// </summary>
		private readonly GridBehavior behavior;
		
		/// <summary>
		/// stopTrackingDesignerSize
		/// </summary>
		private bool stopTrackingDesignerSize = false;
		#endregion

		#region constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="designer">The report item designer this object will control.</param>
		public GridUI(ReportItemDesigner designer)
		{
			// The designer must have a behavior service and implement IGridUIAdapter, because
			// every glyph positions itself through that service and all row, column and cell data
			// comes through the adapter.
			if (designer == null)
			{
				throw new ArgumentNullException("designer");
			}
			if (designer.BehaviorService == null)
			{
				throw new ArgumentException("Behavior service is underfined for the designer", "designer");
			}
			if (!(designer is IGridUIAdapter))
			{
				throw new ArgumentException("Designer should implement IGridUIAdapter", "designer");
			}

			this.designer = designer;
			// The behavior is created before the header glyphs, because the column, row and
			// selection glyphs pass grid.Behavior to their base constructors. It is created after
			// designer is set, because the GridBehavior constructor subscribes to designer.Leave.
			behavior = new GridBehavior(this);

			headerAdorner = new Adorner(designer.BehaviorService);
			// The order matters. The corner glyph must stay at index 0, because GetBounds inflates
			// by its size; the horizontal header is at 1 and the vertical header at 2, the indexes
			// GetHorizontalHeaderGlyph and GetVerticalHeaderGlyph read.
			headerAdorner.Glyphs.Add(new CornerHeaderGlyph(this));
			headerAdorner.Glyphs.Add(new HorizontalHeaderGlyph(this));
			headerAdorner.Glyphs.Add(new VerticalHeaderGlyph(this));

			selectionAdorner = new Adorner(designer.BehaviorService);
			selectionAdorner.Glyphs.Add(new CellSelectionGlyph(this));

			// The fixed-size glyph is created here but only SelectionChangedCallback adds it to
			// the default adorner, when Utils.IsFplReport accepts the component and this designer
			// is the sole selection.
			_fixedSizeGlyph = new FixedSizeGlyph(designer.BehaviorService, designer, FixedSizeGlyphBehavior.AdjustWidthAndHeight);

			// Events are attached last, once every glyph and adorner they touch exists.
			AttachEvents();
		}
		#endregion

		#region properties
		/// <summary>
		/// ControlGlyph
		/// </summary>
		public Glyph ControlGlyph
		{
			get
			{
				// Returns null while the report item has no parent; no glyph is built then.
				if (designer.ReportItem == null || designer.ReportItem.Parent == null)
				{
					return null;
				}
				// The first read builds and registers the glyph and returns it.
				if (controlGlyph == null)
				{
					return GetControlGlyph();
				}
				return controlGlyph;
			}
		}

		internal Glyph GetControlGlyph()
		{
			// Builds the body glyph once and registers it with the default adorner; later calls
			// return the cached instance. Building it adds every cell designer to the grid
			// designer.
			if (designer.ReportItem == null || designer.ReportItem.Parent == null)
			{
				return null;
			}
			if (controlGlyph == null)
			{
				controlGlyph = new GridBodyGlyph(this);
				designer.BehaviorService.AddToDefaultAdorner(controlGlyph);
			}
			return controlGlyph;
		}

		/// <summary>
		/// ConversionService
		/// </summary>
		private ConversionService ConversionService
		{
			get { return designer.ConversionService; }
		}

		/// <summary>
		/// GridAdapter
		/// </summary>
		private IGridUIAdapter GridAdapter
		{
			// The designer itself seen as the adapter; the constructor has already checked that
			// the cast succeeds.
			get { return designer as IGridUIAdapter; }
		}

		/// <summary>
		/// Behavior
		/// </summary>
		private GridBehavior Behavior
		{
			get
			{
				return behavior;
			}
		}

		/// <summary>
		/// NotificationService
		/// </summary>
		private CoreNotificationService NotificationService
		{
			get
			{
				// Resolved from the component's site on first use and cached. While the service is
				// unavailable, the lookup is retried on every read.
				if (notificationService == null)
				{
					if (designer == null || designer.Component == null)
						return null;
					notificationService = designer.Component.Site.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
				}
				return notificationService;
			}
		}

		/// <summary>
		/// numberOfColumns
		/// </summary>
		private int NumberOfColumns
		{
			get
			{
				// The count comes straight from the adapter's list; a missing adapter or list
				// counts as zero columns, and the same holds for NumberOfRows.
				if (GridAdapter == null || GridAdapter.ColumnWidths == null)
					return 0;
				return GridAdapter.ColumnWidths.Count;
			}
		}

		/// <summary>
		/// numberOfRows
		/// </summary>
		private int NumberOfRows
		{
			get
			{
				if (GridAdapter == null || GridAdapter.RowHeights == null)
					return 0;
				return GridAdapter.RowHeights.Count;
			}
		}

		/// <summary>
		/// OriginalHeight
		/// </summary>
		public Length OriginalHeight
		{
			get
			{
				// Sums the design-unit row heights starting from Length.Empty, so a grid with no
				// rows yields an empty length. AdjustGridSizeForRows converts this sum to display
				// units to size the designer.
				var height = Length.Empty;
				for (int i = 0; i < NumberOfRows; i++)
					height += GridAdapter.RowHeights[i];

				return height;
			}
		}

		/// <summary>
		/// OriginalWidth
		/// </summary>
		public Length OriginalWidth
		{
			get
			{
				// Same sum over column widths; AdjustGridSizeForColumns and AdjustColumnWidths use
				// it as the grid's natural width.
				var width = Length.Empty;
				for (int i = 0; i < NumberOfColumns; i++)
					width += GridAdapter.ColumnWidths[i];

				return width;
			}
		}
		#endregion

		#region methods
		/// <summary>
		/// Gets the header adorner of the grid.
		/// </summary>
		/// <param name="grid"></param>
		public static implicit operator Adorner(GridUI grid)
		{
			// Lets a GridUI stand for its header adorner. AddHeaderAdorner and RemoveHeaderAdorner
			// rely on this to insert, find and remove this object in the behavior service's
			// Adorners list.
			return grid.headerAdorner;
		}

		/// <summary>
		/// CanAccept
		/// </summary>
		/// <param name="point"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public bool CanAccept(Point point, object data)
		{
			// Only navigator data is considered; anything else is refused. Navigator data that
			// holds no glyph collection, or holds several glyphs, or one glyph without a
			// component, is accepted. A single dragged item is accepted only when the cell under
			// the point is at least as wide and as tall, in component units, as the dragged
			// designer's minimal size.
			var navigator = data as DataObjectNavigator;
			if (navigator != null)
			{
				// Handling container-to-container drag'n'drop
				var items = navigator.GetObject() as GlyphCollection;
				if (items == null)
					return true;	// since it's definetely not a ReportItem

				// Multiple glyphs have to be accepted because the user may want to drop a container
				// holding multiple items
				if (items.Count > 1 || items[0] == null || items[0].Component == null)
				{
					return true;
				}

				// Two checks have to be made for a ReportItem:
				// 1) Itself. Getting minimum size
				var component = items[0].Component;
				var host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (host == null)
				{
					return false;
				}
				var designer = host.GetDesigner(component) as ReportItemDesigner;

				// 2) Potential container. Getting current cell size
				var cell = GetCellFromPoint(point);

				if (designer != null && cell != null && cell.Designer != null)
				{
					// Upper and left bounds should match
					DesignSize dragMinSize = designer.MinimalSize;
					// Example: a dragged item with a minimal size of 1in by 0.25in fits a cell of
					// 2in by 0.25in, but not one of 2in by 0.2in.
					return cell.Designer.ComponentWidth >= dragMinSize.Width
						   && cell.Designer.ComponentHeight >= dragMinSize.Height;
				}
			}
			return false;
		}

		/// <summary>
		/// GetCellFromPoint
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		private Cell GetCellFromPoint(Point point)
		{
			// Returns the first cell, in adapter order, whose designer's control glyph contains
			// the point in adorner coordinates. Cells without a designer or glyph are never hit.
			foreach (Cell cell in GridAdapter.Cells)
			{
				if (cell != null && cell.Designer != null && cell.Designer.ControlGlyph != null)
				{
					if (cell.Designer.ControlGlyph.Bounds.Contains(point))
					{
						return cell;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// GetColumnFromPoint
		/// </summary>
		/// <param name="glyph"></param>
		/// <param name="point"></param>
		/// <returns></returns>
		private int GetColumnFromPoint(Glyph glyph, Point point)
		{
			// Returns -1 unless the glyph is the column header and the point is off every column
			// boundary, so a press on a boundary does not start a column selection.
			var h = glyph as HorizontalHeaderGlyph;
			if (h == null || h.GetColumnBoundFromPoint(point) > NullRowColumnIndex)
			{
				return NullRowColumnIndex;
			}
			return h.GetColumnFromPoint(point);
		}

		/// <summary>
		/// GetRowFromPoint
		/// </summary>
		/// <param name="glyph"></param>
		/// <param name="point"></param>
		/// <returns></returns>
		private int GetRowFromPoint(Glyph glyph, Point point)
		{
			// Row counterpart: returns -1 off the row header or on a row boundary.
			var h = glyph as VerticalHeaderGlyph;
			if (h == null || h.GetRowBoundFromPoint(point) > NullRowColumnIndex)
			{
				return NullRowColumnIndex;
			}
			return h.GetRowFromPoint(point);
		}

		/// <summary>
		/// Reset
		/// </summary>
		/// <param name="invalidateCachedSelection"></param>
		public void Reset(bool invalidateCachedSelection)
		{
			// inReset stays set while the body glyph rebuilds its cell designers, so the
			// ControlAdded and ControlRemoved handlers skip their per-designer notifications. The
			// finally block clears it even if the rebuild throws. With invalidateCachedSelection,
			// the cached selection becomes an empty GridSelection.
			inReset = true;
			if (invalidateCachedSelection)
				gridSelection = new GridSelection();
			try
			{
				// Resetting children classes in the control glyph
				if (controlGlyph != null)
				{
					controlGlyph.Reset();
				}
			}
			finally
			{
				inReset = false;
			}
			// One aggregate components-changed notification replaces the per-designer
			// notifications suppressed during the rebuild.
			NotificationService.OnComponentsChanged(designer, NotificationService.EmptyComponentChangedEventArgs);
		}

		/// <summary>
		/// GetIemCell
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public Cell GetIemCell(ReportItem item)
		{
			// Matches the cell whose designer's component is the very same object as item. Cells
			// are searched in adapter order, and null is returned when none matches or the grid
			// has no cells.
			if (GridAdapter.Cells == null || GridAdapter.Cells.Count == 0)
				return null;
			foreach (Cell cell in GridAdapter.Cells)
			{
				if (cell != null && cell.Designer.Component == item)
				{
					return cell;
				}
			}
			return null;
		}

		/// <summary>
		/// GetBounds
		/// </summary>
		/// <returns></returns>
		public Rectangle GetBounds()
		{
			// The body bounds grown on every side by the corner glyph's size, so the result covers
			// both header strips. Example: a body at (10,20) sized 100x50 with 20-pixel headers
			// gives (-10,0) sized 140x90. The result is empty when no body glyph exists yet.
			if (controlGlyph == null)
				return new Rectangle();
			var bounds = controlGlyph.Bounds;
			if (headerAdorner != null && headerAdorner.Glyphs.Count > 0)
			{
				bounds.Inflate(headerAdorner.Glyphs[0].Bounds.Width, headerAdorner.Glyphs[0].Bounds.Height);
			}
			return bounds;
		}

		/// <summary>
		/// AdjustWidth by the specified delta
		/// </summary>
		/// <param name="delta"></param>
		public void AdjustWidth(Length delta)
		{
			// The area before the change is captured, so the invalidated region covers both the
			// old and the new extent. The old display and component widths are kept for the
			// rollback at the end.
			Length sourceComponentWidth = designer.ComponentWidth;
			int sourceWidth = designer.Width;
			var resizeRegion = new Region(GetBounds());

			Length width = designer.ComponentWidth + delta;
			var size = new DesignSize(width, designer.ComponentHeight);
			size = designer.RestrictToMinMaxSize(size);

			// Set deasigner width
			stopTrackingDesignerSize = true;
			// stopTrackingDesignerSize makes the SizeChanged callback skip GridAdapter.Update
			// while the designer width changes, so the adapter's columns are not recomputed from
			// this intermediate size. The callback still re-lays the cell designers.
			designer.Width = ConversionService.ToDisplayWidth(width);
			stopTrackingDesignerSize = false;

			// Avoiding the call into designer's code
			designer.SetShadowProperty("ComponentSize", size);

			resizeRegion.Union(GetBounds());
			designer.BehaviorService.Invalidate(resizeRegion);

			// When CanMoveGlyph rejects the body glyph after the change, the display width and the
			// report item width are set back to their saved values.
			if (!ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph))
			{
				designer.Width = sourceWidth;
				designer.ReportItem.Width = sourceComponentWidth;
			}
		}

		/// <summary>
		/// AdjustHeight by the specified delta
		/// </summary>
		/// <param name="delta"></param>
		public void AdjustHeight(Length delta)
		{
			// Same sequence as AdjustWidth on the vertical axis: suppressed size tracking, shadow
			// ComponentSize clamped by RestrictToMinMaxSize, invalidation of the old and new
			// bounds, and rollback when CanMoveGlyph fails.
			Length sourceComponentHeight = designer.ComponentHeight;
			int sourceHeight = designer.Height;
			var resizeRegion = new Region(GetBounds());

			Length height = designer.ComponentHeight + delta;
			var size = new DesignSize(designer.ComponentWidth, height);
			size = designer.RestrictToMinMaxSize(size);

			// Set designer height
			stopTrackingDesignerSize = true;
			designer.Height = ConversionService.ToDisplayHeight(height);
			stopTrackingDesignerSize = false;

			// Avoiding the call into designer's code
			designer.SetShadowProperty("ComponentSize", size);

			resizeRegion.Union(GetBounds());
			designer.BehaviorService.Invalidate(resizeRegion);

			if (!ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph))
			{
				designer.Height = sourceHeight;
				designer.ReportItem.Height = sourceComponentHeight;
			}
		}

		/// <summary>
		/// AdjustSize
		/// </summary>
		/// <param name="deltaWidth"></param>
		/// <param name="deltaHeight"></param>
		public void AdjustSize(Length deltaWidth, Length deltaHeight)
		{
			// Unlike AdjustWidth and AdjustHeight, the display size is changed by the converted
			// deltas instead of being set from the new component size. Both axes are rolled back
			// together when CanMoveGlyph fails.
			Length sourceComponentWidth = designer.ComponentWidth;
			int sourceWidth = designer.Width;

			Length sourceComponentHeight = designer.ComponentHeight;
			int sourceHeight = designer.Height;
			var resizeRegion = new Region(GetBounds());

			// Set designer size
			stopTrackingDesignerSize = true;
			designer.Width += ConversionService.ToDisplayWidth(deltaWidth);
			designer.Height += ConversionService.ToDisplayHeight(deltaHeight);
			stopTrackingDesignerSize = false;

			var size = new DesignSize(designer.ComponentWidth + deltaWidth, designer.ComponentHeight + deltaHeight);
			size = designer.RestrictToMinMaxSize(size);

			// Avoiding the call into designer's code
			designer.SetShadowProperty("ComponentSize", size);

			resizeRegion.Union(GetBounds());
			designer.BehaviorService.Invalidate(resizeRegion);

			if (!ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph))
			{
				designer.Width = sourceWidth;
				designer.Height = sourceHeight;
				designer.ReportItem.Width = sourceComponentWidth;
				designer.ReportItem.Height = sourceComponentHeight;
			}
		}

		/// <summary>
		/// AssignReportItemToCell
		/// </summary>
		/// <param name="item"></param>
		/// <param name="cell"></param>
		/// <returns></returns>
		public bool AssignReportItemToCell(ReportItem item, Cell cell)
		{
			// Replaces a cell's report item with item; Line items are refused. Both
			// layout-changing notices, for adding item and for deleting the cell's current item,
			// must be accepted before anything changes, and a selected old item is deselected
			// first. Only after the adapter swaps the item is the new cell designer registered,
			// sized and ordered behind the body glyph.
			if (cell == null || cell.Designer == null)
				return false;

			if (item is Line)
			{
				Trace.TraceError("Can't assign line item to the grid cells");
				return false;
			}

			// actual for UserSort, UserFilter e.t.c. containing for cell elements
			if (!designer.RaiseLayoutChanging(LayoutChangeType.ControlAdd, item.Name, item, null))
				return false;

			if (!designer.RaiseLayoutChanging(LayoutChangeType.ControlDelete, cell.Designer.ReportItem.Name, null, null))
				return false;

			if (designer.SelectionService.GetComponentSelected(cell.Designer.ReportItem))
				designer.SelectionService.SetSelectedComponents(null);

			if (!GridAdapter.AssignReportItemToCell(item, cell))
			{
				Trace.TraceError("Can't assign item {0} to cell", Convert.ToString(item));
				return false;
			}

			// The swapped-in cell designer is registered with the default adorner and fitted to
			// the cell before UpdateGrid and the glyph reordering run.
			designer.BehaviorService.AddToDefaultAdorner(cell.Designer);

			controlGlyph.FixCellDesignerBounds(cell);
			cell.Designer.UpdateGrid();
			designer.BehaviorService.SendGlyphToBack(cell.Designer.ControlGlyph, ControlGlyph);

			// The changed notices come in the reverse order of the changing ones: the delete
			// first, then the add. The cell's area is then repainted and the new item becomes the
			// only selection.
			designer.RaiseLayoutChanged(LayoutChangeType.ControlDelete);
			designer.RaiseLayoutChanged(LayoutChangeType.ControlAdd);
			designer.BehaviorService.Invalidate(controlGlyph.GetCellDrawingBounds(cell));
			designer.SelectionService.SetSelectedComponents(new IComponent[] { item }, SelectionTypes.Replace);

			return true;
		}

		/// <summary>
		/// CreateCellItem
		/// </summary>
		/// <param name="type"></param>
		/// <param name="forCell"></param>
		/// <returns></returns>
		public ReportItem CreateCellItem(Type type, Cell forCell)
		{
			// Creates a new item of the given type through the designer host, placed at zero
			// offset. With a target cell, its size is the total width and height of the columns
			// and rows the cell spans; without one, the designer's preferred size is used. Returns
			// null if the host, the item or its designer is missing.
			var host = designer.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
				return null;

			var reportItem = Utils.CreateReportItem(host, type);
			if (reportItem == null)
				return null;

			reportItem.Left = designer.DesignerCultureService.ZeroLength;
			reportItem.Top = designer.DesignerCultureService.ZeroLength;
			var myDesigner = host.GetDesigner(reportItem) as ReportItemDesigner;
			if (myDesigner == null)
				return null;

			var size = forCell != null
				? new DesignSize(GetColumnsWidthLength(forCell.FirstColumn, forCell.NumberOfColumns), GetRowsHeightLength(forCell.FirstRow, forCell.NumberOfRows))
				: myDesigner.GetPreferableComponentSize();
			reportItem.Width = size.Width;
			reportItem.Height = size.Height;

			myDesigner.InitializeComponentDefaults();

			if (forCell != null && myDesigner is TextBoxDesigner)
			{
				// A text box created for a cell takes over the cell designer's AutoMergeMode
				// shadow property, when there is one.
				var autoMergeMode = forCell.Designer.ShadowProperties["AutoMergeMode"];
				if (autoMergeMode != null)
					myDesigner.ShadowProperties[autoMergeMode.Name] = autoMergeMode;
			}

			return reportItem;
		}

		/// <summary>
		/// GetColumnsWidthLength
		/// </summary>
		/// <param name="fromColumn"></param>
		/// <param name="numberOfColumns"></param>
		/// <returns></returns>
		internal Length GetColumnsWidthLength(int fromColumn, int numberOfColumns)
		{
			// Sums column widths in design units for numberOfColumns columns starting at
			// fromColumn. Any index outside the grid makes the whole result Length.Empty, not a
			// partial sum. Example: with three columns, fromColumn 1 and count 3 reach column 3
			// and yield Empty; a count of 0 also yields Empty.
			Length length = Length.Empty;
			for (int column = fromColumn; column < fromColumn + numberOfColumns; column++)
			{
				if (column < 0 || column >= NumberOfColumns)
					return Length.Empty;
				length += GridAdapter.ColumnWidths[column];
			}
			return length;
		}

		/// <summary>
		/// GetRowsHeightLength
		/// </summary>
		/// <param name="fromRow"></param>
		/// <param name="numberOfRows"></param>
		/// <returns></returns>
		internal Length GetRowsHeightLength(int fromRow, int numberOfRows)
		{
			// Row counterpart with the same rule: any out-of-range row turns the whole result into
			// Length.Empty.
			Length length = Length.Empty;
			for (int row = fromRow; row < fromRow + numberOfRows; row++)
			{
				if (row < 0 || row >= NumberOfRows)
					return Length.Empty;
				length += GridAdapter.RowHeights[row];
			}
			return length;
		}

		/// <summary>
		/// GetColumnsWidth
		/// </summary>
		/// <param name="fromColumn"></param>
		/// <param name="numberOfColumns"></param>
		/// <returns></returns>
		private int GetColumnsWidth(int fromColumn, int numberOfColumns)
		{
			// Display-unit counterpart of GetColumnsWidthLength. Each column is converted
			// separately and summed, an out-of-range index yields 0, and a negative total is
			// clamped to 0 with a trace warning.
			int width = 0;
			for (int column = fromColumn; column < fromColumn + numberOfColumns; column++)
			{
				if (column < 0 || column >= NumberOfColumns)
					return 0;
				width += ConversionService.HorizontalLengthToDisplayUnits(GridAdapter.ColumnWidths[column]);
			}

			if (width < 0)
			{
				Trace.TraceWarning("Adjusting calculated cell width");
				width = 0;
			}
			return width;
		}

		/// <summary>
		/// GetRowsHeight
		/// </summary>
		/// <param name="fromRow"></param>
		/// <param name="numberOfRows"></param>
		/// <returns></returns>
		private int GetRowsHeight(int fromRow, int numberOfRows)
		{
			// Display-unit row sum; an out-of-range row yields 0. Unlike GetColumnsWidth, a
			// negative total is returned unchanged.
			int height = 0;
			for (int row = fromRow; row < fromRow + numberOfRows; row++)
			{
				if (row < 0 || row >= NumberOfRows)
					return 0;
				height += ConversionService.VerticalLengthToDisplayUnits(GridAdapter.RowHeights[row]);
			}
			return height;
		}

		/// <summary>
		/// MoveCellSelection
		/// </summary>
		/// <param name="cell"></param>
		/// <param name="e"></param>
		/// <returns></returns>
		public bool MoveCellSelection(Cell cell, KeyEventArgs e)
		{
			// Returns false for an unknown cell, a missing selection service or any key other than
			// the four arrows. For an arrow it returns true even when no neighbour exists, so the
			// key counts as handled. The selection changes only when a neighbour with a designer
			// is found.
			if (cell == null || GridAdapter.Cells.IndexOf(cell) < 0 || designer.SelectionService == null)
				return false;

			Cell nextCell;
			switch (e.KeyCode)
			{
				case Keys.Left:
					nextCell = GetNextColumnCell(cell, false);
					break;

				case Keys.Right:
					nextCell = GetNextColumnCell(cell, true);
					break;

				case Keys.Up:
					nextCell = GetNextRowCell(cell, false);
					break;

				case Keys.Down:
					nextCell = GetNextRowCell(cell, true);
					break;

				default:
					return false;
			}

			if (nextCell != null && nextCell.Designer != null)
			{
				designer.SelectionService.SetSelectedComponents(new IComponent[] { nextCell.Designer.ReportItem }, SelectionTypes.Replace);
			}
			return true;
		}

		/// <summary>
		/// GetNextColumnCell
		/// </summary>
		/// <param name="cell"></param>
		/// <param name="columnOnRight"></param>
		/// <returns></returns>
		private Cell GetNextColumnCell(Cell cell, bool columnOnRight)
		{
			// Scans all cells for one that starts in the column right after this cell (or ends in
			// the column right before it) and covers this cell's first row, as IsNearestRow
			// checks. The first match in adapter order wins.
			if (cell == null || GridAdapter.Cells.IndexOf(cell) < 0)
				return null;

			for (int i = 0; i < GridAdapter.Cells.Count; i++)
			{
				if ((columnOnRight && GridAdapter.Cells[i].FirstColumn == cell.LastColumn + 1) ||
				    (!columnOnRight && GridAdapter.Cells[i].LastColumn == cell.FirstColumn - 1))
				{
					if (IsNearestRow(cell, GridAdapter.Cells[i]))
						return GridAdapter.Cells[i];
				}
			}
			return null;
		}

		/// <summary>
		/// GetNextRowCell
		/// </summary>
		/// <param name="cell"></param>
		/// <param name="rowBelow"></param>
		/// <returns></returns>
		private Cell GetNextRowCell(Cell cell, bool rowBelow)
		{
			int cellIndex;
			// Moving down only considers cells after this one in the adapter's list; moving up
			// only considers cells before it, walking backwards. The neighbour must start right
			// below (or end right above) this cell and cover its first column.
			if (cell == null || (cellIndex = GridAdapter.Cells.IndexOf(cell)) < 0)
				return null;

			if (rowBelow)
			{
				for (int i = cellIndex + 1; i < GridAdapter.Cells.Count; i++)
				{
					if (GridAdapter.Cells[i].FirstRow == cell.LastRow + 1 && IsNearestColumn(cell, GridAdapter.Cells[i]))
						return GridAdapter.Cells[i];
				}
			}
			else
			{
				for (int i = cellIndex - 1; i >= 0; i--)
				{
					if (GridAdapter.Cells[i].LastRow == cell.FirstRow - 1 && IsNearestColumn(cell, GridAdapter.Cells[i]))
						return GridAdapter.Cells[i];
				}
			}
			return null;
		}

		/// <summary>
		/// IsNearestColumn
		/// </summary>
		/// <param name="cell1"></param>
		/// <param name="cell2"></param>
		/// <returns></returns>
		private static bool IsNearestColumn(Cell cell1, Cell cell2)
		{
			// The two clauses together hold exactly when cell2 spans cell1's first column.
			// Example: cell1 over columns 2-4 matches cell2 over columns 1-2 or 0-5, but not 3-4.
			return
				(cell2.FirstColumn <= cell1.FirstColumn && cell2.LastColumn >= cell1.LastColumn) ||
				(cell2.FirstColumn <= cell1.FirstColumn && cell2.LastColumn >= cell1.FirstColumn && cell2.LastColumn < cell1.LastColumn);
		}

		/// <summary>
		/// IsNearestRow
		/// </summary>
		/// <param name="cell1"></param>
		/// <param name="cell2"></param>
		/// <returns></returns>
		private static bool IsNearestRow(Cell cell1, Cell cell2)
		{
			// Row counterpart: true exactly when cell2 spans cell1's first row.
			return
				(cell2.FirstRow <= cell1.FirstRow && cell2.LastRow >= cell1.LastRow) ||
				(cell2.FirstRow <= cell1.FirstRow && cell2.LastRow >= cell1.FirstRow && cell2.LastRow < cell1.LastRow);
		}

		/// <summary>
		/// GetLeftOffset
		/// </summary>
		/// <param name="cell"></param>
		/// <returns></returns>
		private int GetLeftOffset(Cell cell)
		{
			// A cell's left offset from the grid origin is the display width of all columns before
			// it, and null yields 0. GetTopOffset applies the same rule to rows.
			if (cell != null)
				return GetColumnsWidth(0, cell.FirstColumn);
			return 0;
		}

		/// <summary>
		/// GetTopOffset
		/// </summary>
		/// <param name="cell"></param>
		/// <returns></returns>
		private int GetTopOffset(Cell cell)
		{
			if (cell != null)
				return GetRowsHeight(0, cell.FirstRow);
			return 0;
		}

		/// <summary>
		/// GetWidth
		/// </summary>
		/// <param name="cell"></param>
		/// <returns></returns>
		private int GetWidth(Cell cell)
		{
			if (cell != null)
				return GetColumnsWidth(cell.FirstColumn, cell.NumberOfColumns);
			return 0;
		}

		/// <summary>
		/// GetHeight
		/// </summary>
		/// <param name="cell"></param>
		/// <returns></returns>
		private int GetHeight(Cell cell)
		{
			if (cell != null)
				return GetRowsHeight(cell.FirstRow, cell.NumberOfRows);
			return 0;
		}

		/// <summary>
		/// GetCellBounds
		/// </summary>
		/// <param name="cell"></param>
		/// <returns></returns>
		private Rectangle GetCellBounds(Cell cell)
		{
			// The cell's rectangle relative to the grid origin, in display units. Example: widths
			// 40, 30 and 50 with heights 20 and 25 give a cell at column 1, row 1, spanning two
			// columns, the rectangle (40, 20, 80, 25).
			return new Rectangle(GetLeftOffset(cell), GetTopOffset(cell), GetWidth(cell), GetHeight(cell));
		}

		/// <summary>
		/// OnContainerInitialized
		/// </summary>
		public void OnContainerInitialized()
		{
			// Only the first child control is consulted. If it is a report item designer with a
			// glyph, the body glyph is brought in front relative to that glyph.
			if (designer.Controls.Count > 0)
			{
				var cellDesigner = designer.Controls[0] as ReportItemDesigner;
				if (cellDesigner != null && cellDesigner.ControlGlyph != null)
				{
					designer.BehaviorService.BringGlyphToFront(ControlGlyph, cellDesigner.ControlGlyph);
				}
			}
		}

		/// <summary>
		/// DesignerSizeChangedCallback
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DesignerSizeChangedCallback(object sender, EventArgs e)
		{
			// LastResizeBounds is refreshed to the new designer bounds first. Unless a resize has
			// set stopTrackingDesignerSize, the adapter then recomputes itself from the new size,
			// and each cell designer is refitted. The AdjustGridSizeFor methods also call this
			// directly, with null arguments, for grids nested in a parent grid.
			ResetLastResizeBounds();

			if (GridAdapter != null && !stopTrackingDesignerSize)
			{
				GridAdapter.Update();
			}
			if (controlGlyph != null)
			{
				controlGlyph.AdjustDesigners();
			}
		}

		/// <summary>
		/// SelectionChangedCallback
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SelectionChangedCallback(object sender, EventArgs e)
		{
			// Runs two passes around the refresh of the cached selection. The first pass, over the
			// old selection, collects for repainting the cells whose designated item is no longer
			// selected while their own item is not selected either; a cell with a designated item
			// that fails that test is remembered in gridSubItem. The second pass, over the new
			// selection, adds cells whose designated item has become selected, except the
			// remembered one. Each area is inflated by the thin frame width, so the frame is
			// repainted too.
			System.Drawing.Region invalidRegion = null;
			var gridSubItem = (IComponent)null;

			if (gridSelection.Cells != null)
				foreach (var cell in gridSelection.Cells)
				{
					if (cell.DesignatedItem != null && !designer.SelectionService.GetComponentSelected(cell.DesignatedItem) && cell.Designer != null &&
						!designer.SelectionService.GetComponentSelected(cell.Designer.ReportItem) && cell.Designer.ControlGlyph != null)
					{
						var cellDrawingBounds = controlGlyph.GetCellDrawingBounds(cell);
						cellDrawingBounds.Inflate(ControlBodyGlyph.ThinSelectionFrameSize.Width, ControlBodyGlyph.ThinSelectionFrameSize.Width);
						if (invalidRegion == null)
							invalidRegion = new Region(cellDrawingBounds);
						else
							invalidRegion.Union(cellDrawingBounds);
					}
					// There might be cell's without proper designer
					else if (cell.DesignatedItem != null)
					{
						gridSubItem = cell.DesignatedItem;
					}
				}

			// The adapter's current selection replaces the cache here, after the old one has been
			// read for repainting.
			gridSelection = GridAdapter.GetSelection();
			bool hasSelectedCells = gridSelection.Cells != null && gridSelection.Cells.Length > 0;
			bool hasSelectedColumns = gridSelection.Columns != null && gridSelection.Columns.Length > 0;
			bool hasSelectedRows = gridSelection.Rows != null && gridSelection.Rows.Length > 0;

			// Any selected cell, column or row brings in both the header and the selection
			// adorners. An empty selection removes them and repaints the grid with its headers.
			if (hasSelectedCells || hasSelectedColumns || hasSelectedRows)
			{
				AddHeaderAdorner(hasSelectedColumns, hasSelectedRows);
				AddSelectionAdorner();
			}
			else
			{
				RemoveHeaderAdorner(true);
				RemoveSelectionAdorner();
			}

			if (hasSelectedCells)
			{
				foreach (Cell cell in gridSelection.Cells)
				{
					if (cell.DesignatedItem != null && !ReferenceEquals(gridSubItem, cell.DesignatedItem)
						&& designer.SelectionService.GetComponentSelected(cell.DesignatedItem)
						&& cell.Designer != null && !designer.SelectionService.GetComponentSelected(cell.Designer.ReportItem)
						&& cell.Designer.ControlGlyph != null)
					{
						var cellDrawingBounds = controlGlyph.GetCellDrawingBounds(cell);
						cellDrawingBounds.Inflate(ControlBodyGlyph.ThinSelectionFrameSize.Width, ControlBodyGlyph.ThinSelectionFrameSize.Width);
						if (invalidRegion == null)
							invalidRegion = new Region(cellDrawingBounds);
						else
							invalidRegion.Union(cellDrawingBounds);
					}
				}
			}
			if (invalidRegion != null)
				designer.BehaviorService.Invalidate(invalidRegion);

			// For reports that Utils.IsFplReport accepts, the fixed-size glyph is shown only while
			// this designer is the single selected component, and the whole behavior service is
			// repainted either way.
			if (Utils.IsFplReport(designer.Component))
			{
				if (designer.IsComponentSelected && designer.SelectionService.SelectionCount == 1)
					designer.BehaviorService.AddToDefaultAdorner(_fixedSizeGlyph);
				else
					designer.BehaviorService.RemoveGlyph(_fixedSizeGlyph);

				designer.BehaviorService.Invalidate();
			}
		}

		/// <summary>
		/// DesignerControlRemovedHandler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DesignerControlRemovedHandler(object sender, ControlEventArgs e)
		{
			// Every removed report item designer loses its glyph from the default adorner, even
			// during a reset; only the removal notice is suppressed while inReset is set.
			var d = e.Control as ReportItemDesigner;
			if (d == null)
				return;
			d.BehaviorService.RemoveFromDefaultAdorner(d);
			if (inReset)
				return;
			NotificationService.OnComponentRemoved(designer, d.ReportItem);
		}

		/// <summary>
		/// DesignerControlAddedHandler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DesignerControlAddedHandler(object sender, ControlEventArgs e)
		{
			// Outside a reset, each added report item designer is reported to the notification
			// service. This handler does not register the designer's glyph.
			if (inReset) return;
			var d = e.Control as ReportItemDesigner;
			if (d == null)
				return;
			NotificationService.OnComponentAdded(designer, d.ReportItem);
		}

		/// <summary>
		/// DetachEvents
		/// </summary>
		private void DetachEvents()
		{
			// Removes the same handlers that AttachEvents adds, from the designer and from the
			// notification service.
			if (designer != null)
			{
				designer.SizeChanged -= DesignerSizeChangedCallback;
				designer.ControlRemoved -= DesignerControlRemovedHandler;
				designer.ControlAdded -= DesignerControlAddedHandler;
			}
			if (NotificationService != null)
			{
				NotificationService.SelectionChanged -= SelectionChangedCallback;
			}
		}

		/// <summary>
		/// AttachEvents
		/// </summary>
		private void AttachEvents()
		{
			// Size, control-add and control-remove events come from the designer, and selection
			// changes come from the notification service. Without that service, the grid never
			// reacts to selection changes.
			if (designer != null)
			{
				designer.SizeChanged += DesignerSizeChangedCallback;
				designer.ControlRemoved += DesignerControlRemovedHandler;
				designer.ControlAdded += DesignerControlAddedHandler;
			}
			if (NotificationService != null)
			{
				NotificationService.SelectionChanged += SelectionChangedCallback;
			}
		}

		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			// A second call returns at once. Adorners are removed without repainting the grid, the
			// fixed-size glyph is taken out of the behavior service, and the event handlers are
			// detached.
			if (isDisposed) return;

			bool invalidateGrid = false;
			RemoveHeaderAdorner(invalidateGrid);
			RemoveSelectionAdorner();

			if (_fixedSizeGlyph != null)
				designer.BehaviorService.RemoveGlyph(_fixedSizeGlyph);

			DetachEvents();

			isDisposed = true;
		}

		/// <summary>
		/// EnsureContainerSize
		/// </summary>
		/// <param name="itemDesigner"></param>
		/// <param name="newBounds"></param>
		private static void EnsureContainerSize(ReportItemDesigner itemDesigner, Rectangle newBounds)
		{
			// Designer might be in disposed and hence may have no acsess to the services
			if (itemDesigner == null || itemDesigner.ReportItem == null || itemDesigner.ReportItem.Site == null)
				return;

			var host = itemDesigner.ReportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
				return;

			// If the parent's designer is a composite designer, it receives the new bounds
			// converted from display units to design units with grid spacing, in the units of the
			// item's Left and Width. The callers update the parent before the grid's own bounds
			// change.
			var composite = host.GetDesigner(itemDesigner.ReportItem.Parent) as IReportItemCompositeDesigner;
			composite?.SetBounds(
				itemDesigner.ConversionService.DisplayPointToDesignPointWithGridSpacing(newBounds.Location, itemDesigner.ReportItem.Left.OriginalUnit),
				itemDesigner.ConversionService.DisplaySizeToDesignSizeWithGridSpacing(newBounds.Size, itemDesigner.ReportItem.Width.OriginalUnit));
		}

		/// <summary>
		/// AddHeaderAdorner
		/// </summary>
		private void AddHeaderAdorner(bool hasSelectedColumns, bool hasSelectedRows)
		{
			// The first call inserts the header adorner at index 0 of the behavior service's list
			// and repaints the grid and its headers. Later calls repaint a header strip only when
			// it has a selection now or had one when it was last painted, so clearing a column or
			// row selection also clears its highlight.
			if (!designer.BehaviorService.Adorners.Contains(this))
			{
				designer.BehaviorService.Adorners.Insert(0, this);
				InvalidateGrid(true);
				return;
			}

			if (hasSelectedColumns || GetHorizontalHeaderGlyph().HasSelectedColumns)
			{
				designer.BehaviorService.Invalidate(GetHorizontalHeaderGlyph().Bounds);
				InvalidateGrid(false);
			}

			if (hasSelectedRows || GetVerticalHeaderGlyph().HasSelectedRows)
			{
				designer.BehaviorService.Invalidate(GetVerticalHeaderGlyph().Bounds);
				InvalidateGrid(false);
			}
		}

		/// <summary>
		/// AddSelectionAdorner
		/// </summary>
		private void AddSelectionAdorner()
		{
			// Inserted at index 0 only when missing, with a full repaint of the grid and headers;
			// repeated calls do nothing.
			if (!designer.BehaviorService.Adorners.Contains(selectionAdorner))
			{
				designer.BehaviorService.Adorners.Insert(0, selectionAdorner);
				InvalidateGrid(true);
			}
		}

		/// <summary>
		/// RemoveSelectionAdorner
		/// </summary>
		private void RemoveSelectionAdorner()
		{
			// Removal, like insertion, repaints the grid with its headers, and only when the
			// adorner was present.
			if (designer.BehaviorService.Adorners.Contains(selectionAdorner))
			{
				designer.BehaviorService.Adorners.Remove(selectionAdorner);
				InvalidateGrid(true);
			}
		}

		/// <summary>
		/// RemoveHeaderAdorner
		/// </summary>
		private void RemoveHeaderAdorner(bool invalidateGrid)
		{
			// invalidateGrid lets Dispose remove the headers without scheduling a repaint.
			if (designer.BehaviorService.Adorners.Contains(this))
			{
				designer.BehaviorService.Adorners.Remove(this);
				if (invalidateGrid)
				{
					InvalidateGrid(true);
				}
			}
		}

		/// <summary>
		/// InvalidateGrid
		/// </summary>
		private void InvalidateGrid(bool includeHeaders)
		{
			// Repaints the body rectangle, extended up and left over the header strips when
			// includeHeaders is set, and grown on every side by the thin selection frame size so
			// outlines drawn around it are cleared too. Reading ControlGlyph builds the body glyph
			// if it does not exist yet.
			Rectangle r = ControlGlyph.Bounds;

			if (includeHeaders)
			{
				r.X -= headerAdornerWidth;
				r.Width += headerAdornerWidth;
				r.Y -= headerAdornerHeight;
				r.Height += headerAdornerHeight;
			}
			r.Inflate(ControlBodyGlyph.ThinSelectionFrameSize);
			designer.BehaviorService.Invalidate(r);
		}

		/// <summary>
		/// GetHorizontalHeaderGlyph
		/// </summary>
		/// <returns></returns>
		private HorizontalHeaderGlyph GetHorizontalHeaderGlyph()
		{
			// Relies on the constructor's glyph order: index 1 holds the column header and index 2
			// the row header. Returns null if the list is shorter.
			HorizontalHeaderGlyph g = null;
			if (headerAdorner != null && headerAdorner.Glyphs.Count >= 2)
			{
				g = headerAdorner.Glyphs[1] as HorizontalHeaderGlyph;
			}
			return g;
		}

		/// <summary>
		/// GetVerticalHeaderGlyph()
		/// </summary>
		/// <returns></returns>
		private VerticalHeaderGlyph GetVerticalHeaderGlyph()
		{
			VerticalHeaderGlyph g = null;
			if (headerAdorner != null && headerAdorner.Glyphs.Count >= 3)
			{
				g = headerAdorner.Glyphs[2] as VerticalHeaderGlyph;
			}
			return g;
		}

		/// <summary>
		/// TestSubGridsHaveSelection
		/// </summary>
		/// <param name="baseCell"></param>
		/// <returns></returns>
		internal static bool TestSubGridsHaveSelection(Cell baseCell)
		{
			// True when the cell holds a nested grid that, or any grid nested below it, has
			// selected cells. A cell that is not a nested grid gives false. The base cell itself
			// is skipped when walking its adapter's cells.
			if (baseCell == null)
				return false;

			var adapter = baseCell.Designer as IGridUIAdapter;
			if (adapter == null)
				return false;

			if (adapter.GridUI != null && adapter.GridUI.gridSelection.Cells != null && adapter.GridUI.gridSelection.Cells.Length > 0)
			{
				return true; // has selected sub-cells
			}

			foreach (Cell c in adapter.Cells)
			{
				if (c != null && !ReferenceEquals(c, baseCell) && TestSubGridsHaveSelection(c))
					return true;
			}

			return false;
		}
		#endregion

		/// <summary>
		/// GridBehavior
		/// </summary>
		private sealed class GridBehavior : DefaultControlBehavior
		{
			/// <summary>
			/// grid
			/// </summary>
			private readonly GridUI grid;
			/// <summary>
			/// trackedElements
			/// </summary>
			private int[] trackedElements;
			/// <summary>
			/// mouseOldLoc
			/// </summary>
			private Point _mouseOldLoc;
			/// <summary>
			/// _startCell
			/// </summary>
			private Cell _startCell;
			/// <summary>
			/// _startColumn
			/// </summary>
			private int _startColumn = NullRowColumnIndex;
			/// <summary>
			/// _startRow
			/// </summary>
			private int _startRow = NullRowColumnIndex;
			/// <summary>
			/// _prevSelectedCells
			/// </summary>
			private ICollection _prevSelectedCells;
			/// <summary>
			/// _lastCell
			/// </summary>
			private Cell _lastCell;
			/// <summary>
			/// lastColumn
			/// </summary>
			private int _lastColumn = NullRowColumnIndex;
			/// <summary>
			/// lastRow
			/// </summary>
			private int _lastRow = NullRowColumnIndex;
			/// <summary>
			/// m_TransactionStarted
			/// </summary>
			private bool _transactionStarted;

			/// <summary>
			/// GridBehavior
			/// </summary>
			/// <param name="gridInput"></param>
			public GridBehavior(GridUI gridInput)
			{
				// Subscribing to the grid designer's Leave event lets the Shift-click anchor be
				// dropped when focus leaves the grid.
				grid = gridInput;
				if (grid == null)
				{
					throw new ArgumentNullException("gridInput");
				}
				if (grid != null)
				{
					grid.designer.Leave += GridDesignerOnLeaveHandler;
				}
			}

			/// <summary>
			/// GridDesignerOnLeaveHandler
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			private void GridDesignerOnLeaveHandler(object sender, EventArgs e)
			{
				// Clears the anchor, so the next Shift-click starts a new range from the clicked
				// cell.
				_startCell = null;
			}

			/// <summary>
			/// GetIntermediateCells
			/// </summary>
			/// <returns></returns>
			private object[] GetIntermediateCells(Cell startCell, Cell endCell, ICollection selectedItems)
			{
				// Selects the rectangle spanned by both cells: the smallest first row and column
				// and the largest last row and column, so merged spans are included. Every cell
				// lying wholly inside it is returned, followed by all items in selectedItems,
				// which are appended without removing duplicates. Example: a start cell at row 0,
				// columns 0-1 and an end cell at row 2, column 3 cover rows 0-2 and columns 0-3.
				var result = new List<object>();
				if (startCell != null && endCell != null)
				{
					int left = Math.Min(startCell.FirstColumn, endCell.FirstColumn);
					int right = Math.Max(startCell.LastColumn, endCell.LastColumn);

					int top = Math.Min(startCell.FirstRow, endCell.FirstRow);
					int bottom = Math.Max(startCell.LastRow, endCell.LastRow);

					foreach (Cell c in grid.GridAdapter.Cells)
					{
						if (c.FirstRow >= top && c.LastRow <= bottom
							&& c.FirstColumn >= left && c.LastColumn <= right
							)
						{
							result.Add(c.Designer.ReportItem);
						}
					}
				}
				if (selectedItems != null)
				{
					foreach (var item in selectedItems)
					{
						result.Add(item);
					}
				}
				return result.ToArray();
			}

			/// <summary>
			/// GetGridRowColumnsFromInterval
			/// </summary>
			/// <param name="start"></param>
			/// <param name="end"></param>
			/// <param name="isColumn"></param>
			/// <returns></returns>
			private object[] GetGridRowColumnsFromInterval(int start, int end, bool isColumn)
			{
				// Both ends must be real indexes. The range is inclusive and may be given in
				// either order: start 4 and end 2 return the adapter's components for 2, 3 and 4.
				var result = new List<object>();
				if (start > NullRowColumnIndex && end > NullRowColumnIndex)
				{
					int realStart = Math.Min(start, end);
					int realEnd = Math.Max(start, end);
					for (int i = realStart; i <= realEnd; i++)
					{
						result.Add(isColumn ? grid.GridAdapter.GetComponentForColumn(i) : grid.GridAdapter.GetComponentForRow(i));
					}
				}
				return result.ToArray();
			}

			/// <summary>
			/// OnSizeCapture
			/// </summary>
			/// <param name="glyph"></param>
			/// <param name="captureEvent"></param>
			internal override void OnMouseSizeCapture(Glyph glyph, MouseSizeCaptureEventArgs captureEvent)
			{
				// When a header resize starts, the currently selected rows (row header) or columns
				// (column header) are captured as the elements every drag step will resize.
				// ResizeRow and ResizeColumn do nothing without them.
				if (IsHeaderGlyph(glyph))
				{
					GridSelection gridSelection = grid.GridAdapter.GetSelection();
					if (glyph is VerticalHeaderGlyph)
					{
						trackedElements = gridSelection.Rows;
					}
					else
					{
						trackedElements = gridSelection.Columns;
					}
				}
				base.OnMouseSizeCapture(glyph, captureEvent);
			}

			/// <summary>
			/// OnMouseDown
			/// </summary>
			/// <param name="g"></param>
			/// <param name="button"></param>
			/// <param name="mouseLoc"></param>
			/// <returns></returns>
			public override bool OnMouseDown(Glyph g, MouseButtons button, Point mouseLoc)
			{
				// Field selectors are hidden on every cell other than the one under the pointer.
				var cell = grid.GetCellFromPoint(mouseLoc);
				grid.GridAdapter.Cells.Where(c => c != cell)
					.Select(c => c.Designer)
					.OfType<IFieldSelectorDesigner>().ForEach(c => { c.ShowFieldSelector = false; });

				if (button == MouseButtons.Left)
				{
					// These are -1 unless the press is on the body of a header row or column; a
					// press on a boundary also gives -1.
					int fromColumn = grid.GetColumnFromPoint(g, mouseLoc);
					int fromRow = grid.GetRowFromPoint(g, mouseLoc);

					_mouseOldLoc = mouseLoc;

					bool shiftCapture = Control.ModifierKeys == Keys.Shift, ctrlCapture = Control.ModifierKeys == Keys.Control;
					// Shift keeps the anchor from an earlier click. Without one, the clicked cell
					// becomes the anchor.
					_startCell = (shiftCapture == false || _startCell == null) ? cell : _startCell;
					// Header anchors: without Shift or Ctrl, the pressed column and row become the
					// anchors. With a modifier, an anchor moves to the pressed position only when
					// one was already set and at most one component is selected; otherwise it is
					// cleared to -1. ModifierKeys is compared exactly, so Shift together with Ctrl
					// counts as no modifier.
					_startColumn = CanChangeStartColumnRow(_startColumn) ? fromColumn : NullRowColumnIndex;

					_startRow = CanChangeStartColumnRow(_startRow) ? fromRow : NullRowColumnIndex;

					// Shift selects every cell in the rectangle between the anchor and the pressed
					// cell, replacing the current selection.
					if (shiftCapture)
						grid.designer.SelectionService.SetSelectedComponents(
							GetIntermediateCells(_startCell, cell, null), SelectionTypes.Replace);

					// A press with neither modifier selects the pressed cell's item, except on
					// Subtotal cells.
					if (ctrlCapture == false && shiftCapture == false && _startCell != null && _startCell.CellDesignation != Cell.Designation.Subtotal)
						grid.designer.SelectionService.SetSelectedComponents(
							new object[] { _startCell.Designer.ReportItem });

					// The selection after this press is kept, so a drag without Shift can keep it
					// alongside the swept rectangle in OnMouseMove.
					_prevSelectedCells = grid.designer.SelectionService.GetSelectedComponents();
				}

				if (cell != null)
				{
					var cellDesigner = cell.Designer;
					// The press is forwarded to the pressed cell's own behavior unless that cell
					// holds a nested grid. Nested grids and points outside any cell go to the base
					// handler.
					if (cellDesigner?.ControlGlyph?.Behavior != null && !(cellDesigner.ControlGlyph.ComponentDesigner is IGridUIAdapter))
					{
						return cellDesigner.ControlGlyph.Behavior.OnMouseDown(cellDesigner.ControlGlyph, button, mouseLoc);
					}
				}

				return base.OnMouseDown(g, button, mouseLoc);
			}

			private bool CanChangeStartColumnRow(int current)
			{
				// True when neither Shift nor Ctrl is held alone, or when an anchor already exists
				// and at most one component is selected.
				return ((Control.ModifierKeys != Keys.Shift && Control.ModifierKeys != Keys.Control) ||
						(current != NullRowColumnIndex &&
						grid.designer.SelectionService.SelectionCount <= 1));
			}

			/// <summary>
			/// Determines if the glyph has processed the event indicating that the mouse pointer has moved over a Windows Forms element while dragging.
			/// </summary>
			/// <param name="glyph">GridBodyGlyph or any of headers</param>
			/// <param name="button">Mouse button pressed</param>
			/// <param name="mouseLoc">Current event position</param>
			/// <returns>true if the glyph has processed the event; otherwise, false.</returns>
			public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLoc)
			{
				// Entering a new cell with the left button down and an anchor set sweeps a
				// rectangle selection from the anchor and consumes the move. The selection
				// captured at mouse-down is added to the rectangle unless Shift is held.
				var cell = grid.GetCellFromPoint(mouseLoc);
				if (cell != null && cell != _lastCell)
				{
					if (MouseButtons.Left == button && _startCell != null)
					{
						grid.designer.SelectionService.SetSelectedComponents(
							GetIntermediateCells(_startCell, cell,
								Control.ModifierKeys == Keys.Shift ? null : _prevSelectedCells),
							SelectionTypes.Replace);
						_lastCell = cell;
						return true;
					}

					// Without a left-button sweep, moving between cells passes enter and leave to
					// cells whose designer is a field-selector designer.
					if (_lastCell != null)
					{
						var lastCellDesigner = _lastCell.Designer;
						if (lastCellDesigner is IFieldSelectorDesigner)
						{
							lastCellDesigner.ControlGlyph.Behavior.OnMouseLeave(glyph);
						}
					}
					var cellDesigner = cell.Designer;
					if (cellDesigner is IFieldSelectorDesigner)
					{
						cellDesigner.ControlGlyph.Behavior.OnMouseEnter(glyph);
					}

					_lastCell = cell;
				}

				if (button == MouseButtons.Left)
				{
					// Header drags extend the selection from the anchor column or row, recomputed
					// only when the pointer reaches a new index. Over a cell, that cell's first
					// column or row is used; otherwise the header position is used.
					if (_startColumn > -1)
					{
						int column = cell != null ? cell.FirstColumn : grid.GetColumnFromPoint(glyph, mouseLoc);
						if (column > -1 && column != _lastColumn)
						{
							grid.designer.SelectionService.SetSelectedComponents(GetGridRowColumnsFromInterval(
								_startColumn, column, true), SelectionTypes.Replace);
							_lastColumn = column;
							return true;
						}
					}
					if (_startRow > -1)
					{
						int row = cell != null ? cell.FirstRow : grid.GetRowFromPoint(glyph, mouseLoc);
						if (row > -1 && row != _lastRow)
						{
							grid.designer.SelectionService.SetSelectedComponents(GetGridRowColumnsFromInterval(
								_startRow, row, false), SelectionTypes.Replace);
							_lastRow = row;
							return true;
						}
					}
				}

				// Any remaining move is offered to an in-progress header resize before the base
				// handler.
				if (ResizeGridElement(glyph, mouseLoc))
				{
					return true;
				}
				return base.OnMouseMove(glyph, button, mouseLoc);
			}

			/// <summary>
			/// Called when the mouse button is let up.
			/// </summary>
			/// <param name="glyph">The Glyph that the mouse was captured on.</param>
			/// <param name="button">Mouse button let up</param>
			/// <returns>True if the EventArgs should be popped up the chain.
			/// False is returned if the EventArgs are consumed, and should not
			/// go up the chain.</returns>
			public override bool OnMouseUp(Glyph glyph, MouseButtons button)
			{
				// The selection remembered at mouse-down is dropped on every release.
				_prevSelectedCells = null;

				// When a size drag was tracked, the left button commits it and any other button
				// reverts it. Either way the tracking state and LastResizeBounds are reset and the
				// release is consumed.
				if (TrackingInfo.TrackSize == true)
				{
					ClearDraggedGlyphs(glyph);

					if (button == MouseButtons.Left)
					{
						ResizeComponent(glyph);
					}
					else
					{
						RevertComponent(glyph);
					}
				}
				else
				{
					return base.OnMouseUp(glyph, button);
				}

				TrackingInfo = new MouseTrackingInfo();
				grid.ResetLastResizeBounds();
				return true;
			}

			private void RevertComponent(Glyph glyph)
			{
				// A header resize is reverted by replaying the drag to the mouse-down position and
				// committing that through the normal resize path. A body resize is reverted
				// through RevertComponentDesigner.
				if (ResizeGridElement(glyph, _mouseOldLoc))
				{
					ResizeComponent(glyph);
				}
				else
				{
					RevertComponentDesigner(glyph);
				}
			}

			/// <summary>
			/// ondragover
			/// </summary>
			/// <param name="glyph"></param>
			/// <param name="e"></param>
			public override void OnDragOver(Glyph glyph, DragEventArgs e)
			{
				if (e == null)
					return;

				// Only a move-tracked drag over the body glyph that carries data is accepted;
				// anything else shows no effect.
				if (!TrackingInfo.TrackMove || !(glyph is GridBodyGlyph) || e.Data == null)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				var dragInfo = new DragDropInfo(this, glyph, e, true);
				Cell cell = grid.GetCellFromPoint(dragInfo.Location);
				// The drop point must lie on a cell, and data that is not glyphs must be
				// acceptable to the container. Several dragged glyphs may land only on a cell
				// whose designer is a composite designer.
				if (cell == null || (dragInfo.Glyphs == null && !dragInfo.CanContainerAccept(true)))
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				if (dragInfo.Glyphs != null)
				{
					if (!(cell.Designer is IReportItemCompositeDesigner) && dragInfo.Glyphs.Count > 1)
					{
						e.Effect = DragDropEffects.None;
						return;
					}
				}
				else if (dragInfo.DataObjectNavigator != null && cell.Designer != null)
				{
					// For navigator data, the cell's component becomes the logical selection while
					// the drag hovers over it.
					grid.designer.SelectionService.LogicalSelection = cell.Designer.Component;
				}

				// The insertion hint is updated before DragDrop is replaced, because
				// UpdateVisualClue compares the new location with the previous one still held in
				// DragDrop.
				if (DragDrop.DataObjectNavigator != null)
				{
					if (DragDrop.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportData)
					{
						UpdateVisualClue(cell, dragInfo.Location);
					}
				}

				DragDrop = dragInfo;
				e.Effect = DragDrop.Effects;
			}

			public override void OnDragLeave(Glyph glyph, EventArgs eventArgs)
			{
				// Clears the insertion hint for report data when the drag leaves.
				if (DragDrop.DataObjectNavigator != null)
				{
					if (DragDrop.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportData)
					{
						UpdateVisualClue(null, default(Point));
					}
				}
				base.OnDragLeave(glyph, eventArgs);
			}

			/// <summary>
			/// ondragdrop
			/// </summary>
			/// <param name="glyph"></param>
			/// <param name="e"></param>
			public override void OnDragDrop(Glyph glyph, DragEventArgs e)
			{
				// Drops that are not an active move-tracked drag on the body, lack data, or allow
				// neither copy nor move go to the base handler.
				DragDropInfo dragInfo = DragDrop;
				if (!dragInfo.Dragging || !TrackingInfo.TrackMove || !(glyph is GridBodyGlyph) || e == null ||
					e.Data == null || (e.AllowedEffect & (DragDropEffects.Copy | DragDropEffects.Move)) == DragDropEffects.None)
				{
					base.OnDragDrop(glyph, e);
					return;
				}

				dragInfo = DragDrop;
				if (dragInfo.DataObjectNavigator != null && dragInfo.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportData)
				{
					UpdateVisualClue(null, default(Point));
				}

				// DragDrop is rebuilt from the final event before the drop is applied, and
				// ProcessingMove is cleared in finally even if DropItemToCell throws. The tracking
				// and drag state are reset afterwards.
				ProcessingMove = true;
				try
				{
					DragDrop = new DragDropInfo(this, glyph, e, true);
					DropItemToCell();
				}
				finally
				{
					ProcessingMove = false;
				}
				TrackingInfo = new MouseTrackingInfo();
				DragDrop = new DragDropInfo();
			}

			/// <summary>
			/// Moves the cell selection by the arrow keys
			/// </summary>
			/// <param name="glyph"></param>
			/// <param name="e"></param>
			public override void OnKeyDown(Glyph glyph, KeyEventArgs e)
			{
				// Only arrow keys on the body glyph with something selected are handled here,
				// through the adapter's MoveSelection. Other keys go to the base handler, and an
				// arrow key the adapter does not handle is left unmarked.
				if (!(glyph is GridBodyGlyph) || grid.designer.SelectionService.SelectionCount == 0 ||
					(e.KeyCode != Keys.Left && e.KeyCode != Keys.Right && e.KeyCode != Keys.Up && e.KeyCode != Keys.Down))
				{
					base.OnKeyDown(glyph, e);
					return;
				}

				if (grid.GridAdapter.MoveSelection(e))
				{
					e.Handled = true;
				}
			}

			/// <summary>
			/// OnMouseLeave
			/// </summary>
			/// <param name="glyph"></param>
			/// <returns></returns>
			public override bool OnMouseLeave(Glyph glyph)
			{
				// Hides the last hovered cell's field selector and forgets the hovered cell,
				// column and row, so the next entry is treated as new. The leave is then passed on
				// to every cell's behavior.
				if (_lastCell != null)
				{
					var fieldSelectorDesigner = _lastCell.Designer as IFieldSelectorDesigner;
					if (fieldSelectorDesigner != null)
					{
						fieldSelectorDesigner.ShowFieldSelector = false;
					}
				}
				_lastCell = null;
				_lastColumn = NullRowColumnIndex;
				_lastRow = NullRowColumnIndex;

				foreach (Cell cell in grid.GridAdapter.Cells)
				{
					if (cell != null && cell.Designer != null && cell.Designer.ControlGlyph != null)
					{
						cell.Designer.ControlGlyph.Behavior.OnMouseLeave(glyph);
					}
				}
				return base.OnMouseLeave(glyph);
			}

			/// <summary>
			/// GetControlGlyphFromPoint
			/// </summary>
			/// <param name="point"></param>
			/// <returns></returns>
			internal Glyph GetControlGlyphFromPoint(Point point)
			{
				// The control glyph of the designer of the cell under the point, or null off any
				// cell or when the cell has no designer.
				Cell cell = grid.GetCellFromPoint(point);
				if (cell == null || cell.Designer == null)
					return null;
				return cell.Designer.ControlGlyph;
			}

			/// <summary>
			/// updatedragclue
			/// </summary>
			/// <param name="newCell"></param>
			/// <param name="newLocation"></param>
			private void UpdateVisualClue(Cell newCell, Point newLocation)
			{
				// Nothing changes while the pointer stays at the location stored in the drag info.
				if (newLocation == DragDrop.Location)
				{
					return;
				}

				// Drop directions are computed for the previous location, still held in DragDrop,
				// and for the new one. When the previous direction showed a hint and either the
				// cell or the direction changes, the previous cell's selection frame area is
				// invalidated to erase the hint.
				var prevCell = grid.GetCellFromPoint(DragDrop.Location);
				var newDropDirection = newCell != null
					? grid.GridAdapter.GetDropInsertDirection(newCell, newLocation, default(Point))
					: Cell.DropInsertDirection.Default;
				var oldDropDirection = prevCell != null
					? grid.GridAdapter.GetDropInsertDirection(prevCell, DragDrop.Location, default(Point))
					: Cell.DropInsertDirection.Default;

				// Clean up when visual hint has to be updated
				if (oldDropDirection != Cell.DropInsertDirection.Default && (!ReferenceEquals(prevCell, newCell) || newDropDirection != oldDropDirection))
				{
					var cellBodyGlyph = prevCell.Designer.ControlGlyph as ControlBodyGlyph;
					if (cellBodyGlyph != null) grid.designer.BehaviorService.Invalidate(cellBodyGlyph.GetSelectionFrameBounds());
				}

				if (newCell == null)
				{
					return;
				}

				if (newDropDirection == Cell.DropInsertDirection.Default)
				{
					return;
				}
				// The hint is a bar as thick as the thin selection frame, centred on the cell edge
				// the direction names. Example: frame width 4 and direction Left give x =
				// Bounds.Left - 2, y = Bounds.Top - 2, width 4 and height Bounds.Height + 4.
				// Default or any other direction draws nothing.
				Rectangle r = new Rectangle();
				if (newDropDirection == Cell.DropInsertDirection.Left || newDropDirection == Cell.DropInsertDirection.Right)
				{
					r.X = newDropDirection == Cell.DropInsertDirection.Left ? newCell.Designer.ControlGlyph.Bounds.Left - ControlBodyGlyph.ThinSelectionFrameSize.Width / 2 :
						newCell.Designer.ControlGlyph.Bounds.Right - ControlBodyGlyph.ThinSelectionFrameSize.Width / 2;
					r.Y = newCell.Designer.ControlGlyph.Bounds.Top - ControlBodyGlyph.ThinSelectionFrameSize.Width / 2;
					r.Height = newCell.Designer.ControlGlyph.Bounds.Height + ControlBodyGlyph.ThinSelectionFrameSize.Width;
					r.Width = ControlBodyGlyph.ThinSelectionFrameSize.Width;
				}
				else if (newDropDirection == Cell.DropInsertDirection.Top || newDropDirection == Cell.DropInsertDirection.Bottom)
				{
					r.X = newCell.Designer.ControlGlyph.Bounds.Left - ControlBodyGlyph.ThinSelectionFrameSize.Width / 2;
					r.Width = newCell.Designer.ControlGlyph.Bounds.Width + ControlBodyGlyph.ThinSelectionFrameSize.Width;
					r.Y = newDropDirection == Cell.DropInsertDirection.Top ? newCell.Designer.ControlGlyph.Bounds.Top - ControlBodyGlyph.ThinSelectionFrameSize.Width / 2 :
						newCell.Designer.ControlGlyph.Bounds.Bottom - ControlBodyGlyph.ThinSelectionFrameSize.Width / 2;
					r.Height = ControlBodyGlyph.ThinSelectionFrameSize.Width;
				}
				else
				{
					return;
				}

				// Drawn straight onto the adorner window, outside the normal paint cycle, as a
				// black outline with a white interior one pixel inside it.
				Graphics g = grid.designer.BehaviorService.AdornerWindowGraphics;
				g.DrawRectangle(new Pen(Color.Black, 1), r);
				r.Inflate(-1, -1);
				g.FillRectangle(Brushes.White, r);
			}

			/// <summary>
			/// IsHeaderGlyph
			/// </summary>
			/// <param name="glyph"></param>
			/// <returns></returns>
			private static bool IsHeaderGlyph(Glyph glyph)
			{
				return glyph is VerticalHeaderGlyph || glyph is HorizontalHeaderGlyph;
			}

			/// <summary>
			/// ResizeComponent
			/// </summary>
			/// <param name="glyph"></param>
			protected override void ResizeComponent(Glyph glyph)
			{
				// Commits a resize. Nothing happens when the glyph's behavior rejects the glyph,
				// when its designer is not a report component designer, or when the component has
				// no site. The starting location is kept, so a fixed-size glyph can be told how
				// far the component moved.
				if ((glyph != null && glyph.Behavior != null) && glyph.Behavior.CanMoveGlyph(glyph) == false)
				{
					return;
				}

				var designer = glyph?.ComponentDesigner as ReportComponentDesigner;
				if (designer == null)
				{
					return;
				}
				if (glyph.Component == null || glyph.Component.Site == null)
				{
					return;
				}
				var location = designer.ComponentLeft;
				var top = designer.ComponentTop;
				// A transaction that ResizeGridElement started during header dragging is reused;
				// otherwise one starts here. Either way, the finally block ends it and clears the
				// flag.
				if (!_transactionStarted)
				{
					designer.StartTransaction();
				}
				try
				{
					// FixedPage stuff
					var fixedSizeDesigner = designer as IFixedSizeDesigner;
					FixedSizeGlyph fixedSizeGlyph = fixedSizeDesigner != null ? fixedSizeDesigner.FixedSizeGlyph : null;
					if (fixedSizeGlyph != null)
					{
						var loc = fixedSizeDesigner.CurrentLocation;
						fixedSizeGlyph.MainGlyphUpdateBeforeResize(loc.Left - location, loc.Top - top);
					}

					UpdateParentDesigners();

					// A component-changing notice is sent here only if ResizeGridElement did not
					// already send one, and never for body glyphs.
					if (!_transactionStarted && !(glyph is ControlBodyGlyph) && designer.NotificationService != null)
					{
						designer.NotificationService.OnComponentChanging(this,
							new ComponentChangingEventArgs(designer.Component, null));
					}

					// Body resizes synchronize the component from the designer and snap its
					// location and size to the grid; header resizes snap the selected rows or
					// columns.
					if (glyph is GridBodyGlyph)
					{
						((ReportItemDesigner)designer).SynchronizeWithDesigner(false);
						PerformSnapToGrid(designer);
					}
					else if (glyph is VerticalHeaderGlyph)
					{
						AdjustRowsHeights(glyph);
					}
					else if (glyph is HorizontalHeaderGlyph)
					{
						AdjustColumnWidths(glyph);
					}

					if (fixedSizeGlyph != null)
					{
						fixedSizeGlyph.MainGlyphUpdate(designer.ComponentLeft - location, designer.ComponentTop - top);
					}
				}
				finally
				{
					designer.EndTransaction();
					_transactionStarted = false;
				}
			}

			private void PerformSnapToGrid(ReportComponentDesigner designer)
			{
				// Location and size go through display units, are rounded to the designer grid,
				// and are then written back as shadow properties.
				Point displayPoint = designer.ConversionService.ToDisplayPoint(designer.ComponentLeft, designer.ComponentTop);
				designer.SetShadowProperty("ComponentLocation", designer.ConversionService.ToGridPoint(displayPoint));

				Size displaySize = designer.ConversionService.ToDisplaySize(designer.ComponentWidth, designer.ComponentHeight);
				designer.SetShadowProperty("ComponentSize", designer.ConversionService.ToGridSize(displaySize));
			}

			private Length CalculateLengthDelta(ICollection<int> lengthIndexes, IList<Length> lengths)
			{
				// Returns how much each listed row or column must grow so their combined length
				// matches its grid-rounded total. Example: two rows totalling 1000 twips that
				// round to 1080 give 40 twips each. The result is in the designer's default length
				// unit.
				Length.Unit oldUnit = grid.designer.DesignerCultureService.DefaultLengthUnit;
				Length newTotalLength = Length.FromTwips(0, oldUnit);
				foreach (int rowIndex in lengthIndexes)
				{
					newTotalLength += lengths[rowIndex];
				}

				Length height = grid.ConversionService.ToGridSize(new DesignSize(new Length(), newTotalLength)).Height;
				return Length.FromTwips((height.ToTwips() - newTotalLength.ToTwips()) / lengthIndexes.Count, oldUnit);
			}

			private void AdjustRowsHeights(Glyph glyph)
			{
				// After the header drag, the selected rows are grown by the snapping delta,
				// subject to the minimal sizing increment. The container is then resized to the
				// new total, and the component's shadow size takes that total as its height.
				GridSelection gridSelection = grid.GridAdapter.GetSelection();
				var designer = (ReportComponentDesigner)glyph.ComponentDesigner;
				Length heightDelta = CalculateLengthDelta(gridSelection.Rows, grid.GridAdapter.RowHeights);
				grid.GridAdapter.IncreaseRowsHeight(gridSelection.Rows, heightDelta, designer.ReportDesigner.MinimalSizingIncrement);

				// Ensure new height of the container.
				GridUI.AdjustGridSizeForRows(grid.designer);

				// Avoiding the call into designer's code
				designer.SetShadowProperty("ComponentSize",
					new DesignSize(designer.ComponentWidth, ((IGridUIAdapter)designer).GridUI.OriginalHeight));
			}

			private void AdjustColumnWidths(Glyph glyph)
			{
				// Column counterpart: the snapping delta is applied to the selected columns, the
				// container is resized, and the shadow width is set to the new column total.
				GridSelection gridSelection = grid.GridAdapter.GetSelection();
				var designer = (ReportComponentDesigner)glyph.ComponentDesigner;
				Length widthDelta = CalculateLengthDelta(gridSelection.Columns, grid.GridAdapter.ColumnWidths);
				grid.GridAdapter.IncreaseColumnsWidth(gridSelection.Columns, widthDelta, designer.ReportDesigner.MinimalSizingIncrement);

				// Ensure new width of the container.
				GridUI.AdjustGridSizeForColumns(grid.designer);

				// Avoiding the call into designer's code
				designer.SetShadowProperty("ComponentSize",
					new DesignSize(((IGridUIAdapter)designer).GridUI.OriginalWidth, designer.ComponentHeight));
			}

			/// <summary>
			/// ResizeComponent
			/// </summary>
			/// <param name="glyph"></param>
			/// <param name="mouseLoc"></param>
			/// <returns></returns>
			private bool ResizeGridElement(Glyph glyph, Point mouseLoc)
			{
				// Handles one header drag step; returns false when no size drag is tracked or the
				// glyph is not a header.
				if (TrackingInfo.TrackSize == false)
				{
					return false;
				}

				bool isVerticalHeader = glyph is VerticalHeaderGlyph;
				bool isHorizontalHeader = glyph is HorizontalHeaderGlyph;
				// The first header drag step starts a transaction and sends one component-changing
				// notice. The flag stops later steps and ResizeComponent from starting another
				// transaction.
				if ((isHorizontalHeader || isVerticalHeader) && !_transactionStarted)
				{
					var designer = glyph.ComponentDesigner as ReportComponentDesigner;
					if (designer != null)
					{
						designer.StartTransaction();
						_transactionStarted = true;
						if (!(glyph is ControlBodyGlyph) && designer.NotificationService != null)
						{
							designer.NotificationService.OnComponentChanging(this,
								new ComponentChangingEventArgs(designer.Component, null));
						}
					}
				}

				if (isVerticalHeader)
				{
					return ResizeRow(glyph, mouseLoc);
				}
				if (isHorizontalHeader)
				{
					return ResizeColumn(glyph, mouseLoc);
				}
				return false;
			}

			/// <summary>
			/// ResizeRow
			/// </summary>
			/// <param name="glyph"></param>
			/// <param name="mouseLoc"></param>
			/// <returns></returns>
			private bool ResizeRow(Glyph glyph, Point mouseLoc)
			{
				// Nothing is resized without a tracked drag, a designer or captured rows.
				if (TrackingInfo.TrackSize == false || glyph == null || glyph.ComponentDesigner == null ||
					trackedElements == null || trackedElements.Length == 0)
				{
					return false;
				}

				var designer = glyph.ComponentDesigner as ReportComponentDesigner;
				bool isCellDesigner = designer != null && designer.IsParentGrid;

				// we need to use the last resize bounds in case of ParentGrid
				// because its size will change after its parent grid is resized (the main difference between them)
				Rectangle oldBounds = (isCellDesigner && !grid.LastResizeBounds.IsEmpty)
					? grid.LastResizeBounds
					: glyph.ComponentDesigner.Bounds;

				var sizeChange = new Size(TrackingInfo.GetHorizontalSizeChange(mouseLoc), TrackingInfo.GetVerticalSizeChange(mouseLoc));
				Rectangle newBounds = TrackingInfo.GetNewBounds(glyph, sizeChange);
				// A step that leaves the height unchanged against either reference is consumed
				// without resizing.
				if (oldBounds.Height == newBounds.Height || (isCellDesigner && grid.LastResizeBounds.Height == newBounds.Height))
				{
					// don't process the message, but return true - to not bypass it to next handlers
					return true;
				}

				Length minIncrement = designer != null ? designer.ReportDesigner.MinimalSizingIncrement : Length.Empty;
				// A top-level grid spreads the pixel change over the tracked rows, while a nested
				// grid gives each row the whole change. Example: three rows tracked and a drag 31
				// pixels taller give each row 10 pixels, rounded to a design length in the minimal
				// increment's unit.
				int heightDiff = isCellDesigner ? newBounds.Height - oldBounds.Height : (newBounds.Height - oldBounds.Height) / trackedElements.Length;
				Length newHeightDiff = grid.ConversionService.YToRoundedDesignLength(heightDiff, minIncrement.OriginalUnit);
				grid.GridAdapter.IncreaseRowsHeight(trackedElements, newHeightDiff, minIncrement);

				// We should try to update container sizes, useful for the nested grids case
				// (Need to recalculate rows heights at LAST TIME, because the size changes and after that the rows are out of grid bounds
				GridUI.AdjustGridSizeForRows(grid.designer);
				if (isCellDesigner)
				{
					grid.LastResizeBounds = newBounds;
				}

				return true;
			}

			/// <summary>
			/// ResizeColumn
			/// </summary>
			/// <param name="glyph"></param>
			/// <param name="mouseLoc"></param>
			/// <returns></returns>
			private bool ResizeColumn(Glyph glyph, Point mouseLoc)
			{
				// Column counterpart of ResizeRow: same reference bounds, no-op rule, per-column
				// share and container update, applied to widths.
				if (TrackingInfo.TrackSize == false || glyph == null || glyph.ComponentDesigner == null ||
					trackedElements == null || trackedElements.Length == 0)
				{
					return false;
				}

				var designer = glyph.ComponentDesigner as ReportComponentDesigner;
				bool isCellDesigner = designer != null && designer.IsParentGrid;

				// we need to use the last resize bounds in case of ParentGrid
				// because its size will change after its parent grid is resized (the main difference between them)
				Rectangle oldBounds = (isCellDesigner && !grid.LastResizeBounds.IsEmpty) 
					? grid.LastResizeBounds 
					: glyph.ComponentDesigner.Bounds;

				var sizeChange = new Size(TrackingInfo.GetHorizontalSizeChange(mouseLoc), TrackingInfo.GetVerticalSizeChange(mouseLoc));
				Rectangle newBounds = TrackingInfo.GetNewBounds(glyph, sizeChange);
				if (oldBounds.Width == newBounds.Width || (isCellDesigner && grid.LastResizeBounds.Width == newBounds.Width))
				{
					// don't process the message, but return true - to not bypass it to next handlers
					return true;
				}

				Length minIncrement = designer != null ? designer.ReportDesigner.MinimalSizingIncrement : Length.Empty;
				int widthDiff = isCellDesigner ? newBounds.Width - oldBounds.Width : (newBounds.Width - oldBounds.Width) / trackedElements.Length;
				Length newWidthDiff = grid.ConversionService.XToRoundedDesignLength(widthDiff, minIncrement.OriginalUnit);
				grid.GridAdapter.IncreaseColumnsWidth(trackedElements, newWidthDiff, minIncrement);

				// We should try to update container sizes, useful for the nested grids case
				// (Need to recalculate rows heights at LAST TIME, because the size changes and after that the rows are out of grid bounds
				GridUI.AdjustGridSizeForColumns(grid.designer);
				if (isCellDesigner)
				{
					grid.LastResizeBounds = newBounds;
				}

				return true;
			}

			/// <summary>
			/// Invalidates grid.
			/// </summary>
			/// <param name="glyph"></param>
			public void InvalidateGrid(Glyph glyph, Rectangle newBounds, Rectangle bounds, bool invalidateRowHeaders, bool invalidateColumnHeaders)
			{
				// Only header glyphs repaint here. The rectangle starts at the lesser of the old
				// and new top-left corners and takes the larger width and height. It is mapped
				// into adorner coordinates from the parent's handle, grown by the selection frame,
				// and extended into the row or column header strip as requested.
				if (!IsHeaderGlyph(glyph))
				{
					return;
				}
				var behaviorService = glyph.Component != null && glyph.Component.Site != null
					? glyph.Component.Site.GetService(typeof(BehaviorService)) as BehaviorService
					: null;
				if (behaviorService != null)
				{
					// Invalidate glyph region fills from bounds to newBounds locations
					var fillBounds = new Rectangle(
						Math.Min(bounds.Left, newBounds.Left),
						Math.Min(bounds.Top, newBounds.Top),
						Math.Max(bounds.Width, newBounds.Width),
						Math.Max(bounds.Height, newBounds.Height));
					fillBounds.Location = behaviorService.MapAdornerWindowPoint(glyph.ComponentDesigner.Parent.Handle, fillBounds.Location);
					fillBounds.Inflate(ControlBodyGlyph.SelectionFrameSize);
					if (invalidateRowHeaders)
					{
						fillBounds.X -= grid.headerAdornerWidth;
						fillBounds.Width += grid.headerAdornerWidth;
					}
					if (invalidateColumnHeaders)
					{
						fillBounds.Y -= grid.headerAdornerHeight;
						fillBounds.Height += grid.headerAdornerHeight;
					}
					behaviorService.Invalidate(fillBounds);
				}
			}

			/// <summary>
			/// GetSubtotalDesignatedAreaPoints
			/// </summary>
			/// <param name="cell"></param>
			/// <returns></returns>
			private Point[] GetSubtotalDesignatedAreaPoints(Cell cell)
			{
				// A right triangle in the cell's top-left corner, with legs of
				// subTotalCornerLength (8pt) converted to display width and height. Cells that are
				// not Subtotal cells get no points.
				if (cell == null || cell.CellDesignation != Cell.Designation.Subtotal)
					return new Point[0];
				int width = grid.ConversionService.ToDisplayWidth(subTotalCornerLength);
				int height = grid.ConversionService.ToDisplayHeight(subTotalCornerLength);

				return new[]
				{
					new Point(cell.Designer.ControlGlyph.Bounds.Left + width, cell.Designer.ControlGlyph.Bounds.Top),
					new Point(cell.Designer.ControlGlyph.Bounds.Left, cell.Designer.ControlGlyph.Bounds.Top),
					new Point(cell.Designer.ControlGlyph.Bounds.Left, cell.Designer.ControlGlyph.Bounds.Top + height),
				};
			}

			/// <summary>
			/// GetCellDesignatedArea
			/// </summary>
			/// <param name="cell"></param>
			/// <returns></returns>
			public Region GetCellDesignatedArea(Cell cell)
			{
				// Returns null for cells that are not Subtotal cells; the caller owns the returned
				// region.
				if (cell == null || cell.CellDesignation != Cell.Designation.Subtotal)
					return null;
				var designatedArea = new GraphicsPath();
				designatedArea.AddPolygon(GetSubtotalDesignatedAreaPoints(cell));
				return new Region(designatedArea);
			}

			/// <summary>
			/// DecorateCell
			/// </summary>
			/// <param name="graphics"></param>
			/// <param name="cell"></param>
			public void DecorateCell(Graphics graphics, Cell cell)
			{
				// Cells whose single child control has focus are skipped. Subtotal cells get the
				// green corner triangle; any other designation passed in only produces a trace
				// warning.
				if (cell == null || cell.Designer == null)
				{
					return;
				}
				if (IsDesignerCellFocused(cell.Designer))
				{
					// do not need to paint designated areas if the cell is in the edit mode
					return;
				}
				// in the case #171536 we need to paint cell designated area
				if (cell.CellDesignation == Cell.Designation.Subtotal)
				{
					graphics.FillPolygon(Brushes.Green, GetSubtotalDesignatedAreaPoints(cell));
					return;
				}
				Trace.TraceWarning("Invalid cell designation");
			}

			internal override void UpdateChildrenSelection(Glyph glyphParent, Glyph child, Graphics graphics)
			{
				// Only an unselected child cell on the grid's outer edge (first or last row or
				// column) gets the grid's borders redrawn over it. Hidden matrix designers and
				// glyphs outside a grid body are skipped.
				if (child?.ComponentDesigner == null)
					return;

				var gridBody = glyphParent as GridBodyGlyph;
				if (gridBody == null)
					return;

				var matrixDesigner = gridBody.ComponentDesigner as MatrixDesigner;
				if (matrixDesigner != null && !matrixDesigner.IsVisible)
					return;

				Cell childCell = GetCellForGlyph(child);
				if (!IsCellSelected(childCell) && childCell != null
					&& (childCell.FirstColumn == 0 || childCell.LastColumn == grid.GridAdapter.ColumnWidths.Count - 1
					|| childCell.FirstRow == 0 || childCell.LastRow == grid.GridAdapter.RowHeights.Count - 1))
				{
					// Graphics for general usage are prepared in OnMouseOverChild - see Glyph#RenderWindow
					// Actually, the method (OnMouseOver) use its own BehaviorService.AdornerWindowGraphics - this
					// makes nested grid designator be shown or be hidden unexpectedly.
					// So, we need to prepate graphics context by ourselves.
					graphics = grid.designer.BehaviorService.AdornerWindowGraphics;
					// The drawing is clipped to the child and excludes any glyphs stacked above
					// it.
					graphics.SetClip(child.ClipBounds, CombineMode.Intersect);
					Region occludedRegion = grid.designer.BehaviorService.GetGlyphsOnTop(child);
					if (occludedRegion != null)
						graphics.SetClip(occludedRegion, CombineMode.Exclude);

					Utils.RenderBorders(graphics, (ReportComponentDesigner)grid.designer);
				}
			}

			private bool IsCellSelected(Cell cell)
			{
				// A cell counts as selected when it is selected itself or when any row or column
				// it spans is selected.
				if (cell == null || grid.gridSelection.IsEmpty)
					return false;

				if (grid.gridSelection.IsCellSelected(cell))
					return true;

				for (int column = cell.FirstColumn; column <= cell.LastColumn; column++)
				{
					if (grid.gridSelection.IsColumnSelected(column))
						return true;
				}

				for (int row = cell.FirstRow; row <= cell.LastRow; row++)
				{
					if (grid.gridSelection.IsRowSelected(row))
						return true;
				}

				return false;
			}

			private Cell GetCellForGlyph(Glyph child)
			{
				// Matches by designer reference; a miss is traced and yields null.
				if (child == null || child.ComponentDesigner == null)
				{
					Trace.TraceWarning("GetCellForGlyph: Invalid cell");
					return null;
				}

				foreach (Cell cell in grid.GridAdapter.Cells)
				{
					if (cell != null && cell.Designer == child.ComponentDesigner)
						return cell;
				}

				Trace.TraceWarning("GetCellForGlyph: failed to locate cell, corresponding to the glyph");
				return null;
			}

			private static bool IsDesignerCellFocused(Control designerControl)
			{
				// do not need to paint designated areas if the cell is in the edit mode
				if (designerControl == null || designerControl.Controls.Count != 1)
					return false;
				// Focus is read from the sole child control.
				return designerControl.Controls[0].Focused;
			}

			/// <summary>
			/// DropItemToCell
			/// </summary>
			private void DropItemToCell()
			{
				// Only a live drag with an effect and a behavior service proceeds, and at most one
				// glyph may be dropped.
				if (!DragDrop.Dragging || DragDrop.Effects == DragDropEffects.None || DragDrop.BehaviorService == null)
					return;

				if (DragDrop.Glyphs != null)
				{
					if (DragDrop.Glyphs.Count != 1)
						return;
				}

				var cell = grid.GetCellFromPoint(DragDrop.Location);
				if (cell == null)
					return;
				// Image-suitable data wins over text; report data that is not image-suitable is
				// treated as text box data.
				var isDataSuitableForImage = Utils.IsDataSuitableForImage(DragDrop.DataObjectNavigator);
				var isDataSuitableForTextBox = !isDataSuitableForImage && DragDrop.DataObjectNavigator != null &&
					DragDrop.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportData;

				// dropping: report properies into textbox
				var dropDirection = grid.GridAdapter.GetDropInsertDirection(cell, DragDrop.Location, default(Point));
				// Report data dropped on a text cell is bound instead of replacing the item.
				// Report and parameter objects try AdjustDataBinding first; anything else, or a
				// binding that is not applied, goes through the adapter's AssignDataToCell. The
				// cell's item is then selected.
				if (isDataSuitableForTextBox && cell.Designer is TextItemDesigner)
				{
					bool reported = false;

					var data = DragDrop.DataObjectNavigator.GetObject();
					if (data is Report || data is ReportParameterCollection)
					{
						reported = Utils.AdjustDataBinding(cell.Designer, DragDrop.DataObjectNavigator);
					}
					if (!reported)
					{
						grid.GridAdapter.AssignDataToCell(DragDrop.DataObjectNavigator, cell, dropDirection);
					}

					grid.designer.Focus();
					if (grid.designer.SelectionService != null)
					{
						grid.designer.SelectionService.SetSelectedComponents(new object[] { cell.Designer.ReportItem }, SelectionTypes.Replace);
					}
					return;
				}

				ReportItem source = null;

				// Handling ReportItem copying/movement/creation
				if (DragDrop.Glyphs != null)
				{
					source = DragDrop.Glyphs[0].Component as ReportItem;
				}
				else if (DragDrop.DataObjectNavigator != null && DragDrop.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportItem)
				{
					source = grid.CreateCellItem(DragDrop.DataObjectNavigator.ObjectType, cell);
				}
				else if (DragDrop.DataObjectNavigator != null && DragDrop.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportsLibraryReportItem)
				{
					// Library items are deserialized inside a transaction, renamed recursively
					// against the report, have their dependencies added, and are assigned directly
					// through the adapter. Any exception sets success to false before the
					// transaction ends. A successful drop rebuilds the grid with a fresh
					// selection.
					grid.designer.StartTransaction();
					bool success;
					try
					{
						var designerHost = grid.designer.Component.Site.GetService<IDesignerHost>();
						if (designerHost == null)
							return;
						var item = (PageReportItem)DragDrop.DataObjectNavigator.SerializedData;
						SerializedReportItem serializedItem = item.Data;
						// Deserialize to receive the copy
						PageReport pageReport = Utils.GetReportDefinition(grid.designer.ReportItem);
						var reportItem = serializedItem.Deserialize(designerHost, ri => ReportsLibraryHelper.RenameRecursively(ri, pageReport, designerHost.Container));
						pageReport.AddDependencies((PageReportItem)DragDrop.DataObjectNavigator.SerializedData, reportItem);

						// Now just assign item to the cell
						grid.GridAdapter.AssignReportItemToCell(reportItem, cell);
						// Set the report server url in the host report
						if (item.IsRemote && !global::GrapeCity.QuaveRen.Design.Tools.ReportExtensions.IsServerReport(pageReport.Report))
						{
							// A remote library item sets its server address on a host report that
							// is not already a server report.
							global::GrapeCity.QuaveRen.Design.Tools.ReportExtensions.SetReportServerUriWithNotify(pageReport.Report, item.ServerUri);
						}
						success = true;
					}
					catch (Exception)
					{
						// Need to suppress exceptions here because they may leak to VsDocData.SaveDocData
						// (f.e. via ReportsLibraryHelper.CopyRecursively)
						success = false;
					}
					grid.designer.EndTransaction(success);

					if (success)
						grid.GridAdapter.GridUI.Reset(true);

					return;
				}
				else if (isDataSuitableForImage)
				{
					source = grid.CreateCellItem(typeof(PageReportModel.Image), cell);
				}
				else if (isDataSuitableForTextBox)
				{
					source = grid.CreateCellItem(typeof(PageReportModel.TextBox), cell);
				}

				if (source == null)
				{
					return;
				}

				// Only for movement
				IReportItemCompositeDesigner sourceParentDesigner = null;
				// The designer host is needed later to destroy a moved item if placing it fails.
				var host = grid.designer.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (host == null)
				{
					return;
				}

				ReportItem clone;
				// The item is placed within a ComponentUpdate scope for the grid's component.
				using (new ComponentUpdate(grid.designer.Component))
				{
					// Need for reporting changes purposes
					SerializedLocalizationResources sourceItem = null;
					Dictionary<string, ReportItem> mapping = null;

					Rectangle update = new Rectangle();
					bool moved = false;

					// There are three cases. A move or copy from another control reuses the source
					// item, detaches it from its old parent and remembers its old glyph area for
					// repainting. Other dropped glyphs are deep-copied. A newly created item is
					// used as is. A move whose old parent has no composite designer is abandoned.
					if (DragDrop.MoveOrCopy)   // moving or copying from control to control
					{
						update = DragDrop.Glyphs[0].Bounds;
						update.Inflate(ControlBodyGlyph.SelectionFrameSize.Width + 2, ControlBodyGlyph.SelectionFrameSize.Height + 2);
						clone = source;

						IReportComponentContainer sourceReportItemParent = source.Parent is Page ? source.Parent.Parent : source.Parent;
						sourceParentDesigner = host.GetDesigner((IComponent)sourceReportItemParent) as IReportItemCompositeDesigner;
						if (sourceParentDesigner == null)
						{
							return;
						}
					}
					else if (DragDrop.Glyphs != null)      // copying from container
					{
						clone = Utils.CopyItemRecursively(source);
						if (clone == null)
						{
							return;
						}
					}
					else    // creating by new
					{
						clone = source;
					}

					// Localization resources are captured and mapped before the source leaves its
					// old parent, and are applied to the placed item after the assignment
					// succeeds.
					if (DragDrop.MoveOrCopy)
					{
						sourceItem = Utils.GetSerializedLocalizationResources(source);
						mapping = Utils.GetItemsMapForLocalizationResources(sourceItem, clone);

						// Container designers drop the item from their designer list; other
						// composite designers delete it.
						var containerDesigner = sourceParentDesigner as IReportItemContainerDesigner;
						if (containerDesigner != null && containerDesigner.Designers != null)
							containerDesigner.Designers.Remove(source);
						else
							sourceParentDesigner?.Delete(source);

						moved = true;
						grid.designer.BehaviorService.Invalidate(update);
					}

					// If placement fails after a move has already detached the item, the item is
					// destroyed recursively.
					if (!grid.AssignReportItemToCell(clone, cell))
					{
						if (moved)
							Utils.DestroyRecursively(host, source, null, true);
						Trace.TraceError("Can't assign item {0} to cell", Convert.ToString(source));
						return;
					}

					if (DragDrop.MoveOrCopy)
						Utils.ApplyLocalizationResources(sourceItem, clone, mapping);
				}

				// New image or text box items then receive the dropped data, and the placed item
				// becomes the selection.
				if (isDataSuitableForImage || isDataSuitableForTextBox)
				{
					grid.GridAdapter.AssignDataToCell(DragDrop.DataObjectNavigator, cell, dropDirection);
				}
				grid.designer.Focus();
				if (grid.designer.SelectionService != null)
				{
					grid.designer.SelectionService.SetSelectedComponents(new object[] { clone }, SelectionTypes.Replace);
				}
			}

			/// <summary>
			/// OnFieldSelected
			/// </summary>
			/// <param name="glyph"></param>
			/// <param name="data"></param>
			/// <returns></returns>
			public override bool OnFieldSelected(Glyph glyph, IDataObject data)
			{
				// A selected field is assigned to the last hovered cell, with the default insert
				// direction. Without a site, a data object service or a successful assignment, the
				// base handler decides.
				if (glyph.Component == null || glyph.Component.Site == null)
					return base.OnFieldSelected(glyph, data);
				var dataObjectService = glyph.Component.Site.GetService(typeof(IDataObjectService)) as IDataObjectService;
				if (dataObjectService == null)
					return base.OnFieldSelected(glyph, data);
				var navigator = dataObjectService.GetDataObjectNavigator(data);
				return grid.GridAdapter.AssignDataToCell(navigator, _lastCell, Cell.DropInsertDirection.Default) || base.OnFieldSelected(glyph, data);
			}

			/// <summary>
			/// Disables sizing and moving of the grid body nested into a parent grid.
			/// </summary>
			/// <param name="glyph"></param>
			/// <param name="designer"></param>
			/// <returns></returns>
			protected override bool DisableSizeMoveCapabilities(Glyph glyph, ReportComponentDesigner designer)
			{
				// The body of a grid nested in a parent grid can be neither sized nor moved on its
				// own.
				return glyph is GridBodyGlyph && designer.IsParentGrid;
			}
		}

		#region static
		/// <summary>
		/// AdjustGridSizeForColumns
		/// </summary>
		/// <param name="designer"></param>
		public static void AdjustGridSizeForColumns(ReportItemDesigner designer)
		{
			// Resizes a grid designer to the total of its column widths, and a designer that is
			// not a grid throws. A top-level grid whose display width already matches returns
			// early. A nested grid always proceeds, because it re-lays its cells directly.
			var gridUIAdapterRoot = designer as IGridUIAdapter;
			if (gridUIAdapterRoot == null)
			{
				throw new ArgumentNullException("designer");
			}

			bool isCellDesigner = designer.IsParentGrid;
			Length newColumnsWidth = gridUIAdapterRoot.GridUI.OriginalWidth;
			int width = designer.ConversionService.ToDisplayWidth(newColumnsWidth);
			if (designer.Width == width && !isCellDesigner)
			{
				return;
			}
			var newBounds = new Rectangle { Height = designer.Height, Width = width, Location = designer.Location };
			var oldBounds = designer.Bounds;

			// Set required newBounds first and then set stopTrackingDesignerSize=true
			// for preventing synchronization for properties like CanGrow, KeepTogether
			// If properties contains incorrect values it could lead to incorrect CanGrow/KeepTogether resizing
			EnsureContainerSize(designer, newBounds);
			// The parent container gets the new bounds before size tracking is suspended. A nested
			// grid then re-lays its cells through DesignerSizeChangedCallback, and a top-level
			// grid takes the new bounds; in both cases the adapter does not recompute its columns.
			gridUIAdapterRoot.GridUI.stopTrackingDesignerSize = true;
			try
			{
				if (isCellDesigner)
				{
					gridUIAdapterRoot.GridUI.DesignerSizeChangedCallback(null, null);
				}
				else
				{
					designer.Bounds = newBounds;
				}
			}
			finally
			{
				gridUIAdapterRoot.GridUI.stopTrackingDesignerSize = false;
			}

			// Finally, the area between the old and new bounds is repainted, including the column
			// header strip.
			Glyph g = gridUIAdapterRoot.GridUI.GetHorizontalHeaderGlyph();
			var behavior = g?.Behavior as GridBehavior;
			behavior?.InvalidateGrid(g, newBounds, oldBounds, false, true);
		}

		/// <summary>
		/// AdjustGridSizeForRows
		/// </summary>
		/// <param name="designer"></param>
		public static void AdjustGridSizeForRows(ReportItemDesigner designer)
		{
			// Row counterpart of AdjustGridSizeForColumns: sizes the designer to its total row
			// height, updates the parent first, suspends size tracking and repaints with the row
			// header strip.
			var gridUIAdapterRoot = designer as IGridUIAdapter;
			if (gridUIAdapterRoot == null)
			{
				throw new ArgumentNullException("designer");
			}

			bool isCellDesigner = designer.IsParentGrid;
			Length newRowsHeight = gridUIAdapterRoot.GridUI.OriginalHeight;
			int height = designer.ConversionService.ToDisplayHeight(newRowsHeight);
			if (designer.Height == height && !isCellDesigner)
			{
				return;
			}
			var newBounds = new Rectangle { Height = height, Width = designer.Width, Location = designer.Location };
			var oldBounds = designer.Bounds;

			// Set required newBounds first and then set stopTrackingDesignerSize=true
			// for preventing synchronization for properties like CanGrow, KeepTogether
			// If properties contains incorrect values it could lead to incorrect CanGrow/KeepTogether resizing
			EnsureContainerSize(designer, newBounds);
			gridUIAdapterRoot.GridUI.stopTrackingDesignerSize = true;
			try
			{
				if (isCellDesigner)
				{
					gridUIAdapterRoot.GridUI.DesignerSizeChangedCallback(null, null);
				}
				else
				{
					designer.Bounds = newBounds;
				}
			}
			finally
			{
				gridUIAdapterRoot.GridUI.stopTrackingDesignerSize = false;
			}

			Glyph g = gridUIAdapterRoot.GridUI.GetVerticalHeaderGlyph();
			var behavior = g?.Behavior as GridBehavior;
			behavior?.InvalidateGrid(g, newBounds, oldBounds, true, false);
		}
		#endregion

		#region temp methods


		/// <summary>
		/// Reset last resize bounds to current designer bounds
		/// </summary>
		private void ResetLastResizeBounds()
		{
			// Called on every designer size change and at the end of each size drag, so nested
			// grids measure the next drag step against the designer's latest bounds.
			LastResizeBounds = designer.Bounds;
		}
		#endregion

		#region temp properties
		/// <summary>
		/// Track last designer resize bounds (due to problem with GridHeadersGlyps)
		/// </summary>
		private Rectangle LastResizeBounds
		{ get; set; }
		#endregion
	}		
}
