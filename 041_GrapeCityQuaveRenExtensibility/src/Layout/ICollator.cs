using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Composite page layout collator interface.
    /// Collates single pages into composite pages and vice versa
    /// </summary>
    public interface ICollator
    {
        /// <summary>
        /// Collates one physical page into composite page (tuple).
        /// </summary>
        CompositePageIndex Collate(IList<ILayoutTree> trees, int pageNumber);
        /// <summary>
        /// Reverses collation of one composite page (tuple) into one physical page.
        /// </summary>
        int ReverseCollate(IList<ILayoutTree> trees, CompositePageIndex index);
    }
}
