/*
 * Paints and hit-tests the header strips drawn around a tablix designer in the behavior service's
 * adorner window: a column strip above it, a row strip to its left and a corner square where they
 * meet. TxHeaderAdorner builds one Adorner holding the three glyphs, and its accessor properties
 * depend on the order they are added. Each glyph works out its bounds from the designer's position
 * and the view model's header sizes, then walks the view model's rows or columns, converting their
 * lengths to display units to lay out header cells. GetHitTest calls GetHitTestResult, which
 * resets and may set the view model's IsInsertAdornerActive flag; it then asks the view model to
 * show an insert adorner and picks a cursor. HeaderHitTestResult carries the hit state and the row
 * or column index between these steps.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Adorners
{
	internal class TxHeaderAdorner
	{
		public static readonly int MinHeaderHeight = SectionDesigner.EmptySpaceLength;
		public static readonly int MinHeaderWidth = SectionDesigner.EmptySpaceLength;

		/// <summary>
		/// Shared base for the three header glyphs. Its Component and ComponentDesigner both
		/// resolve to the tablix designer through the owning adorner's view model, so every glyph
		/// reports the same component.
		/// </summary>
		public abstract class TxHeaderGlyph : Glyph
		{
			public abstract HeaderHitTestResult GetHitTestResult(Point p);
			protected TxHeaderAdorner Adorner { get; private set; }
			protected TablixDesigner Designer { get { return Adorner.ViewModel.Designer; } }
			protected TxViewModel ViewModel => Adorner.ViewModel;

			protected TxHeaderGlyph(TxHeaderAdorner adorner) : base(adorner.ViewModel.Behavior)
			{
				Adorner = adorner;
			}

			public override IComponent Component => Designer.Component;

			public override Control ComponentDesigner => Designer;

			/// <summary>
			/// Draws a thin bracket over the span of a group, offset from the header's groups area
			/// by three pixels per depth level. For example, a column group at depth 2 covering
			/// columns 1–2 (120 px), after a 50 px column 0, starts at x = Left + 50 and y = groups
			/// top + 6. It has a 116 px horizontal line from x+4 to x+116 and 1 px ticks at both
			/// ends.
			/// </summary>
			protected void DrawGroup(Graphics graphics, TxGroup group, bool isColumn)
			{
				var r = Bounds;
				var color = TxColors.HeaderGroupColor;
				int level = group.Depth * 3;
				using (var pen = new Pen(color, 1))
				{
					if (isColumn)
					{
						int x = r.Left + ViewModel.GetColumnIntervalWidth(0, group.Start - 1);
						int y = r.Top + ViewModel.GetHeaderGroupsTop() + level;
						int width = ViewModel.GetColumnIntervalWidth(group.Start, group.End) - 4;
						graphics.DrawLine(pen, x + 4, y, x + width, y);
						graphics.DrawLine(pen, x + 4, y, x + 4, y + 1);
						graphics.DrawLine(pen, x + width, y, x + width, y + 1);
					}
					else
					{
						int x = r.Left + ViewModel.GetHeaderGroupsLeft() + level;
						int y = r.Top + ViewModel.GetRowIntervalHeight(0, group.Start - 1);
						int height = ViewModel.GetRowIntervalHeight(group.Start, group.End) - 4;
						graphics.DrawLine(pen, x, y + 4, x, y + height);
						graphics.DrawLine(pen, x, y + 4, x + 1, y + 4);
						graphics.DrawLine(pen, x, y + height, x + 1, y + height);
					}
				}
			}
		}

		public class TxHeaderRowsGlyph : TxHeaderGlyph
		{
			public bool HasSelectedRows { get; private set; }
			public TxHeaderRowsGlyph(TxHeaderAdorner adorner) : base(adorner)
			{
			}

			/// <summary>
			/// The strip sits directly left of the designer and is as tall as it. A designer at
			/// (100,80) in the adorner window with a 20 px header width gives (80,80,20,Height). An
			/// empty rectangle is returned when there is no designer.
			/// </summary>
			public override Rectangle Bounds
			{
				get
				{
					if (Designer is null)
						return new Rectangle();
					var width = ViewModel.GetHeaderWidth();
					var result = new Rectangle(0, 0, width, Designer.Height);
					result.Location = Designer.BehaviorService.ControlToAdornerWindow(Designer);
					result.X -= width;
					return result;
				}
			}

			public override Guid UIContext => this.Designer.GetUIContext();
			/// <summary>
			/// Walks the rows in order, with top tracking the lower edge of row i, and tests three
			/// areas from narrowest to widest. A thin band centred on the edge gives Resize. The
			/// lower half of the row plus 5 px below it gives InsertRow. The whole row gives
			/// Normal. Because rows are checked in order, row i claims points before row i+1 is
			/// tried.
			/// </summary>
			public override HeaderHitTestResult GetHitTestResult(Point p)
			{
				TxViewModel viewModel = Adorner.ViewModel;
				// The flag is cleared first so that a miss, or a hit outside the insert button,
				// leaves it false.
				viewModel.IsInsertAdornerActive = false;
				var bounds = Bounds;
				int top = bounds.Top;
				for (int i = 0; i < ViewModel.Rows.Count; i++)
				{
					int interval = ViewModel.ConversionService.VerticalLengthToDisplayUnits(ViewModel.Rows[i].Height);
					top += interval;
					bounds = Bounds;
					var centerArea = new Rectangle(bounds.Left, top - ControlBodyGlyph.ThinSelectionFrameSize.Height / 2, bounds.Width, ControlBodyGlyph.ThinSelectionFrameSize.Height);
					if (centerArea.Contains(p))
					{
						Adorner.ViewModel.IsInsertAdornerActive = true;
						return new HeaderHitTestResult(HeaderHitStates.Resize, i);
					}
					bounds = Bounds;
					var topArea = new Rectangle(bounds.Left, top - interval / 2, bounds.Width, interval / 2 + 5);
					if (topArea.Contains(p))
					{
						bounds = Bounds;
						// The insert button spans 9 px above to 8 px below the edge. With 40 px
						// rows starting at 0, y = 30 gives InsertRow 0 with the flag false, and y
						// = 35 sets it true.
						var insertButton = new Rectangle(bounds.Left, top - 9, bounds.Width, 18);
						Adorner.ViewModel.IsInsertAdornerActive = insertButton.Contains(p);
						return new HeaderHitTestResult(HeaderHitStates.InsertRow, i);
					}
					bounds = Bounds;
					var bottomArea = new Rectangle(bounds.Left, top - interval, bounds.Width, interval);
					if (bottomArea.Contains(p))
					{
						return new HeaderHitTestResult(HeaderHitStates.Normal, i);
					}
				}
				// No hit yields the Empty state with index -1.
				return new HeaderHitTestResult();
			}

			/// <summary>
			/// Returns null outside the strip so the point falls through to other glyphs. Inside
			/// it, Resize and InsertRow also ask the view model to show the insert-row adorner for
			/// that index.
			/// </summary>
			public override Cursor GetHitTest(Point p)
			{
				if (Bounds.Contains(p))
				{
					var result = GetHitTestResult(p);
					if (result.HitState == HeaderHitStates.Empty)
						return Behavior.Cursor;
					if (result.HitState == HeaderHitStates.Resize)
					{
						ViewModel.ShowInsertRowAdorner(result.Index);
						// When the tablix sits in a grid, the last row's lower edge gets no resize
						// cursor.
						var isLastGridRow = result.Index == ViewModel.Rows.Count - 1 && Designer.IsParentGrid;
						if (result.Index >= 0 && ViewModel.CanSizeRow(ViewModel.Rows[result.Index]) && !isLastGridRow)
						{
							return Cursors.SizeNS;
						}
						return Behavior.Cursor;
					}
					if (result.HitState == HeaderHitStates.InsertRow)
					{
						ViewModel.ShowInsertRowAdorner(result.Index);
						return Cursors.PanEast;
					}
					else if (result.HitState == HeaderHitStates.Normal)
						return Cursors.PanEast;
					return Behavior.Cursor;
				}
				return null;
			}

			/// <summary>
			/// Each row's area is widened by half the thin frame height on both sides, so a point
			/// on a boundary selects the upper row, which is checked first. A hit returns that
			/// row's descriptor by its index; otherwise the tablix component itself is returned.
			/// </summary>
			internal override object GetObjectAtPoint(Point p)
			{
				TxRow row = null;
				var bounds = Bounds;
				int top = bounds.Top;
				foreach (TxRow r in ViewModel.Rows)
				{
					int interval = ViewModel.ConversionService.VerticalLengthToDisplayUnits(r.Height);
					top += interval;
					bounds = Bounds;
					var centerArea = new Rectangle(bounds.Left, top - interval - ControlBodyGlyph.ThinSelectionFrameSize.Height / 2, bounds.Width,
						interval + ControlBodyGlyph.ThinSelectionFrameSize.Height);
					if (centerArea.Contains(p))
					{
						row = r;
						break;
					}
				}
				if (row != null)
					return ViewModel.RowDescriptors[row.Index];
				else
					return Component;
			}

			/// <summary>
			/// HasSelectedRows is recomputed on every paint. Rows whose display height is not
			/// positive draw nothing and do not advance top.
			/// </summary>
			public override void Paint(PaintEventArgs e)
			{
				HasSelectedRows = false;
				var top = Bounds.Top;
				foreach (var row in ViewModel.Rows)
				{
					int height = 0;
					if ((height = ViewModel.ConversionService.HorizontalLengthToDisplayUnits(row.Height)) > 0)
					{
						var rect = new Rectangle(Bounds.Left, top, Bounds.Width, height);

						if (ViewModel.SelectedRows.Contains(row))
						{
							HasSelectedRows = true;
							e.Graphics.FillRectangle(new SolidBrush(TxColors.HeaderSelectedBackgroundColor), rect);
						}
						else
						{
							// A row gets the active colour when any selected cell range covers it.
							// A range spanning rows 1–3 highlights rows 1, 2 and 3.
							var color = ViewModel.SelectedCells.Cells.Any(cell =>
								cell.StartRowIndex <= row.Index && !(cell.EndRowIndex < row.Index)) ? TxColors.HeaderActiveBackgroundColor : TxColors.HeaderBackgroundColor;
							e.Graphics.FillRectangle(new SolidBrush(color), rect);
						}
						e.Graphics.DrawRectangle(new Pen(TxColors.HeaderBordersColor, 1), rect);
					}
					top += height;
				}
				// Group brackets are drawn after the cells so they lie on top of the backgrounds.
				foreach (var group in ViewModel.RowGroups)
				{
					DrawGroup(e.Graphics, group, false);
				}
			}
		}

		public class TxHeaderColumnsGlyph : TxHeaderGlyph
		{
			public bool HasSelectedColumns { get; private set; }
			public TxHeaderColumnsGlyph(TxHeaderAdorner adorner) : base(adorner)
			{
			}

			/// <summary>
			/// The strip sits directly above the designer and is as wide as it. The designer's
			/// adorner-window origin is shifted up by the header height.
			/// </summary>
			public override Rectangle Bounds
			{
				get
				{
					if (Designer is null)
						return new Rectangle();
					var height = ViewModel.GetHeaderHeight();
					var result = new Rectangle(0, 0, Designer.Width, height);
					result.Location = Designer.BehaviorService.ControlToAdornerWindow(Designer);
					result.Y -= height;
					return result;
				}
			}

			public override Guid UIContext => this.Designer.GetUIContext();
			/// <summary>
			/// This mirrors the row strip along the horizontal axis. left tracks the right edge of
			/// column i. The thin band on that edge gives Resize, the right half of the column plus
			/// 5 px gives InsertColumn, and the whole column gives Normal, checked column by
			/// column.
			/// </summary>
			public override HeaderHitTestResult GetHitTestResult(Point p)
			{
				TxViewModel viewModel = Adorner.ViewModel;
				viewModel.IsInsertAdornerActive = false;
				var r = Bounds;
				int left = r.Left;
				for (int i = 0; i < ViewModel.Columns.Count; i++)
				{
					int interval = ViewModel.ConversionService.HorizontalLengthToDisplayUnits(ViewModel.Columns[i].Width);
					left += interval;

					var centerArea = new Rectangle(left - ControlBodyGlyph.ThinSelectionFrameSize.Width / 2,
						Bounds.Top, ControlBodyGlyph.ThinSelectionFrameSize.Width, Bounds.Height);
					if (centerArea.Contains(p))
					{
						Adorner.ViewModel.IsInsertAdornerActive = true;
						return new HeaderHitTestResult(HeaderHitStates.Resize, i);
					}
					var topArea = new Rectangle(left - interval / 2, Bounds.Top, interval / 2 + 5, Bounds.Height);
					if (topArea.Contains(p))
					{
						// The insert button covers 9 px left to 8 px right of the column edge, and
						// only that sub-area sets IsInsertAdornerActive.
						var insertButton = new Rectangle(left - 9, Bounds.Top, 18, Bounds.Height);
						Adorner.ViewModel.IsInsertAdornerActive = insertButton.Contains(p);
						return new HeaderHitTestResult(HeaderHitStates.InsertColumn, i);
					}
					var bottomArea = new Rectangle(left - interval, Bounds.Top, interval, Bounds.Height);
					if (bottomArea.Contains(p))
					{
						return new HeaderHitTestResult(HeaderHitStates.Normal, i);
					}
				}
				return new HeaderHitTestResult();
			}

			/// <summary>
			/// Resize shows the SizeWE cursor only for a sizable column that is not the last column
			/// of a tablix inside a grid. InsertColumn and Normal both show PanSouth.
			/// </summary>
			public override Cursor GetHitTest(Point p)
			{
				if (Bounds.Contains(p))
				{
					var result = GetHitTestResult(p);
					if (result.HitState == HeaderHitStates.Empty)
						return Behavior.Cursor;
					if (result.HitState == HeaderHitStates.Resize)
					{
						ViewModel.ShowInsertColumnAdorner(result.Index);
						var isLastGridColumn = result.Index == ViewModel.Columns.Count - 1 && Designer.IsParentGrid;
						if (result.Index >= 0 && ViewModel.CanSizeColumn(ViewModel.Columns[result.Index]) && !isLastGridColumn)
						{
							return Cursors.SizeWE;
						}
						return Behavior.Cursor;
					}
					if (result.HitState == HeaderHitStates.InsertColumn)
					{
						ViewModel.ShowInsertColumnAdorner(result.Index);
						return Cursors.PanSouth;
					}
					else if (result.HitState == HeaderHitStates.Normal)
						return Cursors.PanSouth;
					return Behavior.Cursor;
				}
				return null;
			}

			/// <summary>
			/// A point on a column boundary resolves to the left column because the bands overlap
			/// and are checked left to right. With no match, the tablix component is returned.
			/// </summary>
			internal override object GetObjectAtPoint(Point p)
			{
				TxColumn column = null;
				var bounds = Bounds;
				int left = bounds.Left;
				foreach (TxColumn col in ViewModel.Columns)
				{
					int interval = ViewModel.ConversionService.HorizontalLengthToDisplayUnits(col.Width);
					left += interval;
					bounds = Bounds;
					var centerArea = new Rectangle(left - interval - ControlBodyGlyph.ThinSelectionFrameSize.Width / 2, bounds.Top, interval +
						ControlBodyGlyph.ThinSelectionFrameSize.Width, bounds.Height);
					if (centerArea.Contains(p))
					{
						column = col;
						break;
					}
				}
				if (column != null)
					return ViewModel.ColumnDescriptors[column.Index];
				else
					return Component;
			}

			/// <summary>
			/// Columns with non-positive display width are skipped without moving left. A column is
			/// highlighted when any selected cell range spans its index.
			/// </summary>
			public override void Paint(PaintEventArgs e)
			{
				HasSelectedColumns = false;
				var left = Bounds.Left;
				foreach (TxColumn column in ViewModel.Columns)
				{
					int width = 0;
					if ((width = ViewModel.ConversionService.HorizontalLengthToDisplayUnits(column.Width)) > 0)
					{
						var rect = new Rectangle(left, Bounds.Top, width, Bounds.Height);

						if (ViewModel.SelectedColumns.Contains(column))
						{
							HasSelectedColumns = true;
							e.Graphics.FillRectangle(new SolidBrush(TxColors.HeaderSelectedBackgroundColor), rect);
						}
						else
						{
							var color = ViewModel.SelectedCells.Cells.Any(cell =>
								cell.StartColumnIndex <= column.Index && !(cell.EndColumnIndex < column.Index)) ? TxColors.HeaderActiveBackgroundColor : TxColors.HeaderBackgroundColor;
							e.Graphics.FillRectangle(new SolidBrush(color), rect);
						}
						e.Graphics.DrawRectangle(new Pen(TxColors.HeaderBordersColor, 1), rect);
					}
					left += width;
				}

				foreach (var group in ViewModel.ColGroups)
				{
					DrawGroup(e.Graphics, group, true);
				}
			}
		}

		public class TxHeaderCornerGlyph : TxHeaderGlyph
		{
			public TxHeaderCornerGlyph(TxHeaderAdorner adorner) : base(adorner)
			{
			}
			/// <summary>
			/// The corner occupies the header width by header height square above and to the left
			/// of the designer's origin.
			/// </summary>
			public override Rectangle Bounds
			{
				get
				{
					if (Designer is null)
						return new Rectangle();
					var width = ViewModel.GetHeaderWidth();
					var height = ViewModel.GetHeaderHeight();
					var result = new Rectangle(0, 0, width, height);
					result.Location = Designer.BehaviorService.ControlToAdornerWindow(Designer);
					result.X -= width;
					result.Y -= height;
					return result;
				}
			}
			public override Control ComponentDesigner => Adorner.ViewModel.Designer;
			public override IComponent Component => Adorner.ViewModel.Designer.Component;
			/// <summary>
			/// The upper-right part of the corner signals inserting a column and a left-side part
			/// below it signals inserting a row. Both use index -1 and set IsInsertAdornerActive.
			/// </summary>
			public override HeaderHitTestResult GetHitTestResult(Point p)
			{
				var bounds = Bounds;
				var columnArea = new Rectangle(bounds.Left + bounds.Width / 2, bounds.Top, bounds.Width / 2, bounds.Height / 2);
				var rowArea = new Rectangle(bounds.Left, bounds.Top + bounds.Width / 2, bounds.Width / 2, bounds.Height / 2);

				Adorner.ViewModel.IsInsertAdornerActive = false;
				if (columnArea.Contains(p))
				{
					Adorner.ViewModel.IsInsertAdornerActive = true;
					return new HeaderHitTestResult(HeaderHitStates.InsertColumn, -1);
				}
				if (rowArea.Contains(p))
				{
					Adorner.ViewModel.IsInsertAdornerActive = true;
					return new HeaderHitTestResult(HeaderHitStates.InsertRow, -1);
				}

				return new HeaderHitTestResult();
			}

			/// <summary>
			/// Inside the corner the cursor stays the behavior's own. A hit only triggers the
			/// matching insert adorner, with index -1.
			/// </summary>
			public override Cursor GetHitTest(Point p)
			{
				if (Bounds.Contains(p))
				{
					var result = GetHitTestResult(p);
					if (result.HitState == HeaderHitStates.Empty)
						return Behavior.Cursor;
					if (result.HitState == HeaderHitStates.InsertColumn)
						ViewModel.ShowInsertColumnAdorner(result.Index);
					if (result.HitState == HeaderHitStates.InsertRow)
						ViewModel.ShowInsertRowAdorner(result.Index);
					return Behavior.Cursor;
				}
				return null;
			}

			public override void Paint(PaintEventArgs e)
			{
				e.Graphics.FillRectangle(new SolidBrush(TxColors.HeaderBackgroundColor), Bounds);
				e.Graphics.DrawRectangle(new Pen(TxColors.HeaderBordersColor, 1), Bounds);
			}
		}

		/// <summary>
		/// The three accessors below index Glyphs by position, so they depend on the add order in
		/// the constructor: columns, rows, corner.
		/// </summary>
		public Adorner Adorner { get; private set; }
		public TxViewModel ViewModel { get; private set; }
		public TxHeaderColumnsGlyph ColumnsGlyph => Adorner.Glyphs[0] as TxHeaderColumnsGlyph;
		public TxHeaderRowsGlyph RowsGlyph => Adorner.Glyphs[1] as TxHeaderRowsGlyph;
		public TxHeaderCornerGlyph CornerGlyph => Adorner.Glyphs[2] as TxHeaderCornerGlyph;

		/// <summary>
		/// Each glyph receives this adorner so it can reach the shared view model and designer, and
		/// the behavior service comes from the view model's designer.
		/// </summary>
		public TxHeaderAdorner(TxViewModel viewModel)
		{
			ViewModel = viewModel;
			Adorner = new Adorner(viewModel.Designer.BehaviorService);
			Adorner.Glyphs.Add(new TxHeaderColumnsGlyph(this));
			Adorner.Glyphs.Add(new TxHeaderRowsGlyph(this));
			Adorner.Glyphs.Add(new TxHeaderCornerGlyph(this));
		}
	}

	/// <summary>
	/// Carries a hit state and index from GetHitTestResult. The parameterless form means nothing
	/// was hit, with Empty and -1, which GetHitTest maps to the behavior cursor.
	/// </summary>
	internal sealed class HeaderHitTestResult
	{
		public HeaderHitStates HitState { get; set; }
		public int Index { get; set; }

		public HeaderHitTestResult()
		{
			HitState = HeaderHitStates.Empty;
			Index = -1;
		}

		public HeaderHitTestResult(HeaderHitStates state, int index)
		{
			HitState = state;
			Index = index;
		}
	}
}
