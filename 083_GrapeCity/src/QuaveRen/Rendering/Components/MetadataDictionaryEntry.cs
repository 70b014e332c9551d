/*
 * Metadata entry tied to a layout area, which exposes the report item behind that area and has no
 * contents of its own. The layout area is its only added state, and the setter can replace it
 * after construction.
 */
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal class MetadataDictionaryEntry : MetadataEntry, IMetadataDictionaryEntry
    {
        ILayoutArea _layoutArea;
        internal MetadataDictionaryEntry(string id, string name, ILayoutArea area, IVisualShape bounds) :
            base(id, name, bounds)
        {
            _layoutArea = area;
        }

        /// <summary>
        /// Passes no shape, so the base VisualRectangle yields RectangleFEx.Empty.
        /// </summary>
        internal MetadataDictionaryEntry(string id, string name, ILayoutArea area) : base(id, name, null)
        {
            _layoutArea = area;
        }

        public override object Contents => null;

        public IReportItem ReportItem
        {
            // Returns null while no layout area is set.
            get { return (_layoutArea != null) ? _layoutArea.ReportItem : null; }
        }

        public virtual ILayoutArea LayoutArea
        {
            get { return _layoutArea; }
            set
            {
                _layoutArea = value;
            }
        }
    }
}
