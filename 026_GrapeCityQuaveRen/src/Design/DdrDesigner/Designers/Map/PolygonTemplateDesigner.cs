/*
 * Exposes a polygon template's label, center-point offset and scale settings as Appearance
 * properties and keeps each returned descriptor for callers. It then sets up the template's style
 * and registers the style properties.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class PolygonTemplateDesigner : SpatialElementTemplateDesigner
	{
		public PolygonTemplateDesigner(MapPolygonTemplate polygonTemplate) : base(polygonTemplate)
		{
			// Each descriptor returned by AddProperty is stored, so other code can address that
			// property without looking it up by name.
			ShowLabelProperty = AddProperty(polygonTemplate, t => t.ShowLabel, Categories.Appearance);
			LabelPlacementProperty = AddProperty(polygonTemplate, t => t.LabelPlacement, Categories.Appearance);
			CenterPointOffsetXProperty = AddProperty(polygonTemplate, t => t.CenterPointOffsetX, Categories.Appearance);
			CenterPointOffsetYProperty = AddProperty(polygonTemplate, t => t.CenterPointOffsetY, Categories.Appearance);
			ScaleFactorProperty = AddProperty(polygonTemplate, t => t.ScaleFactor, Categories.Appearance);
			// Both style setup calls come before RegisterStyles, so the styles are registered
			// after borders get non-expandable converters and the style is switched to Rdl2008.
			Style.SetBordersNotExpandableTypeConverters();
			Style.SetRdl2008();
			RegisterStyles(this, Style, CommonStyles);
		}

		public PropertyDescriptor LabelPlacementProperty { get; private set; }
		public PropertyDescriptor ShowLabelProperty { get; private set; }
		public PropertyDescriptor CenterPointOffsetXProperty { get; private set; }
		public PropertyDescriptor CenterPointOffsetYProperty { get; private set; }
		public PropertyDescriptor ScaleFactorProperty { get; private set; }
	}
}
