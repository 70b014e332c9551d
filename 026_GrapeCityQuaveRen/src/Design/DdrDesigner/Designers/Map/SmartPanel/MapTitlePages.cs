/*
 * Builds the general, appearance and font smart-panel pages for a map title, each bound to a
 * MapTitleDesigner. InitializeControls on each page adds editors in display order and ties each
 * one by name to a designer property or a Styles key. The appearance page reuses the shared
 * MapPages appearance layout and appends shadow settings after it.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	static class MapTitlePages
	{
		public class GeneralPage : ItemBasePage<MapTitleDesigner>
		{
			public GeneralPage(IServiceProvider serviceProvider)
				: base(serviceProvider, "General_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, MapTitleDesigner designer)
			{
				// MapTitleDockOutsideRoot is the component name formatted into the location
				// editor's outside-viewport label.
				var locationEditor = new MapSubItemLocationEditor(ServiceProvider, designer.Location, MapSmartPanel.MapTitleDockOutsideRoot);
				var textEditor = CreateEditor(CommonSmartPanel.TextLabel, designer, designer.TextProperty.Name);
				controls.Add(locationEditor);
				controls.Add(textEditor);
				// A two-by-two grid with horizontal and vertical alignment in the first row. The
				// second row holds angle and a null cell, which leaves that cell without an
				// editor.
				controls.Add(TableLayoutContainer.Create(ServiceProvider,
					new TypedValueEditor[,] {
					{ CreateEditor(CommonSmartPanel.HorizontalAlignmentLabel, designer, Styles.TextAlign),
					CreateEditor(CommonSmartPanel.VerticalAlignmentLabel, designer, Styles.VerticalAlign)},
					{ CreateEditor(MapSmartPanel.AngleLabel, designer, designer.AngleProperty.Name), null }
					}));
			}
		}

		public class AppearancePage : MapPages.AppearancePage<MapTitleDesigner>
		{
			public AppearancePage(IServiceProvider serviceProvider)
				: base(serviceProvider)
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, MapTitleDesigner designer)
			{
				// The base call runs first, so the shadow offset row appears after the border and
				// background groups.
				base.InitializeControls(controls, designer);
				AddTable(new[,] { {
					CreateEditor(MapSmartPanel.ShadowOffsetLabel, designer, Styles.ShadowOffset),
					CreateEditor(MapSmartPanel.TextShadowOffsetLabel, designer, designer.TextShadowOffsetProperty.Name)
				} });
			}
		}

		public class FontPage : ItemBasePage<MapTitleDesigner>
		{
			public FontPage(IServiceProvider serviceProvider)
				: base(serviceProvider, "Font_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, MapTitleDesigner designer)
			{
				var sd = designer.Style;
				controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = CommonSmartPanel.Font });
				// Family, size, style and weight bind to the style's Font object and also receive
				// the style and its Font property name. Color and decoration bind to the style
				// directly.
				controls.Add(TableLayoutContainer.Create(ServiceProvider,
					new[,] {
					{
						CreateEditor(CommonSmartPanel.FontFamily, sd.Font, sd.Font.FontFamilyProperty.Name, sd, sd.FontProperty.Name),
						CreateEditor(CommonSmartPanel.FontSize, sd.Font, sd.Font.FontSizeProperty.Name, sd, sd.FontProperty.Name) },
					{
						CreateEditor(CommonSmartPanel.FontStyle, sd.Font, sd.Font.FontStyleProperty.Name, sd, sd.FontProperty.Name),
						CreateEditor(CommonSmartPanel.FontWeight, sd.Font, sd.Font.FontWeightProperty.Name, sd, sd.FontProperty.Name)},
					{
						CreateEditor(CommonSmartPanel.FontColor, sd, sd.ColorProperty.Name),
						CreateEditor(CommonSmartPanel.FontDecoration, sd, sd.TextDecorationProperty.Name)}
					}).Indent());
			}
		}
	}
}
