/*
 * Bundles a category name with its DataPointSet and a TextItemList of options. The three parts are
 * set separately, and no property fills or checks another; nothing here passes the name on to the
 * points.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class CategorySet
    {
        string name;
        DataPointSet points;
        TextItemList options;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public DataPointSet Points
        {
            get { return points; }
            set { points = value; }
        }

        public TextItemList Options
        {
            get { return options; }
            set { options = value; }
        }
    }
}
