/*
 * A named data scope and service provider that lists its parent scopes, finds report items by name
 * and holds a toggle receiver.
 */
using System;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Data Scope
    /// </summary>
    public interface IDataScope : IServiceProvider
    {
        string Name { get; }
        IDataScope[] Parents { get; }
        IReportItem GetReportItem(string reportItemName);
        IToggleReceiver ToggleReceiver { get; set; }
        string Label { get; }
    }
}
