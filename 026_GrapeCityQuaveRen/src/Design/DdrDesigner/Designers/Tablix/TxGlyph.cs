/*
 * Draws and hit-tests a tablix on the design surface using its view model. Bounds come from the
 * fixed-size glyph when one exists and from the base glyph otherwise. Update makes the designer's
 * child controls match the view model's cells, moves each cell designer to its cell rectangle, and
 * orders glyph z-order so cells sit behind the tablix and nested items sit in front of their
 * parents. Cursor and object lookups first ask the cell under the point and fall back to the base
 * glyph. The selection test walks down through nested tablixes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Viewer.Common;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Point = System.Drawing.Point;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	// ReSharper disable once InconsistentNaming
	internal class TxGlyph : ControlBodyGlyph
	{
		public TxViewModel ViewModel { get; private set; }
		public override Behavior.Behavior Behavior => _behavior;
		public override Guid UIContext => ViewModel.Designer.GetUIContext();

		public TxGlyph(TxViewModel viewModel)
			: base(viewModel.Designer.BehaviorService, viewModel.Designer, null)
		{
			ViewModel = viewModel;
			_behavior = ViewModel.Behavior;
		}

		public override Rectangle Bounds =>
			ViewModel == null || ViewModel.FixedSizeGlyph == null ? base.Bounds : ViewModel.FixedSizeGlyph.GetFixedSizeBounds();

		/// <summary>
		/// Grows the control rectangle by one pixel each way, so a 100x50 control clips at 101x51.
		/// A GDI+ rectangle outline covers width+1 by height+1 pixels, so its right and bottom
		/// edges stay inside.
		/// </summary>
		public override Rectangle ClipBounds
		{
			get
			{
				var bounds = ControlBounds;
				bounds.Width += 1;
				bounds.Height += 1;
				return bounds;
			}
		}

		/// <summary>
		/// Keeps the base location but takes the size from the designer. This can differ from
		/// Bounds when a fixed-size glyph is active.
		/// </summary>
		protected internal override Rectangle ControlBounds => ViewModel == null
			? base.Bounds
			: new Rectangle(base.Bounds.Location, ViewModel.Designer.Size);

		/// <summary>
		/// Gathers each cell's snap glyphs first, then the tablix's own. With no cells, or a null
		/// list, only the base glyphs are returned.
		/// </summary>
		internal override IEnumerable<Glyph> GetAllSnapGlyphs()
		{
			if (ViewModel.Cells == null || ViewModel.Cells.Count == 0)
				return base.GetAllSnapGlyphs();
			var result = new List<Glyph>();
			foreach (var tablixCell in ViewModel.Cells)
			{
				result.AddRange(tablixCell.ReportItemDesigner.ControlGlyph.GetAllSnapGlyphs());
			}
			result.AddRange(base.GetAllSnapGlyphs());
			return result;
		}

		/// <summary>
		/// With clearControls true, the child controls are rebuilt from the cells, skipping null
		/// cells and cells without a designer. With false, only bounds and z-order are refreshed.
		/// </summary>
		public void Update(bool clearControls = true)
		{
			if (clearControls)
			{
				ViewModel.Designer.Controls.Clear();

				foreach (var cell in ViewModel.Cells)
				{
					if (cell == null)
						continue;
					var idesgn = cell.ReportItemDesigner;
					if (idesgn != null)
						ViewModel.Designer.Controls.Add(idesgn);
				}
			}

			foreach (var cell in ViewModel.Cells)
			{
				var designer = cell.ReportItemDesigner;
				if (designer == null || designer.ControlGlyph == null)
				{
					System.Diagnostics.Trace.TraceInformation("ControlGlyph is null!");
					continue;
				}

				// Assigns only when the rectangle differs, so unchanged cells get no Bounds write.
				var bounds = ViewModel.GetCellBounds(cell);
				if (designer.Bounds != bounds)
					designer.Bounds = bounds;
				// this is SendToBack along this.Parent
				BehaviorService.SendGlyphToBack(designer.ControlGlyph, this);
				// now send containerGlyphs to back
				var compositeDesigner = designer as CompositeReportItemDesignerBase;
				// Container glyphs of a composite cell go behind that cell's own control glyph,
				// which already sits behind the tablix.
				if (compositeDesigner != null)
				{
					foreach (Glyph g in compositeDesigner.ContainerGlyphs)
					{
						BehaviorService.SendGlyphToBack(g, designer.ControlGlyph);
					}
				}
				// Collects ReportItemDesigners at every nesting depth under the cell and brings
				// each glyph in front of its parent's glyph. Nested items are therefore not hidden
				// by their containers.
				var controlDesigners = designer.Controls.OfType<ReportItemDesigner>().GetRecursive(
					control => control.Controls.OfType<ReportItemDesigner>());
				foreach (var controlDesigner in controlDesigners)
				{
					BehaviorService.BringGlyphToFront(controlDesigner.ControlGlyph, controlDesigner.Parent.ControlGlyph);
				}
			}
		}

		private readonly TxBehavior _behavior;

		public override void Paint(PaintEventArgs e)
		{
			if (ViewModel.FixedSizeGlyph != null)
				ViewModel.FixedSizeGlyph.RenderFixedSizeFrame(e.Graphics);

			base.Paint(e);
		}

		public override Cursor GetHitTest(Point point)
		{
			// When a composite designer's glyph is under the point, null is returned instead of a
			// cursor.
			Glyph g = (Behavior as TxBehavior).GetControlGlyphFromPoint(point);
			if (g != null && g.ComponentDesigner is IReportItemCompositeDesigner)
			{
				return null;
			}

			var cell = ViewModel.GetCellFromPoint(point);
			if (cell == null)
				return base.GetHitTest(point);
			var designer = cell.ReportItemDesigner;
			// Only field-selector cells supply their own cursor; other cells use the tablix's base
			// cursor.
			if (designer is IFieldSelectorDesigner)
			{
				return designer.ControlGlyph.GetHitTest(point);
			}

			return base.GetHitTest(point);
		}

		internal override Cursor GetHitSelectionTest(Point point)
		{
			// Holding Shift skips the nested check and always uses the base cursor.
			if (Control.ModifierKeys != Keys.Shift && TestSubCellsSelected(point))
				return null;
			return base.GetHitTest(point);
		}

		/// <summary>
		/// Descends from this view model through the cells under the point. It stops when no cell
		/// is hit or a nested tablix is found selected. For example, if tablix A's cell holds
		/// tablix B, and B's cell holds a selected textbox: B is unselected and has no selected
		/// cells, so the walk moves into B, finds the textbox, and returns true.
		/// </summary>
		private bool TestSubCellsSelected(Point point)
		{
			TxViewModel currentView = ViewModel;
			bool subselected = false;

			while (currentView != null)
			{
				var subcell = currentView.GetCellFromPoint(point);
				if (subcell == null)
				{
					break;
				}

				var subdesigner = subcell.ReportItemDesigner;

				if (subdesigner is TablixDesigner)
				{
					TablixDesigner subtablix = (TablixDesigner)subdesigner;
					// If any guard fails, subselected keeps its earlier value and the walk
					// continues into the nested view model; a null view model ends the loop.
					if (subtablix.ViewModel != null && subtablix.SelectionService != null && subdesigner.Component != null)
						subselected =
							subtablix.SelectionService.GetComponentSelected(subdesigner.Component)
							|| (subtablix.ViewModel.SelectedCells != null && subtablix.ViewModel.SelectedCells.Cells.Count > 0);
					if (subselected)
						break;

					currentView = subtablix.ViewModel;
				}
				else // not tablix --> sub cell
				{
					// A plain cell ends the walk whatever the result; only its own selection state
					// counts.
					if (currentView.Designer == null || currentView.Designer.SelectionService == null || subdesigner.Component == null)
						break;
					subselected = currentView.Designer.SelectionService.GetComponentSelected(subdesigner.Component);
					break;
				}
			}

			return subselected;
		}

		/// <summary>
		/// Returns the component of the cell designer under the point, otherwise whatever the base
		/// glyph reports.
		/// </summary>
		internal override object GetObjectAtPoint(Point point)
		{
			var cell = ViewModel.GetCellFromPoint(point);
			if (cell == null)
				return base.GetObjectAtPoint(point);
			return cell.ReportItemDesigner.Component;
		}
	}
}
