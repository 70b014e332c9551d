/*
 * Wraps one BorderSet; ChartPartFacade.Borders creates this holder on the first assignment.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class BorderHolder
    {
        BorderSet borders;

        public BorderSet Borders
        {
            get { return borders; }
            set { borders = value; }
        }
    }

}
