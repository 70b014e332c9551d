/*
 * Describes a custom report item: its data, type name and properties, the images it refers to as
 * byte arrays keyed by string, and the report item it renders as, either directly or for a given
 * DPI pair.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface ICustomReportItem
    {
        CustomData CustomData { get; }

        string DataElementValue { get; }

        IReportItem RenderItem { get; }

        IReportItem GetRenderItem(float dpiX, float dpiY);

        string Type { get; }

        IEnumerable<KeyValuePair<string, object>> CustomProperties { get; }

        IEnumerable<KeyValuePair<string, byte[]>> ReferencedImages { get; }
    }
}
