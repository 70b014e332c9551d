/*
 * Base contract for data regions: the bound data set name, the no-rows state with its message and
 * text box, and read-only keep-together and page-break flags.
 */
using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IDataRegion : IOverflowItem, IReportItem, IRenderComponent, IServiceProvider, ISectionRegion
    {        
        string DataSetName { get; }

        string NoRowsMessage { get; }

        bool NoRows { get; }

        bool KeepTogether { get; }

        bool PageBreakAtStart { get; }

        bool PageBreakAtEnd { get; }

        ITextBox NoRowsTextBox { get; }
    }
}
