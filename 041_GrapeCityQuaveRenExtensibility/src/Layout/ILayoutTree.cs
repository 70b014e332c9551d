using System;
using System.Collections.Generic;

using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Represents part of report that is laid out complete.
    /// </summary>
    public interface ILayoutTree : IDisposable
    {
        /// <summary>
        /// Report layout belongs to.
        /// </summary>
        IReport MasterReport { get; }

        /// <summary>
        /// Get layout page using its index.
        /// </summary>
        /// <param name="index">Physical page number.</param>
        /// <returns>Layout page description object.</returns>
        ILayoutPage this[int index] { get; }

        /// <summary>
        /// Gets enumerator of all pages.
        /// </summary>
        /// <remarks>
        /// This method is obsolete and is for compatibility only. Use of this method can lead to performance downgrade and breakdown of application stability.
        /// </remarks>
        [Obsolete("Required lock with SyncRoot")]
        IEnumerable<ILayoutPage> Pages { get; }

        /// <summary>
        /// Gets total number of pages in the layout tree.
        /// </summary>
        int PageCount { get; }

        /// <summary>
        /// Gets report hyperlinks dictionary.
        /// </summary>
        IMetadataDictionary MetadataDictionary { get; }

        /// <summary>
        /// Provides object to lock against.
        /// </summary>
        object SyncRoot { get; }
    }
}
