/*
 * Represents one sparkline: its cell location and the data range it plots, tied to the owning
 * collection's worksheet. Assigning either DataRange or Location rebuilds a calculation watch.
 * When that watch fires, the item adopts the new range and position, marks the range empty, or
 * asks the collection to remove the sparkline. Clone can move an item to another collection,
 * renaming sheet references that pointed at the source worksheet. GetReference and GetAddress
 * print the range as an absolute address relative to the item's cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace GrapeCity.Documents.Excel
{
    internal class SparklineItem
    {
        private SparklineCollection collection;
        private CellReference dataRange;
        private CellRange4 location;
        private ITableBinding tracker;
        public ITableBinding Tracker
        {
            get { return tracker; }
            set { tracker = value; }
        }
        public CellReference DataRange
        {
            get { return dataRange; }
            // Missing sheet names are filled with the owning worksheet's name before the watch is
            // rebuilt.
            set
            {
                dataRange = value;
                if (dataRange.SheetName == null)
                {
                    dataRange.SheetName = collection.Worksheet.Name;
                }
                AttachTracker();
            }
        }
        public CellRange4 Location
        {
            get { return location; }
            set
            {
                location = value;
                AttachTracker();
            }
        }
        internal void Attach(ISparklineCollection sparklines) {
            collection = sparklines as SparklineCollection;
        }
        /// <summary>
        /// Unregisters and unsubscribes the old watch first; no new watch is made when the range
        /// has no A1 text.
        /// </summary>
        private void AttachTracker() {
            if (Tracker != null)
            {
                collection.Worksheet.CalculationOptions.RemoveWatch(Tracker);
                Tracker.Changed -= OnTrackerChanged;
            }
            if (DataRange.ToA1Reference() == "")
            {
                return;
            }
            Tracker = collection.Worksheet.CalculationOptions.CreateWatch(DataRange.ToA1Reference(), Location.Row, Location.Column, true, true);
            Tracker.Changed += OnTrackerChanged;
        }
        /// <summary>
        /// A spec of null removes this sparkline's cell from the collection. A spec with no
        /// reference nodes empties the range. Otherwise the first node and the watch's
        /// FirstIndex/LastIndex become the new range and position, but only for the same or no
        /// dependent sheet. The new values are written to the fields, so this watch stays
        /// registered.
        /// </summary>
        private void OnTrackerChanged(object sender, EventArgs args) {
            if (Tracker.Spec == null)
            {
                collection.RemoveSparklinesIn(new List<CellRange4>() { Location });
            }
            else
            {
                if (Tracker.Spec.RefNodes.Count() <= 0)
                {
                    dataRange.Flags = ReferenceFlags.Empty;
                }
                else
                {
                    if (Tracker.DependentSheet == null || Tracker.DependentSheet.Name == collection.Worksheet.Name)
                    {
                        dataRange = Tracker.Spec.RefNodes.ToList()[0];
                        location.Row = Tracker.FirstIndex;
                        location.Column = Tracker.LastIndex;
                    }
                }
            }
        }
        public SparklineItem(ISparklineCollection sparklines) {
            // Writes the field directly, so no watch is created during construction.
            dataRange.Flags = ReferenceFlags.Error;
            collection = sparklines as SparklineCollection;
        }
        /// <summary>
        /// A null target clones into the same collection.
        /// </summary>
        public SparklineItem Clone(ISparklineCollection sparklines = null) {
            if (sparklines == null)
            {
                sparklines = collection;
            }
            var copy = new SparklineItem(sparklines);
            // Copying the fields bypasses the setters, so no watch exists until it is created
            // explicitly below.
            copy.location = location;
            copy.dataRange = dataRange;
            var oldSheetName = collection.Worksheet.Name;
            var newSheetName = ((SparklineCollection)sparklines).Worksheet.Name;
            if (oldSheetName != newSheetName)
            {
                // References to the source worksheet are renamed to the target worksheet when the
                // two names differ.
                copy.RenameSheet(oldSheetName, newSheetName);
            }
            copy.Tracker = ((SparklineCollection)sparklines).Worksheet.CalculationOptions.CreateWatch(copy.DataRange.ToA1Reference(), copy.Location.Row, copy.Location.Column, true, true);
            copy.Tracker.Changed += copy.OnTrackerChanged;
            return copy;
        }
        /// <summary>
        /// The optional qualifier is passed through to ToAbsoluteAddress; a range on the item's own
        /// sheet is printed without a sheet prefix.
        /// </summary>
        public string GetReference(string qualifier = null) {
            if (collection.Worksheet.Name == DataRange.SheetName)
            {
                var reference = DataRange;
                reference.SheetName = null;
                CellRange4 cell = Location;
                return reference.ToAbsoluteAddress(cell.Row, cell.Column, qualifier);
            }
            var range = DataRange;
            var cellLocation = Location;
            return range.ToAbsoluteAddress(cellLocation.Row, cellLocation.Column, qualifier);
        }
        /// <summary>
        /// Unlike GetReference, always omits the sheet name.
        /// </summary>
        public string GetAddress() {
            var reference = DataRange;
            reference.SheetName = null;
            return reference.ToAbsoluteAddress(Location.Row, Location.Column);
        }
        /// <summary>
        /// Start and end sheet names are checked separately. For a range spanning Sheet1:Sheet3,
        /// renaming Sheet3 changes only the end name.
        /// </summary>
        public void RenameSheet(string oldName, string newName) {
            if (dataRange.SheetName != null && dataRange.SheetName == oldName)
            {
                dataRange.SheetName = newName;
            }
            if (dataRange.EndSheetName != null && dataRange.EndSheetName == oldName)
            {
                dataRange.EndSheetName = newName;
            }
        }
    }
}
