/*
 * A data region laid out as fixed pages, holding a list of page contents and a style looked up by
 * page index.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IFixedPage : IDataRegion
    {
        IList<IFixedPageContent> Contents { get; }

        IStyle GetStyle(int pageIndex);
    }
}
