/*
 * Describes a data scope: its name and label, its parent scopes as an array, lookup of report
 * items by name, and a settable toggle receiver.
 */
using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IDataScope: IServiceProvider
    {
        string Name { get; }

        IDataScope[] Parents { get; }

        IReportItem GetReportItem(string reportItemName);

        IToggleReceiver ToggleReceiver {get;set;}

        string Label { get; }
    }
}
