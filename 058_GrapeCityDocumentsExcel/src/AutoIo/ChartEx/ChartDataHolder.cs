/*
 * Wraps one ShapeBinding; DataFormatPair creates this holder the first time its Data is set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class ChartDataHolder
    {
        ShapeBinding data;

        public ShapeBinding Data
        {
            get { return data; }
            set { data = value; }
        }
    }
}
