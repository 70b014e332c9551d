/*
 * Has the same four members as DataLabelSet but is a distinct type, used by CategorySet.Points.
 * Its Format field is separate from Data.Format in the pair, so updating either leaves the other
 * as it was.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class DataPointSet
    {
        DataFormatPair data;
        ShapeStyleSet position;
        DocumentStyles format;
        TextItemList options;

        public DataFormatPair Data
        {
            get { return data; }
            set { data = value; }
        }

        public ShapeStyleSet Position
        {
            get { return position; }
            set { position = value; }
        }

        public DocumentStyles Format
        {
            get { return format; }
            set { format = value; }
        }

        public TextItemList Options
        {
            get { return options; }
            set { options = value; }
        }
    }
}
