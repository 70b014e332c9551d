/*
 * Supplies two smart-panel pages for a map line template, General and Appearance. Both are typed
 * on LineTemplateDesigner and differ in the panel name passed to the base constructor and in the
 * editors they build. InitializeControls on each page appends editors to the collection in
 * sequence, binding each one to the designer through a property name. That name comes either from
 * the designer's own descriptors or from the Styles name constants. Paired settings go into
 * one-row TableLayoutContainer tables.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
    internal static class MapLineLayerPages
    {
        public class GeneralPage : ItemBasePage<LineTemplateDesigner>
        {
            public GeneralPage(IServiceProvider serviceProvider) : base(serviceProvider, "General_Panel")
            {
            }

            protected override void InitializeControls(System.Windows.Forms.Control.ControlCollection controls, LineTemplateDesigner designer)
            {
                // Label text and label placement each take a row of their own, ahead of the offset
                // pair.
                controls.Add(CreateEditor(MapSmartPanel.LabelTextLabel, designer, designer.LabelProperty.Name));
                controls.Add(CreateEditor(MapSmartPanel.LabelPlacementLabel, designer, designer.LabelPlacementProperty.Name));
                // One row, two columns: OffsetX on the left, OffsetY on the right.
                controls.Add(
                    TableLayoutContainer
                        .Create(
                            ServiceProvider,
                            new[,]
                            {
                                {
                                    CreateEditor(MapSmartPanel.OffsetX, designer, designer.OffsetXProperty.Name),
                                    CreateEditor(MapSmartPanel.OffsetY, designer, designer.OffsetYProperty.Name)
                                }
                            }));
            }
        }

        public class AppearancePage : ItemBasePage<LineTemplateDesigner>
        {
            public AppearancePage(IServiceProvider serviceProvider) : base(serviceProvider, "Appearance_Panel")
            {

            }

            protected override void InitializeControls(System.Windows.Forms.Control.ControlCollection controls, LineTemplateDesigner designer)
            {
                // Each group here is a heading label followed by indented editors, so the order of
                // the Add calls keeps each editor under its heading.
                controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = CommonSmartPanel.Border });

                controls.Add(
                    TableLayoutContainer
                        .Create(
                            ServiceProvider,
                            new[,]
                            {
                                {
                                    CreateEditor(CommonSmartPanel.BorderColorLabel, designer, Styles.BorderColor),
                                    CreateEditor(CommonSmartPanel.BorderWidthLabel, designer, Styles.BorderWidth)
                                }
                            })
                            .Indent());

                controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = CommonSmartPanel.BackgroundLabel });

                // The three background editors go through AddEditor and are indented through its
                // return value; none of them is passed to controls by this method.
                AddEditor(CommonSmartPanel.BackgroundColorLabel, designer, Styles.BackgroundColor).Indent();
                AddEditor(CommonSmartPanel.BackgroundFillGradientLabel, designer, Styles.BackgroundGradientType).Indent();
                AddEditor(CommonSmartPanel.BackgroundFillGradientEndColorLabel, designer, Styles.BackgroundGradientEndColor).Indent();

                // The line group binds to the designer's own LineStyle and Width descriptors
                // rather than to Styles names.
                controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = MapSmartPanel.LineCaption });

                controls.Add(
                    TableLayoutContainer
                        .Create(
                            ServiceProvider,
                            new[,]
                            {
                                {
                                    CreateEditor(MapSmartPanel.LineStyleLabel, designer, designer.LineStyleProperty.Name),
                                    CreateEditor(MapSmartPanel.LineTemplateWidthLabel, designer, designer.WidthProperty.Name)
                                }
                            })
                        .Indent());

                controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = MapSmartPanel.MiscCaption });
                // Shadow offset is the only Misc setting, and it uses a Styles name.
                controls.Add(CreateEditor(MapSmartPanel.ShadowOffsetLabel, designer, Styles.ShadowOffset).Indent());
            }
        }
    }
}
