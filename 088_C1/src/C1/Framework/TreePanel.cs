/*
 * Lays out and paints a tree-shaped grid of rows and columns, with optional expand buttons, check
 * boxes and connector lines. TreePanel flattens its nested rows into one child list in depth-first
 * order. When the panel is dirty, Layout runs fixed steps: flatten rows, size columns, size rows,
 * place columns and rows, size the panel, then position cells, check boxes and expand buttons.
 * Render lays out on demand, binary-searches for the first row near the clip, and paints lines,
 * buttons and rows down to the clip bottom. The collection classes keep parent links in step with
 * every change and mark their owner dirty, while expand clicks cascade row visibility down a
 * subtree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Linq;
using Drawing2D = System.Drawing.Drawing2D;
namespace C1.Framework
{
    /// <summary>
    /// Holds the top-level rows in Rows but lays out and paints the flattened list stored in
    /// Children, hidden rows included. Each row is indented by LevelOffset per level, and in
    /// left-to-right mode the last LevelOffset of that indent is the expand-button slot.
    /// </summary>
    internal class TreePanel : BasePanel
    {
        /// <summary>
        /// Pixels of indent per tree level. It is also the width of the expand-button slot and the
        /// basis of GetLevelOffset and GetExpandButtonLocation.
        /// </summary>
        public int LevelOffset { get; set; } = 25;
        public TreeLine TreeLine { get; } = new TreeLine();

        /// <summary>
        /// Virtual right edge for right-to-left column placement: columns are stacked leftward from
        /// here, then shifted so the leftmost one starts at zero.
        /// </summary>
        private const int MaxDimension = 1000000;
        /// <summary>
        /// Width of the most recently laid-out visible check box, reset to zero at the start of
        /// every layout. It is used to step back from a row's X when placing the check box and the
        /// expand button.
        /// </summary>
        private int _checkBoxWidth;
        public TreePanel()
        {
            // Setup rows and columns
            Columns = new TreeColumnCollection(this);
            // Top-level rows get a null parent row, so their Level is 0. Any add, remove or
            // replace marks the panel dirty, so the next Layout or Render rebuilds everything.
            Rows = new TreeRowCollection(null);
            Rows.CollectionChanged += (s, e) => SetDirty();
        }

        public bool ShowCheckBoxes { get; set; }
        public TreeRowCollection Rows { get; }
        public TreeColumnCollection Columns { get; }
        
        /// <summary>
        /// Does nothing unless dirty. The step order matters: rows must be flattened before columns
        /// are measured over Children, column widths feed row heights through cell wrapping, and
        /// placement needs both sizes.
        /// </summary>
        public override void Layout(Graphics g)
        {
            if (IsDirty)
            {
                var isRightToLeft = RightToLeft;
                _checkBoxWidth = 0;

                // Step 1. Compute rows
                PrepareRows();

                // Step 2. Compute column widths
                PrepareColumns(g);

                // Step 3. Compute row heights
                PrepareRowHeight(g);

                // Step 4. Compute row and column location
                PrepareRowColumnLocation();

                // Step 5. Layout sheet size using content bounds
                var bounds = this.ContentBounds;
                // The size is reset so the panel grows only to the last visible row. For example,
                // ContentBounds.Y 2 and a last visible row bottom of 302 give a height of 300,
                // before Inflate adds the style insets back.
                bounds.Size = Size.Empty;

                // The last visible flattened row decides the content extent. When no row is
                // visible the size stays empty apart from the style insets.
                var lastVisibleElement = Children.Cast<Element>().LastOrDefault(x => x.IsVisible);
                if (Children.Count > 0 && lastVisibleElement != null)
                {
                    bounds.Height = lastVisibleElement.Bounds.Bottom - bounds.Y;
                }
                // The width also comes from the last visible row, whose width
                // PrepareRowColumnLocation set to the total width of the visible columns.
                if (Columns.Count > 0 && lastVisibleElement != null)
                {
                    bounds.Width = lastVisibleElement.Bounds.Right - bounds.X;
                }
                bounds = RenderStyle.Inflate(bounds);
                // The panel's size is set before the rows are placed, so right-to-left placement
                // below can measure from this.Width.
                SetSize(bounds.Size);

                // Step 6. Layout row elements
                int firstVisibleColumn = -1;
                // Step 6 positions each visible row's cells. firstVisibleColumn is fixed once for
                // all rows: it is the first column index that is visible and has a non-null cell
                // in the first row reaching it.
                for (int i = 0; i < Children.Count; i++)
                {
                    var row = (TreeRow)Children[i];
                    if (!row.Visible) { continue; }
                    for (int col = 0; col < row.Children.Count; col++)
                    {
                        // A row may carry more cells than there are columns; the extra cells are
                        // not laid out.
                        if (Columns.Count <= col) continue;
                        var cell = row.Children[col];
                        var column = Columns[col];
                        if (cell == null || !column.Visible) { continue; }

                        if (firstVisibleColumn == -1)
                        {
                            firstVisibleColumn = col;
                        }
                        // The indent for this row is LevelOffset times (Level + 1). For example,
                        // Level 1 with LevelOffset 25 gives 50, which covers one level of
                        // indentation plus the expand-button slot.
                        var offset = GetExpandButtonLocation(row);

                        // Checkbox button
                        var checkButton = row.CheckBox;
                        // The check box is parented to the panel, not the row, and is handled only
                        // in the first visible column. Its width is added to the indent so the row
                        // content starts after it.
                        if (col == firstVisibleColumn && checkButton != null)
                        {
                            if (checkButton.Parent == null)
                            {
                                checkButton.SetParent(this);
                            }
                            // Visibility follows ShowCheckBoxes on every layout, so turning the
                            // option off hides existing boxes without removing them.
                            checkButton.Visible = ShowCheckBoxes;
                            if (checkButton.Visible)
                            {
                                checkButton.Layout(g);
                                offset += checkButton.Width;
                                _checkBoxWidth = checkButton.Width;
                            }
                        }

                        // In left-to-right mode the whole row is shifted right by the indent. In
                        // right-to-left mode the row keeps the X set by PrepareRowColumnLocation.
                        if (!isRightToLeft)
                        {
                            row.Location = new Point(offset, row.Location.Y);
                        }
                        cell.Location = new Point(column.Left, 0);
                        Rectangle cellBounds;
                        // The first visible column absorbs the indent: its cell width is the
                        // column width minus the offset, clamped to zero when the indent is wider
                        // than the column.
                        if (col == firstVisibleColumn)
                        {
                            if (column.Width - offset > 0)
                            {
                                cellBounds = new Rectangle(column.Left, 0, column.Width - offset, row.Height);
                            }
                            else
                            {
                                cellBounds = new Rectangle(column.Left, 0, 0, row.Height);
                            }
                            // Expand button
                            var expandButton = row.ExpandButton;
                            if (expandButton != null)
                            {
                                if (expandButton.Parent == null)
                                {
                                    expandButton.SetParent(this);
                                }
                                // The expand button shows only for rows that have child rows.
                                expandButton.Visible = row.Rows.Count > 0;
                                if (expandButton.Visible)
                                {
                                    expandButton.Layout(g);
                                    Point pt;
                                    if (isRightToLeft)
                                    {
                                        // In right-to-left mode the button is placed the same
                                        // indent distance in from the panel's right edge.
                                        pt = new Point(this.Width - GetExpandButtonLocation(row), row.Location.Y);
                                    }
                                    else
                                    {
                                        // In left-to-right mode the expand button sits one
                                        // LevelOffset left of the check box, which sits directly
                                        // left of the shifted row start. For example, row X 75,
                                        // check box 13 and LevelOffset 25 give a button X of 37.
                                        pt = new Point(row.Location.X - _checkBoxWidth - LevelOffset, row.Location.Y);
                                    }
                                    // The button's slot is exactly LevelOffset wide and as tall as
                                    // the row.
                                    var bound = new Rectangle(pt, new Size(LevelOffset, row.Height));
                                    expandButton.SetBounds(g, bound);
                                }
                            }

                            if (checkButton != null && checkButton.Visible)
                            {
                                Point pt;
                                if (isRightToLeft)
                                {
                                    // In right-to-left mode the check box is placed offset pixels
                                    // in from the panel's right edge, and offset already includes
                                    // the box width.
                                    pt = new Point(this.Width - offset, row.Location.Y);
                                }
                                else
                                {
                                    // In left-to-right mode the check box fills the _checkBoxWidth
                                    // pixels just left of the row's shifted X.
                                    pt = new Point(row.Location.X - this._checkBoxWidth, row.Location.Y);
                                }
                                var bound = new Rectangle(pt, new Size(checkButton.Width, row.Height));
                                checkButton.SetBounds(g, bound);
                            }
                        }
                        else if (!isRightToLeft && column.Left < offset)
                        {
                            // Cell bounds are relative to the row, which was shifted right by the
                            // indent. A later column that starts inside the indent is therefore
                            // placed at row X 0 and shortened by how far the row start overlaps
                            // it.
                            cellBounds = new Rectangle(0, 0, column.Width - row.Location.X + column.Left, row.Height);
                        }
                        else if (isRightToLeft && row.Width - (column.Left + column.Width) <= 0)
                        {
                            // Right-to-left, when the column reaches or passes the row's right
                            // edge: the width is cut to what remains of the row past the column's
                            // left.
                            cellBounds = new Rectangle(column.Left, 0, row.Width - column.Left, row.Height);
                        }
                        else if (isRightToLeft && this.Width - column.Left - column.Width < offset)
                        {
                            // Right-to-left, when the column ends within the indent distance of
                            // the panel's right edge: the cell is shortened so it stops short of
                            // the indent area.
                            cellBounds = new Rectangle(column.Left - row.Location.X, 0, this.Width - offset - column.Left, row.Height);
                        }
                        else
                        {
                            // The ordinary case: full column width, with X converted to
                            // row-relative by subtracting the row's X.
                            cellBounds = new Rectangle(column.Left - row.Location.X, 0, column.Width, row.Height);
                        }
                        cell.SetBounds(g, cellBounds);
                    }

                    // The row is marked clean once its cells are placed, and the panel itself is
                    // marked clean after every row.
                    row.SetDirty(false);
                }

                SetDirty(false);
            }
        }

        /// <summary>
        /// Returns early for an empty target, a hidden panel or an area outside the graphics clip.
        /// Layout runs on demand so painting never uses stale geometry. r supplies the panel's
        /// on-screen origin, and row bounds are offset by r.Location.
        /// </summary>
        public override void Render(Graphics g, Rectangle r)
        {
            if (r.Width <= 0 || r.Height <= 0 || !this.Visible || !g.IsVisible(r)) { return; }
            if (IsDirty)
            {
                Layout(g);
            }
                
            // Render from the container upwards
            RenderContent(g, r);

            if (!HasChildren) { return; }
            // littleBounds is the area inside the style's border and padding. Buttons are clipped
            // to it.
            var littleBounds = this.RenderStyle.Deflate(r);
            if (!g.IsVisible(littleBounds)) { return; }
            // The graphics clip is rounded outward to whole pixels; only rows near it are painted.
            var clip = Rectangle.Ceiling(g.ClipBounds);

            // cells
            int fromRow;
            int toRow;
            // Screen bounds of every visible row considered, keyed by its index in Children.
            // RenderLines reads the same map so lines and rows line up.
            var rows = new Dictionary<int, Rectangle>();

            // FindRow works in panel coordinates, hence subtracting r.Y. The backward loop then
            // moves to the nearest visible row before the found index, so a row partly above the
            // clip is included.
            fromRow = this.FindRow(clip.Top - r.Y);
            for (int j = fromRow - 1; j >= 0; j--)
            {
                if (this.Children[j].Visible)
                {
                    fromRow = j;
                    break;
                }
            }
            toRow = fromRow;
            // Collects visible rows from fromRow onward until one starts below the clip bottom.
            // That first row past the clip is still recorded and becomes toRow.
            for (int i = fromRow; i < this.Children.Count; i++)
            {
                var row = (TreeRow)this.Children[i];
                if (!row.Visible) { continue; }
                var bounds = row.Bounds;
                bounds.Offset(r.Location);
                var rendered = bounds.Top;
                rows.Add(i, bounds);
                if (rendered > clip.Bottom)
                {
                    toRow = i;
                    break;
                }
                else
                {
                    toRow = i;
                }
            }

            // Tree lines need at least two flattened rows and one column. They are drawn first, so
            // buttons and rows paint over them.
            if (TreeLine.Visible && Children.Count > 1 && Columns.Count > 0)
            {
                RenderLines(g, rows, r, fromRow, toRow);
            }

            // The second pass paints in row order using the bounds collected above, and stops at
            // the first visible row whose top lies below the clip.
            for (int i = fromRow; i < this.Children.Count; i++)
            {
                var row = (TreeRow)this.Children[i];
                if (!row.Visible) { continue; }
                var visibleBounds = rows[i];
                if (visibleBounds.Top > clip.Bottom)
                {
                    break;
                }
                // Expand button
                if (row.ExpandButton != null && row.ExpandButton.IsVisible)
                {
                    var button = row.ExpandButton.Bounds;
                    button.Offset(r.Location);
                    // Buttons are clipped to the inner area so they never draw over the panel
                    // border.
                    button.Intersect(littleBounds);
                    row.ExpandButton.Render(g, button);
                }

                if (row.CheckBox != null && row.CheckBox.IsVisible)
                {
                    var checkBox = row.CheckBox.Bounds;
                    checkBox.Offset(r.Location);
                    checkBox.Intersect(littleBounds);
                    row.CheckBox.Render(g, checkBox);
                }

                // Each row is drawn after its buttons, using its screen bounds.
                row.Render(g, visibleBounds);
            }
        }

        /// <summary>
        /// Disposes the style and empties the flattened child list before the base cleanup.
        /// </summary>
        protected override void FinalizeUI()
        {
            Style?.Dispose();
            Children.Clear();
            base.FinalizeUI();
        }

        /// <summary>
        /// Rebuilds Children as the depth-first flattening of every top-level row, so each parent
        /// comes right before its descendants and hidden rows keep their places. Rows that were
        /// clean before the rebuild get their dirty flag cleared again after Children is replaced.
        /// </summary>
        private void PrepareRows()
        {
            var oldRows = new List<TreeRow>();
            foreach (TreeRow row in Children)
            {
                if (!row.IsDirty)
                    oldRows.Add(row);
            }
            var rows = new ElementList(this);
            foreach (TreeRow row in Rows)
            {
                var flatten = row.Flatten();
                rows.AddRange(flatten);
            }
            Children = rows;
            foreach (TreeRow o in oldRows)
            {
                o.SetDirty(false);
            }
        }

        /// <summary>
        /// First resets auto-sized visible rows to width -1. Then each visible auto-width column
        /// takes the width of its widest visible cell. In the first visible column the indent
        /// (Level + 1) * LevelOffset is added, so a 60-pixel cell at Level 2 with LevelOffset 25
        /// needs 135.
        /// </summary>
        private void PrepareColumns(Graphics g)
        {
            // reset auto columns
            foreach (TreeRow row in Children)
            {
                if (row.Visible && row.AutoSize)
                {
                    row.Width = -1;
                }
            }
            var changed = false;
            var firstVisibleColumn = -1;
            for (var col = 0; col < this.Columns.Count; col++)
            {
                var column = this.Columns[col];
                if (firstVisibleColumn == -1 && column.Visible)
                {
                    firstVisibleColumn = col;
                }
                if (column.Visible && column.AutoWidth)
                {
                    var minWidth = 0;
                    for (int i = 0; i < this.Children.Count; i++)
                    {
                        var row = (TreeRow)this.Children[i];
                        // Rows with no cells are skipped. Other rows are read by column index.
                        if (!row.HasChildren) continue;
                        var cell = row.Children[col];
                        if (cell != null && cell.Visible)
                        {
                            if (cell.AutoWidth)
                            {
                                // Auto-width cells are laid out here so their Width reflects their
                                // content before the maximum is taken.
                                cell.Layout(g);
                            }
                            if (col == firstVisibleColumn)
                            {
                                minWidth = Math.Max(minWidth, cell.Width + (row.Level + 1) * LevelOffset);
                            }
                            else
                            {
                                minWidth = Math.Max(minWidth, cell.Width);
                            }
                        }
                    }
                    column.SetWidth(minWidth);
                    // Any auto-width column triggers the proportional resize pass.
                    changed = true;
                }
            }
            // resize widths
            if (changed)
            {
                ResizeColumns();
            }
        }

        /// <summary>
        /// Spreads the available space over the columns after auto sizing. One pixel per visible
        /// column, plus one, is subtracted from the available width first.
        /// </summary>
        private void ResizeColumns()
        {
            var visibleCount = 0;
            foreach (var col in Columns)
            {
                if (col.Visible)
                {
                    visibleCount++;
                }
            }

            // resize auto columns
            if (this.AutoWidth)
            {
                // resize to parent client area
                Element parentLayout = this.Parent;
                // Walks up the ancestors while they are auto-width. The first fixed-width
                // ancestor's content width becomes the available space. Reaching a ScrollablePanel
                // or the top leaves availableWidth starting at -1, which skips shrinking below.
                for (; parentLayout != null; parentLayout = parentLayout.Parent)
                {
                    if (parentLayout is ScrollablePanel)
                    {
                        parentLayout = null;
                        break;
                    }
                    if (!parentLayout.AutoWidth)
                    {
                        break;
                    }
                }
                int availableWidth = parentLayout == null 
                    ? -1 
                    : parentLayout.ContentBounds.Width;
                availableWidth -= visibleCount + 1;
                availableWidth -= this.RenderStyle.Border.Width;
                // average splits the available width evenly. Auto-width columns at least this wide
                // count as sizable; all other visible columns count as fixed.
                int average = availableWidth / visibleCount;

                int sizableWidth = 0;
                int fixedWidth = 0;
                foreach (var column in this.Columns)
                {
                    if (!column.Visible) { continue; }
                    if (column.AutoWidth && column.Width >= average)
                    {
                        sizableWidth += column.Width;
                    }
                    else
                    {
                        fixedWidth += column.Width;
                    }
                }

                // This branch only shrinks (ratio below 1). For example, available 400, fixed 100
                // and sizable 600 give a ratio of 0.5, so a 300-pixel sizable column becomes 150.
                if (availableWidth > 0 && sizableWidth > 0)
                {
                    var ratio = (float)(availableWidth - fixedWidth) / (float)sizableWidth;
                    if (ratio < 1)
                    {
                        foreach (var column in this.Columns)
                        {
                            if (!column.Visible) { continue; }
                            if (column.AutoWidth && column.Width >= average)
                            {
                                column.SetWidth((int)Math.Round(column.Width * ratio));
                            }
                        }
                    }
                }
            }
            else
            {
                // resize to minimum width
                int availableWidth = this.ContentBounds.Width;
                // Without auto width, the panel's own content width is the target and every
                // visible auto-width column is scaled, up or down. For example, available 500,
                // fixed 100 and sizable 200 give a ratio of 2, doubling each such column.
                availableWidth -= visibleCount + 1;

                int sizableWidth = 0;
                int fixedWidth = 0;
                foreach (var column in this.Columns)
                {
                    if (!column.Visible) { continue; }
                    if (column.AutoWidth)
                    {
                        sizableWidth += column.Width;
                    }
                    else
                    {
                        fixedWidth += column.Width;
                    }
                }

                if (availableWidth > 0 && sizableWidth > 0)
                {
                    var ratio = (float)(availableWidth - fixedWidth) / (float)sizableWidth;
                    foreach (var column in this.Columns)
                    {
                        if (!column.Visible) { continue; }
                        if (column.AutoWidth)
                        {
                            column.SetWidth((int)Math.Round(column.Width * ratio));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each visible auto-height row, the height starts at the check box height when boxes
        /// are shown, then grows to the tallest visible cell in a visible column. Auto-height cells
        /// are laid out at the width they will actually get, so wrapped content measures correctly.
        /// In left-to-right mode the first visible column loses the indent.
        /// </summary>
        private void PrepareRowHeight(Graphics g)
        {
            int firstVisibleColumn = -1;
            for (int i = 0; i < Children.Count; i++)
            {
                var row = (TreeRow)Children[i];
                if (!row.Visible || !row.AutoHeight) continue;
                var height = 0;

                OperateCheckBoxButton(g, row, out height);

                for (var c = 0; c < Columns.Count; c++)
                {
                    // A row with no cells keeps the check box height, or zero.
                    if (!row.HasChildren) continue;
                    var cell = row.Children[c];
                    if(firstVisibleColumn == -1 && Columns[c].Visible)
                    {
                        firstVisibleColumn = c;
                    }
                    if (cell != null && cell.Visible && Columns[c].Visible)
                    {
                        var width = Columns[c].Width;
                        // Only left-to-right mode subtracts the indent here.
                        if (c == firstVisibleColumn && RightToLeft == false)
                        {
                            width -= GetExpandButtonLocation(row);
                        }
                        if (cell.AutoHeight && width > 0)
                        {
                            for (int n = c + 1; n < c && n < Columns.Count; n++)
                            {
                                if (Columns[n].Visible)
                                {
                                    width += Columns[n].Width;
                                }
                            }

                            // fix for lack of horizontal space
                            bool autoWidth = cell.AutoWidth;
                            int oldWidth = cell.Width;
                            cell.Width = width;
                            cell.Layout(g);
                            cell.Width = oldWidth;
                            cell.SetFlags(Element.ElementFlags.AutoWidth, autoWidth);
                        }
                        height = Math.Max(height, cell.Height);
                    }
                }
                // Rows that are hidden or not auto-height keep their previous height.
                row.SetHeight(height);
            }
        }

        /// <summary>
        /// When check boxes are shown, makes the row's box visible, lays it out and returns its
        /// height as the row's minimum. Otherwise it returns 0 and leaves the box's visibility
        /// unchanged.
        /// </summary>
        private void OperateCheckBoxButton(Graphics g, TreeRow row, out int height)
        {
            height = 0;
            if (ShowCheckBoxes)
            {
                row.CheckBox.Visible = true;
                row.CheckBox.Layout(g);
                height = row.CheckBox.Height;
            }
        }

        /// <summary>
        /// Places visible columns side by side and stacks rows downward from
        /// ContentBounds.Location. In left-to-right mode, widths 100 and 50 give Left 0 and 100 and
        /// a total of 150.
        /// </summary>
        private void PrepareRowColumnLocation()
        {
            var pt = Point.Empty;
            var width = 0;

            // prepare columns
            if (!RightToLeft)
            {
                foreach (var column in Columns)
                {
                    if (!column.Visible) { continue; }
                    column.Location = pt;
                    pt.X += column.Width;
                }
                width = pt.X;
            }
            else
            {
                // In right-to-left mode the first column ends up rightmost. With widths 100 and 50
                // the columns start at MaxDimension-100 and MaxDimension-150; subtracting the
                // final pt.X gives Left 50 and 0, and a total of 150.
                pt.X = MaxDimension;
                foreach (var column in Columns)
                {
                    if (!column.Visible) { continue; }
                    pt.X -= column.Width;
                    column.Location = pt;
                }
                width = MaxDimension - pt.X;

                foreach (var column in Columns)
                {
                    if (!column.Visible) { continue; }
                    column.Left -= pt.X;
                }
            }

            // prepare rows
            pt = ContentBounds.Location;
            // Every row, hidden or not, gets a location and the full width, but only visible rows
            // move Y down. A hidden row therefore shares its Y with the next visible row, which
            // keeps FindRow's ordering intact.
            foreach (TreeRow row in Children)
            {
                row.Location = pt;
                row.SetWidth(width);
                if (row.Visible)
                {
                    pt.Offset(0, row.Height);
                }
            }
        }

        /// <summary>
        /// Draws connectors for the painted rows. verticalLines holds the start point of an open
        /// vertical line for each level, and verticalLinesUpperStop holds its current end. Each row
        /// draws a short horizontal stub at its level and extends that level's open line down to
        /// its middle. When the level drops, the deeper open lines are drawn and closed.
        /// </summary>
        private void RenderLines(Graphics g, Dictionary<int, Rectangle> rows, Rectangle r, int fromRow, int toRow)
        {
            var isRightToLeft = RightToLeft;
            var bounds = RenderStyle.Deflate(r);
            // x shifts right-to-left lines by the inner bounds' left edge. Left-to-right lines add
            // r.X inside their coordinates instead.
            var x = isRightToLeft ? bounds.X : 0;
            using (var pen = new Pen(TreeLine.Color, TreeLine.Width))
            {
                pen.DashStyle = TreeLine.Style;
                if (pen.DashStyle == DashStyle.Custom)
                {
                    // The custom dash style gets an even one-on, one-off pattern.
                    pen.DashPattern = new[]{1f, 1f, 1f, 1f};
                }

                var verticalLines = new Dictionary<int, Point>();
                var verticalLinesUpperStop = new Dictionary<int, Point>();
                // One open line is seeded for each ancestor level of the first painted row, so
                // connectors from parent rows above the visible area still reach into view.
                var levelCounter = ((TreeRow)this.Children[fromRow]).Level;

                for (int i = 0; i < levelCounter; i++)
                {
                    var offset = GetLevelOffset(i);
                    var visibleBounds = GetDisplayedBounds(fromRow, rows, bounds, r);
                    if (isRightToLeft)
                    {
                        verticalLines.Add(i, new Point(Children[fromRow].Width - offset, visibleBounds.Height / 2));
                        verticalLinesUpperStop.Add(i, new Point(Children[fromRow].Width - offset, visibleBounds.Height / 2));
                    }
                    else
                    {
                        verticalLines.Add(i, new Point(offset + r.X, visibleBounds.Height / 2));
                        verticalLinesUpperStop.Add(i, new Point(offset + r.X, visibleBounds.Height / 2));
                    }
                }

                levelCounter = 0;
                for (int i = fromRow; i < this.Children.Count; i++)
                {
                    // Past toRow the loop continues only while lines are still open. That way a
                    // line that runs below the clip is still closed by a later row.
                    if (i > toRow && verticalLines.Keys.Count == 0) { break; }
                    var row = (TreeRow)this.Children[i];
                    if (!row.Visible) { continue; }
                    var visibleBounds = GetDisplayedBounds(i, rows, bounds, r);
                    // Moving to a shallower level closes every deeper open line: each is drawn if
                    // its end has moved from its start, then removed.
                    if (levelCounter > row.Level)
                    {
                        for (int j = levelCounter; j > row.Level; j--) 
                        {
                            if (verticalLines.ContainsKey(j))
                            {
                                if (!verticalLines[j].Equals(verticalLinesUpperStop[j]))
                                {
                                    g.DrawLine(pen, verticalLines[j].X + x, verticalLines[j].Y, verticalLinesUpperStop[j].X + x, verticalLinesUpperStop[j].Y);
                                }
                            }
                            verticalLines.Remove(j);
                            verticalLinesUpperStop.Remove(j);
                        }
                    }
                    // From here on, levelCounter tracks the previous row's level for the next
                    // comparison.
                    levelCounter = row.Level;

                    if (isRightToLeft)
                    {
                        g.DrawLine(pen, visibleBounds.Width - 1 - GetLevelOffset(levelCounter) + x, visibleBounds.Y + visibleBounds.Height / 2, visibleBounds.Width - LevelOffset/2 - GetLevelOffset(levelCounter) + x, visibleBounds.Y + visibleBounds.Height / 2);
                    }
                    else
                    {
                        // The horizontal stub starts one pixel past the level's centre line and
                        // ends near the next level's start. For example, level 1 with LevelOffset
                        // 25 gives a centre of 37, so the stub runs from 38 to 49, plus r.X.
                        g.DrawLine(pen, GetLevelOffset(levelCounter) + 1 + r.X, visibleBounds.Y + visibleBounds.Height / 2, GetLevelOffset(levelCounter) + LevelOffset/2 + r.X, visibleBounds.Y + visibleBounds.Height / 2);
                    }

                    // If a line is already open at this level, its end moves down to this row's
                    // middle.
                    if (verticalLines.ContainsKey(levelCounter))
                    {
                        if (isRightToLeft)
                        {
                            verticalLinesUpperStop[levelCounter] = new Point(visibleBounds.Width - GetLevelOffset(levelCounter), visibleBounds.Y + visibleBounds.Height / 2);
                        }
                        else
                        {
                            verticalLinesUpperStop[levelCounter] = new Point(GetLevelOffset(levelCounter) + r.X, visibleBounds.Y + visibleBounds.Height / 2);
                        }
                    }
                    else if(i <= toRow)
                    {
                        // Otherwise a new line opens, but only for rows within the painted range.
                        // At level 0 it starts at the row's middle; at deeper levels it starts at
                        // the row's top so it meets the parent row above.
                        if (levelCounter == 0)
                        {
                            if (isRightToLeft)
                            {
                                verticalLines.Add(levelCounter, new Point(visibleBounds.Width - GetLevelOffset(levelCounter), visibleBounds.Y + visibleBounds.Height / 2));
                            }
                            else
                            {
                                verticalLines.Add(levelCounter, new Point(GetLevelOffset(levelCounter) + r.X, visibleBounds.Y + visibleBounds.Height / 2));
                            }
                        }
                        else
                        {
                            if (isRightToLeft)
                            {
                                verticalLines.Add(levelCounter, new Point(visibleBounds.Width - GetLevelOffset(levelCounter), visibleBounds.Y));
                            }
                            else
                            {
                                verticalLines.Add(levelCounter, new Point(GetLevelOffset(levelCounter) + r.X, visibleBounds.Y));
                            }
                        }
                        if (isRightToLeft)
                        {
                            verticalLinesUpperStop.Add(levelCounter, new Point(visibleBounds.Width - GetLevelOffset(levelCounter), visibleBounds.Y + visibleBounds.Height / 2));
                        }
                        else
                        {
                            verticalLinesUpperStop.Add(levelCounter, new Point(GetLevelOffset(levelCounter) + r.X, visibleBounds.Y + visibleBounds.Height / 2));
                        }
                    }
                }
            
                // Lines still open after the loop are drawn to their last end. For level 0 the
                // start X is snapped to the end X when they differ.
                foreach (var n in verticalLines.Keys)
                {
                    var pt1 = verticalLines[n];
                    if (verticalLines[n].X != verticalLinesUpperStop[n].X && n == 0)
                    {
                        pt1.X = verticalLinesUpperStop[n].X;
                    }
                    g.DrawLine(pen, pt1.X + x, pt1.Y, verticalLinesUpperStop[n].X + x, verticalLinesUpperStop[n].Y);
                }
            }
        }

        /// <summary>
        /// Returns the screen bounds Render collected for the row. For a row not in the map, such
        /// as one past toRow, it computes them from the row's bounds offset by rect's location.
        /// </summary>
        Rectangle GetDisplayedBounds(int row, Dictionary<int, Rectangle> dictionary, Rectangle rectangle, Rectangle rect)
        {
            if(!dictionary.ContainsKey(row))
            {
                var bounds = Children[row].Bounds;
                bounds.Offset(rect.Location);
                return bounds;
            }
            else
            {
                return dictionary[row];
            }
        }

        /// <summary>
        /// Binary search over the rows' Top values: a middle index whose top is less than y moves
        /// min up, any other moves max down, until the two are adjacent; then min is returned. For
        /// example, tops 0, 20, 40, 60 and y 45 give 2.
        /// </summary>
        private int FindRow(int y)
        {
            var min = 0;
            var max = Children.Count - 1;
            do
            {
                var i = (min + max) / 2;
                if (this.Children[i].Top < y)
                {
                    min = i;
                }
                else
                {
                    max = i;
                }
            } while (max - min > 1);
            return min;
        }

        private int GetLevelOffset(int level)
        {
            // The centre of a level's indent slot. For example, level 2 with LevelOffset 25 gives
            // 62.
            return LevelOffset * level + LevelOffset/2;
        }

        private int GetExpandButtonLocation(TreeRow row)
        {
            // The right edge of a row's indent, including its expand-button slot. For example,
            // Level 0 gives 25 and Level 2 gives 75.
            return LevelOffset * (row.Level + 1);
        }
    }

    /// <summary>
    /// Pen settings for connector lines. Visible defaults to false, so lines stay off until it is
    /// set.
    /// </summary>
    internal class TreeLine
    {
        public bool Visible { get; set; }
        public int Width { get; set; } = 1;
        public DashStyle Style { get; set; } = DashStyle.Dot;
        public Color Color { get; set; } = Color.Black;
    }

    // An ObservableCollection that provides a parameterless Add API which creates and appends a new item
    internal abstract class TreeCollection<T> : System.Collections.ObjectModel.ObservableCollection<T> where T : Element, new()
    {
        /// <summary>
        /// Parent is the element marked dirty on any change. It is null for a panel's top-level row
        /// collection, whose changes reach the panel through CollectionChanged instead.
        /// </summary>
        protected TreeCollection(Element parent)
        {
            this.Parent = parent;
        }

        public Element Parent { get; }

        /// <summary>
        /// Creates a T with its parameterless constructor and appends it, which raises the normal
        /// change notification.
        /// </summary>
        public T Add()
        {
           var newItem = new T();
            base.Add(newItem);
            return newItem;
        }

        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The owner is marked dirty before the change listeners run.
            this.Parent?.SetDirty();
            base.OnCollectionChanged(e);
        }
    }
    /// <summary>
    /// Parents each column to the panel on insert and detaches it on removal, replacement and
    /// clear. Null items are passed over with the null-conditional calls.
    /// </summary>
    internal class TreeColumnCollection : TreeCollection<GridColumn>
    {
        public TreeColumnCollection(TreePanel treePanel) : base(treePanel)
        {

        }
        protected override void ClearItems()
        {
            foreach (var column in this)
            {
                column?.SetParent(null);
            }
            base.ClearItems();
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            item?.SetParent(this.Parent);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, GridColumn item)
        {
            this[index]?.SetParent(null);
            item?.SetParent(this.Parent);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index]?.SetParent(null);
            base.RemoveItem(index);
        }
    }

    /// <summary>
    /// Keeps each row's ParentRow equal to this collection's owner row, which sets its Level. Rows
    /// that are cleared, replaced or removed lose their parent row.
    /// </summary>
    internal class TreeRowCollection : TreeCollection<TreeRow>
    {
        public TreeRowCollection(TreeRow parent) : base(parent) { }

        /// <summary>
        /// Null for a panel's top-level collection, which makes those rows Level 0.
        /// </summary>
        public TreeRow ParentRow => (TreeRow)this.Parent;

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                item.ParentRow = null;
            }
            base.ClearItems();
        }

        protected override void InsertItem(int index, TreeRow item)
        {
            if (item != null)
            {
                item.ParentRow = this.ParentRow;
            }
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, TreeRow item)
        {
            if (this[index] != null) { this[index].ParentRow = null; }
            if (item != null)
            {
                item.ParentRow = this.ParentRow;
            }
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            if (this[index] != null) { this[index].ParentRow = null; }
            base.RemoveItem(index);

        }
    }

    /// <summary>
    /// One tree node. Its Children are its cells, matched to columns by index, and Rows holds its
    /// child nodes. Its expand button and check box are created here but parented to the panel
    /// during layout.
    /// </summary>
    internal class TreeRow : BasePanel
    {
        private ExpandButtonElement _expandButton;
        private CheckBoxButtonElement _checkBox;

        public TreeRow()
        {
            Rows = new TreeRowCollection(this);
            // Any change to the child rows marks this row dirty.
            Rows.CollectionChanged += (s, e) => SetDirty();

            _expandButton = GetExpandButtonElement();
            // Clicking the expand button recomputes visibility for the whole subtree below this
            // row.
            _expandButton.Click += (s, e) =>
            {
                ExpandButton_Click();
            };
            _checkBox = GetCheckBoxElement();
        }

        public TreePanel TreePanel => (TreePanel)this.Parent;
        public TreeRow ParentRow { get; internal set; }
        /// <summary>
        /// Computed recursively up the parent chain: a top-level row is 0, and a child of a child
        /// is 2.
        /// </summary>
        public int Level => (ParentRow == null ? 0 : ParentRow.Level + 1);
        public ExpandButtonElement ExpandButton => _expandButton;
        public CheckBoxButtonElement CheckBox => _checkBox;
        /// <summary>
        /// Expanded is the inverse of the button's Checked state: a checked button means the row is
        /// collapsed.
        /// </summary>
        public bool Expanded
        {
            get => !ExpandButton.Checked;
            set => ExpandButton.Checked = !value;
        }
        public TreeRowCollection Rows { get; }

        /// <summary>
        /// Pre-order and depth-first: this row first, then each child's subtree. For example, A
        /// with children B (which has child C) and D gives A, B, C, D. Collapsed subtrees are
        /// included too.
        /// </summary>
        internal List<TreeRow> Flatten()
        {
            var rows = new List<TreeRow> { this };
            foreach (var row in Rows)
            {
                rows.AddRange(row.Flatten());
            }
            return rows;
        }

        /// <summary>
        /// Paints the row's own content, then each non-null visible cell whose column is visible.
        /// Cell bounds are row-relative, so they are offset by r and clipped to the inner row area.
        /// </summary>
        public override void Render(Graphics g, Rectangle r)
        {
            var bounds = RenderStyle.Deflate(r);
            if (!g.IsVisible(bounds)) { return; }
            RenderContent(g, r);
            // Only indices that exist in both the columns and the cells are painted.
            for (int i = Math.Min(TreePanel.Columns.Count, Children.Count), j = 0; j < i; j++)
            {
                var e = Children[j];
                if (e != null && e.Visible && TreePanel.Columns[j].Visible)
                {
                    var b = e.Bounds;
                    b.Offset(r.Location);
                    b.Intersect(bounds);
                    if (g.IsVisible(b))
                    {
                        e.Render(g, b);
                    }
                }
            }
        }

        /// <summary>
        /// The expand button and check box are tested before the cells, so a hit on either wins.
        /// </summary>
        public override Element HitTest(Point pt)
        {
            if (!this.Visible)
                return null;

            if (ExpandButton != null && ExpandButton.Visible)
            {
                var expandButton = ExpandButton.HitTest(pt);
                if (expandButton != null)
                {
                    return expandButton;
                }
            }

            if (CheckBox != null && CheckBox.Visible)
            {
                var checkBoxElement = CheckBox.HitTest(pt);
                if (checkBoxElement != null)
                {
                    return checkBoxElement;
                }
            }

            return base.HitTest(pt);
        }

        /// <summary>
        /// Overridable factories for custom button elements, called once from the constructor.
        /// </summary>
        protected virtual ExpandButtonElement GetExpandButtonElement()
        {
            return new ExpandButtonElement();
        }

        protected virtual CheckBoxButtonElement GetCheckBoxElement()
        {
            return new CheckBoxButtonElement();
        }

        /// <summary>
        /// Detaches both buttons from the panel they were parented to during layout.
        /// </summary>
        protected override void FinalizeUI()
        {
            this.Style?.Dispose();
            Children.Clear();
            _checkBox.SetParent(null);
            _expandButton.SetParent(null);
            base.FinalizeUI();
        }

        /// <summary>
        /// A row becomes visible only when its parent row is both visible and expanded. The
        /// recursion applies this down the subtree, so collapsing hides all descendants and
        /// expanding shows only those whose ancestors are all expanded. Top-level rows keep their
        /// own visibility.
        /// </summary>
        private void ExpandButton_Click()
        {
            if (this.ParentRow != null)
            {
                if (ParentRow.Visible && ParentRow.Expanded)
                {
                    this.Visible = true;
                }
                else if (!ParentRow.Visible || !ParentRow.Expanded)
                {
                   this.Visible = false;
                }
            }
            foreach (var row in Rows)
            {
                row.ExpandButton_Click();
            }
        }
    }

    /// <summary>
    /// A checkable button whose single child is an icon: minus when unchecked (expanded) and plus
    /// when checked (collapsed).
    /// </summary>
    internal class ExpandButtonElement : CheckButtonElement
    {
        private IconElement _iconElement;
        private C1Icon _expandedIcon;
        private C1Icon _collapsedIcon;
        private C1Icon _icon;
        public ExpandButtonElement()
        {
            Style = new Style
            {
                VerticalAlignment = Alignment.Center,
                HorizontalAlignment = Alignment.Center
            };
            // Sets the initial icon for the unchecked state.
            SetIconChecked();
        }
        /// <summary>
        /// Counts as disabled whenever its parent is disabled.
        /// </summary>
        public override bool IsEnabled => this.Enabled && (Parent == null || Parent.IsEnabled);
        protected override void OnCheckedChanged()
        {
            base.OnCheckedChanged();
            SetIconChecked();
        }

        protected virtual C1Icon ExpandedIcon
        {
            get
            {
                // Each icon is created on first use and then reused, which lets SetIconChecked
                // compare icons by reference.
                return _expandedIcon ?? (_expandedIcon = new C1PathIcon
                {
                    Data = C1IconTemplate.Minus,
                    AllowSmoothing = false,
                    Size = new Size(8, 8)
                });
            }
        }

        protected virtual C1Icon CollapsedIcon
        {
            get
            {
                return _collapsedIcon ?? (_collapsedIcon = new C1PathIcon
                {
                    Data = C1IconTemplate.Plus,
                    AllowSmoothing = false,
                    Size = new Size(8, 8)
                });
            }
        }

        protected override void FinalizeUI()
        {
            this.Style?.Dispose();
            Children.Clear();
            base.FinalizeUI();
        }

        /// <summary>
        /// Picks the icon for the current state and rebuilds the child element only when the icon
        /// instance changes. It replaces child 0 rather than adding a second icon.
        /// </summary>
        private void SetIconChecked()
        {
            var icon = ExpandedIcon;
            if (Checked)
            {
                icon = CollapsedIcon;
            }
            if (!ReferenceEquals(_icon, icon))
            {
                _icon = icon;
                _iconElement = IconElement.CreateElement(icon);
                if (Children.Count == 0)
                {
                    Children.Add(_iconElement);
                }
                else
                {
                    Children[0] = _iconElement;
                }
            }
        }
    }

    /// <summary>
    /// A checkable box whose single child shows the box outline, with a check mark when checked. It
    /// also raises its own CheckedChanged event.
    /// </summary>
    internal class CheckBoxButtonElement : CheckButtonElement
    {
        public event EventHandler CheckedChanged;
        private C1Icon _checkIcon;
        private C1Icon _uncheckedIcon;
        public CheckBoxButtonElement()
        {
            Style = new Style
            {
                VerticalAlignment = Alignment.Center,
                HorizontalAlignment = Alignment.Center
            };

            // Both icons are built once here and kept, because the getters create new instances on
            // every call.
            this._checkIcon = this.CheckIcon;
            this._uncheckedIcon = this.UncheckedIcon;
            Children.Add(IconElement.CreateElement(this._uncheckedIcon));
        }

        /// <summary>
        /// The checked icon is the 13-by-13 box outline with a check mark layered on top in a
        /// 12-by-12 view box offset by one pixel.
        /// </summary>
        protected virtual C1Icon CheckIcon
        {
            get
            {
                var icon = new C1CompositeIcon
                {
                    Size = new Size(13, 13),
                };
                var rectangleIcon = new C1PathIcon
                {
                    ViewBox = new Rectangle(0, 0, 13, 13),
                    Data = C1IconTemplate.CheckBoxRect,
                    AllowSmoothing = false
                };
                icon.Icons.Add(rectangleIcon);
                icon.Icons.Add(new C1PathIcon
                {
                    ViewBox = new Rectangle(1, 1, 12, 12),
                    Data = C1IconTemplate.CheckMark
                });
                return icon;
            }
        }

        protected virtual C1Icon UncheckedIcon
        {
            get
            {
                var icon = new C1CompositeIcon
                {
                    Size = new Size(13, 13),
                };
                var rectangleIcon = new C1PathIcon
                {
                    ViewBox = new Rectangle(0, 0, 13, 13),
                    Data = C1IconTemplate.CheckBoxRect,
                    AllowSmoothing = false
                };
                icon.Icons.Add(rectangleIcon);
                return icon;
            }
        }

        protected override void FinalizeUI()
        {
            this.Style?.Dispose();
            Children.Clear();
            base.FinalizeUI();
        }
        /// <summary>
        /// The icon is swapped before the base handler and the event run, so handlers see the
        /// updated child.
        /// </summary>
        protected override void OnCheckedChanged()
        {
            this.SetIcon();
            base.OnCheckedChanged();
            CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Replaces child 0, the icon added in the constructor, with a new element for the current
        /// state.
        /// </summary>
        private void SetIcon()
        {
            if (this.Checked)
            {
                Children[0] = IconElement.CreateElement(this._checkIcon);
            }
            else
            {
                Children[0] = IconElement.CreateElement(this._uncheckedIcon);
            }
        }
    }

}
