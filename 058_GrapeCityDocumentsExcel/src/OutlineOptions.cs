/*
 * Wraps a worksheet's outline state. OutlineOptions maps summary placement to two flags on the
 * sheet core, lists level-1 groups, and shows outline levels by resizing and raising an update.
 * GroupInfo is a thin live view over one OutlineGroup and makes new wrappers for parent and
 * children on each access. OutlineColumnOptions drives the outline column: Refresh rebuilds row
 * groups from the indent levels of cells in the chosen column, and the check, collapse and image
 * members read and write the column's settings. ImageList keeps its own list of ImageSource items
 * in step with the core's image tuple list.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Drawing;
    using System;
    using System.Collections.Generic;
    using System.IO;

    internal class OutlineOptions : IOutline
    {
        private readonly Worksheet2 worksheet;

        public OutlineOptions(Worksheet2 worksheet)
        {
            this.worksheet = worksheet;
        }

        public SummaryColumn SummaryColumn
        {
            get
            {
                // Right when the core flag is set, Left otherwise; the setter ignores any value
                // other than Right or Left.
                if (this.worksheet.Core.IsCalculated)
                {
                    return SummaryColumn.Right;
                }
                return SummaryColumn.Left;
            }
            set {
                switch (value)
                {
                    case SummaryColumn.Right:
                        this.worksheet.Core.IsCalculated = true;
                        break;
                    case SummaryColumn.Left:
                        this.worksheet.Core.IsCalculated = false;
                        break;
                    default:
                        break;

                }
            }
        }

        public SummaryRow SummaryRow
        {
            get
            {
                // Below when the core flag is set, Above otherwise; the setter ignores other
                // values.
                if (this.worksheet.Core.ColumnsHidden)
                {
                    return SummaryRow.Below;
                }
                return SummaryRow.Above;
            }
            set {
                switch (value)
                {
                    case SummaryRow.Below:
                        this.worksheet.Core.ColumnsHidden = true;
                        break;
                    case SummaryRow.Above:
                        this.worksheet.Core.ColumnsHidden = false;
                        break;
                    default:
                        break;

                }
            }
        }

        public List<IGroupInfo> RowGroupInfo
        {
            get
            {
                List<IGroupInfo> list = new List<IGroupInfo>();
                foreach (OutlineGroup group in this.worksheet.Core.ColumnAxis.Groups)
                {
                    // Only level-1 groups are listed; deeper groups are reached through each
                    // GroupInfo's Children.
                    if (group.Level == 1)
                    {
                        list.Add(new GroupInfo(group));
                    }
                }
                return list;

            }
        }

        public List<IGroupInfo> ColumnGroupInfo
        {
            get
            {
                List<IGroupInfo> list = new List<IGroupInfo>();
                // Groups come from ColumnAxis2 of the core viewed as a Worksheet3.
                Worksheet3 sheet = this.worksheet.Core as Worksheet3;
                foreach (OutlineGroup group in sheet.ColumnAxis2.Groups)
                {
                    if (group.Level == 1)
                    {
                        list.Add(new GroupInfo(group));
                    }
                }
                return list;

            }
        }

        public void ShowLevels(int rowLevels = 0, int columnLevels = 0)
        {
            // Both level arguments are lowered by one before being passed on, so the default 0
            // becomes -1; RaiseUpdated then notifies the book.
            this.worksheet.ResizeColumn(rowLevels - 1, columnLevels - 1);
            this.worksheet.Book.RaiseUpdated();
        }
    }

    internal class GroupInfo : IGroupInfo
    {
        private OutlineGroup group;

        public GroupInfo(OutlineGroup group)
        {
            this.group = group;
        }
        public int StartIndex
        {
            get { return this.group.Start; }
        }

        public int EndIndex
        {
            get { return this.group.End; }
        }

        public int Level
        {
            get { return this.group.Level; }
        }

        public bool IsCollapsed
        {
            get { return this.group.Collapsed; }
        }

        public IGroupInfo Parent
        {
            get
            {
                // Each read builds a new wrapper over the parent group; a group with no parent
                // gives null.
                if (this.group.Parent != null)
                {
                    return new GroupInfo(this.group.Parent);
                }
                return null;
            }
        }

        public List<IGroupInfo> Children
        {
            get
            {
                // A group with no children yields null, not an empty list.
                if (this.group.Children == null || this.group.Children.Count == 0)
                {
                    return null;
                }
                List<IGroupInfo> list = new List<IGroupInfo>();
                foreach (OutlineGroup child in this.group.Children)
                {
                    list.Add(new GroupInfo(child));
                }
                return list;
            }
        }

        public void Collapse()
        {
            this.group.Collapse();
        }

        public void Expand()
        {
            this.group.Expand(true);
        }
    }

    internal class OutlineColumnOptions : IOutlineColumn
    {
        private readonly Worksheet2 worksheet;

        private ImageList images;

        public OutlineColumnOptions(Worksheet2 worksheet)
        {
            this.worksheet = worksheet;
        }

        public int ColumnIndex
        {
            get
            {
                return this.worksheet.Core.OutlineColumn.ColumnIndex;
            }

            set
            {
                // A new index is stored and groups are rebuilt through Refresh. Reassigning the
                // current value does nothing unless it is -1, which stores it and clears ranges
                // over the whole sheet without a rebuild.
                if (value != this.worksheet.Core.OutlineColumn.ColumnIndex)
                {
                    this.worksheet.Core.OutlineColumn.ColumnIndex = value;
                    this.Refresh();
                }
                else
                {
                    if (value == -1)
                    {
                        this.worksheet.Core.OutlineColumn.ColumnIndex = value;
                        // The range spans 1048576 rows by 16384 columns, the full worksheet grid.
                        this.worksheet.Core.ClearRanges(((IRange)this.worksheet.Range[0, 0, 1048576, 16384] as CellRange).CellRanges);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds outline groups from indentation: it clears ranges over the whole sheet, finds
        /// the used data-and-style range, reads the outline column from row 0 to the end of that
        /// range, and turns runs of deeper indent into index runs on the column axis.
        /// </summary>
        public void Refresh()
        {
            this.worksheet.Core.ClearRanges(((IRange)this.worksheet.Range[0, 0, 1048576, 16384] as CellRange).CellRanges);
            CellRange4 usedRange = this.worksheet.Core.GetUsedRange(UsedRangeType.Data | UsedRangeType.Style, default(CellRange4?), UsedRangeOptions.Default);
            // An empty sheet is left with no groups after the clear.
            if (usedRange.IsEmpty)
            {
                return;
            }
            CellFormat3[,] array = this.worksheet.GetRange(0, this.worksheet.Core.OutlineColumn.ColumnIndex, usedRange.Row + usedRange.RowCount, 1);
            var list = new List<Tuple<int, int>>();
            // Stops at the first row whose format is null, so a gap ends the scan before the used
            // range does.
            for (int i = 0; i < array.GetLength(0) && array[i, 0] != null; i++)
            {
                // Cells without alignment count as indent 0.
                int num = 0;
                if (array[i, 0].Alignment != null)
                {
                    num = array[i, 0].Alignment.IndentLevel;
                }

                // The list is a stack of (start row, indent) pairs; the first row and each deeper
                // indent open a new entry, while an equal indent opens nothing.
                if (list.Count == 0)
                {
                    list.Add(new Tuple<int, int>(i, num));
                    continue;
                }
                if (num > list[list.Count - 1].Item2)
                {
                    list.Add(new Tuple<int, int>(i, num));
                    continue;
                }

                // When indent drops, each deeper open entry closes as one run from its start up to
                // the current row. Example: indents 0,1,1,0 on rows 0-3 push (0,0) and (1,1); at
                // row 3 the (1,1) entry closes with InsertIndexRun(1, 2). A row whose indent drops
                // yet stays above the new top entry is not pushed.
                while (num < list[list.Count - 1].Item2)
                {
                    int item = list[list.Count - 1].Item1;
                    this.worksheet.Core.ColumnAxis.InsertIndexRun(item, i - item);
                    list.RemoveAt(list.Count - 1);
                }
            }

            // Entries still open are closed from innermost outward: each positive-indent entry
            // runs to the used range's end, or to the start of the entry closed just before it;
            // indent-0 entries are skipped. With (0,0),(2,1),(4,2) and end 6, runs are (4,2) then
            // (2,2).
            int num3 = usedRange.Row + usedRange.RowCount;
            if (list.Count > 0)
            {
                for (int num4 = list.Count - 1; num4 >= 0; num4--)
                {
                    if (list[num4].Item2 > 0)
                    {
                        int num5 = list[num4].Item1;
                        this.worksheet.Core.ColumnAxis.InsertIndexRun(num5, num3 - num5);
                        num3 = num5;
                    }
                }
            }
        }

        public bool ShowImage
        {
            get
            {
                return this.worksheet.Core.OutlineColumn.ShowImage;
            }

            set
            {
                this.worksheet.Core.OutlineColumn.ShowImage = value;
            }
        }

        public bool ShowCheckBox
        {
            get
            {
                return this.worksheet.Core.OutlineColumn.ShowCheckBox;
            }

            set
            {
                this.worksheet.Core.OutlineColumn.ShowCheckBox = value;
            }
        }

        public bool ShowIndicator
        {
            get
            {
                return this.worksheet.Core.OutlineColumn.ShowIndicator;
            }

            set
            {
                this.worksheet.Core.OutlineColumn.ShowIndicator = value;
            }
        }

        public int MaxLevel
        {
            get
            {
                return this.worksheet.Core.OutlineColumn.MaxLevel;
            }

            set
            {
                this.worksheet.Core.OutlineColumn.MaxLevel = value;
            }
        }

        public IList<ImageSource> Images
        {
            get
            {
                // Created once; the list starts empty and does not load images already stored in
                // the core.
                if (this.images == null)
                    this.images = new ImageList(this.worksheet);
                return this.images;
            }
        }

        public ImageSource ExpandIndicator
        {
            get
            {
                // A new MemoryStream is built over the stored value on each read; if that value is
                // not a byte array it becomes null, which the MemoryStream constructor rejects.
                return new ImageSource(
                    new MemoryStream(this.worksheet.Core.OutlineColumn.ExpandIndicator.Item1 as byte[]), this.worksheet.Core.OutlineColumn.ExpandIndicator.Item2);
            }

            set
            {
                // Stores the source's Data and Type as a tuple, not the stream.
                this.worksheet.Core.OutlineColumn.ExpandIndicator = new Tuple<object, ImageType>(value.Data, value.Type);
            }
        }

        public ImageSource CollapseIndicator
        {
            get
            {
                return new ImageSource(
                    new MemoryStream(this.worksheet.Core.OutlineColumn.CollapseIndicator.Item1 as byte[]), this.worksheet.Core.OutlineColumn.CollapseIndicator.Item2);
            }

            set
            {
                this.worksheet.Core.OutlineColumn.CollapseIndicator = new Tuple<object, ImageType>(value.Data, value.Type);
            }
        }

        public bool GetCheckStatus(int index)
        {
            // Reads only this index's entry in the checked set; the state of child rows is not
            // consulted.
            if (this.worksheet.Core.OutlineColumn.CheckedItems.Contains(index))
            {
                return true;
            }
            return false;
        }

        public void SetCheckStatus(int index, bool isChecked)
        {
            // Checking or unchecking applies to this row and, when it is a summary row, to every
            // following deeper row that GetChildIndexes collects.
            IList<int> indexes = this.GetChildIndexes(index);
            if (isChecked)
            {
                foreach (int childIndex in indexes)
                {
                    this.worksheet.Core.OutlineColumn.CheckedItems.Add(childIndex);
                }
            }
            else
            {
                foreach (int childIndex in indexes)
                {
                    // Only indexes present in the set are removed.
                    if (this.worksheet.Core.OutlineColumn.CheckedItems.Contains(childIndex))
                    {
                        this.worksheet.Core.OutlineColumn.CheckedItems.Remove(childIndex);
                    }
                }
            }
        }

        /// <returns>All children indexes</returns>
        private IList<int> GetChildIndexes(int index)
        {
            // The starting row is always included. For a summary row, following rows are added
            // while FindRunIndex returns a value greater than the starting row's, stopping at the
            // first row at the same or a lower value, or at the used range's end row, which is
            // excluded.
            IList<int> result = new List<int>();
            result.Add(index);
            if (this.worksheet.Core.ColumnAxis.IsSummaryRow(index))
            {
                var usedRange = this.worksheet.Core.GetUsedRange(UsedRangeType.Style, null, UsedRangeOptions.Default);
                int parentLevel = this.worksheet.Core.ColumnAxis.FindRunIndex(index);
                for (int i = index + 1; i < usedRange.EndRow; ++i)
                {
                    var level = this.worksheet.Core.ColumnAxis.FindRunIndex(i);
                    if (level <= parentLevel)
                    {
                        break;
                    }
                    result.Add(i);
                }
            }
            return result;
        }

        public bool GetCollapsed(int index)
        {
            return this.worksheet.Core.ColumnAxis.IsSummaryIndex(index);
        }

        public void SetCollapsed(int index, bool collapsed)
        {
            this.worksheet.Core.ColumnAxis.SetGroupCollapsed(index, !collapsed);
        }
    }

    /// <summary>
    /// Every change is mirrored into the core's Images list so both lists keep the same order and
    /// indexes.
    /// </summary>
    internal class ImageList : IList<ImageSource>
    {
        private readonly Worksheet2 worksheet;

        private readonly List<ImageSource> items = new List<ImageSource>();

        public ImageList(Worksheet2 worksheet)
        {
            this.worksheet = worksheet;
        }

        public ImageSource this[int index]
        {
            get
            {
                // Out-of-range access throws IndexOutOfRangeException, here and in RemoveAt.
                if (index < 0 || index >= Count)
                {
                    throw new IndexOutOfRangeException();
                }

                return items[index];
            }

            set
            {
                if (index < 0 || index >= Count)
                {
                    throw new IndexOutOfRangeException();
                }
                items[index] = value;
                worksheet.Core.OutlineColumn.Images[index] = new Tuple<object, ImageType>(value.Data, value.Type);
            }
        }

        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public void Add(ImageSource item)
        {
            this.items.Add(item);
            this.worksheet.Core.OutlineColumn.Images.Add(new Tuple<object, ImageType>(item.Data, item.Type));
        }

        public void Clear()
        {
            this.items.Clear();
            this.worksheet.Core.OutlineColumn.Images.Clear();
        }

        public bool Contains(ImageSource item)
        {
            // Contains, CopyTo, IndexOf and enumeration consult only the local list.
            return this.items.Contains(item);
        }

        public void CopyTo(ImageSource[] array, int arrayIndex)
        {
            this.items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<ImageSource> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        public int IndexOf(ImageSource item)
        {
            return this.items.IndexOf(item);
        }

        public void Insert(int index, ImageSource item)
        {
            this.items.Insert(index, item);
            this.worksheet.Core.OutlineColumn.Images.Insert(index, new Tuple<object, ImageType>(item.Data, item.Type));
        }

        public bool Remove(ImageSource item)
        {
            // After the local removal, the first core tuple whose Item1 is a byte array equal to
            // item.Data and whose type matches is removed. Array Equals compares references, so
            // only the same byte array object matches.
            var result = this.items.Remove(item);
            if (result)
            {
                Tuple<object, ImageType> found = null;
                foreach (Tuple<object, ImageType> imageTuple in this.worksheet.Core.OutlineColumn.Images)
                {
                    byte[] bytes = imageTuple.Item1 as byte[];
                    if (bytes != null && bytes.Equals(item.Data) && imageTuple.Item2 == item.Type)
                    {
                        found = imageTuple;
                        break;
                    }
                }
                if (found != null)
                {
                    this.worksheet.Core.OutlineColumn.Images.Remove(found);
                }
            }
            return result;
        }

        public void RemoveAt(int index)
        {
            if (index < 0 || index >= Count)
            {
                throw new IndexOutOfRangeException();
            }
            // The core entry is removed first, then the local one at the same index.
            this.worksheet.Core.OutlineColumn.Images.RemoveAt(index);
            this.items.RemoveAt(index);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
