/*
 * Builds the property-grid view of a chart header or footer. Border, padding and background colour
 * all edit the option's Style. Height is shown through a percentage converter. Title and alignment
 * come from a TextWithAlignDesigner whose properties are merged in flat. The owning chart is kept
 * as Parent for IReportItemChild.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers.Converters;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal class HeaderFooterDesigner : ItemDesignerBase<HeaderFooterOption>, IReportItemChild
    {
        public HeaderFooterDesigner(HeaderFooterOption headerFooter, ReportItem parent) : base(headerFooter)
        {
            Parent = parent;
            Border = new LineStyleDesigner(headerFooter.Style, false);
            AddProperty(this, x => x.Border, Categories.Appearance);
            // PercentageConverter controls how Height is shown and parsed in the grid.
            ComponentProperty(m => m.Height, Categories.Appearance, new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartHeaderFooterHeightDescription)), new TypeConverterAttribute(typeof(PercentageConverter)));
            // Padding is kept as a property as well as merged in, so callers can reach that
            // designer directly. The background colour designer is merged but not kept.
            Padding = new StyleDesignerEx(headerFooter.Style, Styles.Padding);
            GrabProperties(Padding);
            GrabProperties(new StyleDesignerEx(headerFooter.Style, Styles.BackgroundColor));
            // Merging Text puts Title, HAlign, VAlign and the text style entries directly on this
            // designer.
            Text = new TextWithAlignDesigner(headerFooter);
            GrabProperties(Text);
        }
        public LineStyleDesigner Border { get; }

        public TextWithAlignDesigner Text { get; }

        public StyleDesignerEx Padding { get; }

        public ReportItem Parent { get; }
    }
}
