/*
 * Draws the design-time marks over a tablix designer: dashed lines between the header and body
 * areas, the selection outline with a tint over unselected cells, and brackets around row and
 * column groups. TxDecorationAdorner creates one Behavior.Adorner that holds a single
 * TxDecorationGlyph. The glyph keeps no layout of its own; each paint reads sizes, selection and
 * groups from the shared TxViewModel. Paint draws the separators first, then the selection, then
 * the groups, so group brackets sit on top. Hit testing never sets a cursor; it only hides insert
 * adorners while the pointer is over the designer.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Adorners
{
    /// <summary>
    /// Pairs a view model with the adorner that hosts its decoration glyph, so callers can register
    /// that adorner with the behavior service.
    /// </summary>
    internal class TxDecorationAdorner
    {
        public Behavior.Adorner Adorner { get; private set; }

        public TxViewModel ViewModel { get; private set; }

        public TxDecorationAdorner(TxViewModel viewModel)
        {
            ViewModel = viewModel;
            // The adorner is bound to the designer's BehaviorService, and its one glyph is added
            // at once, so the adorner can paint as soon as it is registered.
            Adorner = new Behavior.Adorner(viewModel.Designer.BehaviorService);
            Adorner.Glyphs.Add(new TxDecorationGlyph(this));
        }

        public class TxDecorationGlyph : Behavior.Glyph
        {
            TxDecorationAdorner Adorner { get; set; }

            TablixDesigner Designer => Adorner.ViewModel.Designer;

            TxViewModel ViewModel => Adorner.ViewModel;

            public TxDecorationGlyph(TxDecorationAdorner adorner)
                : base(adorner.ViewModel.Behavior)
            {
                Adorner = adorner;
            }

            /// <summary>
            /// Covers the designer's full client size, moved to the designer's position in
            /// adorner-window coordinates; all drawing below offsets by this rectangle. With no
            /// designer it is an empty rectangle at the origin.
            /// </summary>
            public override Rectangle Bounds => Designer == null ? default(Rectangle) : new Rectangle(0, 0, Designer.Width, Designer.Height) { Location = Designer.BehaviorService.ControlToAdornerWindow(Designer) };

            public override System.ComponentModel.IComponent Component => Designer.Component;

            public override System.Windows.Forms.Control ComponentDesigner => Designer;

            /// <summary>
            /// Always returns null so the cursor stays with other glyphs; the only effect is hiding
            /// the insert row and column adorners once the pointer enters the designer area.
            /// </summary>
            public override System.Windows.Forms.Cursor GetHitTest(System.Drawing.Point p)
            {
                if (Bounds.Contains(p))
                {
                    ViewModel.HideInsertAdorners();
                }
                return null;
            }

            /// <summary>
            /// Walks the selection matrix cell by cell. Null entries are outside the selection
            /// region; each non-null cell is tinted unless it lies in the first selected range, and
            /// a 3px accent edge is drawn on any side whose neighbour is null or off the grid. For
            /// example, if only (1,1) and (1,2) are non-null, both get top and bottom edges, (1,1)
            /// gets a left edge and (1,2) a right edge, tracing one outline around the pair.
            /// </summary>
            public void DrawSelection(Graphics graphics)
            {
                var context = ViewModel.SelectionHelper.Selection;
                if (context.SelectedCells.Count == 0)
                {
                    return;
                }

                using (var p = new Pen(TxColors.AccentColor, 3))
                using (var b = new SolidBrush(TxColors.SelectionHighlightColor))
                {
                    var matrix = ViewModel.SelectionHelper.Matrix;
                    // Only the first selected range stays untinted; further ranges in
                    // SelectedCells still get the highlight fill.
                    var c = context.SelectedCells[0];
                    for (var r = 0; r < ViewModel.Rows.Count; ++r)
                    {
                        for (var col = 0; col < ViewModel.Columns.Count; ++col)
                        {
                            if (matrix[r, col] == null)
                            {
                                continue;
                            }

                            var rect = new Rectangle(
                                matrix[r, col].Left, matrix[r, col].Top,
                                matrix[r, col].Width, matrix[r, col].Height);
                            // Matrix rectangles are relative to the designer, so they are shifted
                            // into adorner-window coordinates before drawing.
                            rect.Offset(
                                Bounds.Left,
                                Bounds.Top);

                            if (r < c.StartRowIndex || r > c.EndRowIndex ||
                                col < c.StartColumnIndex || col > c.EndColumnIndex)
                            {
                                graphics.FillRectangle(b, rect);
                            }

                            if (col - 1 < 0 || matrix[r, col - 1] == null)
                            {
                                graphics.DrawLine(p, rect.Left, rect.Top, rect.Left, rect.Top + rect.Height);
                            }

                            if (r - 1 < 0 || matrix[r - 1, col] == null)
                            {
                                // Horizontal edges run 1px left and 2px right of the cell so the
                                // 3px pen closes the corners where they meet the vertical edges.
                                graphics.DrawLine(p, rect.Left - 1, rect.Top, rect.Left + rect.Width + 2, rect.Top);
                            }

                            if (col + 1 >= ViewModel.Columns.Count || matrix[r, col + 1] == null)
                            {
                                graphics.DrawLine(p, rect.Left + rect.Width, rect.Top, rect.Left + rect.Width, rect.Top + rect.Height);
                            }

                            if (r + 1 >= ViewModel.Rows.Count || matrix[r + 1, col] == null)
                            {
                                graphics.DrawLine(p, rect.Left - 1, rect.Top + rect.Height, rect.Left + rect.Width + 2, rect.Top + rect.Height);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Draws a bracket for one group: a 3px line across the group's span with 10px ticks at
            /// each end, inset 2px from the group's start. For a column group, left skips the
            /// widths of columns before group.Start and top skips the heights of rows before
            /// group.Level; for a row group the axes swap. For example, a column group with Start 2
            /// begins after the combined width of columns 0 and 1. The active row or column group
            /// uses the accent color.
            /// </summary>
            void DrawGroup(Graphics graphics, TxGroup group, TablixOperationContext context, bool isColumn)
            {
                var isActive = ReferenceEquals(context.ActiveColumnGroup, group) || ReferenceEquals(context.ActiveRowGroup, group);

                var bounds = Bounds;
                using (var p = new Pen(isActive ? TxColors.SupAccentColor : TxColors.HeaderBordersColor, 3))
                {
                    int left, top, length;

                    if (isColumn)
                    {
                        left = bounds.Left + ViewModel.GetColumnIntervalWidth(0, group.Start - 1);
                        top = bounds.Top + ViewModel.GetRowIntervalHeight(0, group.Level - 1);
                        length = ViewModel.GetColumnIntervalWidth(group.Start, group.End);

                        graphics.DrawLine(p,
                            left + 2 - 1, top + 2,
                            left + length, top + 2);
                        graphics.DrawLine(p,
                            left + 2, top + 2 - 1,
                            left + 2, top + 2 + 10);
                        graphics.DrawLine(p,
                            left + length - 2, top + 2 - 1,
                            left + length - 2, top + 2 + 10);
                        return;
                    }

                    left = bounds.Left + ViewModel.GetColumnIntervalWidth(0, group.Level - 1);
                    top = bounds.Top + ViewModel.GetRowIntervalHeight(0, group.Start - 1);
                    length = ViewModel.GetRowIntervalHeight(group.Start, group.End);

                    graphics.DrawLine(p,
                        left + 2, top + 2 - 1,
                        left + 2, top + length);
                    graphics.DrawLine(p,
                        left + 2 - 1, top + 2,
                        left + 2 + 10, top + 2);
                    graphics.DrawLine(p,
                        left + 2 - 1, top + length - 2,
                        left + 2 + 10, top + length - 2);
                }
            }

            /// <summary>
            /// Marks the boundary before the given row or column level with two dashed 1px lines,
            /// 2px on either side of it, across the full designer bounds.
            /// </summary>
            void DrawAreaSeparator(Graphics graphics, int level, bool isVertical)
            {
                var bounds = Bounds;
                var left = isVertical
                    ? bounds.Left + ViewModel.GetColumnIntervalWidth(0, level - 1)
                    : bounds.Top + ViewModel.GetRowIntervalHeight(0, level - 1);
                var p1 = isVertical ? new Point(left, bounds.Top) : new Point(bounds.Left, left);
                var p2 = isVertical ? new Point(left, bounds.Bottom) : new Point(bounds.Right, left);
                var offset = isVertical ? new Size(2, 0) : new Size(0, 2);

                using (var p = new Pen(TxColors.AreaSeparatorsColor, 1) { DashStyle = DashStyle.Dash })
                {
                    graphics.DrawLine(p, p1 + offset, p2 + offset);
                    graphics.DrawLine(p, p1 - offset, p2 - offset);
                }
            }

            public override void Paint(System.Windows.Forms.PaintEventArgs e)
            {
                if (e == null)
                {
                    return;
                }

                // Separators appear only when the body does not start at the first row or column,
                // which means a header area exists.
                if (ViewModel.BodyRange.StartRow > 0)
                {
                    DrawAreaSeparator(e.Graphics, ViewModel.BodyRange.StartRow, false);
                }

                if (ViewModel.BodyRange.StartColumn > 0)
                {
                    DrawAreaSeparator(e.Graphics, ViewModel.BodyRange.StartColumn, true);
                }

                DrawSelection(e.Graphics);

                var context = ViewModel.SelectionHelper.Selection;
                // OrderBy puts false before true, so the active group is drawn last and its accent
                // bracket is not overdrawn by other groups.
                foreach (var g in ViewModel.ColGroups.OrderBy(g => ReferenceEquals(g, context.ActiveColumnGroup)))
                {
                    DrawGroup(e.Graphics, g, context, true);
                }

                foreach (var g in ViewModel.RowGroups.OrderBy(g => ReferenceEquals(g, context.ActiveRowGroup)))
                {
                    DrawGroup(e.Graphics, g, context, false);
                }
            }
        }
    }
}
