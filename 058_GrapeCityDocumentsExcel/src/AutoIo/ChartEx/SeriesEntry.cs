/*
 * Describes a series with three strings, a DataFormatPair, a ShapeStyleSet layout, a
 * DocumentStyles format and a TextItemList of options. All seven properties are independent and
 * unchecked.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class SeriesEntry
    {
        /// <summary>
        /// Name, Caption and Tag are unrelated strings, and none falls back to another when empty.
        /// </summary>
        string name;
        string caption;
        string tag;
        DataFormatPair dataPair;
        ShapeStyleSet layout;
        /// <summary>
        /// This is separate from DataPair.Format: the pair keeps its own DocumentStyles in a lazily
        /// created holder, so the two can differ.
        /// </summary>
        DocumentStyles format;
        TextItemList options;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public DataFormatPair DataPair
        {
            get { return dataPair; }
            set { dataPair = value; }
        }

        public ShapeStyleSet Layout
        {
            get { return layout; }
            set { layout = value; }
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
