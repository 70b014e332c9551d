/*
 * Describes a custom report item by its render item (fixed, or built for given horizontal and
 * vertical resolutions), custom data, type, properties and referenced image bytes keyed by string.
 * A separate interface reads and sets those images as one collection.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface ICustomReportItem
    {
        IReportItem RenderItem { get; }
        IReportItem GetRenderItem(float dpiX, float dpiY);
        CustomData CustomData { get; }
        string DataElementValue { get; }
        string Type { get; }
        IEnumerable<KeyValuePair<string, object>> CustomProperties { get; }
        IEnumerable<KeyValuePair<string, byte[]>> ReferencedImages { get; }
    }

    public interface ICustomReportItemWithImages
    {
        IEnumerable<KeyValuePair<string, byte[]>> ReferencedImages { get; }
        void SetReferencedImages(IEnumerable<KeyValuePair<string, byte[]>> referencedImages);
    }
}
