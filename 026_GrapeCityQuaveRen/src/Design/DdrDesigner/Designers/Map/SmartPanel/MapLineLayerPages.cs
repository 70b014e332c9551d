/*
 * Builds the general and appearance smart-panel pages for a map line template, both bound to a
 * LineTemplateDesigner. InitializeControls on each page adds editors to the given control
 * collection in display order, and each editor is tied by name to a designer property or a Styles
 * key. The appearance page groups its editors under border, background, line and miscellaneous
 * headings and indents each group's editors under its heading.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	static class MapLineLayerPages
	{
		public class GeneralPage : ItemBasePage<LineTemplateDesigner>
		{
			public GeneralPage(IServiceProvider serviceProvider)
				: base(serviceProvider, "General_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, LineTemplateDesigner designer)
			{
				// Label text and placement are stacked, followed by a one-row grid that pairs the
				// X and Y offsets.
				controls.Add(CreateEditor(MapSmartPanel.LabelTextLabel, designer, designer.LabelProperty.Name));
				controls.Add(CreateEditor(MapSmartPanel.LabelPlacementLabel, designer, designer.LabelPlacementProperty.Name));
				controls.Add(TableLayoutContainer.Create(ServiceProvider,
					new[,] { { CreateEditor(MapSmartPanel.OffsetX, designer, designer.OffsetXProperty.Name),
					CreateEditor(MapSmartPanel.OffsetY, designer, designer.OffsetYProperty.Name)} }));
			}
		}

		public class AppearancePage : ItemBasePage<LineTemplateDesigner>
		{
			public AppearancePage(IServiceProvider serviceProvider) :
				base(serviceProvider, "Appearance_Panel")
			{

			}

			protected override void InitializeControls(Control.ControlCollection controls, LineTemplateDesigner designer)
			{
				controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = CommonSmartPanel.Border });
				// Border color and width share one indented row. These style values are bound
				// through Styles keys rather than designer property objects.
				controls.Add(TableLayoutContainer.Create(ServiceProvider,
					new[,] { {
						CreateEditor(CommonSmartPanel.BorderColorLabel, designer, Styles.BorderColor),
						CreateEditor(CommonSmartPanel.BorderWidthLabel, designer, Styles.BorderWidth)} }
					).Indent());

				controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = CommonSmartPanel.BackgroundLabel });
				// AddEditor's result is indented so the three background editors sit under the
				// Background heading.
				AddEditor(CommonSmartPanel.BackgroundColorLabel, designer, Styles.BackgroundColor).Indent();
				AddEditor(CommonSmartPanel.BackgroundFillGradientLabel, designer, Styles.BackgroundGradientType).Indent();
				AddEditor(CommonSmartPanel.BackgroundFillGradientEndColorLabel, designer, Styles.BackgroundGradientEndColor).Indent();

				controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = MapSmartPanel.LineCaption });
				// Line style and width come from the template designer's own property objects, not
				// from Styles keys.
				controls.Add(TableLayoutContainer.Create(ServiceProvider,
					new[,] { {
					CreateEditor(MapSmartPanel.LineStyleLabel, designer, designer.LineStyleProperty.Name),
					CreateEditor(MapSmartPanel.LineTemplateWidthLabel, designer, designer.WidthProperty.Name)} }
					).Indent());

				controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = MapSmartPanel.MiscCaption });
				controls.Add(
					CreateEditor(MapSmartPanel.ShadowOffsetLabel, designer, Styles.ShadowOffset).Indent());
			}
		}
	}
}
