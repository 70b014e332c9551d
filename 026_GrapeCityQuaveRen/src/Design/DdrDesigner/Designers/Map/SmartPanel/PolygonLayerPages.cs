/*
 * Builds the general smart-panel page for a map polygon layer's template. It adds editors for
 * label visibility, text and placement, then label offset X and Y and center-point offset X and Y
 * as two separate one-row, two-column tables, then the scale factor. Editors go straight into the
 * supplied control collection in that order. Nothing on this page is rebuilt after initialization.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using Resources = GrapeCity.QuaveRen.Design.Resources.MapSmartPanel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	using Resources = GrapeCity.QuaveRen.Design.Resources.MapSmartPanel;
	static class PolygonLayerPages
	{
		public class GeneralPage : ItemBasePage<PolygonTemplateDesigner>
		{
			public GeneralPage(IServiceProvider serviceProvider) : base(serviceProvider, "General_Panel") { }

			protected override void InitializeControls(Control.ControlCollection controls, PolygonTemplateDesigner designer)
			{
				controls.Add(CreateEditor(Resources.ShowLabel, designer, designer.ShowLabelProperty.Name));
				controls.Add(CreateEditor(Resources.LabelTextLabel, designer, designer.LabelProperty.Name));
				controls.Add(CreateEditor(Resources.LabelPlacementLabel, designer, designer.LabelPlacementProperty.Name));

				controls.Add(
					TableLayoutContainer.Create(
						ServiceProvider,
						new[,]   // Table: 1 x 2
						{
							{
								CreateEditor(Resources.OffsetX, designer, designer.OffsetXProperty.Name),
								CreateEditor(Resources.OffsetY, designer, designer.OffsetYProperty.Name)
							}
						}
					)
				);

				// The center-point offset gets its own row, separate from the label offset above.
				controls.Add(
					TableLayoutContainer.Create(
						ServiceProvider,
						new[,]   // Table: 1 x 2
						{
							{
								CreateEditor(Resources.CenterPointOffsetX, designer, designer.CenterPointOffsetXProperty.Name),
								CreateEditor(Resources.CenterPointOffsetY, designer, designer.CenterPointOffsetYProperty.Name)
							}
						}
					)
				);

				controls.Add(CreateEditor(Resources.ScaleFactor, designer, designer.ScaleFactorProperty.Name));
			}
		}
	}
}
