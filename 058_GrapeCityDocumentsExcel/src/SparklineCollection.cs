/*
 * Tracks a worksheet's sparkline groups, where each group holds single-cell sparkline items that
 * each carry a location and a data range. Adding a group evaluates the source formula through the
 * workbook's calc engine and checks the shape of each source range against its location. It then
 * removes sparklines already in those cells and inserts the group in order of its first item's
 * position. Extend, copy, move and clear commands clone, shift, regroup or drop items, delete
 * groups left empty and re-sort groups with SortByLocation. The Groups list is created lazily, and
 * IsEnabled being true turns the extend and apply commands into no-ops.
 */
using GrapeCity.Documents.Excel.Resources;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal class SparklineCollection : ISparklineCollection, IAutoFilterHost
    {
        /// <summary>
        /// Gives access to the calc engine for evaluating source formulas and to the sheet list for
        /// checking sheet names.
        /// </summary>
        private readonly IWorkbookModel workbook;
        private readonly Worksheet4 worksheet;
        /// <summary>
        /// Created on first read. Assigning null is allowed, and the next read then starts a fresh
        /// empty list.
        /// </summary>
        public List<SparklineGroup2> Groups
        {
            get
            {
                if (sparklineGroups == null)
                {
                    sparklineGroups = new List<SparklineGroup2>();
                }
                return sparklineGroups;
            }
            set
            {
                sparklineGroups = value;
            }
        }

        internal IWorkbookModel Workbook => workbook;

        internal Worksheet4 Worksheet => worksheet;

        private List<SparklineGroup2> sparklineGroups;
        private bool isEnabled;

        /// <summary>
        /// When true, ExtendDown, ExtendRight and ApplySparklineRange return at once without
        /// changing anything.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
            }
        }

        public SparklineCollection(IWorkbookModel workbookModel, Worksheet4 sheet)
        {
            workbook = workbookModel;
            worksheet = sheet;
        }

        /// <summary>
        /// Searches the full worksheet grid of 1,048,576 rows by 16,384 columns, starting at row 0
        /// and column 0.
        /// </summary>
        public CellRange4 UsedRange => GetUsedRange(new CellRange4(0, 0, 1048576, 16384));

        /// <summary>
        /// Gathers every sparkline cell into one interval list, clips it to the given range and
        /// takes the bounding box. If no sparkline falls inside the range, the result stays
        /// CellRange4.Empty.
        /// </summary>
        public CellRange4 GetUsedRange(CellRange4 range)
        {
            CellRange4 rv = CellRange4.Empty;
            int left = int.MaxValue;
            int right = int.MinValue;
            int top = int.MaxValue;
            int bottom = int.MinValue;
            IntervalList rtRange = new IntervalList();
            foreach (var group in Groups)
            {
                foreach(var sp in group.Items)
                {
                    rtRange.AddRegion(sp.Location);
                }
            }
            rtRange.KeepOnly(range);
            if (!rtRange.IsEmpty)
            {
                CellRange4 orginalRange = rtRange.Bounds;
                // Despite their names, left and right hold row bounds and top and bottom hold
                // column bounds. Counts are taken as the end value minus the first value.
                left = System.Math.Min(left, orginalRange.FirstRow);
                right = System.Math.Max(right, orginalRange.EndRow);
                top = System.Math.Min(top, orginalRange.FirstColumn);
                bottom = System.Math.Max(bottom, orginalRange.EndColumn);
            }
            if (left != int.MaxValue && right != int.MinValue)
            {
                rv.Row = left;
                rv.RowCount = right - left;
            }

            if (top != int.MaxValue && bottom != int.MinValue)
            {
                rv.Column = top;
                rv.ColumnCount = bottom - top;
            }

            return rv;
        }

        #region remove
        /// <summary>
        /// Walks groups and items from the end so that removing an entry does not skip the next
        /// one. Only sparklines whose location lies wholly inside the range are removed, and any
        /// group left with no items is removed as well.
        /// </summary>
        private void RemoveIn(CellRange4 range)
        {
            for (int i = Groups.Count - 1; i >= 0; --i)
            {
                var group = this.Groups[i];

                for (int j = group.Items.Count - 1; j >= 0; j--)
                {
                    var sparkline = group.Items[j];
                    if (range.Contains(sparkline.Location))
                        group.Items.Remove(sparkline);
                }

                if (group.Items.Count == 0)
                    this.Groups.Remove(group);
            }
        }
        public void RemoveSparklinesIn(IEnumerable<CellRange4> ranges)
        {
            foreach (var range in ranges)
            {
                RemoveIn(range);
            }
        }
        #endregion remove

        #region set
        /// <summary>
        /// Requires that exactly one group has a sparkline inside the given ranges. Zero or several
        /// matches throw InvalidOperationException. Otherwise that group's items are replaced with
        /// items rebuilt from the new source formula and locations.
        /// </summary>
        public void SetSparklineData(string sourceData, IList<CellRange4> ranges, IList<CellRange4> locations)
        {
            var list = GetSparklinesIn(ranges);
            if (list.Count != 1)
                throw new System.InvalidOperationException();

            var group = list[0];
            group.Items = BuildSparklines(sourceData, locations);
        }
        #endregion set

        #region add
        /// <summary>
        /// Returns null and leaves the collection unchanged when no items could be built.
        /// </summary>
        public SparklineGroup2 Add(SparkType type, string sourceData, IList<CellRange4> locations)
        {
            var group = new SparklineGroup2(this)
            {
                SparkType = type
            };
            // Only the ColumnStacked100 type switches markers on by default.
            if (type == SparkType.ColumnStacked100)
            {
                group.ShowMarkers = true;
            }

            group.Items = BuildSparklines(sourceData, locations);
            if (group.Items.Count > 0)
            {
                // Existing sparklines in the target cells are cleared before the new group is
                // inserted, so the new group is not removed by this step.
                RemoveSparklinesIn(locations);
                AddCore(group);
                return group;
            }
            return null;
        }

        /// <summary>
        /// Keeps Groups ordered by the first item's row, then column. For example, if existing
        /// groups start at (2,0) and (5,3), a new group starting at (5,1) passes the first group
        /// and lands at index 1 because 1 &lt; 3. An exact tie goes after the existing group. Every
        /// existing group must have at least one item.
        /// </summary>
        private void AddCore(SparklineGroup2 group)
        {
            var location = group.Items[0].Location;
            int insert = Groups.Count;
            for (int i = 0; i < Groups.Count; i++)
            {
                var sparkline = Groups[i].Items[0];
                var com = sparkline.Location;
                if (location.Row < com.Row)
                {
                    insert = i;
                    break;
                }
                else if (location.Row == com.Row)
                {
                    if (location.Column < com.Column)
                    {
                        insert = i;
                        break;
                    }
                }

            }
            Groups.Insert(insert, group);
        }

        /// <summary>
        /// A group is added at most once: as soon as any of its items lies inside any of the
        /// ranges, the search moves on to the next group.
        /// </summary>
        public List<SparklineGroup2> GetSparklinesIn(IList<CellRange4> ranges)
        {
            var list = new List<SparklineGroup2>();
            foreach (var group in Groups)
            {
                foreach (var sparkline in group.Items)
                {
                    bool needRemove = false;
                    foreach (var range in ranges)
                    {
                        if (range.Contains(sparkline.Location))
                        {
                            list.Add(group);
                            needRemove = true;
                            break;
                        }
                    }
                    if (needRemove)
                        break;
                }
            }
            return list;
        }

        /// <summary>
        /// Throws ArgumentException unless the evaluated source is a plain reference whose range
        /// count equals the number of locations. Each range that names a sheet must also match an
        /// existing sheet in the workbook by exact name.
        /// </summary>
        private void ValidateReferences(CalcReferenceBase source, IList<CellRange4> locations)
        {
            if(source == null || source.RefKind != ReferenceKind2.Reference || source.Ranges.Count() != locations.Count)
            {
                throw new System.ArgumentException(ResourceStrings.ExceptionSparklineInvalidLocalRange2);
            }
            foreach(var item in source.Ranges)
            {
                if (item.SheetName != null)
                {
                    bool hasInner = false;
                    for (int i = 0; i < workbook.Sheets.Count; ++i)
                    {
                        if(workbook.Sheets[i].Name == item.SheetName)
                        {
                            hasInner = true;
                            break;
                        }
                    }
                    if (!hasInner)
                        throw new System.ArgumentException(ResourceStrings.ExceptionSparklineInvalidLocalRange2);
                }
            }
        }

        /// <summary>
        /// Converts the reference to an absolute address, evaluates it relative to the sparkline's
        /// own cell, and keeps the first resulting range as the data range.
        /// </summary>
        private SparklineItem CreateSparkline(CellReference reference, CellRange4 location)
        {
            var dataRange = (((CalcReferenceBase)workbook.CalcEngine.EvaluateDefinedName(reference.ToAbsoluteAddress(0, 0, null), location.Row, location.Column)).Ranges).ToList()[0];
            var sl = new SparklineItem(this)
            {
                DataRange = dataRange,
                Location = location,
            };
            return sl;
        }

        /// <summary>
        /// Splits a one-dimensional location into single cells and pairs cell i with slice i of the
        /// reference. The number of cells must equal the reference's row count, which slices by
        /// rows, or else its column count, which slices by columns. For example, three cells down a
        /// column with a 3x4 reference give three one-row data ranges. When both counts match, rows
        /// win.
        /// </summary>
        private List<SparklineItem> CreateSparklines(CellReference reference, CellRange4 location, Orientation3 orientation)
        {
            List<SparklineItem> rv = new List<SparklineItem>();
            var list = location.SplitToSingles(orientation);

            List<CellReference> references = null;
            int count = orientation == Orientation3.Row ? location.RowCount : location.ColumnCount;
            if (count == reference.RowCount)
            {
                references = reference.Explode(Orientation3.Row);
            }
            else if (count == reference.ColumnCount)
            {
                references = reference.Explode(Orientation3.Column);
            }
            else
            {
                throw new System.ArgumentException(ResourceStrings.ExceptionSparklineInvalidLocalRange2);
            }
            
            for (int i = 0; i < list.Count; i++)
            {
                rv.Add(CreateSparkline(references[i], list[i]));
            }
            return rv;
        }

        /// <summary>
        /// Evaluates the source formula at row 0, column 0 and validates it before the loop, so
        /// source is not null here. Each location is paired with the source range at the same
        /// index.
        /// </summary>
        internal List<SparklineItem> BuildSparklines(string sourceData, IList<CellRange4> locations)
        {
            List<SparklineItem> rv = new List<SparklineItem>();
            CalcReferenceBase source = workbook.CalcEngine.EvaluateDefinedName(sourceData, 0, 0) as CalcReferenceBase;
            ValidateReferences(source, locations);
            for (int i = 0; i < locations.Count && i < source.Ranges.Count(); ++i)
            {
                CellRange4 location = locations[i];
                var reference = source.Ranges.ToList()[i];
                // A single-cell location needs a one-row or one-column reference. A
                // two-dimensional reference is rejected.
                if (location.RowCount == 1 && location.ColumnCount == 1)
                {
                    if (reference.RowCount > 1 && reference.ColumnCount > 1)
                        throw new System.ArgumentException(ResourceStrings.ExceptionSparklineInvalidLocalRange2);
                    rv.Add(CreateSparkline(reference, location));
                }
                else if(location.RowCount > 1 && location.ColumnCount == 1)
                {
                    rv.AddRange(CreateSparklines(reference, location, Orientation3.Row));
                }
                else if(location.RowCount == 1 && location.ColumnCount > 1)
                {
                    rv.AddRange(CreateSparklines(reference, location, Orientation3.Column));
                }
                else
                {
                    throw new System.ArgumentException(ResourceStrings.ExceptionSparklineInvalidLocalRange2);
                }
            }
            return rv;
        }

        #endregion add

        #region Commands

        /// <summary>
        /// Each sparkline in row index - 1 gets count single-cell copies in the rows below it. For
        /// example, index 5 and count 2 copy a sparkline at row 4 to rows 5 and 6. Items are walked
        /// backwards from the original end, so copies appended during the loop are never visited
        /// again.
        /// </summary>
        public void ExtendDown(int index, int count)
        {
            if (IsEnabled)
                return;
            for (int j = Groups.Count - 1; j >= 0; j--)
            {
                var group = this.Groups[j];
                for (int i = group.Items.Count - 1; i >= 0; i--)
                {
                    var sparkline = group.Items[i];
                    if (sparkline.Location.Row == index - 1)
                    {
                        for(int k = 1; k <= count; ++k)
                        {
                            var copy = sparkline.Clone(this);
                            copy.Location = new CellRange4(sparkline.Location.Row + k, sparkline.Location.Column, 1, 1);
                            // Only data ranges reporting IsAbsolute are shifted, by k rows to
                            // follow the copy. Other copies keep the original's data range.
                            if(copy.DataRange.IsAbsolute)
                            {
                                var reference = copy.DataRange;
                                reference.OffsetBy(k, 0);
                                copy.DataRange = reference;
                            }
                            group.Items.Add(copy);
                        }
                    }
                }
                group.SortByLocation();
            }
        }

        /// <summary>
        /// A sparkline directly above the first cell row of the range gets rowCount copies below
        /// it. Otherwise, a sparkline directly left of the range's first column gets columnCount
        /// copies to its right. These copies keep the original's data range unchanged.
        /// </summary>
        public void ApplySparklineRange(int row, int column, int rowCount, int columnCount, bool option)
        {
            if (IsEnabled)
                return;
            CellRange4 rowRange = new CellRange4(row, column, 1, columnCount);
            CellRange4 columnRange = new CellRange4(row, column, rowCount, 1);
            for (int i = Groups.Count - 1; i >= 0; i--)
            {
                var group = this.Groups[i];
                for(int j = group.Items.Count - 1; j>=0; j--)
                {
                    var sparkline = group.Items[j];
                    if (rowRange.Contains(new CellRange4(sparkline.Location.Row + 1, sparkline.Location.Column, 1, 1)))
                    {
                        for (int k = 1; k <= rowCount; ++k)
                        {
                            var copy = sparkline.Clone(this);
                            copy.Location = new CellRange4(sparkline.Location.Row + k, sparkline.Location.Column, 1, 1);
                            group.Items.Add(copy);
                        }
                    }
                    else if (columnRange.Contains(new CellRange4(sparkline.Location.Row, sparkline.Location.Column + 1, 1, 1)))
                    {
                        for (int k = 1; k <= columnCount; ++k)
                        {
                            var copy = sparkline.Clone(this);
                            copy.Location = new CellRange4(sparkline.Location.Row, sparkline.Location.Column + k, 1, 1);
                            group.Items.Add(copy);
                        }
                    }
                }
                group.SortByLocation();
            }
        }

        /// <summary>
        /// Mirrors ExtendDown for columns: each sparkline in column index - 1 gets count copies to
        /// its right, and IsAbsolute data ranges are shifted by k columns.
        /// </summary>
        public void ExtendRight(int index, int count)
        {
            if (IsEnabled)
                return;
            for (int j = Groups.Count - 1; j >= 0; j--)
            {
                var group = this.Groups[j];
                for (int i = group.Items.Count - 1; i >= 0; i--)
                {
                    var sparkline = group.Items[i];
                    if (sparkline.Location.Column == index - 1)
                    {
                        for (int k = 1; k <= count; ++k)
                        {
                            var copy = sparkline.Clone(this);
                            copy.Location = new CellRange4(sparkline.Location.Row, sparkline.Location.Column + k, 1, 1);
                            if (copy.DataRange.IsAbsolute)
                            {
                                var reference = copy.DataRange;
                                reference.OffsetBy(0, k);
                                copy.DataRange = reference;
                            }
                            group.Items.Add(copy);
                        }
                    }
                }
                group.SortByLocation();
            }
        }

        /// <summary>
        /// Returns the first item, in group order, whose location equals the range exactly. Returns
        /// null if none does.
        /// </summary>
        private SparklineItem GetFormat(CellRange4 range)
        {
            foreach (var group in Groups)
            {
                foreach (var sp in group.Items)
                {
                    if (range.Equals(sp.Location))
                    {
                        return sp;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the group owning the first item whose location equals the range exactly, or null
        /// if there is none.
        /// </summary>
        private SparklineGroup2 GetGroup(CellRange4 range)
        {
            foreach (var group in Groups)
            {
                foreach(var sp in group.Items)
                {
                    if (range.Equals(sp.Location))
                    {
                        return group;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Yields one pair per contained sparkline, so a group appears once for each of its items
        /// that lies in the range.
        /// </summary>
        public IList<System.Tuple<SparklineGroup2, SparklineItem>> GetSparklineGroups(CellRange4 range)
        {
            List<System.Tuple<SparklineGroup2, SparklineItem>> rv = new List<System.Tuple<SparklineGroup2, SparklineItem>>();
            foreach (var group in Groups)
            {
                foreach(var sp in group.Items)
                {
                    if(range.Contains(sp.Location))
                    {
                        rv.Add(new System.Tuple<SparklineGroup2, SparklineItem>(group, sp));
                    }
                }
            }
            return rv;
        }

        /// <summary>
        /// The location must be exactly the cell of an existing sparkline, or ArgumentException is
        /// thrown. That sparkline's group absorbs every sparkline from other groups that lies
        /// inside any of the ranges. Groups are walked backwards so a group emptied and removed
        /// here does not upset the loop.
        /// </summary>
        public void MoveSparklines(IList<CellRange4> ranges, CellRange4 location)
        {
            if (this.GetFormat(location) == null)
            {
                throw new System.ArgumentException(ResourceStrings.ExceptionSparklineInvalidLocalRange2);
            }
            var group = this.GetGroup(location);
            if(group == null)
            {
                throw new System.ArgumentException(ResourceStrings.ExceptionSparklineInvalidLocalRange2);
            }
            for (int j = Groups.Count - 1; j >= 0; j--)
            {
                var other = this.Groups[j];
                if( other != group)
                {
                    foreach (var range in ranges)
                    {
                        for(int i = other.Items.Count - 1; i >= 0; i--)
                        {
                            var sparkline = other.Items[i];
                            if (range.Contains(sparkline.Location))
                            {
                                // Moved items go in at index 1, which requires the group to
                                // already hold an item. SortByLocation below restores their order.
                                group.Items.Insert(1, sparkline);
                                other.Items.Remove(sparkline);

                                if (other.Items.Count == 0)
                                {
                                    this.Groups.Remove(other);
                                    // Once the source group is empty and removed, scanning its
                                    // items stops for this range.
                                    break;
                                }
                            }
                        }
                    }
                    group.SortByLocation();
                }
            }
        }
        /// <summary>
        /// Copies each group's settings into a group for the target and refills it with clones of
        /// only the items inside the range, at their original locations. Groups with no item in the
        /// range are dropped.
        /// </summary>
        private IList<SparklineGroup2> CopyGroupsIn(CellRange4 range, ISparklineCollection target)
        {
            IList<SparklineGroup2> list = new List<SparklineGroup2>();
            foreach(var group in Groups)
            {
                var nGroup = group.Copy(target);
                nGroup.Items.Clear();
                foreach (var sp in group.Items)
                {
                    if(range.Contains(sp.Location))
                    {
                        nGroup.Items.Add(sp.Clone(target));
                    }
                }
                if (nGroup.Items.Count != 0)
                    list.Add(nGroup);
            }

            return list;
        }
        /// <summary>
        /// Tiles the source range across the destination as many whole times as fit, using integer
        /// division. For example, a 2x1 range into a 5x3 location gives x=2 and y=3, so six copies
        /// start at rows +0 and +2 and columns +0, +1 and +2. If the destination is smaller than
        /// the range in either direction, nothing is copied.
        /// </summary>
        public void Copy(CellRange4 range, CellRange4 location, ISparklineCollection target)
        {
            int x = location.RowCount / range.RowCount;
            int y = location.ColumnCount / range.ColumnCount;

            for (int i = 0; i < x; ++i)
            {
                for (int j = 0; j < y; ++j)
                {
                    int nLeft = location.Row + range.RowCount * i;
                    int nTop = location.Column + range.ColumnCount * j;
                    Copy(range, nLeft, nTop, target);
                }
            }
        }
        /// <summary>
        /// Clears the target's sparklines in the destination block first, then shifts each copied
        /// item by the row and column deltas. The data ranges are not adjusted. Groups are appended
        /// to the end of the target's list rather than placed in order.
        /// </summary>
        public void Copy(CellRange4 source, int left, int top, ISparklineCollection target)
        {
            IList<SparklineGroup2> groups = CopyGroupsIn(source, target);
            CellRange4 destination = new CellRange4(left, top, source.RowCount, source.ColumnCount);
            target.RemoveSparklinesIn(new List<CellRange4> { destination });
            int dx = left - source.Row;
            int dy = top - source.Column;

            foreach(var group in groups)
            {
                for(int i = 0; i < group.Items.Count; ++i)
                {
                    var sp = group.Items[i];
                    sp.Location = new CellRange4(sp.Location.Row + dx, sp.Location.Column + dy, 1, 1);
                }
                target.Groups.Add(group);
            }
        }
        /// <summary>
        /// For each range, removes sparklines in its first column below the first row, and in every
        /// later column across all rows. This keeps only the top-left cell. For example, rows 2 to
        /// 4 and columns 1 to 3 keep just (2,1). A one-column range skips the second removal.
        /// </summary>
        public void ClearSparklines(IEnumerable<CellRange4> ranges)
        {
            foreach (var range in ranges)
            {
                var left = range;
                left.ColumnCount = 1;
                left.Row += 1;
                left.RowCount -= 1;
                RemoveIn(left);

                if (range.ColumnCount > 1)
                {
                    var right = range;
                    right.Column += 1;
                    right.ColumnCount -=1;
                    RemoveIn(right);
                }
            }
        }
        /// <summary>
        /// Order matters: items are first copied and shifted into the target, then regrouped there,
        /// and only then removed from the source cells of this collection.
        /// </summary>
        public void CopySparklineSettings(CellRange4 source, int newLeft, int newTop, ISparklineCollection target)
        {
            On_ShiftOnly(source, newLeft, newTop, target);
            On_ChangeAreaOnly(source, newLeft, newTop, target);
            RemoveIn(source);
        }
        /// <summary>
        /// Does nothing when the target is this collection. Otherwise the target must be a
        /// SparklineCollection, or the cast throws. Target sparklines in the shifted block are
        /// removed before the copies arrive.
        /// </summary>
        private void On_ShiftOnly(CellRange4 source, int newLeft, int newTop, ISparklineCollection target)
        {
            if (target == this)
                return;
            int left = newLeft - source.Row;
            int top = newTop - source.Column;
            CellRange4 destination = source;
            destination.Offset(top, left);
            //remove
            ((SparklineCollection)target).RemoveIn(destination);

            var groups = CopyGroupsIn(source, target);
            foreach (var group in groups)
            {
                foreach(var sp in group.Items)
                {
                    CellRange4 location = CellRange4.Parse(sp.GetAddress());
                    // For a copy whose address parsed from GetAddress lies outside the source
                    // while its cell lies inside, the data range is offset by the negated deltas
                    // and tied to this worksheet's name.
                    if (!source.Contains(location) && source.Contains(sp.Location))
                    {
                        var reference = sp.DataRange;
                        reference.OffsetBy(-left, -top);
                        reference.SheetName = Worksheet.Name;
                        sp.DataRange = reference;
                    }
                    //move
                    var movedLocation = sp.Location;
                    movedLocation.Offset(top, left);
                    sp.Location = movedLocation;
                }

                // The group is attached to the target before being appended to the target's list.
                group.Attach(target);

                target.Groups.Add(group);
            }
        }
        /// <summary>
        /// For each copied group with several items, shifts their cells by the deltas and asks the
        /// target to merge the sparklines at those cells into the group at the first shifted cell.
        /// MoveSparklines throws if the target has no sparkline at that cell.
        /// </summary>
        private void On_ChangeAreaOnly(CellRange4 source, int newLeft, int newTop, ISparklineCollection target)
        {
            var groups = CopyGroupsIn(source, target);
            int left = newLeft - source.Row;
            int top = newTop - source.Column;

            foreach(var group in groups)
            {
                if (group.Items.Count != 1)
                {
                    IList<CellRange4> locations = new List<CellRange4>();
                    foreach(var sp in group.Items)
                    {
                        var location = sp.Location;
                        location.Offset(top, left);
                        locations.Add(location);
                    }

                    if(locations.Count >= 2)
                        target.MoveSparklines(locations, locations[0]);
                }
            }
        }
        /// <summary>
        /// For each copied sparkline whose referenced range lies outside the source while its cell
        /// lies inside, stamps this worksheet's name onto the copy's data range. It does nothing
        /// when the target is this collection.
        /// </summary>
        private void On_UpdateFormula(CellRange4 source, ISparklineCollection target)
        {
            var groups = CopyGroupsIn(source, target);
            if (target == this)
                return;

            foreach (var group in groups)
            {
                foreach(var sp in group.Items)
                {
                    CellRange4 location = CellRange4.Parse(sp.GetReference(null));
                    if (!source.Contains(location) && source.Contains(sp.Location))
                    {
                        var reference = sp.DataRange;
                        reference.SheetName = worksheet.Name;
                        sp.DataRange = reference;
                    }
                }                
            }
        }
        /// <summary>
        /// Builds a collection bound to the given sheet and its workbook model, with each group
        /// copied and attached to the clone. A collection whose list was never created clones with
        /// its list still unset.
        /// </summary>
        public SparklineCollection Clone(Worksheet4 sheet)
        {
            var clone = new SparklineCollection(sheet.Workbook.Model, sheet);
            if (sparklineGroups != null)
            {
                clone.sparklineGroups = new List<SparklineGroup2>();
                foreach (var group in sparklineGroups)
                {
                    clone.sparklineGroups.Add(group.Copy(clone));
                }
            }
            return clone;
        }

        ISparklineCollection ISparklineCollection.GetSparklineCollection(Worksheet4 bookWorksheet)
        {
            return Clone(bookWorksheet);
        }

        /// <summary>
        /// Passes the sheet rename to every group. If the group list was never created, nothing
        /// happens.
        /// </summary>
        public void SetSparklineFormula(string oldName, string newName)
        {
            if (sparklineGroups != null)
            {
                foreach (var item in sparklineGroups)
                {
                    item.RenameSheet(oldName, newName);
                }
            }
        }
        #endregion Commands
    }
}
