/*
 * Builds the property-grid view of the chart's global legend. Wrapping, position, orientation and
 * hidden come straight from the legend option. Border, background and padding are taken from the
 * legend's Style. Text and title styles are exposed as nested style designers that offer colour,
 * font and text decoration.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal class GlobalLegendDesigner : ItemDesignerBase<GlobalLegendOption>
    {
        public GlobalLegendDesigner(GlobalLegendOption component)
            : base(component)
        {
            ComponentProperty(x => x.Wrapping, Categories.Appearance);
            ComponentProperty(x => x.Position, Categories.Appearance,
                new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey
                    .PropertyDvChartGlobalLegendPositionDescription)));
            ComponentProperty(x => x.Orientation, Categories.Appearance);
            // The Hidden descriptor is kept in a public property so other code can reach it
            // without looking it up by name.
            Hidden = ComponentProperty(b => b.Hidden, Categories.Appearance,
                new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey
                    .PropertyDvChartLegendHiddenDescription)));
            // Border and the merged background and padding all edit the same Style object, so the
            // border designer and the merged entries change different keys of one style.
            Border = new LineStyleDesigner(component.Style, false);
            AddProperty(this, x => x.Border, Categories.Appearance);
            GrabProperties(new StyleDesignerEx(component.Style,
                Styles.BackgroundColor, Styles.Padding));
            // TextStyle and TitleStyle offer the same three entries but edit separate style
            // objects of the legend.
            TextStyle = new StyleDesignerEx(component.TextStyle, Styles.Color, Styles.Font, Styles.TextDecoration);
            TitleStyle = new StyleDesignerEx(component.TitleStyle, Styles.Color, Styles.Font, Styles.TextDecoration);
            AddProperty(this, x => x.TextStyle, Categories.Appearance);
            AddProperty(this, x => x.TitleStyle, Categories.Appearance);
        }

        public LineStyleDesigner Border { get; }

        public StyleDesignerEx TextStyle { get; }
        
        public StyleDesignerEx TitleStyle { get; }

        public PropertyDescriptor Hidden { get; }
    }
}
