/*
 * Describes a page header or footer section: its items, height, style and parent report, and
 * whether it prints on the first and last pages.
 */
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IPageSection : IReportItemContainer
    {
        bool PrintOnFirstPage { get; }

        Length Height { get; }

        bool PrintOnLastPage { get; }

        IStyle Style { get; }

        IReport Parent { get; }
    }
}
