/*
 * Groups a name with start and end NumberOrTextValue settings. No order or range is enforced
 * between Start and End, which are stored independently. LineStyleFacade creates one of these
 * lazily.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class LineStyle2
    {
        string name;
        NumberOrTextValue start;
        NumberOrTextValue end;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public NumberOrTextValue Start
        {
            get { return start; }
            set { start = value; }
        }

        public NumberOrTextValue End
        {
            get { return end; }
            set { end = value; }
        }

    }
}
