/*
 * Draws a plus-sign button with a thin vertical line at one column boundary of a tablix designer,
 * and inserts a column when the button is clicked. The adorner owns a single glyph. The glyph
 * reads the adorner's Position, Width and Height to place itself, and its behavior turns mouse
 * events into a tooltip, a column insertion or hiding of the insert adorners. Position picks the
 * boundary: -1 means before column 0, and any other value means after that column. Position has a
 * public setter and is read again on every paint, hit test and click.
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
	internal class TxInsertColumnAdorner
	{
		public Behavior.Adorner Adorner { get; private set; }
		public TxViewModel ViewModel { get; private set; }
		/// <summary>
		/// The strip is 17 pixels wide, and the button is drawn as a square of that width. The
		/// height adds IconLength so the strip reaches above the table to the button.
		/// </summary>
		public int Width => 17;
		public int Height => ViewModel.Designer.Height + IconLength;
		public int Position { get; set; }
		public readonly int IconLength = 20;

		/// <summary>
		/// The constructor adds exactly one glyph, so index 0 is always this adorner's own glyph.
		/// </summary>
		public TxInsertColumnGlyph Glyph => Adorner.Glyphs[0] as TxInsertColumnGlyph;

		public TxInsertColumnAdorner(TxViewModel viewModel)
		{
			ViewModel = viewModel;
			Adorner = new Behavior.Adorner(viewModel.Designer.BehaviorService);
			Adorner.Glyphs.Add(new TxInsertColumnGlyph(this));
		}

		private class TxInsertColumnBehavior : DefaultControlBehavior
		{
			private readonly TxInsertColumnAdorner _adorner;
			private readonly ToolTip _commandToolTip;

			/// <summary>
			/// Designer commands are disabled while this behavior is active.
			/// </summary>
			public override bool DisableAllCommands => true;

			public TxInsertColumnBehavior(TxInsertColumnAdorner adorner)
			{
				_adorner = adorner;
				_commandToolTip = new ToolTip();
			}

			public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
			{
				// Position -1 maps to column 0 with AddBefore. Any other value uses that column
				// with AddAfter, so Position 2 inserts after column 2.
				int position = (_adorner.Position != -1) ? _adorner.Position : 0;
				var addType = (_adorner.Position == -1) ? TablixAddOperation.AddBefore : TablixAddOperation.AddAfter;

				var columns = new List<TxColumn> { _adorner.ViewModel.Columns[position] };
				// The range is the target column across every row, from 0 to Rows.Count - 1,
				// holding only the cells of that column.
				var cellRange = new CellRange(position, position, 0, _adorner.ViewModel.Rows.Count - 1);
				cellRange.Cells = _adorner.ViewModel.Cells.Where(cell => cell.Column.Index == position).ToList();
				// This picks the deepest column group (highest Level) whose span contains the
				// range, or null if no group does.
				var group = _adorner.ViewModel.ColGroups
					.Where(group => cellRange.IsSubsetOfColumns(group.Start, group.End, group.Level))
					.OrderByDescending(group => group.Level)
					.FirstOrDefault();
				// This is the same choice made among row groups; the result is passed as the
				// parent group.
				var parentGroup = _adorner.ViewModel.RowGroups
					.Where(group => cellRange.IsSubsetOfRows(group.Start, group.End, group.Level))
					.OrderByDescending(group => group.Level)
					.FirstOrDefault();
				// Every column group overlapping the range, not just the deepest. It stays a
				// deferred query until the operation enumerates it.
				var intersectGroups = _adorner.ViewModel.ColGroups
					.Where(group => cellRange.IsIntersectColumns(group.Start, group.End, group.Level));
				var intersectRowGroups = _adorner.ViewModel.RowGroups
					.Where(group => cellRange.IsIntersectRows(group.Start, group.End, group.Level));
				var context = new TablixOperationContext(
					_adorner.ViewModel, group, parentGroup, intersectGroups, intersectRowGroups,
					columns, Enumerable.Empty<TxRow>(), cellRange.Cells, Enumerable.Empty<TablixMember>());

				// The insertion runs through the view model rather than being called directly,
				// with the context built above.
				_adorner.ViewModel.PerformTablixOperation(() => TablixOperations.AddColumn(context, addType), true);
				return true;
			}

			public override bool OnMouseEnter(Glyph glyph)
			{
				var bounds = glyph.Bounds;
				var mLoc = bounds.Location;
				// The tooltip is placed at the glyph's corner, converted to designer coordinates
				// by subtracting the tablix glyph's origin and moved down by IconLength. It shows
				// for 2500 ms.
				_commandToolTip.Show(TablixResources.Tooltip_Insert_Column, glyph.ComponentDesigner,
					mLoc.X - _adorner.ViewModel.Glyph.Bounds.X, mLoc.Y - _adorner.ViewModel.Glyph.Bounds.Y + _adorner.IconLength, 2500);
				return base.OnMouseEnter(glyph);
			}

			public override bool OnMouseLeave(Glyph glyph)
			{
				_commandToolTip.Hide(glyph.ComponentDesigner);
				// Leaving the strip hides the insert adorners as well as the tooltip.
				_adorner.ViewModel.HideInsertAdorners();
				return base.OnMouseLeave(glyph);
			}
		}

		public class TxInsertColumnGlyph : Glyph
		{
			TxInsertColumnAdorner Adorner { get; set; }
			TablixDesigner Designer => Adorner.ViewModel.Designer;
			TxViewModel ViewModel => Adorner.ViewModel;

			public override Rectangle Bounds
			{
				get
				{
					if (Designer != null)
					{
						// The rectangle starts at the designer's origin in adorner-window
						// coordinates. X moves to the column boundary minus half the width (17 / 2
						// = 8) to centre the strip on the boundary. Y moves up past the header and
						// IconLength so the button sits above the table.
						Rectangle result = new Rectangle(0, 0, Adorner.Width, Adorner.Height);
						result.Location = Designer.BehaviorService.ControlToAdornerWindow(Designer);
						result.X += ViewModel.GetColumnIntervalWidth(0, Adorner.Position) - result.Width / 2;
						result.Y -= Adorner.IconLength + ViewModel.GetHeaderHeight();
						return result;
					}
					// With no designer, an empty rectangle makes the glyph cover nothing.
					return new Rectangle();
				}
			}

			public TxInsertColumnGlyph(TxInsertColumnAdorner adorner) : base(new TxInsertColumnBehavior(adorner))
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
					// Only the top Width-by-Width square, the button, gives the hand cursor. The
					// rest of the strip returns null.
					var outOfBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Width);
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
					// A filled square, Width by Width, forms the button. Two white 1-pixel lines,
					// inset 4 pixels on each side, cross at its centre to form the plus sign.
					var icon = new Rectangle(outOfBounds.X, outOfBounds.Y, outOfBounds.Width, outOfBounds.Width);
					e.Graphics.FillRectangle(brush, icon);
					var icon2 = new Rectangle(outOfBounds.X + 4, outOfBounds.Y + outOfBounds.Width / 2, outOfBounds.Width - 8, 1);
					var icon3 = new Rectangle(outOfBounds.X + outOfBounds.Width / 2, outOfBounds.Y + 4, 1, outOfBounds.Width - 8);
					e.Graphics.FillRectangle(brushWhite, icon2);
					e.Graphics.FillRectangle(brushWhite, icon3);
					// A 3-pixel vertical bar, centred one pixel left of the middle, runs down from
					// the bottom of the button.
					var control = new Rectangle(outOfBounds.X + outOfBounds.Width / 2 - 1, outOfBounds.Y + outOfBounds.Width, 3, Bounds.Height + 4);
					e.Graphics.FillRectangle(brush, control);
				}
			}
		}
	}
}
