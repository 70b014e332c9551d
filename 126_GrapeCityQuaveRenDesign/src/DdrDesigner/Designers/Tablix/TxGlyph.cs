/*
 * A behavior-service glyph that draws and hit-tests a tablix through its TxViewModel. Bounds
 * switch to the fixed-size glyph's bounds when one exists, ControlBounds uses the designer's Size,
 * and ClipBounds is ControlBounds grown by one pixel each way. Update syncs the designer's child
 * controls with the view model's cells, moves each cell's report item to its cell bounds and
 * reorders glyph z-order. Hit tests defer to composite designers, field-selector cells and
 * selected nested tablix cells before falling back to the base glyph.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using System.Windows.Forms;
using GrapeCity.Viewer.Common;
using Point=System.Drawing.Point;
using Size = System.Drawing.Size;
using Rectangle = System.Drawing.Rectangle;
using Gdi = GrapeCity.QuaveRen.Design.Win.Internal.Gdi;
using Gc = GrapeCity.QuaveRen.Design.Win.Internal.Gc;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal class TxGlyph : ControlBodyGlyph
    {
        private readonly TxBehavior _behavior;

        public TxViewModel ViewModel { get; private set; }

        public override Behavior.Behavior Behavior
        {
            get { return _behavior; }
        }

        public override Guid UIContext
        {
            get { return ViewModel.Designer.GetUIContext(); }
        }

        /// <summary>
        /// The behavior is read from the view model once here and cached; the Behavior property
        /// returns this cached value.
        /// </summary>
        public TxGlyph(TxViewModel viewModel)
            : base(viewModel.Designer.BehaviorService, viewModel.Designer, null)
        {
            ViewModel = viewModel;
            _behavior = ViewModel.Behavior;
        }

        public override Rectangle Bounds
        {
            get
            {
                // Uses the fixed-size frame's bounds only when a view model and its FixedSizeGlyph
                // both exist; otherwise it keeps the base bounds.
                return ViewModel == null ? base.Bounds : ViewModel.FixedSizeGlyph == null ? base.Bounds : ViewModel.FixedSizeGlyph.GetFixedSizeBounds();
            }
        }

        public override Rectangle ClipBounds
        {
            get
            {
                // Grows ControlBounds by one pixel in each direction, e.g. a 100x40 control gives
                // a 101x41 clip rectangle.
                var r = ControlBounds;
                r.Width += 1;
                r.Height += 1;
                return r;
            }
        }

        protected internal override Rectangle ControlBounds
        {
            get
            {
                // Keeps the base location but takes the size from the designer, so it can differ
                // from Bounds when a fixed-size frame is active.
                return ViewModel == null ? base.Bounds : new Rectangle(base.Bounds.Location, ViewModel.Designer.Size);
            }
        }

        /// <summary>
        /// With no cells, only the base snap glyphs are returned; otherwise each cell item's snap
        /// glyphs come first, followed by the base ones.
        /// </summary>
        internal override IEnumerable<Glyph> GetAllSnapGlyphs()
        {
            if (ViewModel.Cells == null || ViewModel.Cells.Count == 0)
                return base.GetAllSnapGlyphs();
            var glyphs = new List<Glyph>();
            foreach (var cell in ViewModel.Cells)
                glyphs.AddRange(cell.ReportItemDesigner.ControlGlyph.GetAllSnapGlyphs());
            glyphs.AddRange(base.GetAllSnapGlyphs());
            return glyphs;
        }

        /// <summary>
        /// With clearControls true, the designer's Controls are rebuilt from the non-null report
        /// item designers of the cells, in cell order; false keeps the current controls and only
        /// redoes bounds and z-order.
        /// </summary>
        public void Update(bool clearControls = true)
        {
            if (clearControls)
            {
                ViewModel.Designer.Controls.Clear();
                foreach (var reportItem in from cell in ViewModel.Cells
                                           where cell != null
                                           let reportItem = cell.ReportItemDesigner
                                           where reportItem != null
                                           select reportItem)
                    ViewModel.Designer.Controls.Add(reportItem);
            }
            foreach (var control in from cell in ViewModel.Cells
                                    let reportItem = cell.ReportItemDesigner
                                    where reportItem != null && reportItem.ControlGlyph != null
                                    let cellBounds = ViewModel.GetCellBounds(cell)
                                    select new { ReportItem = reportItem, Bounds = cellBounds })
            {
                // The bounds are assigned only when they differ, so an unchanged cell does not
                // trigger a bounds update.
                if (control.ReportItem.Bounds != control.Bounds)
                    control.ReportItem.Bounds = control.Bounds;
                // Each cell item's glyph is sent behind this tablix glyph, and a composite item's
                // container glyphs are sent behind that item's glyph.
                BehaviorService.SendGlyphToBack(control.ReportItem.ControlGlyph, this);

                if (control.ReportItem is CompositeReportItemDesignerBase composite)
                    foreach (var container in composite.ContainerGlyphs)
                        BehaviorService.SendGlyphToBack(container, control.ReportItem.ControlGlyph);

                // Every nested report item designer, at any depth, is brought in front of its
                // parent's glyph so inner items stay above their containers.
                foreach (var childDesigner in control.ReportItem.Controls.OfType<ReportItemDesigner>().GetRecursive(r => r.Controls.OfType<ReportItemDesigner>()))
                    BehaviorService.BringGlyphToFront(childDesigner.ControlGlyph, childDesigner.Parent.ControlGlyph);
            }
        }

        public override void Paint(PaintEventArgs e)
        {
            // The fixed-size frame is drawn first, so the base painting lands on top of it.
            if (ViewModel.FixedSizeGlyph != null)
                ViewModel.FixedSizeGlyph.RenderFixedSizeFrame(e.Graphics);
            base.Paint(e);
        }

        public override System.Windows.Forms.Cursor GetHitTest(Point point)
        {
            // If the behavior finds a composite designer's glyph under the point, null is returned
            // so this glyph offers no cursor there.
            var result = (Behavior as TxBehavior).GetControlGlyphFromPoint(point);
            if (result != null)
            {
                if (result.ComponentDesigner is IReportItemCompositeDesigner)
                {
                    return null;
                }
            }
            var cell = ViewModel.GetCellFromPoint(point);
            if (cell != null)
            {
                var rid = cell.ReportItemDesigner;
                // A cell holding a field-selector designer takes the cursor from that item's own
                // glyph.
                if (rid is IFieldSelectorDesigner)
                    return rid.ControlGlyph.GetHitTest(point);
            }

            return base.GetHitTest(point);
        }

        internal override Cursor GetHitSelectionTest(Point point)
        {
            // Unless Shift alone is held, a point over an already selected nested item gives null;
            // otherwise it falls back to base.GetHitTest.
            if (Control.ModifierKeys != Keys.Shift && TestSubCellsSelected(point))
                return null;
            return base.GetHitTest(point);
        }

        /// <summary>
        /// Walks down nested tablixes under the point. At each level, a cell with a nested
        /// TablixDesigner counts as selected when that component is selected or its view model has
        /// selected cells; if not, the walk moves into that tablix's view model. A cell with any
        /// other designer counts only when its component is selected in the current level's
        /// selection service. The walk ends with false when no cell is under the point.
        /// </summary>
        private bool TestSubCellsSelected(Point point)
        {
            var active = ViewModel;
            var selected = false;
            while (active != null)
            {
                var cell = active.GetCellFromPoint(point);
                if (cell != null)
                {
                    var rid = cell.ReportItemDesigner;
                    if (rid is TablixDesigner)
                    {
                        var subTablixDesg = (TablixDesigner)rid;
                        if (subTablixDesg.ViewModel != null && subTablixDesg.SelectionService != null && rid.Component != null)
                        {
                            selected = subTablixDesg.SelectionService.GetComponentSelected(rid.Component) ||
                                       (subTablixDesg.ViewModel.SelectedCells != null && subTablixDesg.ViewModel.SelectedCells.Cells.Count > 0);
                        }
                        if (selected)
                            break;
                        active = subTablixDesg.ViewModel;
                    }
                    else
                    {
                        if (active.Designer != null && active.Designer.SelectionService != null && rid.Component != null &&
                            active.Designer.SelectionService.GetComponentSelected(rid.Component))
                            selected = true;
                        break;
                    }
                }
                else break;
            }
            return selected;
        }

        internal override object GetObjectAtPoint(Point point)
        {
            // Returns the component of the report item in the cell under the point, or the base
            // result when no cell is there.
            var cell = ViewModel.GetCellFromPoint(point);
            if (cell != null)
                return cell.ReportItemDesigner.Component;
            return base.GetObjectAtPoint(point);
        }
    }
}
