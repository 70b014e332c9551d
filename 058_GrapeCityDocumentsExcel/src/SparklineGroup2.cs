/*
 * Keeps the shared settings of one group of sparklines together with its list of sparkline items,
 * and turns that list into formula or location text. The constructor fills in display defaults.
 * Setting DataRange registers a calculation watch whose change event rewrites the stored range, so
 * the group follows edits in the worksheet. The adjacency checks compare each item with the next
 * one in list order, for both cell locations and resolved data ranges. Their results decide
 * whether GetLocationText emits one combined range or a comma-separated list, and how
 * GetDimensionKind and SetDimensionKind classify or rearrange the items' data ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Items own their data ranges and locations. The group adds one group-level range, the styling
    /// flags, and the order-dependent logic that reads across its items.
    /// </summary>
    internal class SparklineGroup2
    {
        /// <summary>
        /// Created lazily by the Items getter, so Items never returns null, even after a null has
        /// been assigned through the setter.
        /// </summary>
        private List<SparklineItem> items;
        private readonly IWorkbookModel workbook;
        private SparklineCollection collection;
        /// <summary>
        /// Writing this public field directly skips what the DataRange setter does: it does not
        /// fill in the sheet name and does not re-create the watch.
        /// </summary>
        public CellReference dataRange;
        /// <summary>
        /// The watch currently registered for the group-level range. AttachDataTracker replaces it,
        /// and OnDataRangeChanged reads it when the watch fires.
        /// </summary>
        private ITableBinding dataTracker;
        public ITableBinding DataTracker
        {
            get { return dataTracker; }
            set { dataTracker = value; }
        }
        public List<SparklineItem> Items
        {
            get
            {
                if (items == null)
                {
                    items = new List<SparklineItem>();
                }
                return items;
            }
            set { items = value; }
        }
        public CellReference DataRange
        {
            get { return dataRange; }
            // Assigning a range with no sheet name qualifies it with the owning worksheet's name.
            // The watch is then rebuilt for the new range.
            set
            {
                dataRange = value;
                if (dataRange.SheetName == null)
                {
                    dataRange.SheetName = collection.Worksheet.Name;
                }
                AttachDataTracker();
            }
        }
        private ExcelColor lineColor;
        public ExcelColor LineColor
        {
            get { return lineColor; }
            set { lineColor = value; }
        }
        private ExcelColor markerColor;
        public ExcelColor MarkerColor
        {
            get { return markerColor; }
            set { markerColor = value; }
        }
        private ExcelColor firstPointColor;
        public ExcelColor FirstPointColor
        {
            get { return firstPointColor; }
            set { firstPointColor = value; }
        }
        private ExcelColor lastPointColor;
        public ExcelColor LastPointColor
        {
            get { return lastPointColor; }
            set { lastPointColor = value; }
        }
        private ExcelColor highPointColor;
        public ExcelColor HighPointColor
        {
            get { return highPointColor; }
            set { highPointColor = value; }
        }
        private ExcelColor lowPointColor;
        public ExcelColor LowPointColor
        {
            get { return lowPointColor; }
            set { lowPointColor = value; }
        }
        private ExcelColor negativePointColor;
        public ExcelColor NegativePointColor
        {
            get { return negativePointColor; }
            set { negativePointColor = value; }
        }
        private ExcelColor markersColor;
        public ExcelColor MarkersColor
        {
            get { return markersColor; }
            set { markersColor = value; }
        }
        private bool showFirst;
        public bool ShowFirst
        {
            get { return showFirst; }
            set { showFirst = value; }
        }
        private bool showLast;
        public bool ShowLast
        {
            get { return showLast; }
            set { showLast = value; }
        }
        private bool showHigh;
        public bool ShowHigh
        {
            get { return showHigh; }
            set { showHigh = value; }
        }
        private bool showLow;
        public bool ShowLow
        {
            get { return showLow; }
            set { showLow = value; }
        }
        private bool showNegative;
        public bool ShowNegative
        {
            get { return showNegative; }
            set { showNegative = value; }
        }
        private bool showMarkers;
        public bool ShowMarkers
        {
            get { return showMarkers; }
            set { showMarkers = value; }
        }
        private double manualMin;
        public double ManualMin
        {
            get { return manualMin; }
            set { manualMin = value; }
        }
        private double manualMax;
        public double ManualMax
        {
            get { return manualMax; }
            set { manualMax = value; }
        }
        private double lineWidth;
        public double LineWidth
        {
            get { return lineWidth; }
            set { lineWidth = value; }
        }
        private DisplayBlanksAs displayBlanks;
        public DisplayBlanksAs DisplayBlanks
        {
            get { return displayBlanks; }
            set { displayBlanks = value; }
        }
        private SparkType sparkType;
        public SparkType SparkType
        {
            get { return sparkType; }
            set { sparkType = value; }
        }
        private bool rightToLeft;
        public bool RightToLeft
        {
            get { return rightToLeft; }
            set { rightToLeft = value; }
        }
        private bool showAxis;
        public bool ShowAxis
        {
            get { return showAxis; }
            set { showAxis = value; }
        }
        private bool showHiddenData;
        public bool ShowHiddenData
        {
            get { return showHiddenData; }
            set { showHiddenData = value; }
        }
        private string axisGroupMin;
        public string AxisGroupMin
        {
            get { return axisGroupMin; }
            set { axisGroupMin = value; }
        }
        private string axisGroupMax;
        public string AxisGroupMax
        {
            get { return axisGroupMax; }
            set { axisGroupMax = value; }
        }
        private bool locked;
        public bool Locked
        {
            get { return locked; }
            set { locked = value; }
        }
        /// <summary>
        /// Sets the defaults a new group starts with: line width 0.75, line type, blanks not
        /// plotted, and "individual" for both axis group bounds. No data range is set, so no watch
        /// exists yet.
        /// </summary>
        public SparklineGroup2(ISparklineCollection sparklines) {
            // A direct cast, so passing any other ISparklineCollection implementation throws here.
            // Attach uses "as" instead.
            collection = (SparklineCollection)sparklines;
            workbook = collection.Workbook;
            LineWidth = 0.75;
            SparkType = SparkType.Line;
            DisplayBlanks = DisplayBlanksAs.NotPlotted;
            AxisGroupMin = "individual";
            AxisGroupMax = "individual";
            // Three colours are built. The point colour is reused below for the marker, last,
            // high, low, negative and markers colours, while line and first-point colours get
            // their own.
            var seriesColor = new ExcelColor() { Kind = ColorKind.RGB, Value = ExcelColor.ParseHex("") };
            var pointColor = new ExcelColor() { Kind = ColorKind.RGB, Value = ExcelColor.ParseHex("") };
            var firstColor = new ExcelColor() { Kind = ColorKind.RGB, Value = ExcelColor.ParseHex("") };
            LineColor = seriesColor;
            MarkerColor = pointColor;
            FirstPointColor = firstColor;
            LastPointColor = pointColor;
            HighPointColor = pointColor;
            LowPointColor = pointColor;
            NegativePointColor = pointColor;
            MarkersColor = pointColor;
        }
        /// <summary>
        /// Builds a new group bound to the target collection, clones every item into it, and then
        /// copies each setting.
        /// </summary>
        public SparklineGroup2 Copy(ISparklineCollection sparklines) {
            var copy = new SparklineGroup2(sparklines);
            // The items must be in place before DataRange is assigned below, because the DataRange
            // setter anchors the new watch at copy.Items[0].
            foreach (var item in Items)
            {
                copy.Items.Add(item.Clone(sparklines));
            }
            copy.FirstPointColor = FirstPointColor;
            copy.RightToLeft = RightToLeft;
            // Goes through the setter, so the copy gets its own watch in the target worksheet
            // instead of sharing this group's DataTracker.
            copy.DataRange = DataRange;
            copy.DisplayBlanks = DisplayBlanks;
            copy.ShowHiddenData = ShowHiddenData;
            copy.ShowAxis = ShowAxis;
            copy.HighPointColor = HighPointColor;
            copy.NegativePointColor = NegativePointColor;
            copy.LowPointColor = LowPointColor;
            copy.LineWidth = LineWidth;
            copy.MarkersColor = MarkersColor;
            copy.ManualMin = ManualMin;
            copy.ManualMax = ManualMax;
            copy.LastPointColor = LastPointColor;
            copy.AxisGroupMax = AxisGroupMax;
            copy.AxisGroupMin = AxisGroupMin;
            copy.MarkerColor = MarkerColor;
            copy.Locked = Locked;
            copy.LineColor = LineColor;
            copy.ShowLow = ShowLow;
            copy.ShowLast = ShowLast;
            copy.ShowNegative = ShowNegative;
            copy.ShowHigh = ShowHigh;
            copy.ShowFirst = ShowFirst;
            copy.ShowMarkers = ShowMarkers;
            copy.SparkType = SparkType;
            return copy;
        }
        /// <summary>
        /// Returns the group-level range as an absolute address, resolved relative to the first
        /// item's location.
        /// </summary>
        public string GetFormula() {
            // Having no items or an empty-flagged range gives "", so callers get text in every
            // case.
            if (Items.Count <= 0 || dataRange.Flags == ReferenceFlags.Empty)
            {
                return "";
            }
            var first = Items[0];
            // A range on the group's own worksheet is written without a sheet prefix; a range on
            // another sheet keeps its prefix.
            if (collection.Worksheet.Name == dataRange.SheetName)
            {
                var reference = dataRange;
                reference.SheetName = null;
                return reference.ToAbsoluteAddress(first.Location.Row, first.Location.Column);
            }
            return dataRange.ToAbsoluteAddress(first.Location.Row, first.Location.Column);
        }
        /// <summary>
        /// Fewer than two items never count as contiguous, even though each pairwise check below
        /// returns true for a single item.
        /// </summary>
        private bool AreLocationsContiguous() {
            if (Items.Count < 2)
            {
                return false;
            }
            if (AreLocationsSideBySide() == true || AreLocationsStacked() == true)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when each item's location ends exactly where the next begins across columns. For
        /// example, a one-column location at column 5 must be followed by one starting at column 6.
        /// The result depends on list order, which SortByLocation can normalise.
        /// </summary>
        private bool AreLocationsSideBySide() {
            var locations = new List<CellRange4>();
            foreach (var item in Items)
            {
                locations.Add(item.Location);
            }
            for (int index = 0; index < locations.Count - 1; index++)
            {
                var current = locations[index];
                var next = locations[index + 1];
                if ((current.Column + current.ColumnCount) != next.Column)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The row-wise counterpart: each location's Row plus RowCount must equal the next
        /// location's Row.
        /// </summary>
        private bool AreLocationsStacked() {
            var locations = new List<CellRange4>();
            foreach (var item in Items)
            {
                locations.Add(item.Location);
            }
            for (int index = 0; index < locations.Count - 1; index++)
            {
                var current = locations[index];
                var next = locations[index + 1];
                if ((current.Row + current.RowCount) != next.Row)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Resolves each item's reference through the calc engine and keeps the first resulting
        /// range. It then requires each range to end in the column just before the next one starts,
        /// as A1:A3 followed by B1:B3 does.
        /// </summary>
        private bool AreDataRangesSideBySide() {
            var references = new List<CellReference>();
            foreach (var item in Items)
            {
                // Evaluation is at row 0, column 0. GetReference has already made the address
                // absolute against the item's own location, so the result does not depend on this
                // origin.
                var result = (CalcReferenceBase)workbook.CalcEngine.EvaluateDefinedName(item.GetReference(), 0, 0);
                references.Add(result.Ranges.ToList()[0]);
            }
            for (int index = 0; index < references.Count - 1; index++)
            {
                var current = references[index];
                var next = references[index + 1];
                if (current.LastColumn != next.Column - 1)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Same resolution as AreDataRangesSideBySide, but each range's LastRow must be the row
        /// just before the next range's first row, as A1:C1 followed by A2:C2.
        /// </summary>
        private bool AreDataRangesStacked() {
            var references = new List<CellReference>();
            foreach (var item in Items)
            {
                var result = (CalcReferenceBase)workbook.CalcEngine.EvaluateDefinedName(item.GetReference(), 0, 0);
                references.Add(result.Ranges.ToList()[0]);
            }
            for (int index = 0; index < references.Count - 1; index++)
            {
                var current = references[index];
                var next = references[index + 1];
                if (current.LastRow != next.Row - 1)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Needs at least two items, then accepts either direction of adjacency.
        /// </summary>
        private bool AreDataRangesContiguous() {
            if (Items.Count < 2)
            {
                return false;
            }
            if (AreDataRangesSideBySide() == true || AreDataRangesStacked() == true)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds one range spanning from the first item's resolved data range to the last item's.
        /// It relies on list order and on the contiguity that CanCompressRange checks first.
        /// </summary>
        private string GetCombinedDataRange() {
            var firstRange = Items[0].DataRange;
            var lastRange = Items[Items.Count - 1].DataRange;
            var firstLocation = Items[0].Location;
            var lastLocation = Items[Items.Count - 1].Location;
            // The sheet name is kept aside before clearing it, so both addresses are built
            // unqualified and CellRange4.Parse sees plain A1 text.
            string sheetName = firstRange.SheetName;
            firstRange.SheetName = null;
            lastRange.SheetName = null;
            var combined = CellRange4.Parse(firstRange.ToAbsoluteAddress(firstLocation.Row, firstLocation.Column));
            var lastCell = CellRange4.Parse(lastRange.ToAbsoluteAddress(lastLocation.Row, lastLocation.Column));
            // The combined range grows to cover the last item's cells. For A1:A3 and C1:C3 the
            // result spans A1:C3.
            combined.ExpandToInclude(lastCell);
            // A prefix is added back only for a non-empty sheet name that differs from the group's
            // worksheet.
            if (sheetName != null && sheetName != "" && sheetName != collection.Worksheet.Name)
            {
                return sheetName + "!" + combined.ToString();
            }
            return combined.ToString();
        }
        /// <summary>
        /// Compression needs three things: the same reference flags on every item, data ranges that
        /// touch in sequence, and sparkline cells that touch in sequence.
        /// </summary>
        internal bool CanCompressRange() {
            // Every item is compared with the first item's flags. Any item that differs, such as
            // one relative reference among absolute ones, stops compression.
            var flags = Items[0].DataRange.Flags;
            foreach (var item in Items)
            {
                if (item.DataRange.Flags != flags)
                {
                    return false;
                }
            }
            if (AreDataRangesContiguous() == true)
            {
                return AreLocationsContiguous();
            }
            return false;
        }
        /// <summary>
        /// Produces either one combined range or each item's reference joined by commas; for three
        /// items that is "r1,r2,r3" with no spaces.
        /// </summary>
        internal string GetLocationText() {
            if (CanCompressRange() == true)
            {
                return GetCombinedDataRange();
            }
            string text = "";
            for (int index = 0; index < Items.Count; index++)
            {
                text += Items[index].GetReference();
                if (index != Items.Count - 1)
                {
                    text += ",";
                }
            }
            return text;
        }
        /// <summary>
        /// Classifies the layout of the data. For three items whose first range is A1:A3,
        /// ColumnCount 1 differs from 3 but RowCount 3 matches, and RowCount &gt; 1 gives
        /// ColumnsSquare. A first range of A1:C1 gives RowsSquare.
        /// </summary>
        internal SparklineRowCol GetDimensionKind() {
            if (AreDataRangesContiguous() == false)
            {
                return SparklineRowCol.NonSquare;
            }
            // The first range must match the item count along at least one of its two dimensions,
            // or the layout is NonSquare.
            if (Items[0].DataRange.ColumnCount != Items.Count && Items[0].DataRange.RowCount != Items.Count)
            {
                return SparklineRowCol.NonSquare;
            }
            if (Items[0].DataRange.RowCount > 1)
            {
                return SparklineRowCol.ColumnsSquare;
            }
            else if (Items[0].DataRange.ColumnCount > 1)
            {
                return SparklineRowCol.RowsSquare;
            }
            return SparklineRowCol.NonSquare;
        }
        /// <summary>
        /// Reassigns each item's data range so that the group takes the requested kind, splitting
        /// the combined data block along the other direction.
        /// </summary>
        internal void SetDimensionKind(SparklineRowCol kind) {
            if (AreDataRangesContiguous() == false || kind == SparklineRowCol.NonSquare)
            {
                throw new System.InvalidOperationException();
            }
            // Beyond contiguity, the first data range must be exactly Items.Count columns wide;
            // for example, three items need a three-column first range.
            if (Items[0].DataRange.ColumnCount != Items.Count)
            {
                throw new System.InvalidOperationException();
            }
            // Returns without changes when the requested kind is already the current one.
            if (GetDimensionKind() == kind)
            {
                return;
            }
            // The current data block is recovered from the location text, combined or
            // comma-separated, and evaluated to its first range.
            string text = GetLocationText();
            var range = ((CalcReferenceBase)workbook.CalcEngine.EvaluateDefinedName(text, 0, 0)).Ranges.ToList()[0];
            Orientation3 orientation = Orientation3.Column;
            if (kind == SparklineRowCol.RowsSquare)
            {
                orientation = Orientation3.Row;
            }
            // The parts returned by Explode for the chosen orientation are paired with items by
            // index, so item i receives part i.
            var parts = range.Explode(orientation);
            for (int index = 0; index < Items.Count; index++)
            {
                SparklineItem item = Items[index];
                // Each part is evaluated relative to its item's cell, and the result goes through
                // the item's DataRange setter, which rebuilds that item's watch.
                var result = (CalcReferenceBase)workbook.CalcEngine.EvaluateDefinedName(parts[index].ToAbsoluteAddress(0, 0), item.Location.Row, item.Location.Column);
                item.DataRange = result.Ranges.ToList()[0];
            }
        }
        /// <summary>
        /// Selection sort: each pass finds the earliest remaining location according to IsBefore
        /// and swaps it into the current position. Items with equal locations may change their
        /// relative order.
        /// </summary>
        internal void SortByLocation() {
            for (int index = 0; index < Items.Count; index++)
            {
                int first = index;
                for (int other = index + 1; other < Items.Count; other++)
                {
                    if (Items[other].Location.IsBefore(Items[first].Location) == true)
                    {
                        first = other;
                    }
                }
                var temp = Items[index];
                Items[index] = Items[first];
                Items[first] = temp;
            }
        }
        /// <summary>
        /// Rebinds the group and each item to another collection. Existing watches are not rebuilt
        /// here.
        /// </summary>
        internal void Attach(ISparklineCollection sparklines) {
            collection = sparklines as SparklineCollection;
            foreach (var item in Items)
            {
                item.Attach(sparklines);
            }
        }
        /// <summary>
        /// Removes and unsubscribes any previous watch before creating a new one, so only one
        /// handler stays attached.
        /// </summary>
        private void AttachDataTracker() {
            if (DataTracker != null)
            {
                collection.Worksheet.CalculationOptions.RemoveWatch(DataTracker);
                DataTracker.Changed -= OnDataRangeChanged;
            }
            // For an empty range no new watch is created, and the function returns early.
            if (DataRange.Flags == ReferenceFlags.Empty)
            {
                return;
            }
            // The watch is anchored at the first item's location, so a non-empty range requires at
            // least one item.
            DataTracker = collection.Worksheet.CalculationOptions.CreateWatch(DataRange.ToA1Reference(), Items[0].Location.Row, Items[0].Location.Column, true, true);
            DataTracker.Changed += OnDataRangeChanged;
        }
        /// <summary>
        /// Updates the stored group range when the watched reference changes.
        /// </summary>
        private void OnDataRangeChanged(object sender, EventArgs args) {
            // With no spec left, the watch is removed and the range is marked empty.
            if (DataTracker.Spec == null)
            {
                collection.Worksheet.CalculationOptions.RemoveWatch(DataTracker);
                dataRange.Flags = ReferenceFlags.Empty;
            }
            else
            {
                if (DataTracker.Spec.RefNodes.Count() <= 0)
                {
                    dataRange.Flags = ReferenceFlags.Empty;
                }
                else
                {
                    // A new range is adopted only if the watch has no dependent sheet or its
                    // dependent sheet is this worksheet.
                    if (DataTracker.DependentSheet == null || DataTracker.DependentSheet.Name == collection.Worksheet.Name)
                    {
                        // Assigns the field, not DataRange, so the watch that raised this event
                        // stays registered; the setter would remove and recreate it.
                        dataRange = DataTracker.Spec.RefNodes.ToList()[0];
                    }
                }
            }
        }
        /// <summary>
        /// Forwards the rename to each item; the group's own range is not changed here.
        /// </summary>
        public void RenameSheet(string oldName, string newName) {
            foreach (var item in Items)
            {
                item.RenameSheet(oldName, newName);
            }
        }
    }
}
