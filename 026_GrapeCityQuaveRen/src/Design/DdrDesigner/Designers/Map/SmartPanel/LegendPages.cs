/*
 * Builds the smart-panel pages for a map legend: a general page bound to a LegendDesigner and a
 * title page bound to its nested TitleDesigner. Each page passes its panel name to ItemBasePage
 * and fills its controls in InitializeControls. Every editor is bound to a designer property by
 * name, and the order of the calls there is the order in which the editors are added.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	static class LegendPages
	{
		public class GeneralPage : ItemBasePage<LegendDesigner>
		{
			public GeneralPage(IServiceProvider serviceProvider)
				: base(serviceProvider, "General_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, LegendDesigner designer)
			{
				// The location editor comes first, and LegendDockOutsideRoot is the component name
				// it formats into its dock-outside-viewport label.
				controls.Add(new MapSubItemLocationEditor(ServiceProvider, designer.Location, MapSmartPanel.LegendDockOutsideRoot));
				AddEditor(MapSmartPanel.LegendGeneralLayoutLabel, designer, designer.LayoutProperty.Name);
				AddEditor(MapSmartPanel.LegendGeneralInterlacedRowsLabel, designer, designer.InterlacedRowsProperty.Name);
				AddEditor(MapSmartPanel.LegendGeneralInterlacedRowsColorLabel, designer, designer.InterlacedRowsColorProperty.Name);
				// Two rows of two cells: auto-fit-disabled and equal spacing side by side, then
				// minimum font size and text wrap threshold.
				AddTable(new[,] {
					{ CreateEditor(MapSmartPanel.LegendGeneralAutoFitTextDisabledLabel, designer, designer.AutoFitTextDisabledProperty.Name),
					CreateEditor(MapSmartPanel.LegendGeneralEquallySpacedItemsLabel, designer, designer.EquallySpacedItemsProperty.Name) },
					{ CreateEditor(MapSmartPanel.LegendGeneralMinFontSizeLabel, designer, designer.MinFontSizeProperty.Name),
					CreateEditor(MapSmartPanel.LegendGeneralTextWrapThresholdLabel, designer, designer.TextWrapThresholdProperty.Name) }
					});

			}
		}

		public class TitlePage : ItemBasePage<LegendDesigner.TitleDesigner>
		{
			public TitlePage(IServiceProvider serviceProvider)
				: base(serviceProvider, "Title_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, LegendDesigner.TitleDesigner designer)
			{
				AddEditor(MapSmartPanel.LegendTitleTextLabel, designer, designer.CaptionProperty.Name);
				// Background color is bound to the title's Style object, while text alignment
				// further down is bound to the title designer itself with a Styles key.
				AddEditor(MapSmartPanel.LegendTitleBackgroundColorLabel, designer.Style, Styles.BackgroundColor);
				AddHeader(CommonSmartPanel.Font);
				controls.Add(new StyleFontEditor(ServiceProvider, designer.Style).Indent());
				AddEditor(MapSmartPanel.LegendTitleTextAlignLabel, designer, Styles.TextAlign);
				AddHeader(MapSmartPanel.LegendTitleSeparatorGroupLabel);
				AddTable(new[,] {
					{ CreateEditor(MapSmartPanel.LegendTitleSeparatorLabel, designer, designer.TitleSeparatorProperty.Name),
					CreateEditor(MapSmartPanel.LegendTitleSeparatorColorLabel, designer, designer.TitleSeparatorColorProperty.Name) } });
			}
		}
	}
}
