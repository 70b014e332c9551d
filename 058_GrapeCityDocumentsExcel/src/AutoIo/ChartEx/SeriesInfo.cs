/*
 * Records a series with an IntegerValue source, three strings, and two TextStyle3 values named
 * Fill and Outline. Every property stores its value as assigned, with no defaults or cross-checks.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class SeriesInfo
    {
        IntegerValue source;
        string name;
        string label;
        string caption;
        /// <summary>
        /// Fill and Outline share the TextStyle3 type, but each has its own field, so one can be
        /// set while the other stays unset.
        /// </summary>
        TextStyle3 fill;
        TextStyle3 outline;

        public IntegerValue Source
        {
            get { return source; }
            set { source = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        public TextStyle3 Fill
        {
            get { return fill; }
            set { fill = value; }
        }

        public TextStyle3 Outline
        {
            get { return outline; }
            set { outline = value; }
        }
    }
}
