namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Represents a collection of report parameter slicers.
    /// </summary>
    public class ReportSlicersCollection : Collection<ReportSlicer>, ICloneable
    {
        /// <summary>
        /// Creates a new object that is a deep copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a deep copy of this instance.</returns>
        public object Clone()
        {
            var clone = new ReportSlicersCollection();
            foreach (var slicer in this)
            {
                // Each slicer is copied with its own Clone, so the new collection holds no shared
                // slicer instances.
                clone.Add(slicer.Clone());
            }

            return clone;
        }
    }
}
