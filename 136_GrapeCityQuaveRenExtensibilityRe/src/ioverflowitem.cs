/*
 * Marks a report item with a read-only overflow name.
 */
using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IOverflowItem : IReportItem, IRenderComponent, IServiceProvider
    {
        string OverflowName { get; }
    }
}
