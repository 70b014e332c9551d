/*
 * A filtered document, with its pages as a sequence and a separate page count.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Document.Section.Document.Filters
{
    public interface IFilteredDocument
    {
        IEnumerable<IFilteredPage> Pages { get; }
        int PagesCount { get; }
    }
}
