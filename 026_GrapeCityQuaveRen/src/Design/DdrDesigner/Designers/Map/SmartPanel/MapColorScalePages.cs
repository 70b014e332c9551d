/*
 * Builds the smart-panel pages for a map color scale: a general page on a ColorScaleDesigner, and
 * labels and title pages on its nested LabelsDesigner and TitleDesigner. Each page sets its panel
 * name through ItemBasePage. In InitializeControls it adds editors bound to designer properties by
 * name, and it pairs related editors into TableLayoutContainer grids. Headings and grids are added
 * directly as controls, with the heading text taken from resource strings.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	static class MapColorScalePages
	{
		public class GeneralPage : ItemBasePage<ColorScaleDesigner>
		{
			public GeneralPage(IServiceProvider serviceProvider)
				: base(serviceProvider, "General_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, ColorScaleDesigner designer)
			{
				// MapColorScaleDockOutsideRoot is the component name used in the location editor's
				// dock-outside-viewport label.
				var mapColorScaleLocationEditor = new MapSubItemLocationEditor(ServiceProvider, designer.Location, MapSmartPanel.MapColorScaleDockOutsideRoot);
				controls.Add(mapColorScaleLocationEditor);
				// A heading followed by an indented one-row grid that pairs the color bar border
				// color with the range gap color.
				controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = MapSmartPanel.MapColorScaleGeneralColorBarGroupLabel });
				controls.Add(TableLayoutContainer.Create(ServiceProvider,
					new[,] { {CreateEditor(MapSmartPanel.MapColorScaleGeneralColorBarBorderColor, designer, designer.ColorBarBorderColorProperty.Name),
					CreateEditor(MapSmartPanel.MapColorScaleGeneralRangeGapColor, designer, designer.RangeGapColorProperty.Name)} })
					.Indent());
			}
		}

		public class LabelsPage : ItemBasePage<ColorScaleDesigner.LabelsDesigner>
		{
			public LabelsPage(IServiceProvider serviceProvider)
				: base(serviceProvider, "Labels_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, ColorScaleDesigner.LabelsDesigner designer)
			{
				// Editors are added top to bottom: display and hide-end-labels side by side,
				// format alone, placement and interval side by side, then tick mark length alone.
				controls.Add(TableLayoutContainer.Create(ServiceProvider,
					new[,] { {CreateEditor(MapSmartPanel.MapColorScaleLabelsDisplay, designer, designer.DisplayProperty.Name),
					CreateEditor(MapSmartPanel.MapColorScaleLabelsHideEndLabels, designer, designer.HideEndLabelsProperty.Name)} })
					);
				controls.Add(CreateEditor(MapSmartPanel.MapColorScaleLabelsFormat, designer, designer.FormatProperty.Name));
				controls.Add(TableLayoutContainer.Create(ServiceProvider,
					new[,] { {CreateEditor(MapSmartPanel.MapColorScaleLabelsPlacement, designer, designer.PlacementProperty.Name),
					CreateEditor(MapSmartPanel.MapColorScaleLabelsInterval, designer, designer.IntervalProperty.Name)} })
					);
				controls.Add(CreateEditor(MapSmartPanel.MapColorScaleLabelsTickMarkLength, designer, designer.TickMarkLengthProperty.Name));
			}
		}

		public class TitlePage : ItemBasePage<ColorScaleDesigner.TitleDesigner>
		{
			public TitlePage(IServiceProvider serviceProvider)
				: base(serviceProvider, "Title_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, ColorScaleDesigner.TitleDesigner designer)
			{
				// sd is the title's style. The font editors below bind to its Font object and also
				// receive sd and the name of its Font property.
				var sd = designer.Style;
				this.Controls.Add(CreateEditor(MapSmartPanel.MapColorScaleTitleText, designer, designer.CaptionProperty.Name));
				controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = CommonSmartPanel.Font });
				// A three-row, two-column grid: family and size, then style and weight, then color
				// and decoration. The last pair is bound directly to the style rather than to its
				// Font.
				controls.Add(TableLayoutContainer.Create(ServiceProvider,
					new[,] {
					{
						CreateEditor(CommonSmartPanel.FontFamily, sd.Font, sd.Font.FontFamilyProperty.Name, sd, sd.FontProperty.Name),
						CreateEditor(CommonSmartPanel.FontSize, sd.Font, sd.Font.FontSizeProperty.Name, sd, sd.FontProperty.Name)},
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
