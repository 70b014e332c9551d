/*
 * Provides the General page of the map distance-scale smart panel. It edits the scale's location,
 * followed by a headed, indented table row holding the scale color and scale border color editors.
 */
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	using System;

	internal static class DistanceScalePages
	{
		public class GeneralPage : ItemBasePage<DistanceScaleDesigner>
		{
			public GeneralPage(IServiceProvider serviceProvider) : base(serviceProvider, "General_Panel")
			{}

			protected override void InitializeControls(Control.ControlCollection controls, DistanceScaleDesigner designer)
			{
				controls.Add(new MapSubItemLocationEditor(ServiceProvider, designer.Location, MapSmartPanel.MapDistanceScaleDockOutsideRoot));
				controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = MapSmartPanel.MapDistanceScaleGeneralScaleGroupLabel });
				// A one-row, two-column array, so both color editors share a single line.
				controls.Add(TableLayoutContainer.Create(ServiceProvider, new[,] {
					{CreateEditor(MapSmartPanel.MapDistanceScaleGeneralScaleColor, designer, designer.ScaleColorProperty.Name),
					 CreateEditor(MapSmartPanel.MapDistanceScaleGeneralScaleBorderColor, designer, designer.ScaleBorderColorProperty.Name)}
				}).Indent(1));
			}
		}
	}
}
