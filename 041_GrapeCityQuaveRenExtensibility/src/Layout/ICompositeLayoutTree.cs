using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Composite layout tree contains pages that are collated from every individual layout tree of each physical page.
    /// </summary>
    public interface ICompositeLayoutTree
    {
        /// <summary>
        /// Gets the collection of layout trees.
        /// </summary>
        IEnumerable<ILayoutTree> Trees { get; }

        /// <summary>
        /// Gets the collator interface for collation of pages.
        /// </summary>
        ICollator Collator { get; }
    }
}
