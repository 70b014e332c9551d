/*
 * Builds the property-grid view of a chart legend option. Orientation, title, position, hidden and
 * type come from the component. Type is shown read-only. Text and title styles are nested style
 * designers, and the title style also offers padding. Border, background and padding edit the
 * legend's Style.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal class LegendDesigner : ItemDesignerBase<LegendOption>
    {
        public LegendDesigner(LegendOption component) : base(component)
        {
            // Orientation and Title are registered together under the Appearance category.
            ComponentProperties(Categories.Appearance, x => x.Orientation, x => x.Title);
            // Position reuses the description text of the global legend's Position property.
            ComponentProperty(x => x.Position, Categories.Appearance, new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartGlobalLegendPositionDescription)));
            ComponentProperty(b => b.Hidden, Categories.Appearance,
                new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartLegendHiddenDescription)));
            // Type is visible in the grid but marked read-only, so it cannot be changed there.
            ComponentProperty(b => b.Type, Categories.Appearance, new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartLegendTypeDescription)), new ReadOnlyAttribute(true));
            TextStyle = new StyleDesignerEx(component.TextStyle, Styles.Color, Styles.Font, Styles.TextDecoration);
            AddProperty(this, x => x.TextStyle, Categories.Appearance);
            // TitleStyle adds Padding to the colour, font and decoration entries that TextStyle
            // offers.
            TitleStyle = new StyleDesignerEx(component.TitleStyle, Styles.Color, Styles.Font, Styles.TextDecoration, Styles.Padding);
            AddProperty(this, x => x.TitleStyle, Categories.Appearance);
            // Border and the merged background and padding all edit component.Style.
            Border = new LineStyleDesigner(component.Style, false);
            AddProperty(this, x => x.Border, Categories.Appearance);
            GrabProperties(new StyleDesignerEx(component.Style,
                Styles.BackgroundColor, Styles.Padding));
        }

        public LineStyleDesigner Border { get; }
        
        public StyleDesignerEx TextStyle { get; set; }
        
        public StyleDesignerEx TitleStyle { get; }

    }
}
