/*
 * Designs a marker template: wraps the template's marker in a MarkerDesigner, adds label placement
 * and size, and prepares the template's style with the converters and style set that the property
 * grid uses.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal sealed class MarkerTemplateDesigner : SpatialElementTemplateDesigner
    {
        public MarkerDesigner Marker { get; private set; }
        public readonly PropertyDescriptor LabelPlacementProperty;
        public readonly PropertyDescriptor SizeProperty;

        public MarkerTemplateDesigner(MapMarkerTemplate markerTemplate)
            : base(markerTemplate)
        {
            Marker = new(markerTemplate.MapMarker);
            // The template may start without a marker; when the marker designer creates one on the
            // first edit, this handler stores it back in the template.
            Marker.MarkerCreated += m => markerTemplate.MapMarker = m;
            this.AddProperty(d => d.Marker);
            LabelPlacementProperty = this.AddProperty(markerTemplate, t => t.LabelPlacement);
            SizeProperty = this.AddProperty(markerTemplate, t => t.Size);
            Style.SetBordersNotExpandableTypeConverters();
            Style.SetRdl2008();
            RegisterStyles(this, Style, CommonStyles);
        }
    }
}
