/*
 * Describes an entry in a metadata dictionary: the report item and layout area it belongs to, its
 * visual rectangle and contents, and a settable name beside a read-only ID.
 */
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IMetadataDictionaryEntry
    {
        IReportItem ReportItem { get; }

        ILayoutArea LayoutArea { get; set; }

        RectangleFEx VisualRectangle { get; }

        object Contents { get; }

        string Name { get; set; }

        string ID { get; }


    }

}
