/*
 * Describes a banded list region made of header and footer bands, a group collection and detail
 * bands, plus paging flags and horizontal-growth flags for the list and its grouping. Unlike
 * IDataRegion, its keep-together and page-break flags are settable.
 */
using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;
    
    public interface IBandedList : IOverflowItem, IReportItem, IRenderComponent, IServiceProvider, IFixedSizeItem, ISectionRegion
    {
        IBand Header { get; }

        IBand Footer { get; }

        IBandedListGroupCollection Groups { get; }

        IDetailBandCollection Details { get; }

        bool KeepTogether { get; set; }

        bool PageBreakAtStart { get; set; }

        bool PageBreakAtEnd { get; set; }

        bool CanGrowHorizontally { get; }

        bool GroupingCanGrowHorizontally { get; }
    }
}
