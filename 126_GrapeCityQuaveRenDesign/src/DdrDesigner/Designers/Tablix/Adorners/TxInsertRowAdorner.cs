/*
 * Draws a plus-sign button with a thin horizontal line at one row boundary of a tablix designer,
 * and inserts a row when the button is clicked. The adorner owns a single glyph. The glyph places
 * itself from the adorner's Position, Width and Height, and its behavior handles the tooltip, the
 * row insertion and hiding of the insert adorners. Position -1 means before row 0, and any other
 * value means after that row. It is read again on every paint, hit test and click.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Adorners
{
	internal class TxInsertRowAdorner
	{
		public Behavior.Adorner Adorner { get; private set; }
		public TxViewModel ViewModel { get; private set; }
		/// <summary>
		/// The strip is 17 pixels tall, and the button is a square of that height. The width adds
		/// IconLength so the strip reaches left of the table to the button.
		/// </summary>
		public int Width => ViewModel.Designer.Width + IconLength;
		public int Height => 17;
		public int Position { get; set; }
		public readonly int IconLength = 20;

		/// <summary>
		/// The constructor adds exactly one glyph, so index 0 is this adorner's own glyph.
		/// </summary>
		public TxInsertRowGlyph Glyph => Adorner.Glyphs[0] as TxInsertRowGlyph;
		public TxInsertRowAdorner(TxViewModel viewModel)
		{
			ViewModel = viewModel;
			Adorner = new Behavior.Adorner(viewModel.Designer.BehaviorService);
			Adorner.Glyphs.Add(new TxInsertRowGlyph(this));
		}

		private class TxInsertRowBehavior : DefaultControlBehavior
		{
			private readonly TxInsertRowAdorner _adorner;
			private readonly ToolTip _commandToolTip;

			/// <summary>
			/// Designer commands are disabled while this behavior is active.
			/// </summary>
			public override bool DisableAllCommands => true;

			public TxInsertRowBehavior(TxInsertRowAdorner adorner)
			{
				_adorner = adorner;
				_commandToolTip = new ToolTip();
			}

			public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
			{
				// Position -1 maps to row 0 with AddBefore, and any other value uses that row with
				// AddAfter. For example, Position 1 inserts after row 1.
				int position = (_adorner.Position != -1) ? _adorner.Position : 0;
				var addType = (_adorner.Position == -1) ? TablixAddOperation.AddBefore : TablixAddOperation.AddAfter;

				var rows = new List<TxRow> { _adorner.ViewModel.Rows[position] };
				// The range is the target row across every column, from 0 to Columns.Count - 1,
				// holding only the cells of that row.
				var cellRange = new CellRange(0, _adorner.ViewModel.Columns.Count - 1, position, position);
				cellRange.Cells = _adorner.ViewModel.Cells.Where(cell => cell.Row.Index == position).ToList();
				// This picks the deepest column group (highest Level) whose span contains the
				// range, or null if no group does.
				var group = _adorner.ViewModel.ColGroups
					.Where(group => cellRange.IsSubsetOfColumns(group.Start, group.End, group.Level))
					.OrderByDescending(group => group.Level)
					.FirstOrDefault();
				// The deepest containing row group becomes the parent group for the insertion.
				var parentGroup = _adorner.ViewModel.RowGroups
					.Where(group => cellRange.IsSubsetOfRows(group.Start, group.End, group.Level))
					.OrderByDescending(group => group.Level)
					.FirstOrDefault();
				// Every group overlapping the range, kept as deferred queries until the operation
				// enumerates them.
				var intersectGroups = _adorner.ViewModel.ColGroups
					.Where(group => cellRange.IsIntersectColumns(group.Start, group.End, group.Level));
				var intersectRowGroups = _adorner.ViewModel.RowGroups
					.Where(group => cellRange.IsIntersectRows(group.Start, group.End, group.Level));
				var context = new TablixOperationContext(
					_adorner.ViewModel, group, parentGroup, intersectGroups, intersectRowGroups,
					Enumerable.Empty<TxColumn>(), rows, cellRange.Cells, Enumerable.Empty<TablixMember>());

				// The insertion runs through the view model using the context built above.
				_adorner.ViewModel.PerformTablixOperation(() => TablixOperations.AddRow(context, addType), true);
				return true;
			}

			public override bool OnMouseEnter(Glyph glyph)
			{
				var bounds = glyph.Bounds;
				var mLoc = bounds.Location;
				// The tooltip is placed at the glyph's corner, converted to designer coordinates
				// by subtracting the tablix glyph's origin and moved down by IconLength. It shows
				// for 2500 ms.
				_commandToolTip.Show(TablixResources.Tooltip_Insert_Row, glyph.ComponentDesigner,
					mLoc.X - _adorner.ViewModel.Glyph.Bounds.X, mLoc.Y - _adorner.ViewModel.Glyph.Bounds.Y + _adorner.IconLength, 2500);
				return base.OnMouseEnter(glyph);
			}

			public override bool OnMouseLeave(Glyph glyph)
			{
				_commandToolTip.Hide(glyph.ComponentDesigner);
				// Leaving the strip also hides the insert adorners.
				_adorner.ViewModel.HideInsertAdorners();
				return base.OnMouseLeave(glyph);
			}
		}

		public class TxInsertRowGlyph : Glyph
		{
			TxInsertRowAdorner Adorner { get; set; }
			TablixDesigner Designer => Adorner.ViewModel.Designer;
			TxViewModel ViewModel => Adorner.ViewModel;

			public override Rectangle Bounds
			{
				get
				{
					if (Designer != null)
					{
						// The rectangle starts at the designer's origin in adorner-window
						// coordinates. Y moves to the row boundary minus half the height (17 / 2 =
						// 8) to centre the strip on the boundary. X moves left past the header and
						// IconLength so the button sits beside the table.
						Rectangle result = new Rectangle(0, 0, Adorner.Width, Adorner.Height);
						result.Location = Designer.BehaviorService.ControlToAdornerWindow(Designer);
						result.Y += ViewModel.GetRowIntervalHeight(0, Adorner.Position) - result.Height / 2;
						result.X -= Adorner.IconLength + ViewModel.GetHeaderWidth();
						return result;
					}
					// With no designer, an empty rectangle makes the glyph cover nothing.
					return new Rectangle();
				}
			}

			public TxInsertRowGlyph(TxInsertRowAdorner adorner) : base(new TxInsertRowBehavior(adorner))
			{
				Adorner = adorner;
			}

			public override IComponent Component => Designer.Component;
			public override Control ComponentDesigner => Designer;

			internal override object GetObjectAtPoint(Point p)
			{
				// Any hit on this glyph yields TxIgnoreSelection instead of a report item.
				return new TxIgnoreSelection();
			}

			public override Cursor GetHitTest(Point p)
			{
				var bounds = Bounds;
				if (bounds.Contains(p))
				{
					// Only the leftmost Height-by-Height square, the button, gives the hand
					// cursor. The rest of the strip returns null.
					var outOfBounds = new Rectangle(bounds.X, bounds.Y, bounds.Height, bounds.Height);
					if (outOfBounds.Contains(p))
						return Cursors.Hand;
				}
				return null;
			}

			public override void Paint(PaintEventArgs e)
			{
				var outOfBounds = Bounds;
				using (var brush = new SolidBrush(TxColors.SupAccentColor))
				using (var brushWhite = new SolidBrush(Color.White))
				{
					// A filled square, Height by Height, forms the button. Two white 1-pixel
					// lines, inset 4 pixels on each side, cross at its centre to form the plus
					// sign.
					var icon = new Rectangle(outOfBounds.X, outOfBounds.Y, outOfBounds.Height, outOfBounds.Height);
					e.Graphics.FillRectangle(brush, icon);
					var icon2 = new Rectangle(outOfBounds.X + 4, outOfBounds.Y + outOfBounds.Height / 2, outOfBounds.Height - 8, 1);
					var icon3 = new Rectangle(outOfBounds.X + outOfBounds.Height / 2, outOfBounds.Y + 4, 1, outOfBounds.Height - 8);
					e.Graphics.FillRectangle(brushWhite, icon2);
					e.Graphics.FillRectangle(brushWhite, icon3);
					// A 3-pixel horizontal bar, centred one pixel above the middle, runs right
					// from the button's right edge.
					var control = new Rectangle(outOfBounds.X + outOfBounds.Height, outOfBounds.Y + outOfBounds.Height / 2 - 1, outOfBounds.Width + 4, 3);
					e.Graphics.FillRectangle(brush, control);
				}
			}
		}
	}
}
