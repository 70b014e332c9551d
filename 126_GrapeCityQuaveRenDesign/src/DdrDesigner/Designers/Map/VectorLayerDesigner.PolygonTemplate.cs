/*
 * Wraps a MapPolygonTemplate for the designer. It registers the label, label placement,
 * center-point offset and scale factor properties under Appearance, and keeps each returned
 * descriptor in a public property. It then adjusts the template's style and registers it together
 * with the common styles.
 */
using System.Linq.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class PolygonTemplateDesigner : SpatialElementTemplateDesigner
	{
		public PolygonTemplateDesigner(MapPolygonTemplate polygonTemplate) : base(polygonTemplate)
		{
			ShowLabelProperty = this.AddProperty(polygonTemplate, t => t.ShowLabel, Categories.Appearance);
			LabelPlacementProperty = this.AddProperty(polygonTemplate, t => t.LabelPlacement, Categories.Appearance);
			CenterPointOffsetXProperty = this.AddProperty(polygonTemplate, t => t.CenterPointOffsetX, Categories.Appearance);
			CenterPointOffsetYProperty = this.AddProperty(polygonTemplate, t => t.CenterPointOffsetY, Categories.Appearance);
			ScaleFactorProperty = this.AddProperty(polygonTemplate, t => t.ScaleFactor, Categories.Appearance);
			// The style adjustments are made before RegisterStyles, so the styles are registered
			// in their adjusted form.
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
