/*
 * Shows a plus-shaped insert button at the left of the tablix designer with a horizontal accent
 * line running right across it, and inserts a row when the button is clicked. TxInsertRowAdorner
 * owns one Adorner on the designer's behavior service, which holds a TxInsertRowGlyph; that
 * glyph's TxInsertRowBehavior handles the mouse. Position sets the vertical offset and the row the
 * click acts on. The tooltip disappears when the mouse leaves, and HideInsertAdorners is called on
 * the view model.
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
	internal class TxInsertRowAdorner
	{
		#region Properties

		public Adorner Adorner { get; private set; }

		public TxViewModel ViewModel { get; private set; }

		public int Width => ViewModel.Designer.Width + IconLength;

		public int Height => 17;

		public int Position { get; set; }

		/// <summary>
		/// Depends on the glyph added in the constructor being at index 0.
		/// </summary>
		public TxInsertRowGlyph Glyph => Adorner.Glyphs[0] as TxInsertRowGlyph;

		#endregion

		public readonly int IconLength = 20;

		public TxInsertRowAdorner(TxViewModel viewModel)
		{
			ViewModel = viewModel;
			Adorner = new Adorner(viewModel.Designer.BehaviorService);
			Adorner.Glyphs.Add(new TxInsertRowGlyph(this));
		}

		#region Private Classes
		private class TxInsertRowBehavior : DefaultControlBehavior
		{
			private readonly TxInsertRowAdorner _adorner;
			private readonly ToolTip _commandToolTip;

			public override bool DisableAllCommands => true;

			public TxInsertRowBehavior(TxInsertRowAdorner adorner)
			{
				_adorner = adorner;
				_commandToolTip = new ToolTip();
			}

			public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
			{
				// A Position of -1 adds the row before row 0, and any other value adds it after
				// that row; for example, Position 3 adds after row 3.
				var position = _adorner.Position == -1 ? 0 : _adorner.Position;
				var operationType = _adorner.Position == -1 ? TablixAddOperation.Before : TablixAddOperation.After;
				var rows = new List<TxRow> { _adorner.ViewModel.Rows[position] };
				// The range spans every column of that single row and contains only the cells
				// whose row index equals position.
				var cellRange = new CellRange(startColumn: 0, endColumn: _adorner.ViewModel.Columns.Count - 1, startRow: position, endRow: position)
				{
					Cells = _adorner.ViewModel.Cells.Where(cell => cell.Row.Index == position).ToList()
				};

				// For each axis, the deepest enclosing group is the one with the largest Level
				// among those satisfying IsSubset, or null when none do. The IsIntersect filters
				// pick the groups to resize and are only evaluated when the operation enumerates
				// them.
				var innerColumnGroup = _adorner.ViewModel.ColGroups
					.Where(group => cellRange.IsSubsetOfColumns(group.Start, group.End, group.Level))
					.OrderByDescending(group => group.Level)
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
					Enumerable.Empty<TxColumn>(),
					rows,
					cellRange.Cells,
					Enumerable.Empty<PageReportModel.TablixMember>());

				_adorner.ViewModel.PerformTablixOperation(() => TablixOperations.AddRow(context, operationType), true);

				return true;
			}

			public override bool OnMouseEnter(Glyph glyph)
			{
				// Coordinates are measured from the view model glyph's bounds, with y lowered by
				// IconLength. ToolTip.Show keeps the tip for 2500 ms.
				var x = glyph.Bounds.Location.X - _adorner.ViewModel.Glyph.Bounds.X;
				var y = glyph.Bounds.Location.Y - _adorner.ViewModel.Glyph.Bounds.Y + _adorner.IconLength;
				_commandToolTip.Show(TablixResources.Tooltip_Insert_Row, glyph.ComponentDesigner, x, y, 2500);
				return base.OnMouseEnter(glyph);
			}

			public override bool OnMouseLeave(Glyph glyph)
			{
				_commandToolTip.Hide(glyph.ComponentDesigner);
				_adorner.ViewModel.HideInsertAdorners();
				return base.OnMouseLeave(glyph);
			}
		}

		public class TxInsertRowGlyph : Glyph
		{
			private TxInsertRowAdorner Adorner { get; set; }
			private TablixDesigner Designer => Adorner.ViewModel.Designer;
			private TxViewModel ViewModel => Adorner.ViewModel;

			public TxInsertRowGlyph(TxInsertRowAdorner adorner) : base(new TxInsertRowBehavior(adorner))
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
					// Centres the glyph on the offset: GetRowIntervalHeight(0, Position) minus
					// half of Height (17 / 2 = 8). So an interval of 60 gives Y = origin + 52. X
					// shifts left by the icon length plus the header width.
					r.Y += ViewModel.GetRowIntervalHeight(0, Adorner.Position) - r.Height / 2;
					r.X -= Adorner.IconLength + ViewModel.GetHeaderWidth();

					return r;
				}
			}

			public override System.ComponentModel.IComponent Component => Designer.Component;
			public override Control ComponentDesigner => Designer;

			/// <summary>
			/// Hit points yield a TxIgnoreSelection object in place of a component.
			/// </summary>
			internal override object GetObjectAtPoint(Point p)
			{
				return new TxIgnoreSelection();
			}

			public override Cursor GetHitTest(Point p)
			{
				var r = Bounds;

				if (!r.Contains(p))
				{
					return null;
				}

				// The hand cursor appears only over the leftmost Height by Height square; the rest
				// of the line gives null.
				var iconRect = new Rectangle(r.X, r.Y, r.Height, r.Height);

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
					// With Height 17 the icon is a 17 px square. Its white plus bars are 9 px
					// long, start 4 px in, and cross at offset 8.
					var iconRect = new Rectangle(b.X, b.Y, b.Height, b.Height);
					e.Graphics.FillRectangle(accentBrush, iconRect);

					var horizontalRect = new Rectangle(b.X + 4, b.Y + b.Height / 2, b.Height - 8, 1);
					var verticalRect = new Rectangle(b.X + b.Height / 2, b.Y + 4, 1, b.Height - 8);
					e.Graphics.FillRectangle(whiteBrush, horizontalRect);
					e.Graphics.FillRectangle(whiteBrush, verticalRect);

					// The 3 px line begins at the icon's right edge, is centred one pixel above
					// the plus bar, and runs Width + 4 px to the right.
					var lineRect = new Rectangle(b.X + b.Height, b.Y + b.Height / 2 - 1, b.Width + 4, 3);
					e.Graphics.FillRectangle(accentBrush, lineRect);
				}
			}

		}
		#endregion
	}
}
