/*
 * Shows a plus-shaped insert button with a vertical accent line running down from it across the
 * tablix designer, and inserts a column when the button is clicked. TxInsertColumnAdorner owns one
 * Adorner on the designer's behavior service, which holds a TxInsertColumnGlyph; that glyph's
 * TxInsertColumnBehavior handles the mouse. Position picks where the button sits and which column
 * the click acts on. Leaving the glyph hides the tooltip and calls HideInsertAdorners on the view
 * model.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using System.Windows.Forms;

using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Adorners
{
	internal class TxInsertColumnAdorner
	{
		#region Properties

		public Adorner Adorner { get; private set; }

		public TxViewModel ViewModel { get; private set; }

		public int Width => 17;

		public int Height => ViewModel.Designer.Height + IconLength;

		public int Position { get; set; }

		/// <summary>
		/// This relies on the constructor having added this glyph as the first entry.
		/// </summary>
		public TxInsertColumnGlyph Glyph => Adorner.Glyphs[0] as TxInsertColumnGlyph;

		#endregion

		public readonly int IconLength = 20;

		public TxInsertColumnAdorner(TxViewModel viewModel)
		{
			ViewModel = viewModel;
			Adorner = new Adorner(viewModel.Designer.BehaviorService);
			Adorner.Glyphs.Add(new TxInsertColumnGlyph(this));
		}

		#region Private Classes
		private class TxInsertColumnBehavior : DefaultControlBehavior
		{
			private readonly TxInsertColumnAdorner _adorner;
			private readonly ToolTip _commandToolTip;

			public override bool DisableAllCommands => true;

			public TxInsertColumnBehavior(TxInsertColumnAdorner adorner)
			{
				_adorner = adorner;
				_commandToolTip = new ToolTip();
			}

			public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
			{
				// Position -1 inserts before column 0, and any other value inserts after that
				// column; for example, 2 inserts after column 2.
				var position = _adorner.Position == -1 ? 0 : _adorner.Position;
				var operationType = _adorner.Position == -1 ? TablixAddOperation.Before : TablixAddOperation.After;
				var columns = new List<TxColumn> { _adorner.ViewModel.Columns[position] };
				// The range is that one column across every row and holds only the cells whose
				// column index equals position.
				var cellRange = new CellRange(startColumn: position, endColumn: position, startRow: 0, endRow: _adorner.ViewModel.Rows.Count - 1)
				{
					Cells = _adorner.ViewModel.Cells.Where(cell => cell.Column.Index == position).ToList()
				};

				// The innermost group is the one with the highest Level among the groups that pass
				// IsSubsetOfColumns, or null if none pass. Groups that pass the intersect tests
				// are collected for resizing; these Where queries are lazy and run when
				// enumerated.
				var innerColumnGroup = _adorner.ViewModel.ColGroups
					.Where(group => cellRange.IsSubsetOfColumns(group.Start, group.End, group.Level)).OrderByDescending(group => group.Level)
					.FirstOrDefault();
				var innerRowGroup = _adorner.ViewModel.RowGroups
					.Where(group => cellRange.IsSubsetOfRows(group.Start, group.End, group.Level)).OrderByDescending(group => group.Level)
					.FirstOrDefault();
				var columnGroupsToBeResized = _adorner.ViewModel.ColGroups
					.Where(group => cellRange.IsIntersectColumns(group.Start, group.End, group.Level));
				var rowGroupsToBeResized = _adorner.ViewModel.RowGroups
					.Where(group => cellRange.IsIntersectRows(group.Start, group.End, group.Level));

				var context = new TablixOperationContext(
					_adorner.ViewModel,
					innerColumnGroup,
					innerRowGroup,
					columnGroupsToBeResized,
					rowGroupsToBeResized,
					columns,
					Enumerable.Empty<TxRow>(),
					cellRange.Cells,
					Enumerable.Empty<PageReportModel.TablixMember>());

				_adorner.ViewModel.PerformTablixOperation(() => TablixOperations.AddColumn(context, operationType), true);

				return true;
			}

			public override bool OnMouseEnter(Glyph glyph)
			{
				// The tooltip position is relative to the view model glyph's bounds. y is pushed
				// down by IconLength, and the tip hides after 2500 ms.
				var x = glyph.Bounds.Location.X - _adorner.ViewModel.Glyph.Bounds.X;
				var y = glyph.Bounds.Location.Y - _adorner.ViewModel.Glyph.Bounds.Y + _adorner.IconLength;
				_commandToolTip.Show(TablixResources.Tooltip_Insert_Column, glyph.ComponentDesigner, x, y, 2500);
				return base.OnMouseEnter(glyph);
			}

			public override bool OnMouseLeave(Glyph glyph)
			{
				_commandToolTip.Hide(glyph.ComponentDesigner);
				_adorner.ViewModel.HideInsertAdorners();
				return base.OnMouseLeave(glyph);
			}
		}

		public class TxInsertColumnGlyph : Glyph
		{
			private TxInsertColumnAdorner Adorner { get; set; }
			private TablixDesigner Designer => Adorner.ViewModel.Designer;
			private TxViewModel ViewModel => Adorner.ViewModel;

			public TxInsertColumnGlyph(TxInsertColumnAdorner adorner) : base(new TxInsertColumnBehavior(adorner))
			{
				Adorner = adorner;
			}

			public override Rectangle Bounds
			{
				get
				{
					if (Designer == null)
					{
						return default(Rectangle);
					}

					Rectangle r = new Rectangle(0, 0, Adorner.Width, Adorner.Height);

					r.Location = Designer.BehaviorService.ControlToAdornerWindow(Designer);
					// Centres the glyph on the offset: GetColumnIntervalWidth(0, Position) minus
					// half of Width (17 / 2 = 8). So an interval of 100 gives X = origin + 92. Y
					// moves up by the icon length plus the header height.
					r.X += ViewModel.GetColumnIntervalWidth(0, Adorner.Position) - r.Width / 2;
					r.Y -= Adorner.IconLength + ViewModel.GetHeaderHeight();

					return r;
				}
			}

			public override System.ComponentModel.IComponent Component => Designer.Component;
			public override Control ComponentDesigner => Designer;

			internal override object GetObjectAtPoint(Point p)
			{
				// Points on the glyph return a TxIgnoreSelection object instead of a component.
				return new TxIgnoreSelection();
			}

			public override Cursor GetHitTest(Point p)
			{
				var r = Bounds;

				if (!r.Contains(p))
				{
					return null;
				}

				// Only the top square, Width by Width, shows the hand cursor; the line below
				// returns null.
				var iconRect = new Rectangle(r.X, r.Y, r.Width, r.Width);

				return iconRect.Contains(p)
					? Cursors.Hand
					: null;
			}

			public override void Paint(PaintEventArgs e)
			{
				var b = Bounds;

				using (var accentBrush = new SolidBrush(TxColors.SupAccentColor))
				using (var whiteBrush = new SolidBrush(Color.White))
				{
					// With Width 17 the icon is a 17 px square. Its white plus bars are 9 px long,
					// inset 4 px, and cross at offset 8.
					var iconRect = new Rectangle(b.X, b.Y, b.Width, b.Width);
					e.Graphics.FillRectangle(accentBrush, iconRect);

					var horizontalRect = new Rectangle(b.X + 4, b.Y + b.Width / 2, b.Width - 8, 1);
					var verticalRect = new Rectangle(b.X + b.Width / 2, b.Y + 4, 1, b.Width - 8);
					e.Graphics.FillRectangle(whiteBrush, horizontalRect);
					e.Graphics.FillRectangle(whiteBrush, verticalRect);

					// The 3 px line starts under the icon, centred one pixel left of the plus bar,
					// and runs Bounds.Height + 4 px down.
					var lineRect = new Rectangle(b.X + b.Width / 2 - 1, b.Y + b.Width, 3, Bounds.Height + 4);
					e.Graphics.FillRectangle(accentBrush, lineRect);
				}
			}
		}
		#endregion
	}
}
