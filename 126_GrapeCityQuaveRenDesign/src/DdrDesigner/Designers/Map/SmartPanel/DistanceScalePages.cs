/*
 * Builds the "General" smart-panel page for a map distance scale. It stacks a location editor, a
 * heading for the scale group, and a table of color editors. The table sits one level under that
 * heading.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Localization;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
#pragma warning disable CS1591
    internal static class DistanceScalePages
    {
        public class GeneralPage : ItemBasePage<DistanceScaleDesigner>
        {
            /// <summary>
            /// Passes the fixed key "General_Panel" to the base page along with the service
            /// provider.
            /// </summary>
            public GeneralPage(IServiceProvider serviceProvider)
                : base(serviceProvider, "General_Panel")
            {
            }

            protected override void InitializeControls(Control.ControlCollection controls, DistanceScaleDesigner designer)
            {
                // The location editor works on the designer's Location object and is labelled with
                // the dock-outside-root text.
                controls.Add(new MapSubItemLocationEditor(ServiceProvider, designer.Location,
                    MapSmartPanel.MapDistanceScaleDockOutsideRoot));
                controls.Add(new ControlGroupHeadingLabel(ServiceProvider)
                {
                    Text = MapSmartPanel.MapDistanceScaleGeneralScaleGroupLabel
                });
                // The 2D array has one row and two columns, so the scale color and border color
                // editors sit side by side. Each editor is bound through the property's name on
                // the designer.
                controls.Add(TableLayoutContainer.Create(ServiceProvider, new[,]{
                {
                    CreateEditor(MapSmartPanel.MapDistanceScaleGeneralScaleColor, designer, designer.ScaleColorProperty.Name),
                    CreateEditor(MapSmartPanel.MapDistanceScaleGeneralScaleBorderColor, designer, designer.ScaleBorderColorProperty.Name)
                }
                }).Indent(1));
            }
        }
    }
#pragma warning restore CS1591
}
