/*
 * Combines a ShapeBinding and a DocumentStyles, each kept in its own holder that is created on the
 * first write to that property. Getters return null until then, and setting Data never creates the
 * format holder.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class DataFormatPair
    {
        ChartDataHolder dataHolder;
        FormatHolder formatHolder;

        public ShapeBinding Data
        {
            get { return dataHolder?.Data; }
            set
            {
                if (dataHolder == null) dataHolder = new ChartDataHolder();
                dataHolder.Data = value;
            }
        }
        public DocumentStyles Format
        {
            get { return formatHolder?.Format; }
            set
            {
                if (formatHolder == null) formatHolder = new FormatHolder();
                formatHolder.Format = value;
            }
        }
    }
}
