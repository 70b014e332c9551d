using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Encapsulates the behavior of a FixedPage.
    /// </summary>
    public interface IFixedPage : IDataRegion, ISectionRegion
    {
        /// <summary>
        /// Gets fixed page contents.
        /// </summary>
        IList<IFixedPageContent> Contents { get; }

        /// <summary>
        /// Returns combined style for specified part of fixed page.
        /// </summary>
        /// <param name="pageIndex">Page index of fixed page content - 0 is header/bodies, 1 - footer.</param>
        /// <returns>Combined style object of fixed page and content lists passed as <paramref name="pageIndex"/>.</returns>
        /// <remarks>
        /// Methods should not be called for the header/body content when <paramref name="pageIndex"/> is 0 and written content does not fit into specified page.
        /// Services that are produce content of fixed page (like renderers) should select proper layout manager to handle images-on-filler situation.
        /// </remarks>
        IStyle GetStyle(int pageIndex);
    }
}
