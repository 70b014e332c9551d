using GrapeCity.QuaveRen.PageReportModel;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    /// <summary>
    /// Holds design-time info for <see cref="MapMarkerTemplate"/>.
    /// </summary>
    internal sealed class MarkerTemplateDesigner : SpatialElementTemplateDesigner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MarkerTemplateDesigner"/> class.
        /// </summary>
        public MarkerTemplateDesigner(MapMarkerTemplate markerTemplate)
            : base(markerTemplate)
        {
            // The template may have no marker yet; a created one is written back through
            // MarkerCreated.
            Marker = new MarkerDesigner(markerTemplate.MapMarker);
            Marker.MarkerCreated += m => markerTemplate.MapMarker = m;
            var markerProperty = this.AddProperty(this, t => t.Marker);

            LabelPlacementProperty = this.AddProperty(markerTemplate, t => t.LabelPlacement);
            SizeProperty = this.AddProperty(markerTemplate, t => t.Size);

            // Borders get non-expandable converters and the style is set to the 2008 definition
            // before the styles are registered.
            Style.SetBordersNotExpandableTypeConverters();
            Style.SetRdl2008();
            RegisterStyles(this, Style, CommonStyles);
        }

        /// <summary>
        /// Gets the <see cref="MarkerDesigner"/> instance.
        /// </summary>
        public MarkerDesigner Marker { get; private set; }
        public readonly PropertyDescriptor LabelPlacementProperty;
        public readonly PropertyDescriptor SizeProperty;
    }
}
