/*
 * Wraps one DocumentStyles; DataFormatPair creates this holder the first time its Format is set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class FormatHolder
    {
        DocumentStyles format;

        public DocumentStyles Format
        {
            get { return format; }
            set { format = value; }
        }
    }
}
