using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// What a chart view hosted in a control answers for "controlAsOwnerModel": the control and its
    /// element helpers.
    /// </summary>
    public interface IControlAsOwnerModel
    {
        IControl _control { get; }
        IDomElementManager _domElementManager { get; }
        IElementEventHandlerProxy _elementEventHandlerProxy { get; }
        IElementProxy _hostElementProxy { get; }
    }
}
