/*
 * One content of a list: a report item that holds child items, carries IGroup's group settings and
 * adds a NewSection flag.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    using System;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;

    public interface IListContent : IReportItem, IRenderComponent, IServiceProvider, IReportItemContainer, IGroup
    {
        bool NewSection { get; }
    }
}
