/*
 * Draws design-time decorations over a tablix designer through a WinForms behavior-service
 * adorner: dashed separators at the body boundary, a tinted and outlined selection, and bracket
 * marks for row and column groups. The outer class builds one Adorner on the designer's
 * BehaviorService and adds one nested glyph that keeps a back-reference to it. The glyph reads the
 * view model and designer through that reference on every call. Paint draws separators, then the
 * selection, then column groups and row groups, so later marks overlap earlier ones.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Adorners
{
    /// <summary>
    ///     Provides methods for handling decoration adorner disaplying.
    /// </summary>
    internal class TxDecorationAdorner
    {
        /// <summary>
        ///     Gets the decoration adorner.
        /// </summary>
        public Adorner Adorner { get; private set; }

        /// <summary>
        ///     Gets the view model.
        /// </summary>
        public TxViewModel ViewModel { get; private set; }

        /// <summary>
        ///     Intializes a new instance of the <see cref="TxDecorationAdorner"/> class.
        /// </summary>
        public TxDecorationAdorner(TxViewModel viewModel)
        {
            ViewModel = viewModel;
            // The adorner is only constructed against the behavior service here; this constructor
            // does not add it to the service's adorner collection.
            Adorner = new Adorner(viewModel.Designer.BehaviorService);
            // The glyph receives this instance and resolves ViewModel and Designer through it on
            // each access rather than caching them.
            Adorner.Glyphs.Add(new TxDecorationGlyph(this));
        }

        /// <summary>
        ///     Represents a TablixDecorationAdorner glyph.
        /// </summary>
        public class TxDecorationGlyph : Glyph
        {
            /// <summary>
            ///     Gets the adorner.
            /// </summary>
            private TxDecorationAdorner Adorner { get; set; }

            /// <summary>
            ///     Gets the visual control design view model.
            /// </summary>
            private TablixDesigner Designer
            {
                get { return Adorner.ViewModel.Designer; }
            }

            /// <summary>
            ///     Gets the view model.
            /// </summary>
            private TxViewModel ViewModel
            {
                get { return Adorner.ViewModel; }
            }

            /// <summary>
            ///     Initializes a new instance of the <see cref="TxDecorationGlyph"/> class.
            /// </summary>
            /// <param name="adorner">The tablix decoration adorner.</param>
            public TxDecorationGlyph(TxDecorationAdorner adorner)
                : base(adorner.ViewModel.Behavior)
            {
                // The base call hands the view model's Behavior to the glyph, so that behavior is
                // the one associated with this glyph's hits.
                Adorner = adorner;
            }

            /// <summary>
            ///     Gets bounding rectangle in Adorner's client coordinates.
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    if (Designer != null)
                    {
                        // The size comes from the designer control itself and the location is
                        // converted into adorner-window coordinates, so every drawing offset below
                        // is relative to this rectangle.
                        Rectangle rect = new Rectangle(0, 0, Designer.Width, Designer.Height);
                        rect.Location = Designer.BehaviorService.ControlToAdornerWindow(Designer);
                        return rect;
                    }
                    // Without a designer an empty rectangle at the origin is returned, which makes
                    // Contains in GetHitTest false for every point.
                    return default(Rectangle);
                }
            }

            /// <summary>
            ///     Gets the Component that this Glyph is associated with.
            /// </summary>
            public override System.ComponentModel.IComponent Component
            {
                get { return Designer.Component; }
            }

            /// <summary>
            ///     Gets the current designer control that is hosted in selection. 
            /// </summary>
            public override Control ComponentDesigner
            {
                get { return Designer; }
            }

            /// <summary>
            ///     Tests whether the specified Point lies within the Glyph.
            /// </summary>
            /// <param name="p">Hit test point.</param>
            /// <returns>A Cursor that corresponds to the part of the border at the specified point.</returns>
            public override Cursor GetHitTest(System.Drawing.Point p)
            {
                // Returning null means the behavior service treats the point as not over this
                // glyph, so the only effect of a hit is hiding the insert adorners.
                if (Bounds.Contains(p))
                {
                    ViewModel.HideInsertAdorners();
                }
                return null;
            }

            /// <summary>
            ///     Draws selection adorners.
            /// </summary>
            /// <param name="graphics">The graphics.</param>
            public void DrawSelection(Graphics graphics)
            {
                TablixOperationContext selection = ViewModel.SelectionHelper.Selection;
                // With nothing selected there is no first cell to exclude from the tint, so
                // nothing is drawn.
                if (selection.SelectedCells.Count == 0)
                    return;

                using (Pen borderPen = new Pen(TxColors.AccentColor, 3))
                using (SolidBrush brush = new SolidBrush(TxColors.SelectionHighlightColor))
                {
                    TxCellDimensions[,] matrix = ViewModel.SelectionHelper.Matrix;
                    // Only the first selected cell's row and column span is left untinted, even
                    // when more cells are selected.
                    TxCell targetCell = selection.SelectedCells[0];

                    for (int i = 0; i < ViewModel.Rows.Count; i++)
                    {
                        for (int j = 0; j < ViewModel.Columns.Count; j++)
                        {
                            TxCellDimensions cd = matrix[i, j];
                            // Null matrix entries are skipped and also act as the outside edge
                            // when the border checks below test neighbours.
                            if (cd == null)
                                continue;

                            Rectangle rect = new Rectangle(cd.Left, cd.Top, cd.Width, cd.Height);
                            // Matrix positions are relative to the tablix, so they are shifted by
                            // the glyph's bounds into adorner coordinates.
                            rect.Offset(Bounds.Left, Bounds.Top);

                            // For a target spanning rows 1 to 2 in column 0, cell (1,0) stays
                            // clear while cell (0,0) is filled with the highlight brush.
                            if (i < targetCell.StartRowIndex || i > targetCell.EndRowIndex || j < targetCell.StartColumnIndex || j > targetCell.EndColumnIndex)
                            {
                                graphics.FillRectangle(brush, rect);
                            }

                            // An edge is drawn only where the neighbour is out of range or null,
                            // so the lines trace the outline of the non-null region. With cells
                            // (0,0) and (0,1) present, no line is drawn between them.
                            if (j - 1 < 0 || matrix[i, j - 1] == null)
                                graphics.DrawLine(borderPen, rect.Left, rect.Top, rect.Left, rect.Top + rect.Height);

                            if (i - 1 < 0 || matrix[i - 1, j] == null)
                                graphics.DrawLine(borderPen, rect.Left - 1, rect.Top, rect.Left + rect.Width + 2, rect.Top);

                            if (j + 1 >= ViewModel.Columns.Count || matrix[i, j + 1] == null)
                                graphics.DrawLine(borderPen, rect.Left + rect.Width, rect.Top, rect.Left + rect.Width, rect.Top + rect.Height);

                            if (i + 1 >= ViewModel.Rows.Count || matrix[i + 1, j] == null)
                                graphics.DrawLine(borderPen, rect.Left - 1, rect.Top + rect.Height, rect.Left + rect.Width + 2, rect.Top + rect.Height);
                        }
                    }
                }
            }

            /// <summary>
            ///     Draws group adorner.
            /// </summary>
            private void DrawGroup(Graphics graphics, TxGroup group, TablixOperationContext context, bool isColumn)
            {
                // A group counts as active if it equals either the active column group or the
                // active row group, whatever isColumn is.
                bool active = context.ActiveColumnGroup == group || context.ActiveRowGroup == group;
                Rectangle rect = Bounds;
                Color color = active ? TxColors.SupAccentColor : TxColors.HeaderBordersColor;

                using (Pen borderPen = new Pen(color, 3))
                {
                    if (isColumn)
                    {
                        // Column brackets start after the widths of columns before group.Start and
                        // sit below the heights of rows 0 to Level-1. For Start=2, End=3, Level=1
                        // they start after columns 0 and 1 and below row 0.
                        int intWidth = ViewModel.GetColumnIntervalWidth(0, group.Start - 1);
                        int left = rect.Left + intWidth;
                        int top = rect.Top + ViewModel.GetRowIntervalHeight(0, group.Level - 1);
                        int width = ViewModel.GetColumnIntervalWidth(group.Start, group.End);
                        // The bracket is a horizontal bar 2 px inside the top edge, with a tick
                        // down to top+12 at each end.
                        graphics.DrawLine(borderPen, left + 2 - 1, top + 2, left + width, top + 2); //horiz
                        graphics.DrawLine(borderPen, left + 2, top + 2 - 1, left + 2, top + 12); //vert 1
                        graphics.DrawLine(borderPen, left + width - 2, top + 2 - 1, left + width - 2, top + 12); //vert 2
                    }
                    else
                    {
                        // Row brackets mirror the column case. Level selects how many columns to
                        // skip to the left, and Start and End select the rows the vertical bar
                        // spans.
                        int left = rect.Left + ViewModel.GetColumnIntervalWidth(0, group.Level - 1);
                        int top = rect.Top + ViewModel.GetRowIntervalHeight(0, group.Start - 1);
                        int height = ViewModel.GetRowIntervalHeight(group.Start, group.End);
                        graphics.DrawLine(borderPen, left + 2, top + 2 - 1, left + 2, top + height); //vert
                        graphics.DrawLine(borderPen, left + 2 - 1, top + 2, left + 12, top + 2); //horiz 1
                        graphics.DrawLine(borderPen, left + 2 - 1, top + height - 2, left + 12, top + height - 2); //horiz 2
                    }
                }
            }

            /// <summary>
            ///     Draws area(header or footer) separator.
            /// </summary>
            /// <param name="graphics">The graphics.</param>
            /// <param name="level">The row/column index.</param>
            /// <param name="isVertical">if set to <c>true</c> [is vertical].</param>
            private void DrawAreaSeparator(Graphics graphics, int level, bool isVertical)
            {
                Rectangle rect = Bounds;
                // val is the position where the given row or column begins. For level 2 in the
                // horizontal case, it is the top edge plus the heights of rows 0 and 1.
                int val = isVertical ? rect.Left + ViewModel.GetColumnIntervalWidth(0, level - 1) : rect.Top + ViewModel.GetRowIntervalHeight(0, level - 1);
                Point pt1 = isVertical ? new Point(val, rect.Top) : new Point(rect.Left, val);
                Point pt2 = isVertical ? new Point(val, rect.Bottom) : new Point(rect.Right, val);
                Size width = isVertical ? new Size(2, 0) : new Size(0, 2);

                using (Pen pen = new Pen(TxColors.AreaSeparatorsColor, 1))
                {
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    graphics.DrawLine(pen, pt1 + width, pt2 + width);
                    // Two dashed lines are drawn 2 px to either side of that position and run
                    // across the full bounds.
                    graphics.DrawLine(pen, pt1 - width, pt2 - width);
                }
            }

            /// <summary>
            ///     Paints adorner on control.
            /// </summary>
            public override void Paint(PaintEventArgs e)
            {
                // A null argument is ignored rather than dereferenced.
                if (e == null)
                    return;

                //paint body area separators
                if (ViewModel.BodyRange.StartRow > 0)
                    DrawAreaSeparator(e.Graphics, ViewModel.BodyRange.StartRow, false);

                // Separators are drawn only when rows or columns come before the body range.
                if (ViewModel.BodyRange.StartColumn > 0)
                    DrawAreaSeparator(e.Graphics, ViewModel.BodyRange.StartColumn, true);

                // The selection is drawn after the separators and before the groups, so group
                // brackets overlap the selection borders.
                DrawSelection(e.Graphics);

                // The OrderBy key is a bool, and false sorts before true, so the active group is
                // drawn last and sits on top. OrderBy is stable, so the other groups keep their
                // order.
                TablixOperationContext context = ViewModel.SelectionHelper.Selection;

                //paint column groups
                foreach (TxGroup group in ViewModel.ColGroups.OrderBy(g => g == context.ActiveColumnGroup))
                    DrawGroup(e.Graphics, group, context, true);

                //paint row groups
                foreach (var group in ViewModel.RowGroups.OrderBy(g => g == context.ActiveRowGroup))
                    DrawGroup(e.Graphics, group, context, false);
            }
        }
    }
}
