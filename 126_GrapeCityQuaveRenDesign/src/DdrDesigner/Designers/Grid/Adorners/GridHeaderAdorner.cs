/*
 * Draws and hit-tests the header strips that sit just outside a grid designer's control on the
 * behavior service's adorner window: a column strip above it, a row strip to its left, and a
 * square corner where they meet. GridHeaderAdorner creates one adorner holding the three glyphs,
 * and each glyph finds its place by converting the designer control's location to adorner-window
 * coordinates and stepping back by SectionDesigner.EmptySpaceLength. The column and row glyphs
 * walk the view model's columns or rows, convert each length to display units and keep a running
 * edge. They use that edge to paint header cells, to classify a point as resize, insert or normal,
 * and to map a point to a column or row descriptor. The view model's selection state picks each
 * header cell's fill color, and painting records whether any column or row was drawn as selected.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Adorners
{
    /// <summary>
    /// Groups the column, row and corner header glyphs of one grid designer under a single adorner
    /// and gives them shared access to the grid's view model.
    /// </summary>
    internal class GridHeaderAdorner
    {
        /// <summary>
        /// Created against the designer's BehaviorService; its Glyphs collection holds the three
        /// header glyphs built in the constructor.
        /// </summary>
        public Behavior.Adorner Adorner { get; private set; }

        public GridViewModel ViewModel { get; private set; }
       
        public GridHeaderColumnsGlyph ColumnsGlyph { get; }

        public GridHeaderRowsGlyph RowsGlyph { get; }
        public GridHeaderCornerGlyph CornerGlyph { get; }


        /// <summary>
        /// Removes the corner and column glyphs from the adorner, leaving only the row strip on the
        /// left of the grid.
        /// </summary>
        public void HideColumnHeaderGlyph()
        {
            Adorner.Glyphs.Remove(this.CornerGlyph);
            Adorner.Glyphs.Remove(this.ColumnsGlyph);
        }

        public GridHeaderAdorner(GridViewModel viewModel)
        {
            // ViewModel must be assigned before the glyphs are built, because each glyph's base
            // constructor reads adorner.ViewModel.Behavior.
            this.ViewModel = viewModel;
            Adorner = new Behavior.Adorner(viewModel.Designer.BehaviorService);
            ColumnsGlyph = new GridHeaderColumnsGlyph(this);
            RowsGlyph = new GridHeaderRowsGlyph(this);
            CornerGlyph = new GridHeaderCornerGlyph(this);

            // Glyphs are added in column, row, corner order.
            Adorner.Glyphs.Add(ColumnsGlyph);
            Adorner.Glyphs.Add(RowsGlyph);
            Adorner.Glyphs.Add(CornerGlyph);
        }

        /// <summary>
        /// Common base for the header glyphs: it reaches the designer and view model through the
        /// owning GridHeaderAdorner and reports the grid designer as its component and control.
        /// </summary>
        public abstract class GridHeaderGlyph : Behavior.Glyph
        {
            protected GridHeaderAdorner Adorner { get; private set; }
            protected ListDesigner Designer => Adorner.ViewModel.Designer;

            protected GridViewModel ViewModel => Adorner.ViewModel;

            /// <summary>
            /// The glyph is bound to the view model's Behavior, which supplies the default cursor
            /// returned by the hit tests below.
            /// </summary>
            protected GridHeaderGlyph(GridHeaderAdorner adorner) : base(adorner.ViewModel.Behavior)
            {
                Adorner = adorner;
            }

            public override System.ComponentModel.IComponent Component => Designer.Component;
            
            public override System.Windows.Forms.Control ComponentDesigner => Designer;

            /// <summary>
            /// Classifies a point in adorner-window coordinates into a header hit state and, for
            /// the strips, the index of the column or row it falls on.
            /// </summary>
            public abstract HeaderHitTestResult GetHitTestResult(System.Drawing.Point p);
        }

        public class GridHeaderColumnsGlyph : GridHeaderGlyph
        {
            /// <summary>
            /// Only written by Paint, so it reflects the most recent paint rather than the live
            /// selection.
            /// </summary>
            public bool HasSelectedColumns { get; private set; }
            public GridHeaderColumnsGlyph(GridHeaderAdorner adorner) : base(adorner)
            { }

            /// <summary>
            /// A strip as wide as the designer control and EmptySpaceLength tall, placed directly
            /// above the control. For example, a control at adorner point (100, 50) with
            /// EmptySpaceLength 20 gives the rectangle (100, 30, Width, 20).
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    if (this.Designer != null)
                    {
                        int borderHeight = SectionDesigner.EmptySpaceLength;
                        var adornerRect = new Rectangle(0, 0, this.Designer.Width, borderHeight);
                        adornerRect.Location = this.Designer.BehaviorService.ControlToAdornerWindow(this.Designer);
                        adornerRect.Y -= borderHeight;
                        return adornerRect;
                    }
                    // With no designer the rectangle is empty, so every Contains test fails and
                    // the glyph never claims a point.
                    return new Rectangle();
                }
            }
            public override Guid UIContext => this.Designer.GetUIContext();

            /// <summary>
            /// Walks the columns left to right, keeping currPos at the right edge of column i, and
            /// tests three rectangles per column in a fixed order: resize band, then insert zone,
            /// then the whole column. The first match wins. With column widths 40 and 40 starting
            /// at x = 0, a point at x = 30 is column 0's insert zone, x = 10 is column 0 normal,
            /// and x = 43 (outside the resize band) is still column 0's insert zone, because it is
            /// tested before column 1.
            /// </summary>
            public override HeaderHitTestResult GetHitTestResult(Point p)
            {
                var bounds = Bounds;
                var currPos = bounds.Left;
                for (int i = 0; i < ViewModel.Columns.Count; i++)
                {
                    var columnWidth = ViewModel.Designer.ConversionService.HorizontalLengthToDisplayUnits(ViewModel.Columns[i].Width);
                    currPos += columnWidth;

                    // A band ThinSelectionFrameSize.Width wide, centered on the column's right
                    // edge.
                    var rLeft = currPos - ControlBodyGlyph.ThinSelectionFrameSize.Width / 2;
                    var rTop = Bounds.Top;
                    var rWidth = ControlBodyGlyph.ThinSelectionFrameSize.Width;
                    var rHeight = Bounds.Height;

                    var resizeRect = new Rectangle(rLeft, rTop, rWidth, rHeight);

                    // Inside a parent grid, column borders never report Resize.
                    if (resizeRect.Contains(p) && !Designer.IsParentGrid)
                    {
                        return new HeaderHitTestResult(HeaderHitStates.Resize, i);
                    }

                    // Covers the right half of the column plus 5 display units past its right
                    // edge, so it reaches into the next column.
                    var rLeftIns = currPos - columnWidth / 2;
                    var rTopIns = Bounds.Top;
                    var rWidthIns = columnWidth / 2 + 5;
                    var rHeightIns = Bounds.Height;

                    var insertRect = new Rectangle(rLeftIns, rTopIns, rWidthIns, rHeightIns);

                    if (insertRect.Contains(p))
                    {
                        return new HeaderHitTestResult(HeaderHitStates.InsertColumn, i);
                    }


                    // The full column span from its left edge to currPos.
                    var normRectLeft = currPos - columnWidth;
                    var normRectTop = Bounds.Top;
                    var normRectWidth = columnWidth;
                    var normRectHeight = Bounds.Height;

                    var normRect = new Rectangle(normRectLeft, normRectTop, normRectWidth, normRectHeight);

                    if (normRect.Contains(p))
                    {
                        return new HeaderHitTestResult(HeaderHitStates.Normal, i);
                    }
                }

                // No column matched, for example when the point lies right of the last column's
                // insert zone.
                return new HeaderHitTestResult();
            }

            /// <summary>
            /// Returns null outside the strip so the point is not claimed here; inside, the cursor
            /// follows the hit state from GetHitTestResult.
            /// </summary>
            public override Cursor GetHitTest(Point p)
            {
                if (Bounds.Contains(p))
                {
                    var r = GetHitTestResult(p);
                    if (r.HitState == HeaderHitStates.Empty)
                    {
                        return Behavior.Cursor;
                    }
                    else if (r.HitState == HeaderHitStates.Resize)
                    {
                        // The last column of a parent grid never gets a sizing cursor.
                        var lastEmpty = r.Index == ViewModel.Columns.Count - 1 && Designer.IsParentGrid;
                        // The SizeWE cursor appears only when the index is valid and the view
                        // model allows this column to be sized; otherwise the behavior's cursor is
                        // shown.
                        if (r.Index >= 0 && ViewModel.CanSizeColumn(ViewModel.Columns[r.Index]))
                        {
                            if (!lastEmpty)
                            {
                                return Cursors.SizeWE;
                            }
                        }
                        return Behavior.Cursor;
                    }
                    else if (r.HitState == HeaderHitStates.InsertColumn)
                    {
                        // Insert and normal hits share the PanSouth cursor.
                        return Cursors.PanSouth;
                    }
                    else if (r.HitState == HeaderHitStates.Normal)
                    {
                        return Cursors.PanSouth;
                    }
                    return Behavior.Cursor;
                }
                return null;
            }


            /// <summary>
            /// Maps a point to the descriptor of the column under it. Each column's rectangle is
            /// widened by half the thin frame width on both sides, so a point on a shared border
            /// matches the earlier column, since the loop stops at the first hit. Points on no
            /// column resolve to the grid component.
            /// </summary>
            internal override object GetObjectAtPoint(Point p)
            {
                Column foundColumn = null;
                var bounds = Bounds;
                var currPos = bounds.Left;
                foreach (var c in ViewModel.Columns)
                {
                    var w = ViewModel.Designer.ConversionService.HorizontalLengthToDisplayUnits(c.Width);
                    currPos += w;

                    var rLeft = currPos - w - ControlBodyGlyph.ThinSelectionFrameSize.Width / 2;
                    var rTop = Bounds.Top;
                    var rWidth = w + ControlBodyGlyph.ThinSelectionFrameSize.Width;
                    var rHeight = Bounds.Height;

                    var col = new Rectangle(rLeft, rTop, rWidth, rHeight);
                    if (col.Contains(p))
                    {
                        foundColumn = c;
                        break;
                    }
                }
                if (foundColumn != null)
                {
                    // Indexed by the column's own Index, not by its position in the loop.
                    return ViewModel.ColumnDescriptors[foundColumn.Index];
                }
                return Component;
            }

            /// <summary>
            /// Paints each column's header cell at the running x position and resets
            /// HasSelectedColumns before doing so.
            /// </summary>
            public override void Paint(PaintEventArgs e)
            {
                HasSelectedColumns = false;
                var currPos = Bounds.Left;
                foreach (var column in ViewModel.Columns)
                {
                    int w = 0;
                    // A width that converts to zero or less is not drawn, but it is still added to
                    // currPos below.
                    if ((w = ViewModel.Designer.ConversionService.HorizontalLengthToDisplayUnits(column.Width)) > 0)
                    {
                        var colBounds = new Rectangle(currPos, Bounds.Top, w, Bounds.Height);
                        if (ViewModel.SelectedColumns.Contains(column))
                        {
                            HasSelectedColumns = true;
                            e.Graphics.FillRectangle(new SolidBrush(TxColors.HeaderSelectedBackgroundColor), colBounds);
                        }
                        else
                        {
                            // A column is drawn as active when any selected cell's inclusive
                            // column range covers it. A cell spanning columns 1 to 3 marks columns
                            // 1, 2 and 3.
                            var color = ViewModel.SelectedCells.Any(cell => cell.StartColumnIndex <= column.Index && cell.EndColumnIndex >= column.Index) ? TxColors.HeaderActiveBackgroundColor : TxColors.HeaderBackgroundColor;
                            e.Graphics.FillRectangle(new SolidBrush(color), colBounds);
                        }
                        e.Graphics.DrawRectangle(new Pen(TxColors.HeaderBordersColor, 1f), colBounds);
                    }
                    currPos += w;
                }
            }
        }

        /// <summary>
        /// The row strip mirrors the column strip on the vertical axis, using row heights and the
        /// rows' selection state.
        /// </summary>
        public class GridHeaderRowsGlyph : GridHeaderGlyph
        {
            public bool HasSelectedRows { get; private set; }
            public GridHeaderRowsGlyph(GridHeaderAdorner adorner) : base(adorner)
            { }

            /// <summary>
            /// A strip EmptySpaceLength wide and as tall as the designer control, placed directly
            /// to the left of the control.
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    if (this.Designer != null)
                    {
                        int borderWidth = SectionDesigner.EmptySpaceLength;
                        var adornerRect = new Rectangle(0, 0, borderWidth, this.Designer.Height);
                        adornerRect.Location = this.Designer.BehaviorService.ControlToAdornerWindow(this.Designer);
                        adornerRect.X -= borderWidth;
                        return adornerRect;
                    }
                    return new Rectangle();
                }
            }

            public override Guid UIContext => Designer.GetUIContext();

            /// <summary>
            /// Walks the rows top to bottom, keeping currPos at the bottom edge of row i, and tests
            /// the resize band, insert zone and whole row in that order. Unlike the columns, no
            /// parent-grid check suppresses Resize here.
            /// </summary>
            public override HeaderHitTestResult GetHitTestResult(Point p)
            {
                var bounds = Bounds;
                var currPos = bounds.Top;
                for (int i = 0; i < ViewModel.Rows.Count; i++)
                {
                    var rowHeight = ViewModel.Designer.ConversionService.VerticalLengthToDisplayUnits(ViewModel.Rows[i].Height);
                    currPos += rowHeight;

                    var rLeft = Bounds.Left;
                    var rTop = currPos - ControlBodyGlyph.ThinSelectionFrameSize.Height / 2;
                    var rWidth = Bounds.Width;
                    var rHeight = ControlBodyGlyph.ThinSelectionFrameSize.Height;

                    var resizeRect = new Rectangle(rLeft, rTop, rWidth, rHeight);

                    if (resizeRect.Contains(p))
                    {
                        return new HeaderHitTestResult(HeaderHitStates.Resize, i);
                    }

                    rLeft = Bounds.Left;
                    // Covers the bottom half of the row plus 5 display units below it. A 30-unit
                    // row ending at y = 30 gives an insert zone from y = 15 to 20 units tall.
                    rTop = currPos - rowHeight/2;
                    rWidth = Bounds.Width;
                    rHeight = rowHeight/2 + 5;

                    var insertRect = new Rectangle(rLeft, rTop, rWidth, rHeight);

                    if (insertRect.Contains(p))
                    {
                        return new HeaderHitTestResult(HeaderHitStates.InsertRow, i);
                    }


                    var normRectLeft = Bounds.Left;
                    var normRectTop = currPos - rowHeight;
                    var normRectWidth = Bounds.Width;
                    var normRectHeight = rowHeight;

                    var normRect = new Rectangle(normRectLeft, normRectTop, normRectWidth, normRectHeight);

                    if (normRect.Contains(p))
                    {
                        return new HeaderHitTestResult(HeaderHitStates.Normal, i);
                    }
                }
                return new HeaderHitTestResult();
            }

            public override Cursor GetHitTest(Point p)
            {
                if (Bounds.Contains(p))
                {
                    var r = GetHitTestResult(p);
                    if (r.HitState == HeaderHitStates.Empty)
                    {
                        return Behavior.Cursor;
                    }
                    else if (r.HitState == HeaderHitStates.Resize)
                    {
                        // The last row of a parent grid never gets the SizeNS cursor, even when
                        // CanSizeRow allows it.
                        var lastEmpty = r.Index == ViewModel.Rows.Count - 1 && Designer.IsParentGrid;
                        if (r.Index >= 0 && ViewModel.CanSizeRow(ViewModel.Rows[r.Index]))
                        {
                            if (!lastEmpty)
                            {
                                return Cursors.SizeNS;
                            }
                        }
                        return Behavior.Cursor;
                    }
                    else if (r.HitState == HeaderHitStates.InsertRow)
                    {
                        // Insert and normal hits share the PanEast cursor.
                        return Cursors.PanEast;
                    }
                    else if (r.HitState == HeaderHitStates.Normal)
                    {
                        return Cursors.PanEast;
                    }
                    return Behavior.Cursor;
                }
                return null;
            }

            /// <summary>
            /// Same mapping as the column version on the vertical axis: rows are widened by half
            /// the frame height above and below, the first hit wins, and misses return the grid
            /// component.
            /// </summary>
            internal override object GetObjectAtPoint(Point p)
            {
                Row foundRow = null;
                var bounds = Bounds;
                var currPos = bounds.Top;
                foreach (var r in ViewModel.Rows)
                {
                    var h = ViewModel.Designer.ConversionService.VerticalLengthToDisplayUnits(r.Height);
                    currPos += h;

                    var rLeft = Bounds.Left;
                    var rTop = currPos - h - ControlBodyGlyph.ThinSelectionFrameSize.Height / 2;
                    var rWidth = Bounds.Width;
                    var rHeight = h + ControlBodyGlyph.ThinSelectionFrameSize.Height;

                    var row = new Rectangle(rLeft, rTop, rWidth, rHeight);
                    if (row.Contains(p))
                    {
                        foundRow = r;
                        break;
                    }
                }
                if (foundRow != null)
                {
                    return ViewModel.RowDescriptors[foundRow.Index];
                }

                return Component;
            }

            /// <summary>
            /// Paints each row's header cell at the running y position and resets HasSelectedRows
            /// before doing so. Rows whose height converts to zero or less are skipped but still
            /// added to currPos.
            /// </summary>
            public override void Paint(PaintEventArgs e)
            {
                HasSelectedRows = false;
                var currPos = Bounds.Top;
                foreach (var row in ViewModel.Rows)
                {
                    int h = 0;
                    if ((h = ViewModel.Designer.ConversionService.VerticalLengthToDisplayUnits(row.Height)) > 0)
                    {
                        var rowBounds = new Rectangle(Bounds.Left, currPos, Bounds.Width, h);
                        if (ViewModel.SelectedRows.Contains(row))
                        {
                            HasSelectedRows = true;
                            e.Graphics.FillRectangle(new SolidBrush(TxColors.HeaderSelectedBackgroundColor), rowBounds);
                        }
                        else
                        {
                            // Active when any selected cell's inclusive row range covers this row.
                            var color = ViewModel.SelectedCells.Any(cell => cell.StartRowIndex <= row.Index && cell.EndRowIndex >= row.Index) ? TxColors.HeaderActiveBackgroundColor : TxColors.HeaderBackgroundColor;
                            e.Graphics.FillRectangle(new SolidBrush(color), rowBounds);
                        }
                        e.Graphics.DrawRectangle(new Pen(TxColors.HeaderBordersColor, 1f), rowBounds);
                    }
                    currPos += h;
                }
            }
        }

        /// <summary>
        /// The square where the column and row strips meet, up and to the left of the designer
        /// control.
        /// </summary>
        public class GridHeaderCornerGlyph : GridHeaderGlyph
        {
            public GridHeaderCornerGlyph(GridHeaderAdorner adorner) : base(adorner)
            { }
            /// <summary>
            /// An EmptySpaceLength square shifted left and up by its own size. A control at (100,
            /// 50) with EmptySpaceLength 20 gives (80, 30, 20, 20).
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    if (this.Designer != null)
                    {
                        int borderWidth = SectionDesigner.EmptySpaceLength;
                        int borderHeight = SectionDesigner.EmptySpaceLength;
                        var adornerRect = new Rectangle(0, 0, borderWidth, borderHeight);
                        adornerRect.Location = this.Designer.BehaviorService.ControlToAdornerWindow(this.Designer);
                        adornerRect.X -= borderWidth;
                        adornerRect.Y -= borderHeight;
                        return adornerRect;
                    }
                    return new Rectangle();
                }
            }
            
            public override System.Windows.Forms.Control ComponentDesigner => Adorner.ViewModel.Designer;

           public override System.ComponentModel.IComponent Component => Adorner.ViewModel.Designer.Component;

            /// <summary>
            /// Splits the square into quadrants. The top-right quadrant reports InsertColumn and
            /// the bottom-left reports InsertRow, both with index -1 since no column or row is
            /// involved. The other two quadrants report the default result. For bounds (80, 30, 20,
            /// 20), top-right is (90, 30, 10, 10) and bottom-left is (80, 40, 10, 10).
            /// </summary>
            public override HeaderHitTestResult GetHitTestResult(Point p)
            {
                var bounds = Bounds;
                var topRight = new Rectangle(bounds.Left + bounds.Width / 2,
                                                bounds.Top,
                                                 bounds.Width / 2,
                                                 bounds.Height / 2);

                var bottomLeft = new Rectangle(bounds.Left,
                                                bounds.Top + bounds.Width / 2,
                                                 bounds.Width / 2,
                                                 bounds.Height / 2);

                if (topRight.Contains(p))
                {
                    return new HeaderHitTestResult(HeaderHitStates.InsertColumn, -1);
                }
                if (bottomLeft.Contains(p))
                {
                    return new HeaderHitTestResult(HeaderHitStates.InsertRow, -1);
                }
                return new HeaderHitTestResult();
            }

            /// <summary>
            /// Any point inside the corner shows the behavior's cursor, whatever quadrant it is in.
            /// </summary>
            public override Cursor GetHitTest(Point p)
            {
                if (Bounds.Contains(p))
                {
                    GetHitTestResult(p);
                    return Behavior.Cursor;
                }
                return null;
            }

            /// <summary>
            /// Drawn as one plain header cell with no selection or active coloring.
            /// </summary>
            public override void Paint(PaintEventArgs e)
            {
                e.Graphics.FillRectangle(new SolidBrush(TxColors.HeaderBackgroundColor), Bounds);
                e.Graphics.DrawRectangle(new Pen(TxColors.HeaderBordersColor, 1f), Bounds);
            }
        }
    }
}
