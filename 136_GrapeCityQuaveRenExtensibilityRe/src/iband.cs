/*
 * Describes one band of a banded list: a report item that also holds child items, with grow,
 * shrink, keep-together and page-break flags.
 */
using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IBand : IReportItem, IRenderComponent, IServiceProvider, IReportItemContainer
    {
        bool CanGrow { get; }

        bool CanShrink { get; }

        bool KeepTogether { get; }

        bool PageBreakAtStart { get; }

        bool PageBreakAtEnd { get; }
    }
}
