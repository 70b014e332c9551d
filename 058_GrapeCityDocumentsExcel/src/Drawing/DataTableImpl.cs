/*
 * Wraps a DataLabelFormat as the chart's data table. Font comes from the model's Extension, and
 * both Format and LabelFormat return the same ChartFormat. The flags map onto label flags:
 * ShowLegendKey to ShowPercent, HasBorderHorizontal to ShowValue, HasBorderVertical to
 * ShowCategory and HasBorderOutline to ShowSeriesName. Parent wraps Context as a chart.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal class DataTableImpl : ExtensionFactory, IDataTable
    {
        DataLabelFormat DataTableObj
        {
            get => owner as DataLabelFormat;
            set => owner = value;
        }

        public IFontFormat Font => DataTableObj.Extension;

        public IChartFormat Format => DataTableObj.ChartFormat;

        public IChartFormat LabelFormat => DataTableObj.ChartFormat;

        public IChart Parent => GetOrCreateExtension<ChartImpl>(DataTableObj.Context);

        public bool ShowLegendKey 
        {
            get => DataTableObj.ShowPercent;
            set => DataTableObj.ShowPercent = value;
        }

        public bool HasBorderHorizontal 
        { 
            get => DataTableObj.ShowValue; 
            set => DataTableObj.ShowValue = value; 
        }

        public bool HasBorderVertical 
        { 
            get => DataTableObj.ShowCategory; 
            set => DataTableObj.ShowCategory = value; 
        }

        public bool HasBorderOutline 
        { 
            get => DataTableObj.ShowSeriesName; 
            set => DataTableObj.ShowSeriesName = value; 
        }

        public void Delete()
        {
            DataTableObj.Delete();
        }
    }
}
