/*
 * Draws and hit-tests the header strips around a tablix designer: a column strip above it, a row
 * strip to its left, and a corner square where they meet. TxHeaderAdorner creates one adorner that
 * holds the three glyphs in a fixed order, and the typed accessors read them back by position.
 * Each glyph places its bounds just outside the designer, sized by the view model's header width
 * and height. Hit testing adds up row heights or column widths in display units to sort the
 * pointer into resize, insert or normal zones. It sets ViewModel.IsInsertAdornerActive and shows
 * insert adorners; GetObjectAtPoint maps a point to a row or column descriptor. Paint shades each
 * header cell by selection state and draws group brackets.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Adorners
{
    /// <summary>
    /// Owns the adorner for the header strips and exposes its three glyphs; all of them share this
    /// view model.
    /// </summary>
    internal class TxHeaderAdorner
    {
        public Behavior.Adorner Adorner { get; private set; }

        public TxViewModel ViewModel { get; private set; }

        /// <summary>
        /// Glyphs[0], [1] and [2] must stay the columns, rows and corner glyphs in the order the
        /// constructor adds them; any other order makes these accessors return null.
        /// </summary>
        public TxHeaderColumnsGlyph ColumnsGlyph
        {
            get { return Adorner.Glyphs[0] as TxHeaderColumnsGlyph; }
        }

        public TxHeaderRowsGlyph RowsGlyph
        {
            get { return Adorner.Glyphs[1] as TxHeaderRowsGlyph; }
        }

        public TxHeaderCornerGlyph CornerGlyph
        {
            get { return Adorner.Glyphs[2] as TxHeaderCornerGlyph; }
        }

        public TxHeaderAdorner(TxViewModel viewModel)
        {
            ViewModel = viewModel;
            Adorner = new Behavior.Adorner(viewModel.Designer.BehaviorService);
            // The order of these three calls is what the index-based accessors above rely on.
            Adorner.Glyphs.Add(new TxHeaderColumnsGlyph(this));
            Adorner.Glyphs.Add(new TxHeaderRowsGlyph(this));
            Adorner.Glyphs.Add(new TxHeaderCornerGlyph(this));
        }

        /// <summary>
        /// Minimum header sizes are taken from SectionDesigner.EmptySpaceLength, so headers use the
        /// same spacing as section empty space.
        /// </summary>
        public static readonly int MinHeaderHeight = SectionDesigner.EmptySpaceLength;
        public static readonly int MinHeaderWidth = SectionDesigner.EmptySpaceLength;

        /// <summary>
        /// Common base for the three header glyphs: it links each glyph to the shared adorner and
        /// view model and provides group-bracket drawing for the row and column strips.
        /// </summary>
        public abstract class TxHeaderGlyph : Glyph
        {
            protected TxHeaderAdorner Adorner { get; private set; }

            protected TablixDesigner Designer => Adorner.ViewModel.Designer;

            protected TxViewModel ViewModel => Adorner.ViewModel;

            protected TxHeaderGlyph(TxHeaderAdorner adorner)
                : base(adorner.ViewModel.Behavior)
            {
                Adorner = adorner;
            }

            public abstract HeaderHitTestResult GetHitTestResult(System.Drawing.Point p);

            public override System.ComponentModel.IComponent Component => Designer.Component;

            public override System.Windows.Forms.Control ComponentDesigner => Designer;

            /// <summary>
            /// Draws a thin bracket per group inside the header strip: a line along the group's
            /// span with 1px end ticks, inset 4px at each end. Nested groups are offset by Depth ×
            /// 3, so a depth-2 group lies 6px further in than a depth-0 group. Column brackets
            /// start from GetHeaderGroupsTop and row brackets from GetHeaderGroupsLeft.
            /// </summary>
            protected void DrawGroup(Graphics graphics, TxGroup group, bool isColumn)
            {
                var bounds = Bounds;
                var c = TxColors.HeaderGroupColor;
                var depth = group.Depth * 3;
                using (var p = new Pen(c, 1))
                {
                    int x, y, len;
                    if (isColumn)
                    {
                        x = bounds.Left + ViewModel.GetColumnIntervalWidth(0, group.Start - 1);
                        y = bounds.Top + ViewModel.GetHeaderGroupsTop() + depth;
                        len = ViewModel.GetColumnIntervalWidth(group.Start, group.End) - 4;

                        graphics.DrawLine(p, x + 4, y, x + len, y);
                        graphics.DrawLine(p, x + 4, y, x + 4, y + 1);
                        graphics.DrawLine(p, x + len, y, x + len, y + 1);
                        return;
                    }

                    x = bounds.Left + ViewModel.GetHeaderGroupsLeft() + depth;
                    y = bounds.Top + ViewModel.GetRowIntervalHeight(0, group.Start - 1);
                    len = ViewModel.GetRowIntervalHeight(group.Start, group.End) - 4;

                    graphics.DrawLine(p, x, y + 4, x, y + len);
                    graphics.DrawLine(p, x, y + 4, x + 1, y + 4);
                    graphics.DrawLine(p, x, y + len, x + 1, y + len);
                }
            }
        }

        public class TxHeaderRowsGlyph : TxHeaderGlyph
        {
            public bool HasSelectedRows { get; private set; }

            public TxHeaderRowsGlyph(TxHeaderAdorner adorner)
                : base(adorner)
            { }

            /// <summary>
            /// A strip as tall as the designer and GetHeaderWidth wide, placed at the designer's
            /// adorner-window position and then moved left by its own width so it sits just outside
            /// the designer.
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    if (Designer == null)
                    {
                        return default(Rectangle);
                    }

                    var left = ViewModel.GetHeaderWidth();
                    var rect = new Rectangle(0, 0, left, Designer.Height);
                    rect.Location = Designer.BehaviorService.ControlToAdornerWindow(Designer);
                    rect.X -= left;
                    return rect;
                }
            }

            public override System.Guid UIContext => Designer.GetUIContext();

            /// <summary>
            /// Adds up row heights from the strip top so that y ends at each row's bottom edge,
            /// then tests three zones in order. First the thin resize band centred on that edge,
            /// then the insert zone from mid-row to 5px below the edge, then the whole row. The
            /// first matching row wins. For example, a row from 100 to 120 gives an insert zone
            /// from 110 to 134, but IsInsertAdornerActive is set only between 111 and 128, the 18px
            /// band around the edge.
            /// </summary>
            public override HeaderHitTestResult GetHitTestResult(System.Drawing.Point p)
            {
                // Cleared first so a miss, or a hit in the normal zone, leaves no stale insert
                // state from the previous pointer position.
                Adorner.ViewModel.IsInsertAdornerActive = false;

                var y = Bounds.Top;

                for (var i = 0; i < ViewModel.Rows.Count; i++)
                {
                    var height = ViewModel.ConversionService
                        .VerticalLengthToDisplayUnits(ViewModel.Rows[i].Height);
                    y = y + height;

                    var resizeRect = new Rectangle(Bounds.Left,
                        y - ControlBodyGlyph.ThinSelectionFrameSize.Height / 2,
                        Bounds.Width, ControlBodyGlyph.ThinSelectionFrameSize.Height);
                    if (resizeRect.Contains(p))
                    {
                        Adorner.ViewModel.IsInsertAdornerActive = true;
                        return new HeaderHitTestResult(HeaderHitStates.Resize, i);
                    }

                    var insertUpRect = new Rectangle(Bounds.Left, y - height / 2, Bounds.Width, height / 2 + 5);
                    if (insertUpRect.Contains(p))
                    {
                        var insertRect = new Rectangle(Bounds.Left, y - 9, Bounds.Width, 18);
                        Adorner.ViewModel.IsInsertAdornerActive = insertRect.Contains(p);
                        return new HeaderHitTestResult(HeaderHitStates.InsertRow, i);
                    }

                    var normalRect = new Rectangle(Bounds.Left, y - height, Bounds.Width, height);
                    if (normalRect.Contains(p))
                    {
                        return new HeaderHitTestResult(HeaderHitStates.Normal, i);
                    }
                }

                // No zone matched: Empty state with index -1.
                return new HeaderHitTestResult();
            }

            /// <summary>
            /// Returns null outside the strip so other glyphs can claim the point. Inside it,
            /// resize and insert hits also show the insert-row adorner at the hit index.
            /// </summary>
            public override Cursor GetHitTest(System.Drawing.Point p)
            {
                if (!Bounds.Contains(p))
                {
                    return null;
                }

                var result = GetHitTestResult(p);

                if (result.HitState == HeaderHitStates.Empty)
                {
                    return Behavior.Cursor;
                }

                if (result.HitState == HeaderHitStates.Resize)
                {
                    ViewModel.ShowInsertRowAdorner(result.Index);

                    // When the designer's IsParentGrid is true the last row has no resize cursor,
                    // even though the insert adorner is still shown for it.
                    var isLast = result.Index == ViewModel.Rows.Count - 1 && Designer.IsParentGrid;
                    if (result.Index >= 0 && ViewModel.CanSizeRow(ViewModel.Rows[result.Index]) && !isLast)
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

                if (result.HitState == HeaderHitStates.Normal)
                {
                    return Cursors.PanEast;
                }

                return Behavior.Cursor;
            }

            /// <summary>
            /// Widens each row by half the resize-band height above and below, so a point on a
            /// boundary still maps to a row; the first matching row wins. A hit returns the
            /// descriptor at that row's Index; a miss returns the designer's component.
            /// </summary>
            internal override object GetObjectAtPoint(System.Drawing.Point p)
            {
                TxRow lastDesigner = null;
                var y = Bounds.Top;

                foreach (var row in ViewModel.Rows)
                {
                    var height = ViewModel.ConversionService
                        .VerticalLengthToDisplayUnits(row.Height);
                    y += height;

                    var rect = new Rectangle(Bounds.Left, y - height - ControlBodyGlyph.ThinSelectionFrameSize.Height / 2, Bounds.Width, height + ControlBodyGlyph.ThinSelectionFrameSize.Height);
                    if (rect.Contains(p))
                    {
                        lastDesigner = row;
                        break;
                    }
                }

                if (lastDesigner != null)
                {
                    return ViewModel.RowDescriptors[lastDesigner.Index];
                }

                return Component;
            }

            /// <summary>
            /// HasSelectedRows is reset and then recomputed on every paint, so it reflects only the
            /// last paint. Rows whose display height is not positive are skipped and nothing is
            /// drawn for them. Selected rows get the selected fill; rows covered by any selected
            /// cell range get the active fill; all others get the plain header fill. Row group
            /// brackets are drawn last, over the cells.
            /// </summary>
            public override void Paint(PaintEventArgs e)
            {
                HasSelectedRows = false;
                var y = Bounds.Top;

                foreach (var row in ViewModel.Rows)
                {
                    var height = 0;

                    if ((height = ViewModel.ConversionService
                             .HorizontalLengthToDisplayUnits(row.Height)) > 0)
                    {
                        var rect = new Rectangle(Bounds.Left, y, Bounds.Width, height);
                        if (ViewModel.SelectedRows.Contains(row))
                        {
                            HasSelectedRows = true;
                            e.Graphics.FillRectangle(
                                new SolidBrush(TxColors.HeaderSelectedBackgroundColor),
                                rect);
                        }
                        else
                        {
                            var color = ViewModel.SelectedCells.Cells.Any(
                                cell => cell.StartRowIndex <= row.Index && cell.EndRowIndex >= row.Index)
                                            ? TxColors.HeaderActiveBackgroundColor
                                            : TxColors.HeaderBackgroundColor;
                            e.Graphics.FillRectangle(
                                new SolidBrush(color),
                                rect);
                        }

                        e.Graphics.DrawRectangle(new Pen(TxColors.HeaderBordersColor), rect);
                    }
                    // y advances even for skipped rows, so the rows after them keep their
                    // cumulative positions.
                    y += height;
                }

                foreach (var g in ViewModel.RowGroups)
                {
                    DrawGroup(e.Graphics, g, false);
                }
            }
        }

        public class TxHeaderColumnsGlyph : TxHeaderGlyph
        {
            public bool HasSelectedColumns { get; private set; }

            public TxHeaderColumnsGlyph(TxHeaderAdorner adorner)
                : base(adorner)
            { }

            public override Rectangle Bounds
            {
                get
                {
                    if (Designer == null)
                    {
                        return default(Rectangle);
                    }

                    // A strip as wide as the designer and GetHeaderHeight tall, moved up by its
                    // own height so it sits directly above the designer.
                    var top = ViewModel.GetHeaderHeight();
                    var rect = new Rectangle(0, 0, Designer.Width, top);
                    rect.Location = Designer.BehaviorService.ControlToAdornerWindow(Designer);
                    rect.Y -= top;
                    return rect;
                }
            }

            public override System.Guid UIContext => Designer.GetUIContext();

            /// <summary>
            /// The column version of the row test: x is each column's right edge, and zones are
            /// checked as resize band, then insert zone (mid-column to 5px past the edge), then the
            /// whole column. For example, a column from 0 to 40 gives an insert zone from 20 to 44,
            /// with insert active only between 31 and 48.
            /// </summary>
            public override HeaderHitTestResult GetHitTestResult(System.Drawing.Point p)
            {
                Adorner.ViewModel.IsInsertAdornerActive = false;

                var x = Bounds.Left;

                for (var i = 0; i < ViewModel.Columns.Count; i++)
                {
                    var width = ViewModel.ConversionService
                        .HorizontalLengthToDisplayUnits(ViewModel.Columns[i].Width);
                    x = x + width;

                    var resizeRect = new Rectangle(x - ControlBodyGlyph.ThinSelectionFrameSize.Width / 2, Bounds.Top,
                        ControlBodyGlyph.ThinSelectionFrameSize.Width, Bounds.Height);
                    if (resizeRect.Contains(p))
                    {
                        Adorner.ViewModel.IsInsertAdornerActive = true;
                        return new HeaderHitTestResult(HeaderHitStates.Resize, i);
                    }

                    var insertLeftRect = new Rectangle(x - width / 2, Bounds.Top, width / 2 + 5, Bounds.Height);
                    if (insertLeftRect.Contains(p))
                    {
                        var insertRect = new Rectangle(x - 9, Bounds.Top, 18, Bounds.Height);
                        Adorner.ViewModel.IsInsertAdornerActive = insertRect.Contains(p);
                        return new HeaderHitTestResult(HeaderHitStates.InsertColumn, i);
                    }

                    var normalRect = new Rectangle(x - width, Bounds.Top, width, Bounds.Height);
                    if (normalRect.Contains(p))
                    {
                        return new HeaderHitTestResult(HeaderHitStates.Normal, i);
                    }
                }

                return new HeaderHitTestResult();
            }

            public override System.Windows.Forms.Cursor GetHitTest(System.Drawing.Point p)
            {
                if (!Bounds.Contains(p))
                {
                    return null;
                }

                var result = GetHitTestResult(p);

                if (result.HitState == HeaderHitStates.Empty)
                {
                    return Behavior.Cursor;
                }

                if (result.HitState == HeaderHitStates.Resize)
                {
                    ViewModel.ShowInsertColumnAdorner(result.Index);

                    // When the designer's IsParentGrid is true the last column has no resize
                    // cursor, matching the row rule.
                    var isLast = result.Index == ViewModel.Columns.Count - 1 && Designer.IsParentGrid;
                    if (result.Index >= 0 && ViewModel.CanSizeColumn(ViewModel.Columns[result.Index]) && !isLast)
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

                if (result.HitState == HeaderHitStates.Normal)
                {
                    return Cursors.PanSouth;
                }

                return Behavior.Cursor;
            }

            /// <summary>
            /// Each column is widened by half the resize-band width on both sides, so a point on a
            /// boundary maps to the first column that contains it. A miss returns the designer's
            /// component.
            /// </summary>
            internal override object GetObjectAtPoint(System.Drawing.Point p)
            {
                TxColumn lastDesigner = null;
                var x = Bounds.Left;

                foreach (var column in ViewModel.Columns)
                {
                    var width = ViewModel.ConversionService
                        .HorizontalLengthToDisplayUnits(column.Width);
                    x += width;

                    var rect = new Rectangle(x - width - ControlBodyGlyph.ThinSelectionFrameSize.Width / 2, Bounds.Top,
                        width + ControlBodyGlyph.ThinSelectionFrameSize.Width, Bounds.Height);

                    if (rect.Contains(p))
                    {
                        lastDesigner = column;
                        break;
                    }
                }

                if (lastDesigner != null)
                {
                    return ViewModel.ColumnDescriptors[lastDesigner.Index];
                }

                return Component;
            }


            /// <summary>
            /// Same shading rules as the row strip, checked against column indexes;
            /// HasSelectedColumns is recomputed on every paint. Columns with a width that is not
            /// positive are skipped but still advance x.
            /// </summary>
            public override void Paint(PaintEventArgs e)
            {
                HasSelectedColumns = false;
                var x = Bounds.Left;

                foreach (var column in ViewModel.Columns)
                {
                    var width = 0;

                    if ((width = ViewModel.ConversionService
                             .HorizontalLengthToDisplayUnits(column.Width)) > 0)
                    {
                        var rect = new Rectangle(x, Bounds.Top, width, Bounds.Height);
                        if (ViewModel.SelectedColumns.Contains(column))
                        {
                            HasSelectedColumns = true;
                            e.Graphics.FillRectangle(
                                new SolidBrush(TxColors.HeaderSelectedBackgroundColor),
                                rect);
                        }
                        else
                        {
                            var color = ViewModel.SelectedCells.Cells.Any(
                                cell => cell.StartColumnIndex <= column.Index && cell.EndColumnIndex >= column.Index)
                                            ? TxColors.HeaderActiveBackgroundColor
                                            : TxColors.HeaderBackgroundColor;
                            e.Graphics.FillRectangle(
                                new SolidBrush(color),
                                rect);
                        }

                        e.Graphics.DrawRectangle(new Pen(TxColors.HeaderBordersColor), rect);

                    }
                    x += width;
                }

                foreach (var g in ViewModel.ColGroups)
                {
                    DrawGroup(e.Graphics, g, true);
                }
            }
        }

        public class TxHeaderCornerGlyph : TxHeaderGlyph
        {
            public TxHeaderCornerGlyph(TxHeaderAdorner adorner)
                : base(adorner)
            { }

            /// <summary>
            /// Sits diagonally above and left of the designer, sized by the header width and
            /// height, where the row and column strips meet.
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    if (Designer == null)
                    {
                        return default(Rectangle);
                    }

                    var width = ViewModel.GetHeaderWidth();
                    var height = ViewModel.GetHeaderHeight();
                    var rect = new Rectangle(0, 0, width, height);
                    rect.Location = Designer.BehaviorService.ControlToAdornerWindow(Designer);
                    rect.X -= width;
                    rect.Y -= height;
                    return rect;
                }
            }

            public override System.Windows.Forms.Control ComponentDesigner => Adorner.ViewModel.Designer;

            public override System.ComponentModel.IComponent Component => Adorner.ViewModel.Designer.Component;

            /// <summary>
            /// Splits the corner into quadrants. The top-right quadrant means insert column and the
            /// bottom-left means insert row, both at index -1. The other two quadrants return
            /// Empty. For a 40×30 corner, the column area spans x from Left+20 to Left+39 and y
            /// from Top to Top+14.
            /// </summary>
            public override HeaderHitTestResult GetHitTestResult(System.Drawing.Point p)
            {
                var r = Bounds;
                var columnArea = new Rectangle(r.Left + r.Width / 2, r.Top, r.Width / 2, r.Height / 2);
                var rowArea = new Rectangle(r.Left, r.Top + r.Height / 2, r.Width / 2, r.Height / 2);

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
            /// Always returns the behavior's default cursor for points inside the corner; a
            /// quadrant hit only shows the matching insert adorner at index -1.
            /// </summary>
            public override Cursor GetHitTest(System.Drawing.Point p)
            {
                if (!Bounds.Contains(p))
                {
                    return null;
                }

                var result = GetHitTestResult(p);

                if (result.HitState == HeaderHitStates.Empty)
                {
                    return Behavior.Cursor;
                }

                if (result.HitState == HeaderHitStates.InsertColumn)
                {
                    ViewModel.ShowInsertColumnAdorner(result.Index);
                }

                if (result.HitState == HeaderHitStates.InsertRow)
                {
                    ViewModel.ShowInsertRowAdorner(result.Index);
                }

                return Behavior.Cursor;
            }

            public override void Paint(PaintEventArgs e)
            {
                e.Graphics.FillRectangle(
                                new SolidBrush(TxColors.HeaderBackgroundColor),
                                Bounds);
                e.Graphics.DrawRectangle(new Pen(TxColors.HeaderBordersColor), Bounds);
            }
        }
    }

    /// <summary>
    /// Hit-test outcome for header glyphs. The parameterless constructor means no hit: Empty state
    /// with index -1. Corner hits also use -1 as their index.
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
