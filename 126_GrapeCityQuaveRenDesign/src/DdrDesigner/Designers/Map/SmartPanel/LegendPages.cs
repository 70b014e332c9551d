/*
 * Builds the smart-panel pages for a map legend: a General page and a Title page, each a nested
 * ItemBasePage subclass that names its panel in the base constructor and fills a control
 * collection in InitializeControls. Each editor is bound by passing a target object and a property
 * name. That name comes either from the designer's own property descriptors or from the Styles
 * name constants. The General page edits the legend designer itself, while the Title page edits
 * the nested TitleDesigner and its Style.
 */
using System;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.ComponentUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.TypeEditors;
using GrapeCity.QuaveRen.Design.Designers;
using GrapeCity.QuaveRen.Design.Helpers;
using GrapeCity.QuaveRen.Design.PageDesigner;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.ReportViewer;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.PageReportModel.Map;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
    internal static class LegendPages
    {
        public class GeneralPage : ItemBasePage<LegendDesigner>
        {
            public GeneralPage(IServiceProvider serviceProvider) : base(serviceProvider, "General_Panel")
            {
            }

            protected override void InitializeControls(Control.ControlCollection controls, LegendDesigner designer)
            {
                // The location editor is added straight to the collection and receives the
                // designer's Location together with the resource text for docking outside the map.
                controls.Add(new MapSubItemLocationEditor(ServiceProvider, designer.Location, MapSmartPanel.LegendDockOutsideRoot));

                // AddEditor is called without the collection, so its result is not placed by this
                // method, unlike the CreateEditor results further down.
                AddEditor(MapSmartPanel.LegendGeneralLayoutLabel, designer, designer.LayoutProperty.Name);

                AddEditor(MapSmartPanel.LegendGeneralInterlacedRowsLabel, designer, designer.InterlacedRowsProperty.Name);
                AddEditor(MapSmartPanel.LegendGeneralInterlacedRowsColorLabel, designer, designer.InterlacedRowsColorProperty.Name);

                // The two-by-two array sets table rows and columns: row 0 holds the auto-fit and
                // equal-spacing editors, row 1 the minimum font size and text-wrap threshold
                // editors.
                AddTable(
                    new[,]
                    {
                        {
                            CreateEditor(MapSmartPanel.LegendGeneralAutoFitTextDisabledLabel, designer, designer.AutoFitTextDisabledProperty.Name),
                            CreateEditor(MapSmartPanel.LegendGeneralEquallySpacedItemsLabel, designer, designer.EquallySpacedItemsProperty.Name)
                        },
                        {
                            CreateEditor(MapSmartPanel.LegendGeneralMinFontSizeLabel, designer, designer.MinFontSizeProperty.Name),
                            CreateEditor(MapSmartPanel.LegendGeneralTextWrapThresholdLabel, designer, designer.TextWrapThresholdProperty.Name)
                        }
                    });
            }
        }

        public class TitlePage : ItemBasePage<LegendDesigner.TitleDesigner>
        {
            public TitlePage(IServiceProvider serviceProvider) : base(serviceProvider, "Title_Panel")
            {
            }

            protected override void InitializeControls(Control.ControlCollection controls, LegendDesigner.TitleDesigner designer)
            {
                AddEditor(MapSmartPanel.LegendTitleTextLabel, designer, designer.CaptionProperty.Name);

                // Background colour binds to designer.Style, whereas text alignment below binds to
                // the title designer itself, though both use a Styles name.
                AddEditor(MapSmartPanel.LegendTitleBackgroundColorLabel, designer.Style, Styles.BackgroundColor);
                AddHeader(CommonSmartPanel.Font);
                // The font editor receives the style object directly rather than a property name,
                // and it is indented under the Font header.
                controls.Add(new StyleFontEditor(ServiceProvider, designer.Style).Indent());

                AddEditor(MapSmartPanel.LegendTitleTextAlignLabel, designer, Styles.TextAlign);

                AddHeader(MapSmartPanel.LegendTitleSeparatorGroupLabel);

                // A single row puts separator style and separator colour side by side.
                AddTable(
                    new[,]
                    {
                        {
                            CreateEditor(MapSmartPanel.LegendTitleSeparatorLabel, designer, designer.TitleSeparatorProperty.Name),
                            CreateEditor(MapSmartPanel.LegendTitleSeparatorColorLabel, designer, designer.TitleSeparatorColorProperty.Name)
                        }
                    });
            }
        }
    }
}
