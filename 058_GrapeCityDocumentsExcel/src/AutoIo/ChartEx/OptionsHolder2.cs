/*
 * Wraps one TextItemList; ChartPartState keeps it apart from its own Options list.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class OptionsHolder2
    {
        TextItemList options;

        public TextItemList Options
        {
            get { return options; }
            set { options = value; }
        }
    }
}
