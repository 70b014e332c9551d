/*
 * Defines three smart-panel pages for a map colour scale: General edits the colour scale designer,
 * Labels edits its nested LabelsDesigner, and Title edits its nested TitleDesigner. Each page
 * registers a panel name in the base constructor and, in InitializeControls, appends editors to
 * the supplied collection. Pairs are grouped side by side through TableLayoutContainer.Create with
 * a two-dimensional array whose first index is the row. Editors are bound by a target object plus
 * a property name string taken from the designer's property descriptors.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Helpers;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
    internal static class MapColorScalePages
    {
        public class GeneralPage : ItemBasePage<ColorScaleDesigner>
        {
            public GeneralPage(IServiceProvider serviceProvider) : base(serviceProvider, "General_Panel")
            {
            }

            protected override void InitializeControls(System.Windows.Forms.Control.ControlCollection controls, ColorScaleDesigner designer)
            {
                // Placement is edited through the shared location editor, which is handed the
                // designer's Location and the resource text for docking outside the map.
                controls.Add(new MapSubItemLocationEditor(ServiceProvider, designer.Location, MapSmartPanel.MapColorScaleDockOutsideRoot));

                // A heading label groups the colour-bar editors that follow, and the table after
                // it is indented to sit under this heading.
                controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = MapSmartPanel.MapColorScaleGeneralColorBarGroupLabel });

                controls.Add(
                    TableLayoutContainer
                        .Create(
                            ServiceProvider,
                            new[,]
                            {
                                {
                                    CreateEditor(MapSmartPanel.MapColorScaleGeneralColorBarBorderColor, designer, designer.ColorBarBorderColorProperty.Name),
                                    CreateEditor(MapSmartPanel.MapColorScaleGeneralRangeGapColor, designer, designer.RangeGapColorProperty.Name)
                                }
                            })
                        .Indent());
            }
        }

        public class LabelsPage : ItemBasePage<ColorScaleDesigner.LabelsDesigner>
        {
            public LabelsPage(IServiceProvider serviceProvider) : base(serviceProvider, "Labels_Panel")
            {
            }

            protected override void InitializeControls(System.Windows.Forms.Control.ControlCollection controls, ColorScaleDesigner.LabelsDesigner designer)
            {
                // The Add calls build, in sequence, a display and hide-end-labels pair, the format
                // editor, a placement and interval pair, and finally tick mark length. Each pair
                // is a one-row, two-column table.
                controls.Add(
                    TableLayoutContainer
                        .Create(
                            ServiceProvider,
                            new[,]
                            {
                                {
                                    CreateEditor(MapSmartPanel.MapColorScaleLabelsDisplay, designer, designer.DisplayProperty.Name),
                                    CreateEditor(MapSmartPanel.MapColorScaleLabelsHideEndLabels, designer, designer.HideEndLabelsProperty.Name)
                                }
                            }));

                // Format is added outside any table, so it takes a row of its own.
                controls.Add(CreateEditor(MapSmartPanel.MapColorScaleLabelsFormat, designer, designer.FormatProperty.Name));

                controls.Add(
                    TableLayoutContainer
                        .Create(
                            ServiceProvider,
                            new[,]
                            {
                                {
                                    CreateEditor(MapSmartPanel.MapColorScaleLabelsPlacement, designer, designer.PlacementProperty.Name),
                                    CreateEditor(MapSmartPanel.MapColorScaleLabelsInterval, designer, designer.IntervalProperty.Name)
                                }
                            }));

                controls.Add(CreateEditor(MapSmartPanel.MapColorScaleLabelsTickMarkLength, designer, designer.TickMarkLengthProperty.Name));
            }
        }

        public class TitlePage : ItemBasePage<ColorScaleDesigner.TitleDesigner>
        {
            public TitlePage(IServiceProvider serviceProvider) : base(serviceProvider, "Title_Panel")
            {
            }

            protected override void InitializeControls(System.Windows.Forms.Control.ControlCollection controls, ColorScaleDesigner.TitleDesigner designer)
            {
                var textDesigner = designer;
                
                Controls.Add(CreateEditor(MapSmartPanel.MapColorScaleTitleText, designer, designer.CaptionProperty.Name));
                
                // The title's style object supplies every font and colour editor in the table
                // below.
                var styleDesigner = textDesigner.Style;
                
                // Font heading; the table after it is indented beneath it.
                controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = CommonSmartPanel.Font });

                // The table has three rows of two: family and size, style and weight, then colour
                // and decoration. Each of the first four passes the font object with the
                // sub-property to edit, plus the style designer and its Font property name, which
                // is the property holding that font object. Colour and decoration bind directly to
                // the style designer.
                controls.Add(
                    TableLayoutContainer
                        .Create(
                            ServiceProvider,
                            new[,]
                            {
                                {
                                    CreateEditor(CommonSmartPanel.FontFamily, styleDesigner.Font, styleDesigner.Font.FontFamilyProperty.Name, styleDesigner, styleDesigner.FontProperty.Name),
                                    CreateEditor(CommonSmartPanel.FontSize, styleDesigner.Font, styleDesigner.Font.FontSizeProperty.Name, styleDesigner, styleDesigner.FontProperty.Name)
                                },
                                {
                                    CreateEditor(CommonSmartPanel.FontStyle, styleDesigner.Font, styleDesigner.Font.FontStyleProperty.Name, styleDesigner, styleDesigner.FontProperty.Name),
                                    CreateEditor(CommonSmartPanel.FontWeight, styleDesigner.Font, styleDesigner.Font.FontWeightProperty.Name, styleDesigner, styleDesigner.FontProperty.Name)
                                },
                                {
                                    CreateEditor(CommonSmartPanel.FontColor, styleDesigner, styleDesigner.ColorProperty.Name),
                                    CreateEditor(CommonSmartPanel.FontDecoration, styleDesigner, styleDesigner.TextDecorationProperty.Name)
                                }
                            })
                        .Indent());
            }
        }
    }
}
