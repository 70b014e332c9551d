using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Provides an event data for PageCollection class events.
    /// </summary>
    public sealed class PageCollectionEventArgs : EventArgs
    {
        /// <summary>
        /// Creates an instance of PageCollectionEventArgs.
        /// </summary>
        /// <param name="value">A value that is being added/inserted to a PageCollection.</param>
        public PageCollectionEventArgs(Page value)
        {
            // The value is set once here; the private setter keeps it fixed for handlers.
            Value = value;
        }

        /// <summary>
        /// A value that is being added/inserted to a PageCollection.
        /// </summary>
        public Page Value { get; private set; }
    }
}
