/*
 * Exposes a chart's bar options to the property grid, with a descriptor kept for each setting. The
 * width and neck-height values are shown through PercentageConverter, and overlap is shown through
 * OverlapConverter.
 */
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers.Converters;
using ResourceKey = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal class BarDesigner :
      ItemDesignerBase<BarOption>
    {
        public PropertyDescriptor BottomWidth { get; }
        public PropertyDescriptor NeckHeight { get; }
        public PropertyDescriptor Overlap { get; }
        public PropertyDescriptor TopWidth { get; }
        public PropertyDescriptor Width { get; }

        public BarDesigner(BarOption bar) : base(bar)
        {
            BottomWidth = ComponentProperty(b => b.BottomWidth, new TypeConverterAttribute(typeof(PercentageConverter)));
            NeckHeight = ComponentProperty(b => b.NeckHeight, new TypeConverterAttribute(typeof(PercentageConverter)));
            Overlap = ComponentProperty(b => b.Overlap, new TypeConverterAttribute(typeof(OverlapConverter)));
            TopWidth = ComponentProperty(b => b.TopWidth, new TypeConverterAttribute(typeof(PercentageConverter)));
            // Width is the only bar setting given a localized display name and description here,
            // taken from the designer resources.
            Width = ComponentProperty(b => b.Width,
                new DescriptionAttribute(Resources.Ddr.Resources.GetString(ResourceKey.PropertyDvChartBarWidthDescription)),
                new DisplayNameAttribute(Resources.Ddr.Resources.GetString(ResourceKey.PropertyDvChartBarWidth)),
                new TypeConverterAttribute(typeof(PercentageConverter)));
        }
    }
}
