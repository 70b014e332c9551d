/*
 * Draws and hit-tests the header strips around a grid designer on the design surface: a column
 * strip above it, a row strip to its left, and a square corner where the two meet. The constructor
 * builds one Adorner on the designer's BehaviorService and adds the three glyphs. All three share
 * the GridViewModel for columns, rows, selection and unit conversion. Each glyph computes its
 * Bounds afresh on every access from the designer's position in adorner-window coordinates. Hit
 * testing walks columns or rows in order, adding up their display sizes, and maps a point to a
 * resize, insert or plain header state. GetHitTest turns that state into a cursor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Adorners
{
    /// <summary>
    /// The GridHeaderAdorner represents the grid's column header and row header.  
    /// </summary>
    internal class GridHeaderAdorner
    {
        public Adorner Adorner { get; private set; }

        public GridViewModel ViewModel { get; private set; }

        public GridHeaderColumnsGlyph ColumnsGlyph { get; private set; }

        public GridHeaderRowsGlyph RowsGlyph { get; private set; }

        public GridHeaderCornerGlyph CornerGlyph { get; private set; }

        /// <summary>
        /// Removes only the corner and column glyphs; the row glyph stays on the adorner.
        /// </summary>
        public void HideColumnHeaderGlyph()
        {
            Adorner.Glyphs.Remove(CornerGlyph);
            Adorner.Glyphs.Remove(ColumnsGlyph);
        }

        /// <summary>
        /// The view model's Designer must already be set, because its BehaviorService is read here
        /// at once and each glyph's base constructor reads ViewModel.Behavior.
        /// </summary>
        public GridHeaderAdorner(GridViewModel viewModel)
        {
            ViewModel = viewModel;
            Adorner = new Adorner(viewModel.Designer.BehaviorService);

            ColumnsGlyph = new GridHeaderColumnsGlyph(this);
            RowsGlyph = new GridHeaderRowsGlyph(this);
            CornerGlyph = new GridHeaderCornerGlyph(this);

            Adorner.Glyphs.Add(ColumnsGlyph);
            Adorner.Glyphs.Add(RowsGlyph);
            Adorner.Glyphs.Add(CornerGlyph);
        }

        #region Helper classes

        /// <summary>
        /// Base for the three header glyphs. It hands the view model's Behavior to the Glyph base
        /// and exposes the grid designer as both Component and ComponentDesigner.
        /// </summary>
        public abstract class GridHeaderGlyph : Glyph
        {
            protected GridHeaderGlyph(GridHeaderAdorner adorner) : base(adorner.ViewModel.Behavior)
            {
                Adorner = adorner;
            }

            #region Properties

            protected GridHeaderAdorner Adorner { get; private set; }

            protected ListDesigner Designer
            {
                get { return Adorner.ViewModel.Designer; }
            }

            protected GridViewModel ViewModel
            {
                get { return Adorner.ViewModel; }
            }

            public override IComponent Component
            {
                get { return Designer.Component; }
            }

            public override Control ComponentDesigner
            {
                get { return Designer; }
            }

            /// <summary>
            /// Maps a point in adorner-window coordinates to a header state and a column or row
            /// index. The implementations return the default result (Empty, index -1) when nothing
            /// matches.
            /// </summary>
            public abstract HeaderHitTestResult GetHitTestResult(Point p);

            #endregion
        }

        public class GridHeaderColumnsGlyph : GridHeaderGlyph
        {
            #region Properties

            /// <summary>
            /// The strip sits directly above the designer. It is EmptySpaceLength tall and as wide
            /// as the designer, and its top is moved up by that height from the designer's
            /// adorner-window location. An empty rectangle is returned while there is no designer.
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    if (Designer == null)
                        return default(Rectangle);

                    int height = SectionDesigner.EmptySpaceLength;
                    var rect = new Rectangle(0, 0, Designer.Width, height);
                    rect.Location = Designer.BehaviorService.ControlToAdornerWindow(Designer);
                    rect.Y -= height;
                    return rect;
                }
            }

            public override Guid UIContext
            {
                get { return Designer.GetUIContext(); }
            }

            /// <summary>
            /// Set only inside Paint, so it reflects the selection as of the last paint.
            /// </summary>
            public bool HasSelectedColumns { get; private set; }

            #endregion

            public GridHeaderColumnsGlyph(GridHeaderAdorner adorner) : base(adorner)
            {
            }

            /// <summary>
            /// After column i's display width is added, leftEdge is that column's right edge. The
            /// checks then run in priority order: resize (not in a parent grid), then insert, then
            /// a plain hit. All rectangles share the strip's top and height. Example with
            /// Bounds.Left 10 and widths 40 and 60: column 0's right edge is 50, the insert zone
            /// spans x 30 to 54, and the plain zone that is left is x 10 to 29. So x 20 is a Normal
            /// hit on column 0, and x 35 gives InsertColumn with index 0.
            /// </summary>
            public override HeaderHitTestResult GetHitTestResult(Point p)
            {
                int leftEdge = Bounds.Left;

                for (int i = 0; i < ViewModel.Columns.Count; ++i)
                {
                    int width = ViewModel.Designer.ConversionService.HorizontalLengthToDisplayUnits(ViewModel.Columns[i].Width);

                    leftEdge += width;

                    // Subtracting half the frame width centres this thin resize band on the
                    // column's right edge.
                    var thinFrame = new Rectangle(leftEdge - ControlBodyGlyph.ThinSelectionFrameSize.Width / 2,
                        Bounds.Top,
                        ControlBodyGlyph.ThinSelectionFrameSize.Width,
                        Bounds.Height);

                    if (thinFrame.Contains(p) && !Designer.IsParentGrid)
                        return new HeaderHitTestResult(HeaderHitStates.Resize, i);

                    // Runs from the column's midpoint to 5 px past its right edge, so it overlaps
                    // the start of the next column. Earlier columns are tested first, so that
                    // overlap reports column i.
                    Rectangle rightEdgeOfColumn = new Rectangle(leftEdge - width / 2,
                                                          Bounds.Top,
                                                          width / 2 + 5,
                                                          Bounds.Height);

                    if (rightEdgeOfColumn.Contains(p))
                        return new HeaderHitTestResult(HeaderHitStates.InsertColumn, i);

                    Rectangle allColumn = new Rectangle(leftEdge - width,
                                                  Bounds.Top,
                                                  width,
                                                  Bounds.Height);

                    if (allColumn.Contains(p))
                        return new HeaderHitTestResult(HeaderHitStates.Normal, i);
                }

                // Reached when the point lies beyond the last column, or when there are no
                // columns.
                return new HeaderHitTestResult();
            }

            /// <summary>
            /// Returns null when the point is outside the strip. The SizeWE cursor appears only
            /// when the index is valid, the view model allows sizing that column, and it is not the
            /// last column of a parent grid. InsertColumn, or the enum's zero value, shows
            /// PanSouth; everything else gets the behavior's own cursor.
            /// </summary>
            public override Cursor GetHitTest(Point p)
            {
                if (!Bounds.Contains(p))
                    return null;

                HeaderHitTestResult hitTestResult = GetHitTestResult(p);

                if (hitTestResult.HitState == HeaderHitStates.Empty)
                    return Behavior.Cursor;

                if (hitTestResult.HitState == HeaderHitStates.Resize)
                {
                    bool isAddColumn = hitTestResult.Index == ViewModel.Columns.Count - 1 && Designer.IsParentGrid;
                    if (hitTestResult.Index >= 0 && ViewModel.CanSizeColumn(ViewModel.Columns[hitTestResult.Index]) && !isAddColumn)
                        return Cursors.SizeWE;
                    else
                        return Behavior.Cursor;
                }

                if (hitTestResult.HitState == HeaderHitStates.InsertColumn || hitTestResult.HitState == default(HeaderHitStates))
                    return Cursors.PanSouth;

                return Behavior.Cursor;
            }

            /// <summary>
            /// Each column's span is widened by half the thin frame width on both sides, and the
            /// first column containing the point wins. Where neighbours overlap around a shared
            /// edge, the left column is therefore chosen. Returns that column's descriptor looked
            /// up by its Index, or the grid component itself when no column matches.
            /// </summary>
            internal override object GetObjectAtPoint(Point p)
            {
                Column column = null;
                var leftEdge = Bounds.Left;
                foreach (Column item in ViewModel.Columns)
                {
                    int width = ViewModel.Designer.ConversionService.HorizontalLengthToDisplayUnits(item.Width);

                    leftEdge += width;

                    Rectangle rightEdgeOfColumn = new Rectangle(leftEdge - width - ControlBodyGlyph.ThinSelectionFrameSize.Width / 2,
                                                                Bounds.Top,
                                                                width + ControlBodyGlyph.ThinSelectionFrameSize.Width,
                                                                Bounds.Height);

                    if (rightEdgeOfColumn.Contains(p))
                    {
                        column = item;
                        break;
                    }
                }

                if (column != null)
                    return ViewModel.ColumnDescriptors[column.Index];
                return Component;
            }

            /// <summary>
            /// Resets and recomputes HasSelectedColumns while drawing each column cell. Columns
            /// whose display width is zero or less are not drawn, but leftEdge still moves by that
            /// width. A column that is not selected gets the active colour when any selected cell's
            /// column range covers its Index; for example, a cell spanning columns 1 to 3
            /// highlights columns 1, 2 and 3.
            /// </summary>
            public override void Paint(PaintEventArgs e)
            {
                HasSelectedColumns = false;
                var leftEdge = Bounds.Left;
                foreach (Column column in ViewModel.Columns)
                {
                    var width = 0;
                    if ((width = ViewModel.Designer.ConversionService.HorizontalLengthToDisplayUnits(column.Width)) > 0)
                    {
                        var rect = new Rectangle(leftEdge, Bounds.Top, width, Bounds.Height);
                        if (ViewModel.SelectedColumns.Contains(column))
                        {
                            HasSelectedColumns = true;
                            e.Graphics.FillRectangle(
                                new SolidBrush(Tablix.TxColors.HeaderSelectedBackgroundColor), rect);
                        }
                        else
                        {
                            var color = ViewModel.SelectedCells.Any(cell => cell.StartColumnIndex <= column.Index && cell.EndColumnIndex >= column.Index)
                                ? Tablix.TxColors.HeaderActiveBackgroundColor
                                : Tablix.TxColors.HeaderBackgroundColor;

                            e.Graphics.FillRectangle(new SolidBrush(color), rect);
                        }
                        e.Graphics.DrawRectangle(new Pen(Tablix.TxColors.HeaderBordersColor, 1), rect);
                    }
                    leftEdge += width;
                }
            }
        }

        public class GridHeaderRowsGlyph : GridHeaderGlyph
        {
            #region Properties

            /// <summary>
            /// Mirrors the column strip: EmptySpaceLength wide, as tall as the designer, and moved
            /// left of it by its width.
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    if (Designer == null)
                        return default(Rectangle);

                    int width = SectionDesigner.EmptySpaceLength;
                    var rect = new Rectangle(0, 0, width, Designer.Height);
                    rect.Location = Designer.BehaviorService.ControlToAdornerWindow(Designer);
                    rect.X -= width;
                    return rect;
                }
            }

            public override Guid UIContext
            {
                get { return Designer.GetUIContext(); }
            }

            public bool HasSelectedRows { get; private set; }

            #endregion

            public GridHeaderRowsGlyph(GridHeaderAdorner adorner) : base(adorner)
            {
            }

            /// <summary>
            /// Same scheme as the columns, turned vertical. After row i's height is added, topEdge
            /// is its bottom edge. A thin band there means Resize, the lower half of the row plus 5
            /// px means InsertRow, and the rest is a plain hit. Unlike the columns, Resize is
            /// reported in a parent grid as well. Example with Bounds.Top 0 and heights 30 and 20:
            /// y 5 is a Normal hit on row 0.
            /// </summary>
            public override HeaderHitTestResult GetHitTestResult(Point p)
            {
                int topEdge = Bounds.Top;

                for (int i = 0; i < ViewModel.Rows.Count; ++i)
                {
                    int height = ViewModel.Designer.ConversionService.VerticalLengthToDisplayUnits(ViewModel.Rows[i].Height);

                    topEdge += height;

                    var thinFrame = new Rectangle(Bounds.Left,
                        topEdge - ControlBodyGlyph.ThinSelectionFrameSize.Height / 2,
                        Bounds.Width,
                        ControlBodyGlyph.ThinSelectionFrameSize.Height);

                    if (thinFrame.Contains(p))
                        return new HeaderHitTestResult(HeaderHitStates.Resize, i);

                    Rectangle rightEdgeOfColumn = new Rectangle(Bounds.Left,
                                                          topEdge - height / 2,
                                                          Bounds.Width,
                                                          height / 2 + 5);

                    if (rightEdgeOfColumn.Contains(p))
                    {
                        return new HeaderHitTestResult(HeaderHitStates.InsertRow, i);
                    }

                    Rectangle topEdgeOfRow = new Rectangle(Bounds.Left,
                                                  topEdge - height,
                                                  Bounds.Width,
                                                  height);

                    if (topEdgeOfRow.Contains(p))
                        return new HeaderHitTestResult(HeaderHitStates.Normal, i);
                }

                return new HeaderHitTestResult();
            }

            /// <summary>
            /// Returns null outside the strip. SizeNS appears only when the index is valid, the
            /// view model allows sizing that row, and it is not the last row of a parent grid.
            /// InsertRow, or the enum's zero value, shows PanEast.
            /// </summary>
            public override Cursor GetHitTest(Point p)
            {
                if (!Bounds.Contains(p))
                    return null;

                HeaderHitTestResult hitTestResult = GetHitTestResult(p);

                if (hitTestResult.HitState == HeaderHitStates.Empty)
                    return Behavior.Cursor;

                if (hitTestResult.HitState == HeaderHitStates.Resize)
                {
                    bool isAddRow = hitTestResult.Index == ViewModel.Rows.Count - 1 && Designer.IsParentGrid;
                    if (hitTestResult.Index >= 0 && ViewModel.CanSizeRow(ViewModel.Rows[hitTestResult.Index]) && !isAddRow)
                        return Cursors.SizeNS;
                    else
                        return Behavior.Cursor;
                }

                if (hitTestResult.HitState == HeaderHitStates.InsertRow || hitTestResult.HitState == default(HeaderHitStates))
                    return Cursors.PanEast;

                return Behavior.Cursor;
            }

            /// <summary>
            /// Each row's span is widened by half the thin frame height on both sides, and the
            /// upper row wins where neighbours overlap. The grid component is returned when no row
            /// contains the point.
            /// </summary>
            internal override object GetObjectAtPoint(Point p)
            {
                Row row = null;
                int topEdge = Bounds.Top;
                foreach (Row item in ViewModel.Rows)
                {
                    int height = ViewModel.Designer.ConversionService.VerticalLengthToDisplayUnits(item.Height);

                    topEdge += height;

                    Rectangle bottomEdgeOfRow = new Rectangle(Bounds.Left,
                                                                topEdge - height - ControlBodyGlyph.ThinSelectionFrameSize.Height / 2,
                                                                Bounds.Width,
                                                                height + ControlBodyGlyph.ThinSelectionFrameSize.Height);

                    if (bottomEdgeOfRow.Contains(p))
                    {
                        row = item;
                        break;
                    }
                }

                if (row != null)
                    return ViewModel.RowDescriptors[row.Index];
                return Component;
            }

            /// <summary>
            /// Row counterpart of the column painting. Rows whose display height is zero or less
            /// are skipped but still move topEdge. The highlight follows the selected cells' row
            /// ranges, and HasSelectedRows is reset and recomputed on each paint.
            /// </summary>
            public override void Paint(PaintEventArgs e)
            {
                HasSelectedRows = false;
                int topEdge = Bounds.Top;
                foreach (Row row in ViewModel.Rows)
                {
                    var height = 0;
                    if ((height = ViewModel.Designer.ConversionService.VerticalLengthToDisplayUnits(row.Height)) > 0)
                    {
                        var rect = new Rectangle(Bounds.Left, topEdge, Bounds.Width, height);

                        if (ViewModel.SelectedRows.Contains(row))
                        {
                            HasSelectedRows = true;
                            e.Graphics.FillRectangle(
                                new SolidBrush(Designers.Tablix.TxColors.HeaderSelectedBackgroundColor), rect);
                        }
                        else
                        {
                            var color = ViewModel.SelectedCells.Any(cell => cell.StartRowIndex <= row.Index && cell.EndRowIndex >= row.Index)
                                ? Tablix.TxColors.HeaderActiveBackgroundColor
                                : Tablix.TxColors.HeaderBackgroundColor;
                            e.Graphics.FillRectangle(new SolidBrush(color), rect);
                        }
                        e.Graphics.DrawRectangle(new Pen(Tablix.TxColors.HeaderBordersColor, 1), rect);
                    }
                    topEdge += height;
                }
            }
        }

        public class GridHeaderCornerGlyph : GridHeaderGlyph
        {
            #region Properties
            /// <summary>
            /// A square, EmptySpaceLength on each side, placed up and to the left of the designer's
            /// origin, where the two strips meet.
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    if (Designer == null)
                        return default(Rectangle);

                    int width = SectionDesigner.EmptySpaceLength;
                    int height = SectionDesigner.EmptySpaceLength;
                    var rect = new Rectangle(0, 0, width, height);
                    rect.Location = Designer.BehaviorService.ControlToAdornerWindow(Designer);
                    rect.X -= width;
                    rect.Y -= height;
                    return rect;
                }
            }

            /// <summary>
            /// Returns the same objects as the base overrides, read directly through the adorner's
            /// view model.
            /// </summary>
            public override Control ComponentDesigner
            {
                get { return Adorner.ViewModel.Designer; }
            }

            public override IComponent Component
            {
                get { return Adorner.ViewModel.Designer.Component; }
            }

            #endregion
            public GridHeaderCornerGlyph(GridHeaderAdorner adorner) : base(adorner)
            {
            }

            /// <summary>
            /// Splits the corner into quadrants: top-right gives InsertColumn and bottom-left gives
            /// InsertRow, both with index -1; the other two give Empty. The top of downInserter
            /// uses Width/2, which equals Height/2 because the corner is square. Example for a 20
            /// px corner at (0,0): (15,5) gives InsertColumn, (5,15) gives InsertRow, and (5,5)
            /// gives Empty.
            /// </summary>
            public override HeaderHitTestResult GetHitTestResult(Point p)
            {
                var bounds = Bounds;
                Rectangle rightInserter = new Rectangle(bounds.Left + bounds.Width / 2,
                                                        bounds.Top,
                                                        bounds.Width / 2,
                                                        bounds.Height / 2);
                Rectangle downInserter = new Rectangle(bounds.Left,
                                                       bounds.Top + bounds.Width / 2,
                                                       bounds.Width / 2,
                                                       bounds.Height / 2);

                if (rightInserter.Contains(p))
                    return new HeaderHitTestResult(HeaderHitStates.InsertColumn, -1);

                if (downInserter.Contains(p))
                    return new HeaderHitTestResult(HeaderHitStates.InsertRow, -1);

                return new HeaderHitTestResult();
            }

            /// <summary>
            /// Shows the behavior's cursor anywhere in the corner, whichever quadrant holds the
            /// point.
            /// </summary>
            public override Cursor GetHitTest(Point p)
            {
                if (!Bounds.Contains(p))
                    return null;
                return Behavior.Cursor;
            }

            /// <summary>
            /// Always paints the plain header background; the corner never shows selection colours.
            /// </summary>
            public override void Paint(PaintEventArgs e)
            {
                e.Graphics.FillRectangle(new SolidBrush(Designers.Tablix.TxColors.HeaderBackgroundColor), Bounds);
                e.Graphics.DrawRectangle(new Pen(Tablix.TxColors.HeaderBordersColor), Bounds);
            }
        }

        #endregion
    }
}
